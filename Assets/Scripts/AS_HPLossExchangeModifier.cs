using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Raises attack, defence and heal once for every full hpLossRatio of HP the character has lost.
/// </summary>
public class AS_HPLossExchangeModifier :  AS_Modifier
{
	private int		hpLossRatio;
	
	// add value for lost HP at every hpLossRatio
	private int		attack;
	private int		defence;
	private int		heal;

	// -------------------------------------------------------------------
	// HPLoss on ally/foe
	// hpLossRatio, at every xxx HP loss, this effect will be applied
	// attack, this amount of attack will be added if the loss condition match
	// defence, this amount of defence will be added if the loss condition match
	// heal, this amount of heal will be added if the loss condition match
	// -------------------------------------------------------------------	
	public AS_HPLossExchangeModifier(int _hpLossRatio, int _attack, int _defence, int _heal)  
	{
		hpLossRatio		= _hpLossRatio;
		attack 			= _attack;
       	defence			= _defence;
		heal			= _heal;

		processOrder	= AS_ModifierProcessOrder.POST_PROCESS;
	}
	
	public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
	{
		// Example: MaxHP 1000 and HP 650 give hpLoss 350. With hpLossRatio 100, mult is 3 and
		// attack * 3 is added.
		int hpLoss = battleChar.MaxHP - battleChar.HP;
		
		// Below one full step nothing is added. Integer division drops any partial step.
		if (hpLoss >= hpLossRatio)
		{
			// Calculate the multiplier
			int mult = hpLoss / hpLossRatio;
			
			battleChar.Atk += attack * mult;
			battleChar.Def += defence * mult;
			battleChar.Hel += heal * mult;
		}
	}
}
