/*
 * Represents a skill or item effect active on a battle character, tracking its turns and applying
 * its modifiers. AS_SupportInstance holds the turn counter, source character, extra power and a
 * bitmask of modifier state types. AS_SkillInstance fills these from an AS_SkillDefine, and
 * AS_ItemInstance from an item definition looked up by ID. Each Apply method first checks
 * ConditionValid, then runs its matching modifier list, and ApplyAlways further filters by process
 * order. Skills apply modifiers from their source character, while items use the target as both
 * source and target.
 */
using System;
using UnityEngine;

public abstract class AS_SupportInstance
{
    public AS_SupportInstanceType supportType;
    public int ID;
    public int curTurn;
    public int maxTurn;
    public AS_BattleCharacterBaseClass sourceChar;

    /// <summary>
    /// Filled once in the subclass constructors. Flags are only ever OR-ed in, so the mask covers
    /// every modifier in all four lists.
    /// </summary>
    protected ulong buffStateType = 0; // oring of modifier state types
    /// <summary>
    /// Starts at 0, and every modifier Apply call receives it.
    /// </summary>
    public float addPower = 0;
    
    public abstract bool  ApplyAlways(AS_BattleCharacterBaseClass targetChar, AS_ModifierProcessOrder processOrder);
    public abstract bool  ApplyOnce(AS_BattleCharacterBaseClass targetChar);
    public abstract bool  ApplyTurn(AS_BattleCharacterBaseClass targetChar);
    public abstract bool  ApplySection(AS_BattleCharacterBaseClass targetChar);
    public abstract AS_SkillType  GetSkillType();
    public abstract AS_SkillApplyType  GetApplyType();
    public abstract bool  ConditionValid(AS_BattleCharacterBaseClass targetChar);
    public abstract bool  FirstCheckValid(AS_BattleCharacterBaseClass targetChar);

    public abstract int GetSingleID();
    
    public ulong GetBuffStateType()
    {
        return this.buffStateType;
    }
    
    public void AddTurn(int _turn)
    {
        this.curTurn += _turn;
    }
    
    /// <summary>
    /// maxTurn 0 means the instance never expires by turns. Otherwise it expires once curTurn
    /// reaches maxTurn: with maxTurn 3, it expires after AddTurn(1) has run three times.
    /// </summary>
    public bool IsExpired()
    {
        if(maxTurn == 0)
        {
            return false;
        }
        
        if(curTurn >= maxTurn)
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Makes IsExpired return true by moving curTurn to maxTurn. With maxTurn 0, IsExpired still
    /// returns false.
    /// </summary>
    public void SetExpired()
    {
        this.curTurn = maxTurn;
    }
    
    public abstract bool IsSectionExpired();

}

[System.Serializable]
public class AS_SkillInstance : AS_SupportInstance
{
    public AS_SkillDefine skillDefine;

    /// <summary>
    /// maxTurn is copied as a value at construction, so a later SetMaxTurn on the definition does
    /// not reach existing instances. The buff mask is built here too.
    /// </summary>
    public AS_SkillInstance(AS_BattleCharacterBaseClass _sourceChar, AS_SkillDefine _skillDefine)
    {
        supportType = AS_SupportInstanceType.AS_SKILL_INSTANCE;
        this.ID                 = _skillDefine.ID;
        this.sourceChar         = _sourceChar;
        this.skillDefine        = _skillDefine;
        this.maxTurn            = skillDefine.maxTurn;
        UpdateBuffState();
    }
    
    protected void UpdateBuffState()
    {
        foreach(AS_Modifier mod in this.skillDefine.alwaysModifierList)
        {
            buffStateType |= mod.stateType;
        }
        foreach(AS_Modifier mod in this.skillDefine.turnModifierList)
        {
            buffStateType |= mod.stateType;
        }
        foreach(AS_Modifier mod in this.skillDefine.sectionModifierList)
        {
            buffStateType |= mod.stateType;
        }
        foreach(AS_Modifier mod in this.skillDefine.onceModifierList)
        {
            buffStateType |= mod.stateType;
        }
    }

    public override AS_SkillType GetSkillType()
    {
        return skillDefine.skillType;
    }

    public override AS_SkillApplyType  GetApplyType()
    {
        return skillDefine.applyType;
    }

