/// <summary>
/// Lowers max HP by a percentage of the base HP.
/// </summary>
[System.Serializable]
public class AS_BaseMaxHPDownModifier : AS_Modifier
{
    public AS_BaseMaxHPDownModifier(float _val)
    {
        stateType = AS_Modifier.HP_LIMIT_DOWN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.MaxHP -= (int)(battleChar.baseAttr.MaxHP * (modifyValue + addPower) * 0.01f);
    }
}
