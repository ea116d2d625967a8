/// <summary>
/// Raises attack by a percentage of heal.
/// </summary>
[System.Serializable]
public class AS_BaseAttackUpByHealModifier : AS_Modifier
{
    public AS_BaseAttackUpByHealModifier(float _val)
    {
        stateType = AS_Modifier.STR_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Reads the base heal, not the current one, so other heal modifiers do not change the
        // bonus: Hel 200 with 15 and addPower 5 adds 40 Atk, truncated.
        battleChar.Atk += (int)(battleChar.baseAttr.Hel * (modifyValue + addPower) * 0.01f);
    }
}
