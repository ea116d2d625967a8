/// <summary>
/// Lowers defence by a percentage of the base defence.
/// </summary>
[System.Serializable]
public class AS_BaseDefenceDownModifier : AS_Modifier
{
    public AS_BaseDefenceDownModifier(float _val)
    {
        stateType = AS_Modifier.DEF_DOWN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.Def -= (int)(battleChar.baseAttr.Def * (modifyValue + addPower) * 0.01f);
    }
}
