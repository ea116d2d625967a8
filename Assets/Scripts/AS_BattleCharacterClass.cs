using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The concrete fighter on the battle grid: the battle screen's character component, on which the
/// modifiers, conditions and support instances act through AS_BattleCharacterBaseClass.
/// </summary>
public class AS_BattleCharacterClass : AS_BattleCharacterBaseClass
{
    // skills, items and terrain states attached to this fighter
    public List<AS_SupportInstance> skillInstanceList = new List<AS_SupportInstance>();
    // passive abilities (AS_AbilityTable)
    public List<AS_AbilityDefine> abilityList = new List<AS_AbilityDefine>();

    public AS_EnemyConfig enemyConfig = null;   // enemies only
    public AS_ActionDefine curAction = null;    // the action being executed, null outside one

    // values the always-modifiers change, taken when the fighter enters the battlefield
    private int baseNormalAction = 1;
    private int baseNormalSkill = 0;
    private int baseMode = 0;
    private float baseRStoneFactor = 1;

    private List<GameObject> bodyEffectObjectList = new List<GameObject>();
    private List<GameObject> barrierEffectObjectList = new List<GameObject>();
    private Dictionary<int, List<GameObject>> commonEffectObjectMap = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// Attaches a skill, item or terrain state: refused (false) when its first check fails, when this
    /// fighter resists its states or when the limit of those states is reached. A skill with the same
    /// single ID is replaced. Once-modifiers apply now; the instance is kept unless it applies once.
    /// </summary>
    public bool AddSkillInstance(AS_SupportInstance skill)
    {
        if (!skill.FirstCheckValid(this))
        {
            return false;
        }

        bool isResist = (skill.supportType == AS_SupportInstanceType.AS_TERRAIN_STATE_INSTANCE) ? IsResistTerrainState(skill) : IsResistSkill(skill);
        if (isResist || IsLimitBuffState(skill))
        {
            if (isResist)
            {
                Vector3 pos = transform.position;
                battleMain.SpawnHitText(AS_HitTextType.RESIST, pos.x, pos.y, pos.z, false);
            }
            return false;
        }

        int singleID = skill.GetSingleID();
        if (singleID != 0)
        {
            skillInstanceList.RemoveAll(s => s.GetSingleID() == singleID);
        }

        AddLimitBuffStateCount(skill);
        skill.ApplyOnce(this);
        if (skill.GetApplyType() != AS_SkillApplyType.ONCE)
        {
            skillInstanceList.Add(skill);
        }
        UpdateStatus();
        return true;
    }

    /// <summary>
    /// Recomputes the stats: everything the always-modifiers change goes back to its base, the
    /// PRE_PROCESS pass gathers the resists, the state bits of what is not resisted are gathered,
    /// then the NORMAL and POST_PROCESS passes run.
    /// </summary>
    public void UpdateStatus()
    {
        int lastMode = mode;
        previousEffectIDList = new List<int>(commonEffectIDList);
        ResetStatus();

        ApplyAlwaysModifier(AS_ModifierProcessOrder.PRE_PROCESS);
        foreach (AS_SupportInstance skill in skillInstanceList)
        {
            if (!IsResistSkill(skill) && skill.ConditionValid(this))
            {
                buffState |= skill.GetBuffStateType();
            }
        }
        battleMain.ApplyTerrainStateBuffState(this);
        ApplyAlwaysModifier(AS_ModifierProcessOrder.NORMAL);
        ApplyAlwaysModifier(AS_ModifierProcessOrder.POST_PROCESS);

        if (HP > MaxHP)
        {
            HP = MaxHP;
        }
        if (SP > MaxSP)
        {
            SP = MaxSP;
        }

        if (mode != lastMode)
        {
            SetBodyEffectObject(mode);
        }
        foreach (int id in previousEffectIDList)
        {
            if (!commonEffectIDList.Contains(id))
            {
                RemoveCommonBodyEffectObject(id);
            }
        }
        foreach (int id in commonEffectIDList)
        {
            if (!previousEffectIDList.Contains(id))
            {
                AddCommonBodyEffectObject(id);
            }
        }
        battleMain.UpdateBuffIcon(this);
    }

