/// <summary>
/// Raises defence by a percentage.
/// </summary>
[System.Serializable]
public class AS_DefenceUpModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_DefenceUpModifier(float _val)
    {
        stateType = AS_Modifier.DEF_UP;
        modifyValue = _val;
        // With modifyValue 20 the factor is 1.2.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // addPower adds further percent points on top. A factor of 1.2 with addPower 10 gives 1.3,
        // so Def 100 becomes 130, truncated toward zero by the int cast.
        float val = factor + addPower * 0.01f;
        battleChar.Def = (int)(battleChar.Def * val);
    }
}
