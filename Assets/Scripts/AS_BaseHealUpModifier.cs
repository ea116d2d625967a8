/// <summary>
/// Raises heal by a percentage of the base heal.
/// </summary>
[System.Serializable]
public class AS_BaseHealUpModifier : AS_Modifier
{
    public AS_BaseHealUpModifier(float _val)
    {
        stateType = AS_Modifier.HEL_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.Hel += (int)(battleChar.baseAttr.Hel * (modifyValue + addPower) * 0.01f);
    }
}
