/// <summary>
/// Raises max HP by a percentage of heal.
/// </summary>
[System.Serializable]
public class AS_BaseMaxHPUpByHealModifier : AS_Modifier
{
    public AS_BaseMaxHPUpByHealModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
