/// <summary>
/// Heals by a percentage of the damage dealt.
/// </summary>
[System.Serializable]
public class AS_HealDamagePercentModifier : AS_Modifier
{
    public AS_HealDamagePercentModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
