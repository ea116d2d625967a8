/// <summary>
/// Lowers max HP by a percentage.
/// </summary>
[System.Serializable]
public class AS_MaxHPDownModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_MaxHPDownModifier(float _val)
    {
        stateType = AS_Modifier.HP_LIMIT_DOWN;
        modifyValue = _val;
        // This is a down-scaling factor: modifyValue 20 gives 0.8.
        factor = 1.0f - (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // addPower lowers the factor further. A factor of 0.8 with addPower 10 gives 0.7, so MaxHP
        // 1000 becomes 700, truncated by the int cast.
        float val = factor - addPower * 0.01f;
        battleChar.MaxHP = (int)(battleChar.MaxHP * val);
    }
}
