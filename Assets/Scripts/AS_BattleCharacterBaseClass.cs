/*
 * Abstract Unity component holding the per-battle state of one character: side and slot, identity
 * and skill IDs, base attributes, per-character damage and drop factors, bit-flag buff and resist
 * states, mode and body-effect IDs, and barrier and charge values. HP, SP and their maxima are
 * kept XOR-masked in private fields and exposed as plain ints through properties. Concrete
 * subclasses supply every state change, such as HP and SP updates, revival, abnormal-state
 * handling, mode switches and effect objects. The only logic here is a test of buffState for
 * states that block action.
 */
using UnityEngine;
using System.Collections.Generic;

// Anti-hack, HP, SP, encryption/decryption using base 2 integer integer ^ 0x????
public abstract class AS_BattleCharacterBaseClass : MonoBehaviour
{
    /// <summary>
    /// Unlike oppSide and m_actionSide, which start at ENEMY_SIDE, selfSide has no initializer and
    /// holds the enum's zero value until it is assigned.
    /// </summary>
    public AS_Side selfSide;
	public AS_Side oppSide = AS_Side.ENEMY_SIDE;
    public AS_Side m_actionSide = AS_Side.ENEMY_SIDE;
    public int selfSlotID = 0;
    public bool isLeader = false;
    public bool isAssist = false;

    // battle variables
    public AS_BattleMainBaseClass battleMain = null;
    public int UID;
    public int charID = 0;
    public int level = 0;

    public int terrainSkillID = 0;
    public int terrainSkillLevel = 0;
    public int action2SkillID = 0;

    public AS_UnitType type1 = AS_UnitType.NONE;
    public AS_Element element1 = AS_Element.INVALID;
    public int race = 0;
    public int race2 = 0;

    // base status from csv
    public AS_Attribute baseAttr = new AS_Attribute();
    public AS_AbilityFactor abilityFactor = new AS_AbilityFactor();

    public int aliveTurn = 1;

    /// <summary>
    /// Per-character copies of the values defined on AS_Attribute, so one character's factors can
    /// change without affecting any other character.
    /// </summary>
    public float DamageFactor = AS_Attribute.DamageFactor;
    public float AttackDamageFactor = AS_Attribute.AttackDamageFactor;
	public float criticalRate = AS_Attribute.criticalRate;
	public float damageReflection = AS_Attribute.damageReflection;
    public float criticalPower = AS_Attribute.criticalPower;
    public float chargePower = AS_Attribute.chargePower;
    public float chargeDefenceFactor = AS_Attribute.chargeDefenceFactor;
	public float poisonDamageFactor = AS_Attribute.poisonDamageFactor;
	public float bleedDamageFactor = AS_Attribute.bleedDamageFactor;
    
    public float RStoneFactor = 1;    // character's factor

    public float curActionTotalDamage = 0; // for plunder
    public int hpBeforeAction = 0;
    public int motherCharID = 0;

    // masked computed attribute
    private int _MaxHP = 0;
    public int MaxHP
    {
        // XOR with the same mask twice gives the original value, e.g. with a mask of 5, 100 is
        // stored as 97 and read back as 100.
        get { return _MaxHP ^ AS_Define.MASK_3; }
        set { _MaxHP = value ^ AS_Define.MASK_3; }
    }

    private int _MaxSP = 0;
    public int MaxSP
    {
        get { return _MaxSP ^ AS_Define.MASK_3; }
        set { _MaxSP = value ^ AS_Define.MASK_3; }
    }

    /// <summary>
    /// HP uses the same mask as MaxHP, so an assignment such as HP = MaxHP decodes and re-masks the
    /// value, leaving both backing fields holding the same int.
    /// </summary>
    private int _HP = 0;
    public int HP
    {
        get { return _HP ^ AS_Define.MASK_3; }
        set { _HP = value ^ AS_Define.MASK_3; }
    }

    private int _SP = 0;
    public int SP
    {
        get { return _SP ^ AS_Define.MASK_3; }
        set { _SP = value ^ AS_Define.MASK_3; }
    }

    public int newHP;
    public int Atk;
    public int Def;
    public int Hel;

