/*
 * A terrain state that is looked up by ID and applied to characters as a support instance. When
 * built, it fetches its AS_TerrainStateDefine from the table, copies maxTurn, and ORs the
 * stateType of every modifier in its four lists into buffStateType. Each ApplyAlways, ApplyOnce,
 * ApplyTurn or ApplySection call first checks the define's target conditions. It then runs the
 * matching list with the target as both source and target, passing the stored addPower.
 * IsSectionExpired scans the same four lists.
 */
using System;

[Serializable]
public class AS_TerrainStateInstance : AS_SupportInstance
{
    /// <summary>
    /// Shared table entry that this instance only reads.
    /// </summary>
    public AS_TerrainStateDefine terrainStateDefine;  //static define

    public AS_TerrainStateInstance(int terrainStateID)
    {
        supportType = AS_SupportInstanceType.AS_TERRAIN_STATE_INSTANCE;
        ID = terrainStateID;
        // A non-positive ID is logged, but construction goes on and still calls Find with it.
        if (terrainStateID <= 0)
        {
            AS_Log.Error("ERROR: new AS_TerrainStateInstance:  terrainStateID: " + terrainStateID);
        }

        terrainStateDefine = AS_TerrainStateTable.Instance.Find(terrainStateID);
        maxTurn = terrainStateDefine.maxTurn;
        // Must run after terrainStateDefine is set, because it reads all four of its lists.
        UpdateBuffState();
    }

    protected void UpdateBuffState()
    {
        foreach (AS_Modifier m in terrainStateDefine.alwaysModifierList)
        {
            // OR-ing builds a bit set, so duplicate or zero tags change nothing.
            buffStateType |= m.stateType;
        }

        foreach (AS_Modifier m in terrainStateDefine.turnModifierList)
        {
            buffStateType |= m.stateType;
        }

        foreach (AS_Modifier m in terrainStateDefine.sectionModifierList)
        {
            buffStateType |= m.stateType;
        }

        foreach (AS_Modifier m in terrainStateDefine.onceModifierList)
        {
            buffStateType |= m.stateType;
        }
    }

    //type
    public override AS_SkillType GetSkillType()
    {
        return terrainStateDefine.skillType;
    }

    public override AS_SkillApplyType GetApplyType()
    {
        return terrainStateDefine.applyType;
    }

    //condition
    public override bool ConditionValid(AS_BattleCharacterBaseClass targetChar)
    {
        // Both the "or" condition and the plain target condition must pass. A failure in the first
        // skips the second.
        if (terrainStateDefine.CheckTargetOrCondition(targetChar) == false)
        {
            return false;
        }

        return terrainStateDefine.CheckTargetCondition(targetChar);
    }

    public override bool FirstCheckValid(AS_BattleCharacterBaseClass targetChar)
    {
        // Same two-step check as ConditionValid, but using the define's first-check conditions.
        if (terrainStateDefine.CheckFirstCheckOrCondition(targetChar) == false)
        {
            return false;
        }

        return terrainStateDefine.CheckFirstCheckCondition(targetChar);
    }

    // apply
    public override bool ApplyAlways(AS_BattleCharacterBaseClass targetChar, AS_ModifierProcessOrder processOrder)
    {
        bool anyApllied = false;
        if (ConditionValid(targetChar) == false)
        {
            return anyApllied;
        }

        // Only modifiers whose processOrder equals the requested pass run, so the resist modifiers
        // run only in the PRE_PROCESS call.
        foreach (AS_Modifier m in terrainStateDefine.alwaysModifierList)
        {
            if (m.processOrder == processOrder)
            {
                anyApllied = true;
                // Passing targetChar as the source means damage modifiers read the target's own
                // Atk. A terrain AS_PoisonModifier with modifyValue 10 on a character with Atk 100
                // therefore deals 10 to that character.
                m.Apply(targetChar, targetChar, addPower);
            }
        }
        return anyApllied;
    }

    public override bool ApplyOnce(AS_BattleCharacterBaseClass targetChar)
    {
        bool anyApllied = false;
        if (ConditionValid(targetChar) == false)
        {
            return anyApllied;
        }

        foreach (AS_Modifier m in terrainStateDefine.onceModifierList)
        {
            // Set as soon as the list is non-empty. It reports that something ran, not that
            // anything changed.
            anyApllied = true;
            m.Apply(targetChar, targetChar, addPower);
        }
        return anyApllied;
    }

    public override bool ApplyTurn(AS_BattleCharacterBaseClass targetChar)
    {
        bool anyApllied = false;
        if (ConditionValid(targetChar) == false)
        {
            return anyApllied;
        }

        foreach (AS_Modifier m in terrainStateDefine.turnModifierList)
        {
            anyApllied = true;
            // Each turn modifier runs once per call, so poison or bleed in this list hits once per
            // ApplyTurn.
            m.Apply(targetChar, targetChar, addPower);
        }
        return anyApllied;
    }

    public override bool ApplySection(AS_BattleCharacterBaseClass targetChar)
    {
        bool anyApllied = false;
        if (ConditionValid(targetChar) == false)
        {
            return anyApllied;
        }

        foreach (AS_Modifier m in terrainStateDefine.sectionModifierList)
        {
            anyApllied = true;
            m.Apply(targetChar, targetChar, addPower);
        }
        return anyApllied;
    }

    public override int GetSingleID()
    {
        // Returns 0 for every terrain state, whatever its ID.
        return 0;
    }


    //check should remove
    public override bool IsSectionExpired()
    {
        // True if any modifier in any of the four lists has isSectionExpired, for example a
        // paralysis, stun or sleep modifier.
        foreach (AS_Modifier modifer in terrainStateDefine.alwaysModifierList)
        {
            if (modifer.isSectionExpired)
            {
                return true;
            }
        }

        foreach (AS_Modifier modifer in terrainStateDefine.turnModifierList)
        {
            if (modifer.isSectionExpired)
            {
                return true;
            }
        }

        foreach (AS_Modifier modifer in terrainStateDefine.sectionModifierList)
        {
            if (modifer.isSectionExpired)
            {
                return true;
            }
        }

        foreach (AS_Modifier modifer in terrainStateDefine.onceModifierList)
        {
            if (modifer.isSectionExpired)
            {
                return true;
            }
        }

        return false;
    }

}
