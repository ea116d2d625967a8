/*
 * Holds a party as a fixed-size array of character UIDs with a leader, a size and a friend slot;
 * SetDefault fills the first four slots with UIDs 1 to 4.
 */
using UnityEngine;
using System;

[Serializable]
public class AS_PartyData 
{
    public int charLeader       = 0;
    public int charSize         = 0;
    public int[] charUID        = new int[AS_BattleDefine.MAX_BATTLE_SLOT];
    public int friendSlot       = 8;

    public void Reset()
    {
        charLeader  = 0;
        charSize    = 0;

        for(int i=0; i<AS_BattleDefine.MAX_BATTLE_SLOT; i++)
        {
            charUID[i] = 0;
        }
        friendSlot  = 8;
    }

    /// <summary>
    /// Needs MAX_BATTLE_SLOT to be at least 4, or writing charUID[3] throws.
    /// </summary>
    public void SetDefault()
    {
        Reset();
        charUID[0]  = 1;
        charUID[1]  = 2;
        charUID[2]  = 3;
        charUID[3]  = 4;
        charSize    = 4;
    }
}