    public float sparkMoneyDropUp = 0.0f;
    public float sparkSoulDropUp = 0.0f;
    public float sparkSStoneDropUp = 0.0f;
    public float sparkRStoneDropUp = 0.0f;

    public float hitSStoneDropUp = 0.0f;
    public float hitRStoneDropUp = 0.0f;

    /// <summary>
    /// Bit sets built from AS_Modifier flags combined with |, so one ulong can record up to 64
    /// states at once. Membership is tested with &amp;, as in IsNoActionState.
    /// </summary>
    public ulong buffState = 0;
    public ulong resistState = 0;
    public ulong resistTerrainState = 0;

    /// <summary>
    /// Counters that sit beside limitBuffState; their values are read and changed only by
    /// subclasses.
    /// </summary>
    public ulong limitBuffState = 0;
    public int limitBuffStateMaxCount = 0;
    public int limitBuffStateCurCount = 0;

    public int normalAction = 1;
    public int normalSkill = 0;

    public int mode = 0;

    public List<int> commonEffectIDList = new List<int>(); // C-CXX-10-14-E_Body1.prefab, for 3 mode common effect
    public List<int> previousEffectIDList = new List<int>();

    public int barrier = 0;
    public int barrierEffect = 1;

    public bool isCharge = false;

    public List<AS_AttributeOverride> attackRaceDefOverrideList = new List<AS_AttributeOverride>();

    public AS_CharacterState state = AS_CharacterState.CHAR_WAIT;

    /// <summary>
    /// HP and SP changes go through these abstract methods, so each subclass decides how the masked
    /// properties above are updated.
    /// </summary>
    public abstract void AddHP(int val);
    public abstract void RegenAddHP(int val);
    public abstract void SubHP(int val);
    public abstract void AbnormalSubHP(int val, ulong abnormalState);
    public abstract void SetHPPercentage(float percentage);
    public abstract void AddSP(int val);
    public abstract void FillSP();
    public abstract void Revive(bool isFullHP);
	public abstract bool HaveOverkillDrop();
    public abstract bool HaveAbnormalState(ulong _state);
    public abstract void ClearAbnormalState(ulong stateRemoved);
    public abstract void ResistAbnormalState(ulong toResist);
    public abstract void ResistTerrainState(ulong toResist);
    public abstract bool IsUsingItem(int itemID);
    public abstract bool IsHavingSingleSkill(int singleID);

    public abstract bool IsResistSkill(AS_SupportInstance skill);
    public abstract bool IsResistTerrainState(AS_SupportInstance skill);
    public abstract bool IsLimitBuffState(AS_SupportInstance skill);
    public abstract void AddLimitBuffStateCount(AS_SupportInstance skill);
    public abstract void ResetWaitState();
    public abstract void ChangeNormalAction(int _actionID);
    public abstract void ChangeNormalSkill(int _skill);
    public abstract void ChangeMode(int _mode);
    public abstract void AddCommonBodyEffectID(int _mode);
    public abstract void SetBarrier(int _barrier);
    public abstract void SetBarrierEffect(int _effect);
    public abstract void ForceDefZeroRace(int _race);
    public abstract void ForceDefHalfRace(int _race);
    public abstract void Shake(float amount, float time);
    
    public abstract void SetBodyEffectObject(int mode);
    public abstract void SetBarrierEffectObject(int mode);
    public abstract void RemoveCommonBodyEffectObject(int mode);
    public abstract void AddCommonBodyEffectObject(int mode);

    /// <summary>
    /// True when any of paralysis, stun or sleep is set in buffState.
    /// </summary>
    public bool IsNoActionState()
    {
        // The three flags are OR-ed into a single mask so that one AND can test all of them.
        ulong noActionState = (AS_Modifier.PARALYSIS | AS_Modifier.STUN | AS_Modifier.SLEEP);
        // For example, if buffState has only the STUN bit set, the AND is nonzero and the method
        // returns true. If none of the three bits is set, the AND is 0 and it returns false,
        // whatever other bits are present.
        return !((buffState & noActionState) == 0);
    }

    /// <summary>
    /// Abstract, so each subclass sets its own rule for when a character can take action input.
    /// </summary>
    public abstract bool CanInputAction();

    public abstract AS_ActionDefine GetCurAction();

    public abstract void EnterBattlefield();
}
