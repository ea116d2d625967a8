/*
 * Decides whether an ability fires from four lists of skill conditions, then applies one of its
 * modifier lists to a character. ConditionValid checks the acting character's AND and OR lists,
 * then the target's OR and AND lists, and stops at the first group that fails. Each Apply method
 * runs every modifier of its list with the same character as source and target and a value of 0.
 * Each reports whether the list had any modifier to run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AS_AbilityDefine : AS_AbilityBaseDefine
{
    public AS_DamageOverride damageOverride;

    /// <summary>
    /// Every condition here must hold for the acting character; an empty list passes.
    /// </summary>
    public List<AS_SkillCondition> selfCondition = new List<AS_SkillCondition>();
    /// <summary>
    /// At least one condition here must hold for the acting character; an empty list passes.
    /// </summary>
    public List<AS_SkillCondition> selfOrCondition = new List<AS_SkillCondition>();

    public List<AS_SkillCondition> targetCondition = new List<AS_SkillCondition>();
    public List<AS_SkillCondition> targetOrCondition = new List<AS_SkillCondition>();

    /// <summary>
    /// The first failing group ends the check, so later conditions are never evaluated. Example:
    /// with every selfCondition passing and one of two selfOrCondition entries passing, evaluation
    /// moves on to the target lists.
    /// </summary>
    public override bool ConditionValid(AS_BattleCharacterBaseClass selfChar, AS_BattleCharacterBaseClass targetChar)
    {
        if (!CheckSourceCondition(selfChar))
            return false;

        if (!CheckSourceOrCondition(selfChar))
            return false;

        if (!CheckTargetOrCondition(targetChar))
            return false;

        if (!CheckTargetCondition(targetChar))
            return false;

        return true;
    }

    private bool CheckSourceCondition(AS_BattleCharacterBaseClass selfChar)
    {
        foreach (AS_SkillCondition item in selfCondition)
        {
            if (!item.IsValid(selfChar))
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckSourceOrCondition(AS_BattleCharacterBaseClass selfChar)
    {
        // Without this the loop would run zero times and return false, so an empty OR list would
        // block the ability.
        if (selfOrCondition.Count == 0)
            return true;

        foreach (AS_SkillCondition item in selfOrCondition)
        {
            if (item.IsValid(selfChar))
            {
                return true;
            }
        }
        return false;
    }

    private bool CheckTargetCondition(AS_BattleCharacterBaseClass targetChar)
    {
        foreach (AS_SkillCondition item in targetCondition)
        {
            if (!item.IsValid(targetChar))
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckTargetOrCondition(AS_BattleCharacterBaseClass targetChar)
    {
        if (targetOrCondition.Count == 0)
            return true;

        foreach (AS_SkillCondition item in targetOrCondition)
        {
            if (item.IsValid(targetChar))
            {
                return true;
            }
        }
        return false;
    }

    public bool ApplyAlways(AS_BattleCharacterBaseClass targetChar)
    {
        // ret becomes true on the first modifier, so an empty list returns false and applies
        // nothing.
        bool ret = false;
        foreach (AS_Modifier item in alwaysModifierList)
        {
            ret = true;
            item.Apply(targetChar, targetChar, 0f);            
        }
        return ret;
    }

    /// <summary>
    /// Skips modifiers whose processOrder differs, so callers can run the always list in stages; it
    /// returns true only if some modifier matched.
    /// </summary>
    public bool ApplyAlways(AS_BattleCharacterBaseClass targetChar, AS_ModifierProcessOrder processOrder)
    {
        bool ret = false;
        foreach (AS_Modifier item in alwaysModifierList)
        {
            if (item.processOrder == processOrder)
            {
                ret = true;
                item.Apply(targetChar, targetChar, 0f);
            }
        }
        return ret;
    }

    public bool ApplyOnce(AS_BattleCharacterBaseClass targetChar)
    {
        bool ret = false;
        foreach (AS_Modifier item in onceModifierList)
        {
            ret = true;
            item.Apply(targetChar, targetChar, 0f);
        }
        return ret;
    }

    public bool ApplyTurn(AS_BattleCharacterBaseClass targetChar)
    {
        bool ret = false;
        foreach (AS_Modifier item in turnModifierList)
        {
            ret = true;
            item.Apply(targetChar, targetChar, 0f);
        }
        return ret;
    }

    public bool ApplySection(AS_BattleCharacterBaseClass targetChar)
    {
        bool ret = false;
        foreach (AS_Modifier item in sectionModifierList)
        {
            ret = true;
            item.Apply(targetChar, targetChar, 0f);
        }
        return ret;
    }
}
