/// <summary>
/// Sets the barrier's effect.
/// </summary>
[System.Serializable]
public class AS_BarrierEffectModifier : AS_Modifier
{
    public AS_BarrierEffectModifier(int _val)
    {
        modifyValue = _val;
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // The fighter redraws the barrier visual only while barrier is above 0; otherwise the ID
        // waits for the next SetBarrier. addPower is ignored.
        battleChar.SetBarrierEffect((int)modifyValue);
    }
}
