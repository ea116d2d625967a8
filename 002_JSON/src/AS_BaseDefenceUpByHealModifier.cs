/// <summary>
/// Raises defence by a percentage of heal.
/// </summary>
[System.Serializable]
public class AS_BaseDefenceUpByHealModifier : AS_Modifier
{
    public AS_BaseDefenceUpByHealModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
