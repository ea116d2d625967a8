/*
 * Holds one rolled section of a quest prediction: the chosen enemies with their drops and the
 * terrain-state launchers copied from its definition.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class AS_QuestSection
{
    public List<AS_EnemyConfig> enemyList = new List<AS_EnemyConfig>();
    
    public List<AS_TerrainStateLauncher> terrainStateLauncher = new List<AS_TerrainStateLauncher>();

    public AS_QuestSection()
    {
    }
}
