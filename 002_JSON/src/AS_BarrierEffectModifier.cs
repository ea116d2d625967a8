/// <summary>
/// Sets the barrier's effect.
/// </summary>
[System.Serializable]
public class AS_BarrierEffectModifier : AS_Modifier
{
    public AS_BarrierEffectModifier(int _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
