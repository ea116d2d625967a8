/// <summary>
/// Gives a barrier.
/// </summary>
[System.Serializable]
public class AS_BarrierModifier : AS_Modifier
{
    public AS_BarrierModifier(float _val)
    {
        modifyValue = _val;
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // a percentage of the target's max HP
        battleChar.SetBarrier((int)(battleChar.MaxHP * (modifyValue + addPower) * 0.01f));
    }
}
