/// <summary>
/// Raises attack by a percentage of the base attack.
/// </summary>
[System.Serializable]
public class AS_BaseAttackUpModifier : AS_Modifier
{
    public AS_BaseAttackUpModifier(float _val)
    {
        stateType = AS_Modifier.STR_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.Atk += (int)(battleChar.baseAttr.Atk * (modifyValue + addPower) * 0.01f);
    }
}
