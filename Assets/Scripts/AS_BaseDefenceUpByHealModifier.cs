/// <summary>
/// Raises defence by a percentage of heal.
/// </summary>
[System.Serializable]
public class AS_BaseDefenceUpByHealModifier : AS_Modifier
{
    public AS_BaseDefenceUpByHealModifier(float _val)
    {
        stateType = AS_Modifier.DEF_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Reads baseAttr.Hel, so heal modifiers in the same pass do not change it: base heal 150
        // with 10 and addPower 0 adds 15 Def, truncated toward zero.
        battleChar.Def += (int)(battleChar.baseAttr.Hel * (modifyValue + addPower) * 0.01f);
    }
}
