/*
 * Spawn record for one enemy; the constructor supplies an empty position list and a new config.
 */
using System.Collections.Generic;

public class AS_EnemySpawn
{
	public int charID;
	public int charLevel;
	public List<int> posList;
	public AS_EnemyConfig enemyConfig;
	
	public AS_EnemySpawn()
	{
		posList = new List<int>();
		enemyConfig = new AS_EnemyConfig();
	}
}
