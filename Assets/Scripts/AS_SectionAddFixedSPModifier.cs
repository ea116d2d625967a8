/// <summary>
/// Adds a fixed amount of SP at the start of each stage.
/// </summary>
[System.Serializable]
public class AS_SectionAddFixedSPModifier : AS_Modifier
{
    public AS_SectionAddFixedSPModifier(int _val)
    {
        applyTime = AS_ModifierApplyTime.SECTION;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.AddSP((int)modifyValue);
    }
}
