/// <summary>
/// Raises attack by a percentage of the base attack.
/// </summary>
[System.Serializable]
public class AS_BaseAttackUpModifier : AS_Modifier
{
    public AS_BaseAttackUpModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
