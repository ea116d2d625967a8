/*
 * Plain serializable data used by quest prediction. AS_DeadDropResult holds one rolled drop, and a
 * result whose fields are all zero means nothing dropped. AS_EnemyConfig places one chosen enemy
 * in a section. AS_EnemyStatGrowth holds hp, atk and def, which Reset sets back to zero.
 */
using System;

using UnityEngine;

[System.Serializable]
public class AS_DeadDropResult
{
    public int treasure;
    
    public int eggID;
    public int eggLevel;
    public int eggSync;
    
    public int itemID;
    public int itemCount;
    
    public int point;
    
    public int exGachaTicketID;
    
    public int overkillID;
    
    public int deadDropID;
}


[System.Serializable]
public class AS_EnemyConfig
{
    public int ID;
    public int level;
    
    /// <summary>
    /// The prediction code fills deadDrop in a second pass, after all enemies of a section are
    /// chosen.
    /// </summary>
    public AS_DeadDropResult deadDrop;
    public AS_DeadDropResult overkillDrop;
    
    public int motherCharID;
    
    public int pos;

    public AS_EnemyConfig()
    {
    }
}




public class AS_EnemyStatGrowth
{
    /// <summary>
    /// 気力[HP]
    /// </summary>
    public int hp;
    
    /// <summary>
    /// 攻撃力[ATK]
    /// </summary>
    public int atk;
    
    /// <summary>
    /// 防御力[DEF]
    /// </summary>
    public int def;

    public AS_EnemyStatGrowth()
    {
    }
    
    public void Reset()
    {
        hp = 0;
        atk = 0;
        def = 0;
    }
}
