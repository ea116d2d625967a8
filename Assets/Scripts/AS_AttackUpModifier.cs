/// <summary>
/// Raises attack by a percentage.
/// </summary>
[System.Serializable]
public class AS_AttackUpModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_AttackUpModifier(float _val)
    {
        stateType = AS_Modifier.STR_UP;
        modifyValue = _val;
        // For example, a value of 20 gives a factor of 1.2.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor + addPower * 0.01f;
        // With addPower 10 the multiplier is 1.3, so Atk 100 becomes 130, truncated. It scales the
        // current Atk, so it compounds whatever earlier modifiers in the pass did.
        battleChar.Atk = (int)(battleChar.Atk * val);
    }
}
