/// <summary>
/// Raises max HP by a percentage.
/// </summary>
[System.Serializable]
public class AS_MaxHPUpModifier : AS_Modifier
{
    public AS_MaxHPUpModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
