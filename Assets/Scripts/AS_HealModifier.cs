/// <summary>
/// Heals once.
/// </summary>
[System.Serializable]
public class AS_HealModifier : AS_Modifier
{
    public AS_HealModifier(float _val)
    {
        applyTime = AS_ModifierApplyTime.ONCE;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // a percentage of the healer's heal
        battleChar.AddHP((int)(sourceChar.Hel * (modifyValue + addPower) * 0.01f));
    }
}
