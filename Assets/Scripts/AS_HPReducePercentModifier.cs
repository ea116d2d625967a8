/// <summary>
/// Reduces HP by a percentage.
/// </summary>
[System.Serializable]
public class AS_HPReducePercentModifier : AS_Modifier
{
    public AS_HPReducePercentModifier(float _val)
    {
        modifyValue = _val;
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // takes a percentage of the current HP
        float percentage = (float)battleChar.HP / (float)battleChar.MaxHP * 100f;
        battleChar.SetHPPercentage(percentage * (1.0f - (modifyValue + addPower) * 0.01f));
    }
}