    /// <summary>
    /// Checks run in the order source AND, source OR, target OR, target AND, stopping at the first
    /// failure. Source conditions are always evaluated against sourceChar, whatever target is
    /// passed.
    /// </summary>
    public override bool ConditionValid(AS_BattleCharacterBaseClass targetChar)
    {
        if(!this.skillDefine.CheckSourceCondition(this.sourceChar))
        {
            return false;
        }
        
        if(!this.skillDefine.CheckSourceOrCondition(this.sourceChar))
        {
            return false;
        }
        
        if(!this.skillDefine.CheckTargetOrCondition(targetChar))
        {
            return false;
        }

        return this.skillDefine.CheckTargetCondition(targetChar);
    }

    /// <summary>
    /// Both first-check lists are evaluated against targetChar, with the OR list checked first.
    /// </summary>
    public override bool  FirstCheckValid(AS_BattleCharacterBaseClass targetChar)
    {
        if(!this.skillDefine.CheckFirstCheckOrCondition(targetChar))
        {
            return false;
        }
        
        return this.skillDefine.CheckFirstCheckCondition(targetChar);
    }

    /// <summary>
    /// Only modifiers whose processOrder matches are applied. The result is false when conditions
    /// fail or no modifier matches, even if the list is non-empty.
    /// </summary>
    public override bool ApplyAlways(AS_BattleCharacterBaseClass targetChar, AS_ModifierProcessOrder processOrder)
    {
        bool applied = false;
        if(!ConditionValid(targetChar))
        {
            return false;
        }

        foreach(AS_Modifier mod in this.skillDefine.alwaysModifierList)
        {
            if(mod.processOrder == processOrder)
            {
                applied = true;
                mod.Apply(this.sourceChar, targetChar, this.addPower);
            }
        }
        return applied;
    }

    /// <summary>
    /// Returns true when conditions pass and the once list holds at least one modifier. ApplyTurn
    /// and ApplySection follow the same shape with their own lists.
    /// </summary>
    public override bool ApplyOnce(AS_BattleCharacterBaseClass targetChar)
    {
        bool applied = false;
        
        if(!ConditionValid(targetChar))
        {
            return false;
        }
        
        foreach(AS_Modifier mod in this.skillDefine.onceModifierList)
        {
            applied = true;
            mod.Apply(this.sourceChar, targetChar, this.addPower);
        }
        return applied;
    }

    public override bool ApplyTurn(AS_BattleCharacterBaseClass targetChar)
    {
        bool applied = false;
        
        if(!ConditionValid(targetChar))
        {
            return false;
        }
        
        foreach(AS_Modifier mod in this.skillDefine.turnModifierList)
        {
            applied = true;
            mod.Apply(this.sourceChar, targetChar, this.addPower);
        }
        return applied;
    }

    public override bool ApplySection(AS_BattleCharacterBaseClass targetChar)
    {
        bool applied = false;
        
        if(!ConditionValid(targetChar))
        {
            return false;
        }
        
        foreach(AS_Modifier mod in this.skillDefine.sectionModifierList)
        {
            applied = true;
            mod.Apply(this.sourceChar, targetChar, this.addPower);
        }
        return applied;
    }

    /// <summary>
    /// Returns the definition's singleID, which is separate from ID.
    /// </summary>
    public override int GetSingleID()
    {
        return this.skillDefine.singleID;
    }
    
