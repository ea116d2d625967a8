/// <summary>
/// Modifiers that mark a character with a blocking state. Paralysis, stun and sleep set applyTime
/// to TURN and have an empty Apply, so they carry only their state tag and the isSectionExpired
/// flag. NoMove and NoSkill set only stateType. Pressure is the only one whose Apply changes a
/// stat: it raises MaxSP.
/// </summary>
public class AS_ParalysisModifier : AS_Modifier
{
    public AS_ParalysisModifier()
    {
        stateType = AS_Modifier.PARALYSIS;
        applyTime = AS_ModifierApplyTime.TURN;

        // A terrain state that lists this modifier reports IsSectionExpired as true, because that
        // check looks for this flag in every list.
        isSectionExpired = true;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {

    }
}

public class AS_StunModifier : AS_Modifier
{
    public AS_StunModifier()
    {
        stateType = AS_Modifier.STUN;
        applyTime = AS_ModifierApplyTime.TURN;

        isSectionExpired = true;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {

    }
}

public class AS_SleepModifier : AS_Modifier
{
    public AS_SleepModifier()
    {
        stateType = AS_Modifier.SLEEP;
        applyTime = AS_ModifierApplyTime.TURN;

        isSectionExpired = true;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {

    }
}

public class AS_NoMoveModifier : AS_Modifier
{
    public AS_NoMoveModifier()
    {
        stateType = AS_Modifier.NO_MOVE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {

    }
}

public class AS_NoSkillModifier : AS_Modifier
{
    public AS_NoSkillModifier()
    {
        stateType = AS_Modifier.NO_SKILL;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {

    }
}

public class AS_PressureModifier : AS_Modifier
{
    /// <summary>
    /// Amount added to the target's MaxSP each time Apply runs.
    /// </summary>
    public int skillSPAdded;

    public AS_PressureModifier(int _val)
    {
        stateType = AS_Modifier.PRESSURE;
        skillSPAdded = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Adds on every call and undoes nothing, so the number of Apply calls decides the total
        // raise.
        battleChar.MaxSP += skillSPAdded;
    }
}
