/// <summary>
/// Modifiers that carry one int (an action, skill, mode, body-effect or race ID) and pass it to the
/// matching method on the target character. None of them set stateType, applyTime or processOrder,
/// so each one keeps the base class values. They also ignore sourceChar and addPower, so what they
/// do depends only on the stored ID.
/// </summary>
public class AS_ChangeNormalAction : AS_Modifier
{
    /// <summary>
    /// Passed to ChangeNormalAction as it stands. Nothing here checks that the ID is valid.
    /// </summary>
    public int actionID;

    public AS_ChangeNormalAction(int _actionID)
    {
        actionID = _actionID;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ChangeNormalAction(actionID);
    }
}

public class AS_ChangeNormalSkill : AS_Modifier
{
    public int skillID;

    public AS_ChangeNormalSkill(int _skillID)
    {
        skillID = _skillID;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ChangeNormalSkill(skillID);
    }
}

public class AS_ChangeMode : AS_Modifier
{
    /// <summary>
    /// Stored at construction and never changed afterwards.
    /// </summary>
    private int mode;

    public AS_ChangeMode(int _mode)
    {
        mode = _mode;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ChangeMode(mode);
    }
}

public class AS_CommonBodyEffect : AS_Modifier
{
    /// <summary>
    /// Passed to AddCommonBodyEffectID, which is an add call rather than a replace.
    /// </summary>
    private int mode;

    public AS_CommonBodyEffect(int _mode)
    {
        mode = _mode;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.AddCommonBodyEffectID(mode);
    }
}

public class AS_ForceDefZeroRaceModifier : AS_Modifier
{
    /// <summary>
    /// Race value handed to ForceDefZeroRace. Any race check is done on the character side.
    /// </summary>
    private int race;

    public AS_ForceDefZeroRaceModifier(int _race)
    {
        race = _race;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ForceDefZeroRace(race);
    }
}

public class AS_ForceDefHalfRaceModifier : AS_Modifier
{
    /// <summary>
    /// Race value handed to ForceDefHalfRace, which mirrors the zero-defence variant.
    /// </summary>
    private int race;

    public AS_ForceDefHalfRaceModifier(int _race)
    {
        race = _race;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ForceDefHalfRace(race);
    }
}
