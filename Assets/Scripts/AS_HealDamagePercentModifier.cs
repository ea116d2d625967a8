/// <summary>
/// Heals by a percentage of the damage dealt.
/// </summary>
[System.Serializable]
public class AS_HealDamagePercentModifier : AS_Modifier
{
    public AS_HealDamagePercentModifier(float _val)
    {
        modifyValue = _val;
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // a percentage of the damage the source dealt in its action
        battleChar.AddHP((int)(sourceChar.curActionTotalDamage * (modifyValue + addPower) * 0.01f));
    }
}
