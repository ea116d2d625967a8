/// <summary>
/// Raises defence by a percentage.
/// </summary>
[System.Serializable]
public class AS_DefenceUpModifier : AS_Modifier
{
    public AS_DefenceUpModifier(float _val)
    {
        stateType = AS_Modifier.DEF_UP;
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