    private void ResetStatus()
    {
        MaxHP = baseAttr.MaxHP;
        MaxSP = baseAttr.MaxSP;
        Atk = baseAttr.Atk;
        Def = baseAttr.Def;
        Hel = baseAttr.Hel;

        DamageFactor = AS_Attribute.DamageFactor;
        AttackDamageFactor = AS_Attribute.AttackDamageFactor;
        criticalRate = AS_Attribute.criticalRate;
        damageReflection = AS_Attribute.damageReflection;
        criticalPower = AS_Attribute.criticalPower;
        chargePower = AS_Attribute.chargePower;
        chargeDefenceFactor = AS_Attribute.chargeDefenceFactor;
        poisonDamageFactor = AS_Attribute.poisonDamageFactor;
        bleedDamageFactor = AS_Attribute.bleedDamageFactor;
        RStoneFactor = baseRStoneFactor;

        sparkMoneyDropUp = sparkSoulDropUp = sparkSStoneDropUp = sparkRStoneDropUp = 0;
        hitSStoneDropUp = hitRStoneDropUp = 0;

        buffState = 0;
        resistState = 0;
        resistTerrainState = 0;
        limitBuffState = 0;
        limitBuffStateMaxCount = 0;

        normalAction = baseNormalAction;
        normalSkill = baseNormalSkill;
        mode = baseMode;
        commonEffectIDList.Clear();
        attackRaceDefOverrideList.Clear();
        abilityFactor.Reset();
    }

    private void ApplyAlwaysModifier(AS_ModifierProcessOrder processOrder)
    {
        foreach (AS_SupportInstance skill in skillInstanceList)
        {
            if (!IsResistSkill(skill))
            {
                skill.ApplyAlways(this, processOrder);
            }
        }
        battleMain.ApplyGlobalSkillAlwaysModifier(this, processOrder);
        battleMain.ApplyTerrainStateAlwaysModifier(this, processOrder);
        foreach (AS_AbilityDefine ability in abilityList)
        {
            if (ability.applyType == AS_AbilityApplyType.ALWAYS && ability.ConditionValid(this, this))
            {
                ability.ApplyAlways(this, processOrder);
            }
        }
    }

    /// <summary>
    /// A turn: the turn-modifiers act (poison, regen...), each instance counts the turn and the
    /// expired ones go, then the stats are recomputed.
    /// </summary>
    public void ApplyTurn()
    {
        if (state == AS_CharacterState.CHAR_DEAD)
        {
            return;
        }

        foreach (AS_SupportInstance skill in skillInstanceList.ToArray())
        {
            if (!IsResistSkill(skill))
            {
                skill.ApplyTurn(this);
            }
            skill.AddTurn(1);
        }
        battleMain.ApplyGlobalSkillTurnModifier(this);
        battleMain.ApplyTerrainStateTurnModifier(this);
        foreach (AS_AbilityDefine ability in abilityList)
        {
            if (ability.applyType == AS_AbilityApplyType.ALWAYS && ability.ConditionValid(this, this))
            {
                ability.ApplyTurn(this);
            }
        }

        skillInstanceList.RemoveAll(skill => skill.IsExpired());
        aliveTurn++;
        UpdateStatus();
    }

    /// <summary>
    /// The start of a stage: the states that last one stage (paralysis, stun, sleep) end, the
    /// section-modifiers act, then the stats are recomputed.
    /// </summary>
    public void ApplySection()
    {
        skillInstanceList.RemoveAll(skill => skill.IsSectionExpired());

        if (state != AS_CharacterState.CHAR_DEAD)
        {
            foreach (AS_SupportInstance skill in skillInstanceList.ToArray())
            {
                skill.ApplySection(this);
            }
            battleMain.ApplyGlobalSkillSectionModifier(this);
            battleMain.ApplyTerrainStateSectionModifier(this);
            foreach (AS_AbilityDefine ability in abilityList)
            {
                if (ability.applyType == AS_AbilityApplyType.ALWAYS && ability.ConditionValid(this, this))
                {
                    ability.ApplySection(this);
                }
            }
        }
        UpdateStatus();
    }

