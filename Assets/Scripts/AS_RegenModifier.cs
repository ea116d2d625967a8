/// <summary>
/// Heals each turn.
/// </summary>
[System.Serializable]
public class AS_RegenModifier : AS_Modifier
{
    public AS_RegenModifier(float _val)
    {
        stateType = AS_Modifier.HP_REGEN;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // A percentage of the caster's Hel: with Hel 500, value 10 and addPower 5, 500 × 15 × 0.01
        // heals 75, fractions dropped.
        battleChar.RegenAddHP((int)(sourceChar.Hel * (modifyValue + addPower) * 0.01f));
    }
}
