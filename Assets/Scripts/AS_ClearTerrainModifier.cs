/*
 * Sets applyTime to ONCE; Apply calls battleMain.RemoveTerrain with the source character's
 * selfSide and selfSlotID, so only that one side-and-slot pair is targeted.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_ClearTerrainModifier :  AS_Modifier
{
	public AS_ClearTerrainModifier()  
	{
		applyTime		= AS_ModifierApplyTime.ONCE;
	}
	
	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		battleChar.battleMain.RemoveTerrain(sourceChar.selfSide, sourceChar.selfSlotID);
	}

}