    public override void AddHP(int val)
    {
        if (RegainHP(val))
        {
            battleMain.SpawnBodyParticle(AS_BattleMainBaseClass.HEALING_EFFECT);
        }
    }

    public override void RegenAddHP(int val)
    {
        RegainHP(val);
    }

    private bool RegainHP(int val)
    {
        if (state == AS_CharacterState.CHAR_DEAD || val <= 0)
        {
            return false;
        }

        HP = System.Math.Min(HP + val, MaxHP);
        newHP = HP;
        Vector3 pos = transform.position;
        battleMain.SpawnHealNum(val, pos.x, pos.y, pos.z);
        UpdateHPBar();
        return true;
    }

    /// <summary>
    /// Damage of a hit: the barrier takes it first.
    /// </summary>
    public override void SubHP(int val)
    {
        if (state == AS_CharacterState.CHAR_DEAD || val <= 0)
        {
            return;
        }

        if (barrier > 0)
        {
            int absorbed = System.Math.Min(barrier, val);
            barrier -= absorbed;
            val -= absorbed;
            if (barrier == 0)
            {
                SetBarrierEffectObject(barrierEffect);
            }
        }
        LoseHP(val);
    }

    /// <summary>
    /// Damage of poison or bleed, which the barrier does not stop.
    /// </summary>
    public override void AbnormalSubHP(int val, ulong abnormalState)
    {
        if (state == AS_CharacterState.CHAR_DEAD || val <= 0)
        {
            return;
        }

        Vector3 pos = transform.position;
        if ((abnormalState & AS_Modifier.BLEED) != 0)
        {
            battleMain.SpawnBleedNum(val, pos.x, pos.y, pos.z);
        }
        else
        {
            battleMain.SpawnPoisonNum(val, pos.x, pos.y, pos.z);
        }
        LoseHP(val);
    }

    private void LoseHP(int val)
    {
        HP = System.Math.Max(HP - val, 0);
        newHP = HP;
        if (HP == 0)
        {
            state = AS_CharacterState.CHAR_DEAD;
        }
        UpdateHPBar();
    }

    /// <summary>
    /// HP to a percentage (0-100) of MaxHP; a percentage above 0 leaves at least 1 HP.
    /// </summary>
    public override void SetHPPercentage(float percentage)
    {
        if (state == AS_CharacterState.CHAR_DEAD)
        {
            return;
        }

        int hp = (int)(MaxHP * percentage * 0.01f);
        if (hp <= 0 && percentage > 0)
        {
            hp = 1;
        }
        LoseHP(HP - hp);
    }

    private void UpdateHPBar()
    {
        if (selfSide == AS_Side.PLAYER_SIDE)
        {
            battleMain.SetAllyHP(selfSlotID, HP, MaxHP, barrier);
        }
    }

    public override void AddSP(int val)
    {
        if (state == AS_CharacterState.CHAR_DEAD)
        {
            return;
        }

        int lastSP = SP;
        SP = System.Math.Max(0, System.Math.Min(SP + val, MaxSP));
        UpdateSPBar(lastSP);
    }

    public override void FillSP()
    {
        if (state == AS_CharacterState.CHAR_DEAD)
        {
            return;
        }

        int lastSP = SP;
        SP = MaxSP;
        UpdateSPBar(lastSP);
    }

    private void UpdateSPBar(int lastSP)
    {
        if (selfSide == AS_Side.PLAYER_SIDE)
        {
            battleMain.SetAllySP(selfSlotID, SP, MaxSP);
            if (SP >= MaxSP && lastSP < MaxSP)
            {
                battleMain.SetButtonSPFull(selfSlotID);
            }
        }
    }

