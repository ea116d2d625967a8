/// <summary>
/// Lowers attack by a percentage of the base attack.
/// </summary>
[System.Serializable]
public class AS_BaseAttackDownModifier : AS_Modifier
{
    public AS_BaseAttackDownModifier(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
