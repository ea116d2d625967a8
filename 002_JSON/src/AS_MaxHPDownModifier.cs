/// <summary>
/// Lowers max HP by a percentage.
/// </summary>
[System.Serializable]
public class AS_MaxHPDownModifier : AS_Modifier
{
    public AS_MaxHPDownModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
