/// <summary>
/// Raises max HP by a percentage of heal.
/// </summary>
[System.Serializable]
public class AS_BaseMaxHPUpByHealModifier : AS_Modifier
{
    public AS_BaseMaxHPUpByHealModifier(float _val)
    {
        stateType = AS_Modifier.HP_LIMIT_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.MaxHP += (int)(battleChar.baseAttr.Hel * (modifyValue + addPower) * 0.01f);
    }
}
