/// <summary>
/// Adds SP.
/// </summary>
[System.Serializable]
public class AS_AddSPModifier : AS_Modifier
{
    public AS_AddSPModifier(int _val)
    {
        applyTime = AS_ModifierApplyTime.ONCE;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Ignores addPower; the fighter's AddSP clamps SP to 0..MaxSP and does nothing once it is
        // dead, so a negative value drains SP.
        battleChar.AddSP((int)modifyValue);
    }
}
