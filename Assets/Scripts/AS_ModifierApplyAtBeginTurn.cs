/// <summary>
/// Six damage-over-time modifiers for poison and bleed. Each one tags itself with its state and
/// sets applyTime to TURN. Apply works out a float damage value from the target's
/// poisonDamageFactor or bleedDamageFactor. That value comes from one of three sources: the source
/// character's current Atk, its baseAttr.Atk, or a fixed amount. The result is cut to an int and
/// handed to the target's AbnormalSubHP together with the state tag, so the hit is recorded as
/// poison or bleed damage.
/// </summary>
public class AS_PoisonModifier : AS_Modifier
{
    public AS_PoisonModifier(float _ratio)
    {
        stateType = AS_Modifier.POISON;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _ratio;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // modifyValue plus addPower is read as a percent of the source's current Atk, then scaled
        // by the target's poison factor. For example, factor 1.0, Atk 200, modifyValue 10 and
        // addPower 5 give 200 * 15 * 0.01 = 30. The int cast drops fractions, so 29.9 becomes 29.
        float damage = (battleChar.poisonDamageFactor * (sourceChar.Atk * (modifyValue + addPower) * 0.01f));
        battleChar.AbnormalSubHP((int)damage, AS_Modifier.POISON);
    }
}

public class AS_PoisonByBaseAttackModifier : AS_Modifier
{
    public AS_PoisonByBaseAttackModifier(float _ratio)
    {
        stateType = AS_Modifier.POISON;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _ratio;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Reads baseAttr.Atk instead of Atk. Changes that AS_AttackDownModifier writes to Atk
        // therefore do not lower this damage.
        float damage = (battleChar.poisonDamageFactor * (sourceChar.baseAttr.Atk * (modifyValue + addPower) * 0.01f));
        battleChar.AbnormalSubHP((int)damage, AS_Modifier.POISON);
    }
}

public class AS_PoisonFixedModifier : AS_Modifier
{
    public AS_PoisonFixedModifier(int _damage)
    {
        stateType = AS_Modifier.POISON;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _damage;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Fixed damage ignores addPower and the source's stats. Only the target's poison factor
        // scales it, so 50 with factor 1.5 gives 75.
        float damage = (battleChar.poisonDamageFactor * modifyValue);
        battleChar.AbnormalSubHP((int)damage, AS_Modifier.POISON);
    }
}


public class AS_BleedModifier : AS_Modifier
{
    public AS_BleedModifier(float _ratio)
    {
        stateType = AS_Modifier.BLEED;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _ratio;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Same formula as the current-Atk poison case, but scaled by bleedDamageFactor and tagged
        // as BLEED.
        float damage = (battleChar.bleedDamageFactor * (sourceChar.Atk * (modifyValue + addPower) * 0.01f));
        battleChar.AbnormalSubHP((int)damage, AS_Modifier.BLEED);
    }
}

public class AS_BleedByBaseAttackModifier : AS_Modifier
{
    public AS_BleedByBaseAttackModifier(float _ratio)
    {
        stateType = AS_Modifier.BLEED;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _ratio;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Base-attack bleed uses baseAttr.Atk, so changes to the source's current Atk do not reach
        // it.
        float damage = (battleChar.bleedDamageFactor * (sourceChar.baseAttr.Atk * (modifyValue + addPower) * 0.01f));
        battleChar.AbnormalSubHP((int)damage, AS_Modifier.BLEED);
    }
}

public class AS_BleedFixedModifier : AS_Modifier
{
    public AS_BleedFixedModifier(int _damage)
    {
        stateType = AS_Modifier.BLEED;
        applyTime = AS_ModifierApplyTime.TURN;
        modifyValue = _damage;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Fixed bleed damage scaled only by the target's bleedDamageFactor. addPower has no
        // effect.
        float damage = (battleChar.bleedDamageFactor * modifyValue);
        battleChar.AbnormalSubHP((int)damage, AS_Modifier.BLEED);
    }
}