    /// <summary>
    /// A dead fighter comes back with full HP or half of it.
    /// </summary>
    public override void Revive(bool isFullHP)
    {
        if (state != AS_CharacterState.CHAR_DEAD)
        {
            return;
        }

        state = AS_CharacterState.CHAR_WAIT;
        HP = isFullHP ? MaxHP : System.Math.Max(1, MaxHP / 2);
        newHP = HP;
        UpdateHPBar();
    }

    public override bool HaveOverkillDrop()
    {
        return enemyConfig != null && enemyConfig.overkillDrop != null;
    }

    /// <summary>
    /// True when any of the given bits is set.
    /// </summary>
    public override bool HaveAbnormalState(ulong _state)
    {
        return (buffState & _state) != 0;
    }

    /// <summary>
    /// Drops the bits and every instance that carries any of them.
    /// </summary>
    public override void ClearAbnormalState(ulong stateRemoved)
    {
        buffState &= ~stateRemoved;
        skillInstanceList.RemoveAll(skill => (skill.GetBuffStateType() & stateRemoved) != 0);
        battleMain.UpdateBuffIcon(this);
    }

    public override void ResistAbnormalState(ulong toResist)
    {
        resistState |= toResist;
    }

    public override void ResistTerrainState(ulong toResist)
    {
        resistTerrainState |= toResist;
    }

    public override bool IsUsingItem(int itemID)
    {
        foreach (AS_SupportInstance skill in skillInstanceList)
        {
            if (skill.supportType == AS_SupportInstanceType.AS_ITEM_INSTANCE && skill.ID == itemID)
            {
                return true;
            }
        }
        return false;
    }

    public override bool IsHavingSingleSkill(int singleID)
    {
        foreach (AS_SupportInstance skill in skillInstanceList)
        {
            if (skill.GetSingleID() == singleID)
            {
                return true;
            }
        }
        return false;
    }

    public override bool IsResistSkill(AS_SupportInstance skill)
    {
        return (skill.GetBuffStateType() & resistState) != 0;
    }

    public override bool IsResistTerrainState(AS_SupportInstance skill)
    {
        AS_TerrainStateInstance terrainState = skill as AS_TerrainStateInstance;
        return (skill.GetBuffStateType() & resistTerrainState) != 0
            || (terrainState != null && terrainState.terrainStateDefine.InResistCharList(charID));
    }

    /// <summary>
    /// True when the instance carries a limited state and the limit is used up.
    /// </summary>
    public override bool IsLimitBuffState(AS_SupportInstance skill)
    {
        return (skill.GetBuffStateType() & limitBuffState) != 0 && limitBuffStateCurCount >= limitBuffStateMaxCount;
    }

    public override void AddLimitBuffStateCount(AS_SupportInstance skill)
    {
        if ((skill.GetBuffStateType() & limitBuffState) != 0)
        {
            limitBuffStateCurCount++;
        }
    }

    /// <summary>
    /// A fighter whose turn ended while it could not act may act again.
    /// </summary>
    public override void ResetWaitState()
    {
        if (state == AS_CharacterState.CHAR_FINISH)
        {
            state = AS_CharacterState.CHAR_WAIT;
        }
    }

    public override void ChangeNormalAction(int _actionID)
    {
        normalAction = _actionID;
    }

    public override void ChangeNormalSkill(int _skill)
    {
        normalSkill = _skill;
    }

    // the body effect follows after the recompute
    public override void ChangeMode(int _mode)
    {
        mode = _mode;
    }

    public override void AddCommonBodyEffectID(int _mode)
    {
        if (!commonEffectIDList.Contains(_mode))
        {
            commonEffectIDList.Add(_mode);
        }
    }

    public override void SetBarrier(int _barrier)
    {
        barrier = _barrier;
        SetBarrierEffectObject(barrierEffect);
        UpdateHPBar();
    }

