/// <summary>
/// Gives a barrier.
/// </summary>
[System.Serializable]
public class AS_BarrierModifier : AS_Modifier
{
    public AS_BarrierModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
