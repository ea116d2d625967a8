/// <summary>
/// Raises heal by a percentage of the base heal.
/// </summary>
[System.Serializable]
public class AS_BaseHealUpModifier : AS_Modifier
{
    public AS_BaseHealUpModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
