/// <summary>
/// Raises heal by a percentage.
/// </summary>
[System.Serializable]
public class AS_HealUpModifier : AS_Modifier
{
    public AS_HealUpModifier(float _val)
    {
        stateType = AS_Modifier.HEL_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
