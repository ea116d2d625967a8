/// <summary>
/// Lowers attack by a percentage of the base attack.
/// </summary>
[System.Serializable]
public class AS_BaseAttackDownModifier : AS_Modifier
{
    public AS_BaseAttackDownModifier(float _val)
    {
        stateType = AS_Modifier.STR_DOWN;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.Atk -= (int)(battleChar.baseAttr.Atk * (modifyValue + addPower) * 0.01f);
    }
}
