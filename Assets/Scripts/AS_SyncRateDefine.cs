using System.Collections.Generic;

/// <summary>
/// Sync-rate entry of one character: the most each stat can gain, and the limit break (its
/// level, the skills it opens and its stat bonuses).
/// </summary>
public class AS_SyncRateDefine
{
	public int maxAddHp;
	public int maxAddAtk;
	public int maxAddDef;
	public int maxAddHel;

	public int breakLimit;
	public List<int> breakSkill = new List<int>();
	public int breakHp;
	public int breakAtk;
	public int breakDef;
	public int breakHel;
}