    /// <summary>
    /// True if any modifier in any of the four lists reports its section as expired. Lists are
    /// scanned in the order always, turn, section, once, returning at the first hit.
    /// </summary>
    public override bool IsSectionExpired()
    {
        foreach(AS_Modifier mod in this.skillDefine.alwaysModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        foreach(AS_Modifier mod in this.skillDefine.turnModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        foreach(AS_Modifier mod in this.skillDefine.sectionModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        foreach(AS_Modifier mod in this.skillDefine.onceModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        return false;
    }
}

[System.Serializable]
public class AS_ItemInstance : AS_SupportInstance
{
    public AS_ItemDefine itemDefine;

    /// <summary>
    /// An itemID of 0 or less only logs an error. The lookup, the maxTurn copy and the mask build
    /// still run with that ID.
    /// </summary>
    public AS_ItemInstance(int itemID)
    {
        supportType = AS_SupportInstanceType.AS_ITEM_INSTANCE;
        this.ID                 = itemID;
        if(itemID <= 0)
        {
            AS_Log.Error("ERROR: new AS_ItemInstance: " +" itemID: "+itemID);
        }
        this.itemDefine         = AS_ItemDataDefine.GetInstance().Find(itemID);
        this.maxTurn            = itemDefine.maxTurn;
        UpdateBuffState();
    }
    
    protected void UpdateBuffState()
    {
        foreach(AS_Modifier mod in this.itemDefine.alwaysModifierList)
        {
            buffStateType |= mod.stateType;
        }
        foreach(AS_Modifier mod in this.itemDefine.turnModifierList)
        {
            buffStateType |= mod.stateType;
        }
        foreach(AS_Modifier mod in this.itemDefine.sectionModifierList)
        {
            buffStateType |= mod.stateType;
        }
        foreach(AS_Modifier mod in this.itemDefine.onceModifierList)
        {
            buffStateType |= mod.stateType;
        }
    }

    public override AS_SkillType  GetSkillType()
    {
        return itemDefine.skillType;
    }

    public override AS_SkillApplyType  GetApplyType()
    {
        return itemDefine.applyType;
    }

    /// <summary>
    /// Only the target OR list and then the target AND list are checked. Source conditions are not
    /// consulted for items.
    /// </summary>
    public override bool ConditionValid(AS_BattleCharacterBaseClass targetChar)
    {
        if(!this.itemDefine.CheckTargetOrCondition(targetChar))
        {
            return false;
        }
        return this.itemDefine.CheckTargetCondition(targetChar);
    }

    public override bool FirstCheckValid(AS_BattleCharacterBaseClass targetChar)
    {
        if(!this.itemDefine.CheckFirstCheckOrCondition(targetChar))
        {
            return false;
        }
        
        return this.itemDefine.CheckFirstCheckCondition(targetChar);
    }

    public override bool ApplyAlways(AS_BattleCharacterBaseClass targetChar, AS_ModifierProcessOrder processOrder)
    {
        bool applied = false;
        if(!ConditionValid(targetChar))
        {
            return false;
        }

        foreach(AS_Modifier mod in this.itemDefine.alwaysModifierList)
        {
            if(mod.processOrder == processOrder)
            {
                applied = true;
                // The target is passed as both source and target of the modifier, unlike
                // AS_SkillInstance, which passes sourceChar. This class never assigns the
                // inherited sourceChar.
                mod.Apply(targetChar, targetChar, this.addPower);
            }
        }
        return applied;
    }

    public override bool ApplyOnce(AS_BattleCharacterBaseClass targetChar)
    {
        bool applied = false;
        if(!ConditionValid(targetChar))
        {
            return false;
        }

        foreach(AS_Modifier mod in this.itemDefine.onceModifierList)
        {
            applied = true;
            // Same target-as-source call as ApplyAlways, with no process order filter.
            mod.Apply(targetChar, targetChar, this.addPower);
        }
        return applied;
    }

    public override bool ApplyTurn(AS_BattleCharacterBaseClass targetChar)
    {
        bool applied = false;
        if(!ConditionValid(targetChar))
        {
            return false;
        }

        foreach(AS_Modifier mod in this.itemDefine.turnModifierList)
        {
            applied = true;
            mod.Apply(targetChar, targetChar, this.addPower);
        }
        return applied;
    }

    public override bool ApplySection(AS_BattleCharacterBaseClass targetChar)
    {
        bool applied = false;
        if(!ConditionValid(targetChar))
        {
            return false;
        }

        foreach(AS_Modifier mod in this.itemDefine.sectionModifierList)
        {
            applied = true;
            mod.Apply(targetChar, targetChar, this.addPower);
        }
        return applied;
    }

    /// <summary>
    /// Returns the definition's ID, so for an item this equals its item ID.
    /// </summary>
    public override int GetSingleID()
    {
        return this.itemDefine.ID;
    }

    /// <summary>
    /// Same scan as the skill version, over the item definition's four lists.
    /// </summary>
    public override bool IsSectionExpired()
    {
        foreach(AS_Modifier mod in this.itemDefine.alwaysModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        foreach(AS_Modifier mod in this.itemDefine.turnModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        foreach(AS_Modifier mod in this.itemDefine.sectionModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        foreach(AS_Modifier mod in this.itemDefine.onceModifierList)
        {
            if(mod.isSectionExpired == true)
            {
                return true;
            }
        }
        return false;
    }
}
