/// <summary>
/// Heals at the start of each stage.
/// </summary>
[System.Serializable]
public class AS_SectionAddHPModifier : AS_Modifier
{
    public AS_SectionAddHPModifier(float _val)
    {
        applyTime = AS_ModifierApplyTime.SECTION;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Heals a percentage of the target's own MaxHP. With MaxHP 800, modifyValue 10 and
        // addPower 2, AddHP gets (int)(800 * 12 * 0.01) = 96.
        battleChar.AddHP((int)(battleChar.MaxHP * (modifyValue + addPower) * 0.01f));
    }
}
