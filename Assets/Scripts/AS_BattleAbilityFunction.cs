/*
 * Each modifier here writes its effect onto the target character when Apply runs; sourceChar is
 * not used by any of them. Percentage modifiers become factors that are multiplied in, so repeated
 * applications compound. Rate and power modifiers add, so they accumulate. Flag and SP modifiers
 * overwrite, so the last one applied wins. addPower is an extra amount in the same units as the
 * stored value, added at apply time.
 */
using System;

[Serializable]
public class AS_AttackDamageUpAbilityFunction : AS_Modifier
{
    /// <summary>
    /// A percentage bonus turned into a multiplier; for example, _val 20 gives 1.2.
    /// </summary>
    public float factor = 1f;
	
    public AS_AttackDamageUpAbilityFunction(float _val)
    {
		modifyValue = _val;
		factor = 1 + modifyValue * 0.01f;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
		// With factor 1.2 and addPower 10, factor2 is 1.3. Applied twice to an AttackDamageFactor
		// of 1.0, it gives 1.3 and then 1.69.
		float factor2 = factor + addPower * 0.01f;
        battleChar.abilityFactor.AttackDamageFactor = battleChar.abilityFactor.AttackDamageFactor * factor2;
    }
}

[Serializable]
public class AS_AttackDamageUpEffectAbilityFunction : AS_Modifier
{
    public bool effectEnabled = true;

    public AS_AttackDamageUpEffectAbilityFunction(int _val)
    {
		// Any nonzero value turns the effect on; only 0 turns it off.
		effectEnabled = (_val == 0 ? false : true);
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.abilityFactor.AttackDamageEffectEnabled = effectEnabled;
    }
}

[Serializable]
public class AS_DefenceDamageDownAbilityFunction : AS_Modifier
{
    public float factor = 1f;
	
    public AS_DefenceDamageDownAbilityFunction(float _val)
    {
		modifyValue = _val;
		// A percentage reduction turned into a multiplier; for example, _val 20 gives 0.8, and
		// addPower 10 then lowers factor2 to 0.7. Values over 100 make the factor negative.
		factor = 1 - modifyValue * 0.01f;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
		float factor2 = factor - addPower * 0.01f;
        // The factor is multiplied in, so two 20% reductions leave 0.64 of the damage, not 0.6.
        battleChar.abilityFactor.DefenceDamageFactor = battleChar.abilityFactor.DefenceDamageFactor * factor2;
    }
}

[Serializable]
public class AS_CriticalRateUpAbilityFunction : AS_Modifier
{
    public AS_CriticalRateUpAbilityFunction(float _val)
    {
        modifyValue = _val;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Additive: with modifyValue 5 and addPower 2, each application raises CriticalRateUp by
        // 7.
        battleChar.abilityFactor.CriticalRateUp += (modifyValue + addPower);
    }
}

public class AS_AttackCriticalPowerAddAbilityFunction : AS_Modifier
{
    public AS_AttackCriticalPowerAddAbilityFunction(float _val)
    {
        modifyValue = _val;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Additive like the critical rate: each application adds modifyValue plus addPower.
        battleChar.abilityFactor.CriticalPowerAdd += (modifyValue + addPower);
    }
}

[Serializable]
public class AS_AttackDestroyBarrierAbilityFunction : AS_Modifier
{
	private bool isDestroyBarrier = true;
	
    public AS_AttackDestroyBarrierAbilityFunction(bool _isDestroyBarrier)
    {
		isDestroyBarrier = _isDestroyBarrier;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Overwrites the flag, so an ability applied later can turn barrier destruction back off.
        battleChar.abilityFactor.DestroyBarrier = isDestroyBarrier;
    }
}

[Serializable]
public class AS_ToughAbilityFunction : AS_Modifier
{
	private bool isTough = true;

    public AS_ToughAbilityFunction(bool _isTough)
    {
		isTough = _isTough;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.abilityFactor.isTough = isTough;
    }
}

[Serializable]
public class AS_EnableHPPercentageDamageLimitFunction : AS_Modifier
{
	private bool isEnabled = true;

	public AS_EnableHPPercentageDamageLimitFunction(bool _isEnabled)
	{
		isEnabled = _isEnabled;
	}

	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		battleChar.abilityFactor.isDefenceWithHPPercentageDamageLimit = isEnabled;
	}
}

[Serializable]
public class AS_AttackHitAddSPAbilityFunction : AS_Modifier
{
	private int addSP = 0;
	
    public AS_AttackHitAddSPAbilityFunction(int _addSP)
    {
		addSP = _addSP;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Assigns instead of adding, so only the last SP value applied stays.
        battleChar.abilityFactor.attackHitAddSP = addSP;
    }
}

[Serializable]
public class AS_DefenceHitAddSPAbilityFunction : AS_Modifier
{
	private int addSP = 0;
	
    public AS_DefenceHitAddSPAbilityFunction(int _addSP)
    {
		addSP = _addSP;
    }
    
    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Assigns like the attack version, so abilities with this modifier do not add up.
        battleChar.abilityFactor.defenceHitAddSP = addSP;
    }
}

[Serializable]
public class AS_LimitStateApplyModifier : AS_Modifier
{
	private ulong limitBuffState = 0;
	private int limitBuffStateMaxCount = 1;

	public AS_LimitStateApplyModifier(ulong _limitBuffState, int _limitBuffStateMaxCount)
	{
		limitBuffState = _limitBuffState;
		limitBuffStateMaxCount = _limitBuffStateMaxCount;
	}

	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
        // Writes to the character itself, not to abilityFactor, and replaces both the state value
        // and its maximum count.
        battleChar.limitBuffState = limitBuffState;
        battleChar.limitBuffStateMaxCount = limitBuffStateMaxCount;
	}
}
