/// <summary>
/// Adds a fixed amount of SP each turn.
/// </summary>
[System.Serializable]
public class AS_TurnAddFixedSPModifier : AS_Modifier
{
    public AS_TurnAddFixedSPModifier(int _val)
    {
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.AddSP((int)modifyValue);
    }
}
