/*
 * Sets applyTime to ONCE; Apply calls battleMain.RemoveAllSkill on the source character's oppSide,
 * so the target only supplies battleMain.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_EndAllOppositeSkillModifier :  AS_Modifier
{
	public AS_EndAllOppositeSkillModifier()  
	{
		applyTime		= AS_ModifierApplyTime.ONCE;
	}
	
	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		battleChar.battleMain.RemoveAllSkill(sourceChar.oppSide);
	}

}
