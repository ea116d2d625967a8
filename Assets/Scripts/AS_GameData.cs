/*
 * Plain serializable records for characters, items, system tickets, friends, assists and purchase
 * logs, each with a Reset that returns its fields to zero or empty so one instance can be reused.
 * AS_FriendData and AS_AssistData build their nested records in their constructors, and their
 * Reset calls the nested Reset, so the nested objects are kept and cleared rather than replaced.
 */
using UnityEngine;
using System;

[Serializable]
public class AS_CharData 
{
	public int 		UID					    = 0;
	public int 		ID						= 0;
	public int 		level					= 0;
	public int 		exp						= 0;
	public int 		skillLevel				= 0;
	public int      breakMaxSync            = 0;
    public int      addHp                   = 0;
    public int      addAtk                  = 0;
    public int      addDef                  = 0;
    public int      addHel                  = 0;

    public int      terrainSkillID     = 0;
    public int      terrainSkillLevel  = 0;

    public int      heart              = 0;

	/// <summary>
	/// Clears every field to 0, so a reset record has UID 0 and ID 0.
	/// </summary>
	public void Reset()
	{
		UID					= 0;
		ID					= 0;
		level				= 0;
		exp					= 0;
		skillLevel			= 0;
		breakMaxSync		= 0;
        addHp               = 0;
        addAtk              = 0;
        addDef              = 0;
        addHel              = 0;
        terrainSkillID      = 0;
        terrainSkillLevel   = 0;
        heart               = 0;
	}

    /// <summary>
    /// Copies the listed fields one by one from rhs into this instance and leaves rhs untouched;
    /// rhs must not be null or the first read throws.
    /// </summary>
    public void Assign(AS_CharData rhs)
    {
		UID					= rhs.UID;
		ID					= rhs.ID;
		level				= rhs.level;
		exp					= rhs.exp;
		skillLevel			= rhs.skillLevel;
		breakMaxSync		= rhs.breakMaxSync;
        addHp               = rhs.addHp;
        addAtk              = rhs.addAtk;
        addDef              = rhs.addDef;
        addHel              = rhs.addHel;
        terrainSkillID      = rhs.terrainSkillID;
        terrainSkillLevel   = rhs.terrainSkillLevel;
    }
}

/// <summary>
/// A value type, so assigning or passing it copies both fields; calling Reset on a copy, such as
/// one returned by a list indexer, leaves the stored item unchanged.
/// </summary>
[Serializable]
public struct AS_ItemData
{
    public int itemID;
    public int count;
    
    public AS_ItemData(int _itemID, int _count)
    {
        itemID   = _itemID;
        count    = _count;
    }
    
    public void Reset()
    {
        itemID  = 0;
        count   = 0;
    }
}

[Serializable]
public class AS_SystemItem
{
    public int gachaTicket;
    public int staminaTicket;
    public int continueTicket;
    public int energyTicket;
    public int questTicket;
    public int exchangePoint;
    
    /// <summary>
    /// The constructor and Reset set the same six counters to zero, so a new instance and a reset
    /// one look the same.
    /// </summary>
    public AS_SystemItem()
    {
        gachaTicket     = 0;
        staminaTicket   = 0;
        continueTicket  = 0;
        energyTicket    = 0;
        questTicket     = 0;
        exchangePoint   = 0;
    }
    
    public void Reset()
    {
        gachaTicket     = 0;
        staminaTicket   = 0;
        continueTicket  = 0;
        energyTicket    = 0;
        questTicket     = 0;
        exchangePoint   = 0;
    }
}

[Serializable]
public class AS_FriendData
{
    public int      UID;
    public string   playerName;
    public int      playerRank;
    public int      favor;
    public int      onlineTimeDiff;
    public AS_CharData  leaderChar;
    
    /// <summary>
    /// leaderChar is created here so Reset can call leaderChar.Reset without a null check; if it
    /// were ever null, Reset would throw.
    /// </summary>
    public AS_FriendData()
    {
        leaderChar = new AS_CharData();
    }
    
    public void Reset()
    {
        UID             = 0;
        // After Reset, playerName is an empty string rather than null.
        playerName      = string.Empty;
        playerRank      = 0;
        favor           = 0;
        onlineTimeDiff  = 0;
        leaderChar.Reset();
    }
}

[Serializable]
public class AS_AssistData
{
    public bool         friend;
    public AS_FriendData    data;
    public int          pointAdd;
    public AS_CharData  leaderChar2;

    /// <summary>
    /// Both nested objects are created up front because Reset calls into each of them.
    /// </summary>
    public AS_AssistData()
    {
        data        = new AS_FriendData();  
        leaderChar2 = new AS_CharData();
    }
    
    public void Reset()
    {
        friend  = false;
        data.Reset();
        pointAdd = 0;
        leaderChar2.Reset();
    }
}

[Serializable]
public class AS_PurchaseLog
{
    public string id;
    public int    timstamp;
    public int    count;
    public string receipt;
    public int    received;
    public int    error;
    
    /// <summary>
    /// id and receipt start as empty strings rather than null, and Reset restores this same state.
    /// </summary>
    public AS_PurchaseLog()
    {
        id          = string.Empty;  
        timstamp    = 0;
        count       = 0;
        receipt     = string.Empty;
        received    = 0;
        error       = 0;
    }
    
    public void Reset()
    {
        id          = string.Empty;  
        timstamp    = 0;
        count       = 0;
        receipt     = string.Empty;
        received    = 0;
        error       = 0;
    }
}
