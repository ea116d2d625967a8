/*
 * Serializable definition of one enemy: its combat stats, its hit, spark and death drop settings,
 * and its action lists with their HP and rate triggers. Scale defaults to 1.0.
 */
using System;
using System.Collections.Generic;


[Serializable()]
public class AS_EnemyDefine
{
	public int ID;
	
	public int level;
	public int hp;
	public int atk;
	public int def;
	public int hel;
	public int overKill;
	public int overKillDrop;
	
	public int elite;
	public int hitDropType;
	public int sparkDropType;
	public int deadDropType;
	
	public float scale = 1.0f;
	public int actionType;
	public AS_HitDropDefine hitDrop;
	public AS_SparkDropDefine sparkDrop;
	public AS_DeadDropDefine deadDrop;
	
	public List<AS_ActionRate> actionArray;
	public List<AS_ActionCount> actionCountArray;
}
