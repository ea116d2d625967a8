/// <summary>
/// Lowers heal by a percentage of the base heal.
/// </summary>
[System.Serializable]
public class AS_BaseHealDownModifier : AS_Modifier
{
    public AS_BaseHealDownModifier(float _val)
    {
        stateType = AS_Modifier.HEL_DOWN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.Hel -= (int)(battleChar.baseAttr.Hel * (modifyValue + addPower) * 0.01f);
    }
}
