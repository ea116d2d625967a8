/// <summary>
/// Revives a dead fighter.
/// </summary>
[System.Serializable]
public class AS_ReviveModifier : AS_Modifier
{
    public AS_ReviveModifier()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Runs once and sets no modifyValue; sourceChar and addPower play no part, only the target
        // is revived.
        battleChar.Revive(false);
    }
}
