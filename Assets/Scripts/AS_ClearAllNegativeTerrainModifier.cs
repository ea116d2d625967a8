/*
 * Sets applyTime to ONCE; Apply calls the target's battleMain.RemoveAllNegativeTerrain for the
 * source character's selfSide, ignoring addPower.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_ClearAllNegativeTerrainModifier :  AS_Modifier
{
	public AS_ClearAllNegativeTerrainModifier()  
	{
		applyTime		= AS_ModifierApplyTime.ONCE;
	}
	
	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		battleChar.battleMain.RemoveAllNegativeTerrain(sourceChar.selfSide);
	}

}