    public override void SetBarrierEffect(int _effect)
    {
        barrierEffect = _effect;
        if (barrier > 0)
        {
            SetBarrierEffectObject(barrierEffect);
        }
    }

    public override void ForceDefZeroRace(int _race)
    {
        attackRaceDefOverrideList.Add(new AS_AttributeOverride(_race, 0f));
    }

    public override void ForceDefHalfRace(int _race)
    {
        attackRaceDefOverrideList.Add(new AS_AttributeOverride(_race, 0.5f));
    }

    public override void Shake(float amount, float time) {}

    // body effects of this character's mode (AS_BattleBodyEffectTable)
    public override void SetBodyEffectObject(int mode)
    {
        StopBodyEffects(bodyEffectObjectList);
        bodyEffectObjectList = SpawnBodyEffects(charID, mode);
    }

    // barrier and common effects come from the common entry, ID 0
    public override void SetBarrierEffectObject(int mode)
    {
        StopBodyEffects(barrierEffectObjectList);
        if (barrier > 0)
        {
            barrierEffectObjectList = SpawnBodyEffects(0, mode);
        }
    }

    public override void RemoveCommonBodyEffectObject(int mode)
    {
        List<GameObject> list;
        if (commonEffectObjectMap.TryGetValue(mode, out list))
        {
            StopBodyEffects(list);
            commonEffectObjectMap.Remove(mode);
        }
    }

    public override void AddCommonBodyEffectObject(int mode)
    {
        RemoveCommonBodyEffectObject(mode);
        commonEffectObjectMap[mode] = SpawnBodyEffects(0, mode);
    }

    private List<GameObject> SpawnBodyEffects(int tableCharID, int _mode)
    {
        List<GameObject> list = new List<GameObject>();
        AS_BattleBodyEffectList effectList = AS_BattleBodyEffectTable.Instance.GetEffectTable(tableCharID);
        if (effectList == null)
        {
            return list;
        }

        foreach (AS_BattleBodyEffect effect in effectList.dataList)
        {
            if (effect.mode != _mode)
            {
                continue;
            }

            GameObject effectObject = (effect.effectType == AS_EffectType.PARTICLES)
                ? battleMain.SpawnBodyParticle(effect.particleName)
                : battleMain.SpawnBodyEffect(selfSide, effectList.GetEffectFile(effect.effectFileID), effect.effect);
            if (effectObject != null)
            {
                effectObject.transform.parent = transform;
                effectObject.transform.localPosition = new Vector3(effect.posX, effect.posY, effect.posZ);
                list.Add(effectObject);
            }
        }
        return list;
    }

    private void StopBodyEffects(List<GameObject> list)
    {
        foreach (GameObject effectObject in list)
        {
            battleMain.StopBodyEffectObject(effectObject);
        }
        list.Clear();
    }

    public override bool CanInputAction()
    {
        return state == AS_CharacterState.CHAR_WAIT && !IsNoActionState();
    }

    public override AS_ActionDefine GetCurAction()
    {
        return curAction;
    }

    /// <summary>
    /// The fighter takes the field: its set normal action, skill, mode and stone factor become the
    /// base the recompute returns to, its character's abilities act, HP is full, SP empty, and its
    /// body effect shows.
    /// </summary>
    public override void EnterBattlefield()
    {
        baseNormalAction = normalAction;
        baseNormalSkill = normalSkill;
        baseMode = mode;
        baseRStoneFactor = RStoneFactor;

        abilityList.Clear();
        AS_CharacterDefine charDefine = AS_CharacterTable.Instance.GetCharDefine(charID);
        if (charDefine != null && AS_GlobalData.Instance.abilityEnabled)
        {
            foreach (int abilityID in charDefine.abilityList)
            {
                abilityList.Add(AS_AbilityTable.Instance.GetAbilityDefine(abilityID));
            }
        }

        state = AS_CharacterState.CHAR_WAIT;
        UpdateStatus();
        HP = MaxHP;
        newHP = HP;
        SP = 0;
        SetBodyEffectObject(mode);
    }
}
