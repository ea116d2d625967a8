/*
 * Item definition built on AS_SupportDefine, with display, ownership and price fields plus four
 * condition lists. The AND checks pass only if every condition's IsValid holds, and the OR checks
 * pass if any one of them holds.
 */
using System.Collections.Generic;

public class AS_ItemDefine : AS_SupportDefine
{
	public string name;
	public int icon;
	public int maxOwn;
	public int maxCarry;
	public int sellPrice;
	public string des;

	public List<AS_SkillCondition> targetCondition = new List<AS_SkillCondition>();
	public List<AS_SkillCondition> targetOrCondition = new List<AS_SkillCondition>();
	public List<AS_SkillCondition> firstCheckCondition = new List<AS_SkillCondition>();
	public List<AS_SkillCondition> firstCheckOrCondition = new List<AS_SkillCondition>();



	/// <summary>
	/// Items default to HEAL until a parsed type replaces it.
	/// </summary>
	public AS_ItemDefine()
	{
		skillType = AS_SkillType.HEAL;
	}

	/// <summary>
	/// One shared instance, so a caller that edits the GetDummy result changes it for every caller.
	/// </summary>
	private static AS_ItemDefine dummy = new AS_ItemDefine();

	/// <summary>
	/// Writes the maxTurn field inherited from AS_SupportDefine.
	/// </summary>
	public void SetMaxTurn(int _maxTurn)
	{
		maxTurn = _maxTurn;
	}

	public bool CheckTargetCondition(AS_BattleCharacterBaseClass targetChar)
	{
		foreach(AS_SkillCondition condition in targetCondition)
		{
			if (condition.IsValid(targetChar) == false)
			{
				return false;
			}
		}
		return true;
	}

	public bool CheckTargetOrCondition(AS_BattleCharacterBaseClass targetChar)
	{
		// An empty OR list counts as met, just as an empty AND list passes by finding no failing
		// condition.
		if (targetOrCondition.Count == 0)
		{
			return true;
		}

		foreach(AS_SkillCondition condition in targetOrCondition)
		{	// charもＯＲ条件がなければtrueを返す
			if (condition.IsValid(targetChar))
			{
				return true;
			}
		}
		return false;
	}

	public bool CheckFirstCheckCondition(AS_BattleCharacterBaseClass targetChar)
	{
		foreach(AS_SkillCondition condition in firstCheckCondition)
		{
			if (condition.IsValid(targetChar) == false)
			{
				return false;
			}
		}
		return true;
	}

	public bool CheckFirstCheckOrCondition(AS_BattleCharacterBaseClass targetChar)
	{
		if (firstCheckOrCondition.Count == 0)
		{
			return true;
		}

		foreach(AS_SkillCondition condition in firstCheckOrCondition)
		{	// charもＯＲ条件がなければtrueを返す
			if (condition.IsValid(targetChar))
			{
				return true;
			}
		}
		return false;
	}

	static public AS_ItemDefine GetDummy()
	{
		return dummy;
	}
}
