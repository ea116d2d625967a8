/*
 * Holds the static data for a skill and the checks run against it in battle. AS_SupportDefine
 * carries the base fields: the four modifier lists, split by when they apply, plus the apply type
 * and turn count. AS_SkillDefine adds power, a trigger rate, linked pre, post and hit definitions,
 * and three pairs of condition lists. In each pair, one list must pass in full and the other needs
 * any one entry to pass. AS_SkillInstance reads these through its condition and apply methods.
 */
using UnityEngine;
using System.Collections.Generic;



public abstract class AS_SupportDefine
{
    public int ID;
    public AS_SkillType skillType = AS_SkillType.ATTACK;
    public AS_SkillTargetType targetType;
    
    public List<AS_Modifier> alwaysModifierList = new List<AS_Modifier>();
    public List<AS_Modifier> turnModifierList = new List<AS_Modifier>();
    public List<AS_Modifier> sectionModifierList = new List<AS_Modifier>();
    public List<AS_Modifier> onceModifierList = new List<AS_Modifier>();
    
    public AS_SkillApplyType applyType = AS_SkillApplyType.FOREVER;
    
    /// <summary>
    /// AS_SkillInstance copies this at construction, and AS_SupportInstance.IsExpired treats 0 as
    /// never expiring.
    /// </summary>
    public int maxTurn;
    public float displayValue;
}

[System.Serializable]
public class AS_SkillDefine : AS_SupportDefine
{
    
    public int singleID;

    public AS_DamageOverride damageOverride;
    public AS_SkillDefine preFunction;
    public AS_SkillDefine postFunction;
    public AS_SkillDefine hitFunction;
    
    public int power;
    
    /// <summary>
    /// Percentage chance used by CheckRate. The default of 100 always passes.
    /// </summary>
    public float rate = 100f;
    
    public List<AS_SkillCondition> sourceCondition = new List<AS_SkillCondition>();
    public List<AS_SkillCondition> sourceOrCondition = new List<AS_SkillCondition>();
    
    public List<AS_SkillCondition> targetCondition = new List<AS_SkillCondition>();
    public List<AS_SkillCondition> targetOrCondition = new List<AS_SkillCondition>();

    public List<AS_SkillCondition> firstCheckCondition = new List<AS_SkillCondition>();
    public List<AS_SkillCondition> firstCheckOrCondition = new List<AS_SkillCondition>();

    public AS_SkillDefine()
    {
        skillType = AS_SkillType.ATTACK;
    }

    public void SetMaxTurn(int _maxTurn)
    {
        this.maxTurn = _maxTurn;
    }

    /// <summary>
    /// AND check: every condition must hold, and an empty list passes.
    /// </summary>
    public bool  CheckSourceCondition(AS_BattleCharacterBaseClass sourceChar)
    {
        foreach(AS_SkillCondition c in sourceCondition)
        {
            if(c.IsValid(sourceChar) == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// OR check: an empty list passes. Otherwise at least one condition must hold, and the first
    /// success returns early.
    /// </summary>
    public bool  CheckSourceOrCondition(AS_BattleCharacterBaseClass sourceChar)
    {
        if(sourceOrCondition.Count == 0)
        {
            return true;
        }

        foreach(AS_SkillCondition c in sourceOrCondition)
        {
            if(c.IsValid(sourceChar) == true)
            {
                return true;
            }
        }
        return false;
    }

    public bool  CheckTargetCondition(AS_BattleCharacterBaseClass targetChar)
    {
        foreach(AS_SkillCondition c in targetCondition)
        {
            if(c.IsValid(targetChar) == false)
            {
                return false;
            }
        }
        return true;
    }

    public bool  CheckTargetOrCondition(AS_BattleCharacterBaseClass targetChar)
    {
        if(targetOrCondition.Count == 0)
        {
            return true;
        }

        foreach(AS_SkillCondition c in targetOrCondition)
        {
            if(c.IsValid(targetChar) == true)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Same AND and OR shape as the source and target pairs, applied to the first-check lists.
    /// </summary>
    public bool  CheckFirstCheckCondition(AS_BattleCharacterBaseClass targetChar)
    {
        foreach(AS_SkillCondition c in firstCheckCondition)
        {
            if(c.IsValid(targetChar) == false)
            {
                return false;
            }
        }
        return true;
    }
    
    public bool  CheckFirstCheckOrCondition(AS_BattleCharacterBaseClass targetChar)
    {
        if(firstCheckOrCondition.Count == 0)
        {
            return true;
        }
        
        foreach(AS_SkillCondition c in firstCheckOrCondition)
        {
            if(c.IsValid(targetChar) == true)
            {
                return true;
            }
        }
        return false;
    }
    

    /// <summary>
    /// True if any of the four modifier lists is non-empty.
    /// </summary>
    public bool HaveModifier()
    {
        return alwaysModifierList.Count > 0
                || turnModifierList.Count > 0
                || sectionModifierList.Count > 0
                || onceModifierList.Count > 0;
    }
    
    /// <summary>
    /// rate is scaled to hundredths of a percent and compared with a roll in 0 to 9999. Rate 25
    /// gives r 2500 and passes for rolls 0 to 2500, which is 2501 of 10000 outcomes. Rate 100 gives
    /// 10000 and always passes, and rate 0 still passes on a roll of 0.
    /// </summary>
    public bool CheckRate()
    {
        int r = (int)(rate * 100);
        int rInt = Random.Range(0, 10000);
        return (r >= rInt);
    }
}
