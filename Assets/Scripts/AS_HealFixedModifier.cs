/// <summary>
/// Heals a fixed amount.
/// </summary>
[System.Serializable]
public class AS_HealFixedModifier : AS_Modifier
{
    public AS_HealFixedModifier(float _val)
    {
        applyTime = AS_ModifierApplyTime.ONCE;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // The amount is modifyValue itself, not a percentage, with its fraction dropped: 12.7
        // heals 12. addPower is not used.
        battleChar.AddHP((int)modifyValue);
    }
}
