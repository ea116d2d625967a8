/*
 * Apply adds the constructor's ratio to the target's damageReflection, so two applications of 0.2
 * accumulate 0.4.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_DamageReflectionModifier :  AS_Modifier
{
	public AS_DamageReflectionModifier(float _ratio)  
	{
		modifyValue = _ratio;
	}
	
	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		battleChar.damageReflection += modifyValue;
	}

}
