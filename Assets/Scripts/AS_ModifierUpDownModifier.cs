/*
 * Percentage modifiers that change a character's combat and drop values. Multiplier types store
 * factor = 1 ± modifyValue/100 when they are built. On Apply they shift that factor by
 * addPower/100 and multiply the target's current value, so several such modifiers compound.
 * Critical and drop-rate types instead add modifyValue + addPower straight onto a running total.
 * Atk, Def and Hel are cut to int after each multiply.
 */
using System;



/* Damage up down */
[System.Serializable]
public class AS_DamageDownModifier : AS_Modifier
{
    /// <summary>
    /// Precomputed multiplier, where below 1 means less damage. Apply reads it and lowers it
    /// further by addPower.
    /// </summary>
    public float factor = 1.0f;

    public AS_DamageDownModifier(float _val)
    {
        stateType = AS_Modifier.DAMAGE_DOWN;
        modifyValue = _val;
        // A value of 20 gives a factor of 0.8. A value of 100 gives 0, and values above 100 give a
        // negative factor.
        factor = 1.0f - (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // addPower deepens the reduction. For example, factor 0.8 with addPower 5 gives 0.75,
        // which turns DamageFactor 1.0 into 0.75.
        float val = factor - addPower * 0.01f;
        battleChar.DamageFactor = battleChar.DamageFactor * val;
    }
}

[System.Serializable]
public class AS_DamageUpModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_DamageUpModifier(float _val)
    {
        stateType = AS_Modifier.DAMAGE_UP;
        modifyValue = _val;
        // A value of 30 gives a factor of 1.3. With addPower 10, Apply multiplies by 1.4.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor + addPower * 0.01f;
        battleChar.DamageFactor = battleChar.DamageFactor * val;
    }
}


[System.Serializable]
public class AS_CriticalFactorModifier : AS_Modifier
{
    public AS_CriticalFactorModifier(float _val)
    {
        // The sign of the value picks the tag. Zero gives stateType 0, which adds no bit when
        // OR-ed into a terrain state's buffStateType.
        if (_val > 0)
        {
            stateType = AS_Modifier.CRITICAL_UP;
        }
        else if (_val < 0)
        {
            stateType = AS_Modifier.CRITICAL_DOWN;
        }
        else
        {
            stateType = 0;
        }

        modifyValue = _val;

    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Added, not multiplied, so two +5 modifiers raise criticalRate by 10 in total.
        battleChar.criticalRate += (modifyValue + addPower);
    }
}

[System.Serializable]
public class SparkDropMoneyRateUp : AS_Modifier
{
    public SparkDropMoneyRateUp(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Adds to a running total. addPower increases it by the same amount as modifyValue does.
        battleChar.sparkMoneyDropUp += modifyValue + addPower;
    }
}

[System.Serializable]
public class SparkDropSoulRateUp : AS_Modifier
{
    public SparkDropSoulRateUp(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.sparkSoulDropUp += modifyValue + addPower;
    }
}

[System.Serializable]
public class SparkDropSStoneRateUp : AS_Modifier
{
    public SparkDropSStoneRateUp(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Same additive rule as the other spark drop-rate modifiers, applied to sparkSStoneDropUp.
        battleChar.sparkSStoneDropUp += modifyValue + addPower;
    }
}

[System.Serializable]
public class SparkDropRStoneRateUp : AS_Modifier
{
    public SparkDropRStoneRateUp(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.sparkRStoneDropUp += modifyValue + addPower;
    }
}

[System.Serializable]
public class HitDropSStoneRateUp : AS_Modifier
{
    public HitDropSStoneRateUp(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // The hit drop rates use the same additive rule as the spark rates.
        battleChar.hitSStoneDropUp += modifyValue + addPower;
    }
}

[System.Serializable]
public class HitDropRStoneRateUp : AS_Modifier
{
    public HitDropRStoneRateUp(float _val)
    {
        modifyValue = _val;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.hitRStoneDropUp += modifyValue + addPower;
    }
}

[System.Serializable]
public class RStoneEffect : AS_Modifier
{
    public float factor = 1.0f;

    public RStoneEffect(float _val)
    {
        modifyValue = _val;
        // Same percent-to-multiplier rule as AS_DamageUpModifier, but with no stateType.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor + addPower * 0.01f;
        battleChar.RStoneFactor = battleChar.RStoneFactor * val;
    }
}

[System.Serializable]
public class AS_PoisonDamageFactorModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_PoisonDamageFactorModifier(float _val)
    {
        modifyValue = _val;
        // The poison damage modifiers multiply by poisonDamageFactor when they run, so raising it
        // scales their damage.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor + addPower * 0.01f;
        battleChar.poisonDamageFactor = battleChar.poisonDamageFactor * val;
    }
}

[System.Serializable]
public class AS_BleedDamageFactorModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_BleedDamageFactorModifier(float _val)
    {
        modifyValue = _val;
        // Feeds bleedDamageFactor, which the bleed damage modifiers multiply their damage by.
        factor = 1.0f + (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor + addPower * 0.01f;
        battleChar.bleedDamageFactor = battleChar.bleedDamageFactor * val;
    }
}

[System.Serializable]
public class AS_AttackDownModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_AttackDownModifier(float _val)
    {
        stateType = AS_Modifier.STR_DOWN;
        modifyValue = _val;
        // A value of 10 gives a factor of 0.9.
        factor = 1.0f - (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor - addPower * 0.01f;
        // Truncation happens after every multiply. For example, Atk 155 times 0.9 is 139.5, which
        // becomes 139, and a second modifier starts from 139.
        battleChar.Atk = (int)(battleChar.Atk * val);
    }
}

[System.Serializable]
public class AS_DefenceDownModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_DefenceDownModifier(float _val)
    {
        stateType = AS_Modifier.DEF_DOWN;
        modifyValue = _val;
        factor = 1.0f - (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor - addPower * 0.01f;
        // Def is cut to int in the same way, so small factors on low Def can drop it by a whole
        // point.
        battleChar.Def = (int)(battleChar.Def * val);
    }
}

[System.Serializable]
public class AS_HealDownModifier : AS_Modifier
{
    public float factor = 1.0f;

    public AS_HealDownModifier(float _val)
    {
        stateType = AS_Modifier.HEL_DOWN;
        modifyValue = _val;
        factor = 1.0f - (modifyValue * 0.01f);
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        float val = factor - addPower * 0.01f;
        // Hel follows the same multiply-then-truncate rule as Atk and Def.
        battleChar.Hel = (int)(battleChar.Hel * val);
    }
}
