/// <summary>
/// Reduces HP by a percentage.
/// </summary>
[System.Serializable]
public class AS_HPReducePercentModifier : AS_Modifier
{
    public AS_HPReducePercentModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
