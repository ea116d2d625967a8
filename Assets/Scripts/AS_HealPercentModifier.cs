/// <summary>
/// Heals a percentage of max HP.
/// </summary>
[System.Serializable]
public class AS_HealPercentModifier : AS_Modifier
{
    public AS_HealPercentModifier(float _val)
    {
        applyTime = AS_ModifierApplyTime.ONCE;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Heals a percentage of the target's own max HP. MaxHP 800 with modifyValue 10 and
        // addPower 5 heals 800 × 15 × 0.01 = 120.
        battleChar.AddHP((int)(battleChar.MaxHP * (modifyValue + addPower) * 0.01f));
    }
}
