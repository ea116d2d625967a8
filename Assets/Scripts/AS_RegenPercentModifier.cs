/// <summary>
/// Heals a percentage of max HP each turn.
/// </summary>
[System.Serializable]
public class AS_RegenPercentModifier : AS_Modifier
{
    public AS_RegenPercentModifier(float _val)
    {
        stateType = AS_Modifier.HP_REGEN;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Heals a percentage of the bearer's own MaxHP each turn. With MaxHP 1000, modifyValue 5
        // and addPower 0, this passes (int)(1000 * 5 * 0.01) = 50.
        battleChar.RegenAddHP((int)(battleChar.MaxHP * (modifyValue + addPower) * 0.01f));
    }
}
