/// <summary>
/// Raises heal by a percentage.
/// </summary>
[System.Serializable]
public class AS_HealUpModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_HealUpModifier(float _val)
    {
        stateType = AS_Modifier.HEL_UP;
        modifyValue = _val;
        // With modifyValue 30 the factor is 1.3.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // addPower adds percent points to the factor. A factor of 1.3 with addPower 10 gives 1.4,
        // so Hel 50 becomes 70 after the int cast.
        float val = factor + addPower * 0.01f;
        battleChar.Hel = (int)(battleChar.Hel * val);
    }
}
