/*
 * Plain data record for one enemy action choice: the triggerHPAbove/triggerHPUnder range, 0 to 100
 * by default, and triggerRate gate it. The other fields carry its skill, cooldown, turn and spawn
 * settings.
 */
using UnityEngine;


public class AS_ActionRate
{
	public int actionID;
	public float triggerHPAbove;
	public float triggerHPUnder;
	public float triggerRate;
	public int skillID;
	public int charge;
	public int terrainStateID;
	public int uid;
	public int cooldownActionCount;
	public int cooldownTurnCount;
	public int sectionMax;
	public int startTurn;
	public int startAliveTurn;
	public int move;
	public int next;
	public int label;
	public AS_EnemySpawn spawn;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AS_ActionRate"/> class.
	/// </summary>
	public AS_ActionRate()
	{
		actionID = 1;
		triggerHPAbove = 0.0f;
		triggerHPUnder = 100.0f;
		triggerRate = 0.0f;
		skillID = 0;
		charge = 0;
		terrainStateID = 0;
		uid = 0;
		cooldownActionCount = 0;
		sectionMax = 0;
		move = 0;
		next = 0;
		label = 0;
		spawn = null;
	}
	
	/// <summary>
	/// Shared default instance; changing its fields changes them for every user.
	/// </summary>
	public static AS_ActionRate defaultAction = new AS_ActionRate();
}
