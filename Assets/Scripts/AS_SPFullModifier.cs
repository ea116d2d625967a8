/// <summary>
/// Fills SP.
/// </summary>
[System.Serializable]
public class AS_SPFullModifier : AS_Modifier
{
    public AS_SPFullModifier()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Runs once and needs no modifyValue; the target's SP is filled whatever sourceChar or
        // addPower are.
        battleChar.FillSP();
    }
}
