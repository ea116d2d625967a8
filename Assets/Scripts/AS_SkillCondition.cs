/*
 * Turns a JSON object of condition tags into a list of predicate objects, each of which tests one
 * battle character and reports whether a skill requirement holds. ParseConditionJSONObject walks
 * every key of the object and matches it, ignoring case, against a fixed set of tags. It converts
 * the value to an int, float, enum, element or flag and appends the matching condition subclass to
 * the caller's list. Each subclass keeps that value from construction and compares it in IsValid
 * against the character's fields, its buff bit mask, its battle main's member lists or the current
 * quest ID. Unknown tags are logged and skipped, so one bad key does not stop the remaining keys
 * from parsing.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Base of every condition; the default IsValid accepts any character, so a subclass that does not
/// override it never blocks anything.
/// </summary>
[Serializable]
public abstract class AS_SkillCondition
{
    /// <summary>
    /// Protected, so a condition can only be built as one of the concrete subclasses below.
    /// </summary>
    protected AS_SkillCondition()
    {
    }
    /// <summary>
    /// Returns true when the condition holds for the given character; each subclass overrides this
    /// with its own comparison.
    /// </summary>
    public virtual bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return true;
    }

    /// <summary>
    /// Appends to the given list rather than replacing it, so calling this again adds to conditions
    /// already there. Each recognised key adds exactly one condition, in the order the JSON object
    /// enumerates its entries, so a key that appears twice is checked twice.
    /// </summary>
    public static void ParseConditionJSONObject(List<AS_SkillCondition> list, JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> entry in jsonObject)
        {
            // String.Compare with ignoreCase true returns 0 on a match, so "POS", "Pos" and "pos"
            // all select this branch.
            if (String.Compare(entry.Key, "pos", true) == 0)
            {
                // The cast truncates toward zero, so 2.7 in the JSON becomes slot position 2;
                // integer tags are expected to hold whole numbers.
                int pos = (int) entry.Value.Number;
                list.Add(new AS_PosCondition(pos));
            }
            else if (String.Compare(entry.Key, "col", true) == 0)
            {
                int col = (int) entry.Value.Number;
                list.Add(new AS_ColCondition(col));
            }
            else if (String.Compare(entry.Key, "row", true) == 0)
            {
                int row = (int) entry.Value.Number;
                list.Add(new AS_RowCondition(row));
            }
            else if (String.Compare(entry.Key, "HPOver", true) == 0)
            {
                // The percent is passed on unscaled; the condition constructor multiplies by 0.01,
                // so 50 here becomes a ratio of 0.5.
                float percent = (float) entry.Value.Number;
                list.Add(new AS_HPOverCondition(percent));
            }
            else if (String.Compare(entry.Key, "HPUnder", true) == 0)
            {
                float percent = (float) entry.Value.Number;
                list.Add(new AS_HPUnderCondition(percent));
            }
            else if (String.Compare(entry.Key, "newHPOver", true) == 0)
            {
                float percent = (float) entry.Value.Number;
                list.Add(new AS_NewHPOverCondition(percent));
            }
            else if (String.Compare(entry.Key, "newHPUnder", true) == 0)
            {
                float percent = (float) entry.Value.Number;
                list.Add(new AS_NewHPUnderCondition(percent));
            }
            else if (String.Compare(entry.Key, "type", true) == 0)
            {
                // The number goes through int into the enum; an int with no named AS_UnitType
                // member is still stored as that enum value.
                AS_UnitType type = (AS_UnitType) (int) entry.Value.Number;
                list.Add(new AS_UnitTypeCondition(type));
            }
            else if (String.Compare(entry.Key, "race", true) == 0)
            {
                int race = (int) entry.Value.Number;
                list.Add(new AS_RaceCondition(race));
            }
            else if (String.Compare(entry.Key, "element", true) == 0)
            {
                // This is the one tag whose value is read as a string, handed to
                // AS_Define.ParseElement to become an AS_Element.
                AS_Element element = AS_Define.ParseElement(entry.Value.Str);
                list.Add(new AS_ElementCondition(element));
            }
            else if (String.Compare(entry.Key, "charID", true) == 0)
            {
                int charID = (int) entry.Value.Number;
                list.Add(new AS_CharIDCondition(charID));
            }
            else if (String.Compare(entry.Key, "charIDBegin", true) == 0)
            {
                int charID = (int)entry.Value.Number;
                list.Add(new AS_CharIDBeginCondition(charID));
            }
            else if (String.Compare(entry.Key, "charIDEnd", true) == 0)
            {
                int charID = (int)entry.Value.Number;
                list.Add(new AS_CharIDEndCondition(charID));
            }
            else if (String.Compare(entry.Key, "charIDNot", true) == 0)
            {
                int charID = (int) entry.Value.Number;
                list.Add(new AS_CharIDNotCondition(charID));
            }
            else if (String.Compare(entry.Key, "questID", true) == 0)
            {
                int questID = (int)entry.Value.Number;
                list.Add(new AS_QuestIDCondition(questID));
            }
            else if (String.Compare(entry.Key, "questIDBegin", true) == 0)
            {
                int questID = (int)entry.Value.Number;
                list.Add(new AS_QuestIDBeginCondition(questID));
            }
            else if (String.Compare(entry.Key, "questIDEnd", true) == 0)
            {
                int questID = (int)entry.Value.Number;
                list.Add(new AS_QuestIDEndCondition(questID));
            }
            else if (String.Compare(entry.Key, "questIDNot", true) == 0)
            {
                int questID = (int)entry.Value.Number;
                list.Add(new AS_QuestIDNotCondition(questID));
            }
            else if (String.Compare(entry.Key, "side", true) == 0)
            {
                // The raw int is passed on; AS_SideCondition casts it to AS_Side.
                int side = (int) entry.Value.Number;
                list.Add(new AS_SideCondition(side));
            }
            else if (String.Compare(entry.Key, "dead", true) == 0)
            {
                // Flag tags treat any nonzero number as true and only 0 as false, so 1, 2 and -1
                // all ask for the state to be present.
                bool isDead = entry.Value.Number != 0;
                list.Add(new AS_DeadCondition(isDead));
            }
            else if (String.Compare(entry.Key, "hpFull", true) == 0)
            {
                bool isHpFull = entry.Value.Number != 0;
                list.Add(new AS_HpFullCondition(isHpFull));
            }
            else if (String.Compare(entry.Key, "spFull", true) == 0)
            {
                bool isSpFull = entry.Value.Number != 0;
                list.Add(new AS_SpFullCondition(isSpFull));
            }
            else if (String.Compare(entry.Key, "poison", true) == 0)
            {
                bool isPoison = entry.Value.Number != 0;
                list.Add(new AS_PoisonCondition(isPoison));
            }
            else if (String.Compare(entry.Key, "attackDown", true) == 0)
            {
                bool isAttackDown = entry.Value.Number != 0;
                list.Add(new AS_AttackDownCondition(isAttackDown));
            }
            else if (String.Compare(entry.Key, "defenceDown", true) == 0)
            {
                bool isDefenceDown = entry.Value.Number != 0;
                list.Add(new AS_DefenceDownCondition(isDefenceDown));
            }
            else if (String.Compare(entry.Key, "healDown", true) == 0)
            {
                bool isHealDown = entry.Value.Number != 0;
                list.Add(new AS_HealDownCondition(isHealDown));
            }
            else if (String.Compare(entry.Key, "paralysis", true) == 0)
            {
                bool isParalysis = entry.Value.Number != 0;
                list.Add(new AS_ParalysisCondition(isParalysis));
            }
            else if (String.Compare(entry.Key, "stun", true) == 0)
            {
                bool isStun = entry.Value.Number != 0;
                list.Add(new AS_StunCondition(isStun));
            }
            else if (String.Compare(entry.Key, "sleep", true) == 0)
            {
                bool isSleep = entry.Value.Number != 0;
                list.Add(new AS_SleepCondition(isSleep));
            }
            else if (String.Compare(entry.Key, "bleed", true) == 0)
            {
                bool isBleed = entry.Value.Number != 0;
                list.Add(new AS_BleedCondition(isBleed));
            }
            else if (String.Compare(entry.Key, "noMove", true) == 0)
            {
                bool isNoMove = entry.Value.Number != 0;
                list.Add(new AS_NoMoveCondition(isNoMove));
            }
            else if (String.Compare(entry.Key, "noSkill", true) == 0)
            {
                bool isNoSkill = entry.Value.Number != 0;
                list.Add(new AS_NoSkillCondition(isNoSkill));
            }
            else if (String.Compare(entry.Key, "pressure", true) == 0)
            {
                bool isPressure = entry.Value.Number != 0;
                list.Add(new AS_PressureCondition(isPressure));
            }
            else if (String.Compare(entry.Key, "hpLimitUp", true) == 0)
            {
                bool isHpLimitUp = entry.Value.Number != 0;
                list.Add(new AS_HpLimitUpCondition(isHpLimitUp));
            }
            else if (String.Compare(entry.Key, "hpLimitDown", true) == 0)
            {
                bool isHpLimitDown = entry.Value.Number != 0;
                list.Add(new AS_HpLimitDownCondition(isHpLimitDown));
            }
            else if (String.Compare(entry.Key, "anyNegativeState", true) == 0)
            {
                bool isAnyNegative = entry.Value.Number != 0;
                list.Add(new AS_AnyNegativeCondition(isAnyNegative));
            }
            else if (String.Compare(entry.Key, "singleItem", true) == 0)
            {
                // The value is an item ID; the resulting condition passes only while the character
                // is not using that item.
                int itemID = (int) entry.Value.Number;
                list.Add(new AS_SingleItemCondition(itemID));
            }
            else if (String.Compare(entry.Key, "memberElementAll", true) == 0)
            {
                // The three member-element tags ignore their values; the key alone adds the
                // condition.
                list.Add(new AS_MemberElementAllCondition());
            }
            else if (String.Compare(entry.Key, "memberFireWaterWood", true) == 0)
            {
                list.Add(new AS_MemberFireWaterWoodCondition());
            }
            else if (String.Compare(entry.Key, "memberLightDark", true) == 0)
            {
                list.Add(new AS_MemberLightDarkCondition());
            }
            else if (String.Compare(entry.Key, "barrier", true) == 0)
            {
                bool isHasBarrier = entry.Value.Number != 0;
                list.Add(new AS_HasBarrierCondition(isHasBarrier));
            }
            else if (String.Compare(entry.Key, "memberRaceCount", true) == 0)
            {
                // Read as a minimum, compared with >= against the battle main's member race count.
                int raceCount = (int)entry.Value.Number;
                list.Add(new AS_MemberRaceCountCondition(raceCount));
            }
            else if (String.Compare(entry.Key, "charge", true) == 0)
            {
                bool isCharge = entry.Value.Number != 0;
                list.Add(new AS_ChargeCondition(isCharge));
            }
            else if (String.Compare(entry.Key, "areaAction", true) == 0)
            {
                bool isAreaAction = entry.Value.Number != 0;
                list.Add(new AS_AreaActionCondition(isAreaAction));
            }
            else
            {
                // Unknown keys only produce a warning; nothing is added for them and the loop
                // continues with the next key.
                AS_Log.Warning("ParseCondition : not handled tag: " + entry.Key);
            }
        }
    }
}

/// <summary>
/// Checks only the character's first element, element1, so a match in any other element slot does
/// not count.
/// </summary>
public class AS_ElementCondition : AS_SkillCondition
{
    public AS_Element element;
    public AS_ElementCondition(AS_Element _element)
    {
        element = _element;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.element1 == element;
    }
}

/// <summary>
/// Passes only when the character ID equals the stored one exactly.
/// </summary>
public class AS_CharIDCondition : AS_SkillCondition
{
    public int charID;
    public AS_CharIDCondition(int _charID)
    {
        charID = _charID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.charID == charID;
    }
}

/// <summary>
/// Inclusive lower bound on character ID: with 100 stored, a character with ID 100 passes and one
/// with 99 fails.
/// </summary>
public class AS_CharIDBeginCondition : AS_SkillCondition
{
    public int charID;
    public AS_CharIDBeginCondition(int _charID)
    {
        charID = _charID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.charID >= charID;
    }
}

/// <summary>
/// Inclusive upper bound on character ID: with 199 stored, ID 199 passes and 200 fails.
/// </summary>
public class AS_CharIDEndCondition : AS_SkillCondition
{
    public int charID;
    public AS_CharIDEndCondition(int _charID)
    {
        charID = _charID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.charID <= charID;
    }
}

/// <summary>
/// Passes for every character except the one with the stored ID.
/// </summary>
public class AS_CharIDNotCondition : AS_SkillCondition
{
    public int charID;
    public AS_CharIDNotCondition(int _charID)
    {
        charID = _charID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.charID != charID;
    }
}

/// <summary>
/// Ignores the character and reads the ID from the AS_QuestPrediction singleton, so every character
/// gets the same answer during a given quest.
/// </summary>
public class AS_QuestIDCondition : AS_SkillCondition
{
    public int questID;
    public AS_QuestIDCondition(int _questID)
    {
        questID = _questID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return AS_QuestPrediction.Instance.ID == questID;
    }
}

/// <summary>
/// Inclusive lower bound on the current quest ID; with 10 stored, quests 10 and above pass.
/// </summary>
public class AS_QuestIDBeginCondition : AS_SkillCondition
{
    public int questID;
    public AS_QuestIDBeginCondition(int _questID)
    {
        questID = _questID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return AS_QuestPrediction.Instance.ID >= questID;
    }
}

/// <summary>
/// Inclusive upper bound on the current quest ID; with 10 stored, quests 10 and below pass.
/// </summary>
public class AS_QuestIDEndCondition : AS_SkillCondition
{
    public int questID;
    public AS_QuestIDEndCondition(int _questID)
    {
        questID = _questID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return AS_QuestPrediction.Instance.ID <= questID;
    }
}

/// <summary>
/// Passes in every quest except the one with the stored ID.
/// </summary>
public class AS_QuestIDNotCondition : AS_SkillCondition
{
    public int questID;
    public AS_QuestIDNotCondition(int _questID)
    {
        questID = _questID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return AS_QuestPrediction.Instance.ID != questID;
    }
}

/// <summary>
/// Compares the character's selfSide with a side given as a raw integer in the JSON.
/// </summary>
public class AS_SideCondition : AS_SkillCondition
{
    public AS_Side side;
    public AS_SideCondition(int _side)
    {
        // The cast happens once here, so IsValid compares enum values without converting again.
        side = (AS_Side) _side;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.selfSide == side;
    }
}

/// <summary>
/// Passes when the character's element1 equals either of the two stored elements; the character's
/// other element slots are not consulted.
/// </summary>
public class AS_MultiElementCondition : AS_SkillCondition
{
    public AS_Element element1;
    public AS_Element element2;
    public AS_MultiElementCondition(AS_Element _element1, AS_Element _element2)
    {
        element1 = _element1;
        element2 = _element2;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.element1 == element1 || battleChar.element1 == element2;
    }
}

/// <summary>
/// A true flag requires the CHAR_DEAD state; a false flag requires any other state.
/// </summary>
public class AS_DeadCondition : AS_SkillCondition
{
    public bool isDead;
    public AS_DeadCondition(bool _isDead)
    {
        isDead = _isDead;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        // Equivalent to asking whether being dead matches isDead: dead with isDead false returns
        // false.
        return battleChar.state == AS_CharacterState.CHAR_DEAD ? isDead : !isDead;
    }
}

/// <summary>
/// HP at or above MaxHP counts as full, only HP below MaxHP counts as not full; with HP 100 of 100
/// and isHpFull true the check passes.
/// </summary>
public class AS_HpFullCondition : AS_SkillCondition
{
    public bool isHpFull;
    public AS_HpFullCondition(bool _isHpFull)
    {
        isHpFull = _isHpFull;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.HP < battleChar.MaxHP ? !isHpFull : isHpFull;
    }
}

/// <summary>
/// Same rule as the HP check but on SP: SP below MaxSP is not full, anything else is full.
/// </summary>
public class AS_SpFullCondition : AS_SkillCondition
{
    public bool isSpFull;
    public AS_SpFullCondition(bool _isSpFull)
    {
        isSpFull = _isSpFull;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.SP < battleChar.MaxSP ? !isSpFull : isSpFull;
    }
}

/// <summary>
/// Inclusive threshold on current HP as a fraction of MaxHP: percent 30 gives 0.3, so HP 30 of 100
/// passes and 31 of 100 fails.
/// </summary>
public class AS_HPUnderCondition : AS_SkillCondition
{
    public float targetHPRatio;
    public AS_HPUnderCondition(float percent)
    {
        // Converts the JSON percent to a ratio once, so IsValid compares two fractions directly.
        targetHPRatio = percent * 0.01f;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        // Both operands are cast to float; integer division would yield 0 for any HP below MaxHP
        // and break the comparison.
        return (float)battleChar.HP / (float)battleChar.MaxHP <= targetHPRatio;
    }
}

/// <summary>
/// Inclusive lower threshold: percent 50 gives 0.5, so HP 50 of 100 passes and 49 of 100 fails.
/// </summary>
public class AS_HPOverCondition : AS_SkillCondition
{
    public float targetHPRatio;
    public AS_HPOverCondition(float percent)
    {
        targetHPRatio = percent * 0.01f;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return (float)battleChar.HP / (float)battleChar.MaxHP >= targetHPRatio;
    }
}

/// <summary>
/// Same test as the HP-under check but on newHP instead of HP, still divided by MaxHP.
/// </summary>
public class AS_NewHPUnderCondition : AS_SkillCondition
{
    public float targetHPRatio;
    public AS_NewHPUnderCondition(float percent)
    {
        targetHPRatio = percent * 0.01f;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return (float)battleChar.newHP / (float)battleChar.MaxHP <= targetHPRatio;
    }
}

/// <summary>
/// Same test as the HP-over check but on newHP instead of HP.
/// </summary>
public class AS_NewHPOverCondition : AS_SkillCondition
{
    public float targetHPRatio;
    public AS_NewHPOverCondition(float percent)
    {
        targetHPRatio = percent * 0.01f;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return (float)battleChar.newHP / (float)battleChar.MaxHP >= targetHPRatio;
    }
}

/// <summary>
/// The JSON position is 1-based while selfSlotID is 0-based, hence the +1: slot 0 matches pos 1 and
/// slot 8 matches pos 9.
/// </summary>
public class AS_PosCondition : AS_SkillCondition
{
    public int pos;
    public AS_PosCondition(int _pos)
    {
        pos = _pos;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.selfSlotID + 1 == pos;
    }
}

/// <summary>
/// Maps the character's slot to a row number and compares it with the stored row.
/// </summary>
public class AS_RowCondition : AS_SkillCondition
{
    public int row;
    /// <summary>
    /// Indexed by selfSlotID, nine slots: the row cycles 1, 2, 3 every three slots, so slots 0, 3
    /// and 6 are row 1 and slot 4 is row 2.
    /// </summary>
    int[] posRowMapping = { 1,2,3,1,2,3,1,2,3 };

    public AS_RowCondition(int _row)
    {
        row = _row;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return posRowMapping[battleChar.selfSlotID] == row;
    }
}

/// <summary>
/// Maps the character's slot to a column number and compares it with the stored column.
/// </summary>
public class AS_ColCondition : AS_SkillCondition
{
    public int col;
    /// <summary>
    /// Indexed by selfSlotID: slots 0 to 2 are column 1, 3 to 5 column 2 and 6 to 8 column 3, so
    /// slot 4 sits in row 2, column 2.
    /// </summary>
    int[] posColMapping = { 1,1,1,2,2,2,3,3,3 };

    public AS_ColCondition(int _col)
    {
        col = _col;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return posColMapping[battleChar.selfSlotID] == col;
    }
}

/// <summary>
/// Compares only the character's type1 with the stored unit type.
/// </summary>
public class AS_UnitTypeCondition : AS_SkillCondition
{
    public AS_UnitType type;
    public AS_UnitTypeCondition(AS_UnitType _type)
    {
        type = _type;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.type1 == type;
    }
}

/// <summary>
/// Matches either of the character's two race fields: with race 3 and race2 5, a stored race of 3
/// or 5 passes.
/// </summary>
public class AS_RaceCondition : AS_SkillCondition
{
    public int race;
    public AS_RaceCondition(int _race)
    {
        race = _race;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.race == race || battleChar.race2 == race;
    }
}

/// <summary>
/// Buff checks share one pattern: (buffState &amp; mask) == mask is true only when every bit of the
/// mask is set, and that result is compared with the flag, so a false flag requires the state to be
/// absent.
/// </summary>
public class AS_PoisonCondition : AS_SkillCondition
{
    public bool isPoison;
    public AS_PoisonCondition(bool _isPoison)
    {
        isPoison = _isPoison;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.POISON) == AS_Modifier.POISON;
        return isPoison == result;
    }
}

/// <summary>
/// Tests the STR_DOWN bit of buffState against the flag.
/// </summary>
public class AS_AttackDownCondition : AS_SkillCondition
{
    public bool isAttackDown;
    public AS_AttackDownCondition(bool _isAttackDown)
    {
        isAttackDown = _isAttackDown;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.STR_DOWN) == AS_Modifier.STR_DOWN;
        return isAttackDown == result;
    }
}

/// <summary>
/// Tests the DEF_DOWN bit of buffState against the flag.
/// </summary>
public class AS_DefenceDownCondition : AS_SkillCondition
{
    public bool isDefenceDown;
    public AS_DefenceDownCondition(bool _isDefenceDown)
    {
        isDefenceDown = _isDefenceDown;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.DEF_DOWN) == AS_Modifier.DEF_DOWN;
        return isDefenceDown == result;
    }
}

/// <summary>
/// Tests the HEL_DOWN bit of buffState against the flag.
/// </summary>
public class AS_HealDownCondition : AS_SkillCondition
{
    public bool isHealDown;
    public AS_HealDownCondition(bool _isHealDown)
    {
        isHealDown = _isHealDown;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.HEL_DOWN) == AS_Modifier.HEL_DOWN;
        return isHealDown == result;
    }
}

/// <summary>
/// Tests the PARALYSIS bit of buffState against the flag.
/// </summary>
public class AS_ParalysisCondition : AS_SkillCondition
{
    public bool isParalysis;
    public AS_ParalysisCondition(bool _isParalysis)
    {
        isParalysis = _isParalysis;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.PARALYSIS) == AS_Modifier.PARALYSIS;
        return isParalysis == result;
    }
}

/// <summary>
/// Tests the STUN bit of buffState against the flag.
/// </summary>
public class AS_StunCondition : AS_SkillCondition
{
    public bool isStun;
    public AS_StunCondition(bool _isStun)
    {
        isStun = _isStun;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.STUN) == AS_Modifier.STUN;
        return isStun == result;
    }
}

/// <summary>
/// Tests the SLEEP bit of buffState against the flag.
/// </summary>
public class AS_SleepCondition : AS_SkillCondition
{
    public bool isSleep;
    public AS_SleepCondition(bool _isSleep)
    {
        isSleep = _isSleep;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.SLEEP) == AS_Modifier.SLEEP;
        return isSleep == result;
    }
}


/// <summary>
/// Tests the BLEED bit of buffState against the flag.
/// </summary>
public class AS_BleedCondition : AS_SkillCondition
{
    public bool isBleed;
    public AS_BleedCondition(bool _isBleed)
    {
        isBleed = _isBleed;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.BLEED) == AS_Modifier.BLEED;
        return isBleed == result;
    }
}

/// <summary>
/// Tests the NO_MOVE bit of buffState against the flag.
/// </summary>
public class AS_NoMoveCondition : AS_SkillCondition
{
    public bool isNoMove;
    public AS_NoMoveCondition(bool _isNoMove)
    {
        isNoMove = _isNoMove;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.NO_MOVE) == AS_Modifier.NO_MOVE;
        return isNoMove == result;
    }
}

/// <summary>
/// Tests the NO_SKILL bit of buffState against the flag.
/// </summary>
public class AS_NoSkillCondition : AS_SkillCondition
{
    public bool isNoSkill;
    public AS_NoSkillCondition(bool _isNoSkill)
    {
        isNoSkill = _isNoSkill;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.NO_SKILL) == AS_Modifier.NO_SKILL;
        return isNoSkill == result;
    }
}

/// <summary>
/// Tests the PRESSURE bit of buffState against the flag.
/// </summary>
public class AS_PressureCondition : AS_SkillCondition
{
    public bool isPressure;
    public AS_PressureCondition(bool _isPressure)
    {
        isPressure = _isPressure;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.PRESSURE) == AS_Modifier.PRESSURE;
        return isPressure == result;
    }
}

/// <summary>
/// Tests the HP_LIMIT_UP bit of buffState against the flag.
/// </summary>
public class AS_HpLimitUpCondition : AS_SkillCondition
{
    public bool isHpLimitUp;
    public AS_HpLimitUpCondition(bool _isHpLimitUp)
    {
        isHpLimitUp = _isHpLimitUp;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.HP_LIMIT_UP) == AS_Modifier.HP_LIMIT_UP;
        return isHpLimitUp == result;
    }
}

/// <summary>
/// Tests the HP_LIMIT_DOWN bit of buffState against the flag.
/// </summary>
public class AS_HpLimitDownCondition : AS_SkillCondition
{
    public bool isHpLimitDown;
    public AS_HpLimitDownCondition(bool _isHpLimitDown)
    {
        isHpLimitDown = _isHpLimitDown;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        bool result = (battleChar.buffState & AS_Modifier.HP_LIMIT_DOWN) == AS_Modifier.HP_LIMIT_DOWN;
        return isHpLimitDown == result;
    }
}

/// <summary>
/// Unlike the single-bit checks, asks HaveAbnormalState about the whole ALL_NEGATIVE_STATE mask and
/// compares its answer with the flag.
/// </summary>
public class AS_AnyNegativeCondition : AS_SkillCondition
{
    public bool isValid;
    public AS_AnyNegativeCondition(bool _isValid)
    {
        isValid = _isValid;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.HaveAbnormalState(AS_Modifier.ALL_NEGATIVE_STATE) == isValid;
    }
}

/// <summary>
/// Passes only while IsUsingItem reports false for the stored item ID; once the character is using
/// that item the condition fails.
/// </summary>
public class AS_SingleItemCondition : AS_SkillCondition
{
    public int itemID;
    public AS_SingleItemCondition(int _itemID)
    {
        itemID = _itemID;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return !battleChar.IsUsingItem(itemID);
    }
}

/// <summary>
/// Passes only when all five elements (fire, water, wood, light and dark) are present among the
/// members of the character's battle main.
/// </summary>
public class AS_MemberElementAllCondition : AS_SkillCondition
{
    public AS_MemberElementAllCondition()
    {
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        AS_BattleMainBaseClass battleMain = battleChar.battleMain;
        // The element list is rebuilt on every call before any HaveMemberElement query, instead of
        // relying on a list built by an earlier call.
        battleMain.BuildMemberElementList();
        if (!battleMain.HaveMemberElement(AS_Element.ELE_FIRE))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_WATER))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_WOOD))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_LIGHT))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_DARK))
            return false;
        return true;
    }
}

/// <summary>
/// Requires fire, water and wood all present and both light and dark absent; one light member makes
/// it fail even with the other three present.
/// </summary>
public class AS_MemberFireWaterWoodCondition : AS_SkillCondition
{
    public AS_MemberFireWaterWoodCondition()
    {
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        AS_BattleMainBaseClass battleMain = battleChar.battleMain;
        // Rebuilt here as well before the five queries below.
        battleMain.BuildMemberElementList();
        if (!battleMain.HaveMemberElement(AS_Element.ELE_FIRE))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_WATER))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_WOOD))
            return false;
        if (battleMain.HaveMemberElement(AS_Element.ELE_LIGHT))
            return false;
        if (battleMain.HaveMemberElement(AS_Element.ELE_DARK))
            return false;
        return true;
    }
}

/// <summary>
/// Mirror of the fire-water-wood check: light and dark must both be present and fire, water and
/// wood all absent.
/// </summary>
public class AS_MemberLightDarkCondition : AS_SkillCondition
{
    public AS_MemberLightDarkCondition()
    {
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        AS_BattleMainBaseClass battleMain = battleChar.battleMain;
        // Rebuilt here as well before the five queries below.
        battleMain.BuildMemberElementList();
        if (battleMain.HaveMemberElement(AS_Element.ELE_FIRE))
            return false;
        if (battleMain.HaveMemberElement(AS_Element.ELE_WATER))
            return false;
        if (battleMain.HaveMemberElement(AS_Element.ELE_WOOD))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_LIGHT))
            return false;
        if (!battleMain.HaveMemberElement(AS_Element.ELE_DARK))
            return false;
        return true;
    }
}

/// <summary>
/// Compares the battle main's member race count against a minimum read from the JSON.
/// </summary>
public class AS_MemberRaceCountCondition : AS_SkillCondition
{
    private int raceCount;
    public AS_MemberRaceCountCondition(int _raceCount)
    {
        raceCount = _raceCount;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        AS_BattleMainBaseClass battleMain = battleChar.battleMain;
        // The race list is rebuilt before GetMemberRaceCount is read, in the same way as the
        // element lists.
        battleMain.BuildMemberRaceList();
        // Inclusive minimum: with 3 stored, a count of 3 or more passes and 2 fails.
        return battleMain.GetMemberRaceCount() >= raceCount;
    }
}

/// <summary>
/// A barrier value above 0 counts as having a barrier; 0 or below counts as none.
/// </summary>
public class AS_HasBarrierCondition : AS_SkillCondition
{
    public bool hasBarrier;
    public AS_HasBarrierCondition(bool _hasBarrier)
    {
        hasBarrier = _hasBarrier;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.barrier > 0 ? hasBarrier : !hasBarrier;
    }
}

/// <summary>
/// Passes when the character's isCharge equals the stored flag.
/// </summary>
public class AS_ChargeCondition : AS_SkillCondition
{
    public bool isCharge;
    public AS_ChargeCondition(bool _isCharge)
    {
        isCharge = _isCharge;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        return battleChar.isCharge == isCharge;
    }
}

/// <summary>
/// Checks whether the character's current action covers an area rather than a single target.
/// </summary>
public class AS_AreaActionCondition : AS_SkillCondition
{
    public bool isAreaAction;
    public AS_AreaActionCondition(bool _isAreaAction)
    {
        isAreaAction = _isAreaAction;
    }
    public override bool IsValid(AS_BattleCharacterBaseClass battleChar)
    {
        // With no current action this returns false whatever the flag. Otherwise a true flag
        // passes for any actionArea other than SINGLE, and a false flag passes only for SINGLE.
        if (battleChar.GetCurAction() != null &&
            isAreaAction !=
            (battleChar.GetCurAction().actionArea == AS_ActionArea.SINGLE))
            return true;
        return false;
    }
}
