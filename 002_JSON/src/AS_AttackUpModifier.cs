/// <summary>
/// Raises attack by a percentage.
/// </summary>
[System.Serializable]
public class AS_AttackUpModifier : AS_Modifier
{
    public AS_AttackUpModifier(float _val)
    {
        stateType = AS_Modifier.STR_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
