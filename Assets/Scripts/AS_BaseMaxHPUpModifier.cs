/// <summary>
/// Raises max HP by a percentage of the base HP.
/// </summary>
[System.Serializable]
public class AS_BaseMaxHPUpModifier : AS_Modifier
{
    public AS_BaseMaxHPUpModifier(float _val)
    {
        stateType = AS_Modifier.HP_LIMIT_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.MaxHP += (int)(battleChar.baseAttr.MaxHP * (modifyValue + addPower) * 0.01f);
    }
}
