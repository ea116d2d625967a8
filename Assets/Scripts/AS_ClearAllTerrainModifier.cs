/*
 * Sets applyTime to ONCE; Apply calls the target's battleMain.RemoveAllTerrain with the source
 * character's selfSide, ignoring addPower.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_ClearAllTerrainModifier :  AS_Modifier
{
	public AS_ClearAllTerrainModifier()  
	{
		applyTime		= AS_ModifierApplyTime.ONCE;
	}
	
	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		battleChar.battleMain.RemoveAllTerrain(sourceChar.selfSide);
	}

}
