/*
 * Holds the client-side list of raid bosses parsed from server JSON. AS_RaidContribution and
 * AS_RaidBossInfo are plain serializable records, and AS_RaidBossInfoTable is a scene-persistent
 * singleton that owns bossList. ParseList appends one AS_RaidBossInfo per object in the reply's
 * list array, filling each through ParseRaidBossInfoJSONObject, which is public and static so it
 * can fill any record. The debug coroutine drives an AS_ClientGetRaidBossList request, polling it
 * once per frame until it replies or times out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

[Serializable]
public class AS_RaidContribution
{
	public int playerUID;
	public string playerName;
	public int damage;
	public int battleCount;
	
	/// <summary>
	/// playerUID is not a parameter and stays 0 for records built through this constructor.
	/// </summary>
	public AS_RaidContribution(string _playerName, int _damage, int _battleCount)
	{
		playerName = _playerName;
		damage		= _damage;
		battleCount	= _battleCount;
	}
}

[Serializable]
public class AS_RaidBossInfo
{
	public int ownerUID;
	public int raidUID;
	public int timestamp;
	public int level;
	public int questID;
	public int state;
	public int bossHP;
	public int bossMaxHP;
	public bool shared;
	public int battleCount;
	public string ownerName;
	public int ownerCharID;
	/// <summary>
	/// Initialised at declaration so Reset and the parser can Clear and Add on it directly.
	/// </summary>
	public List<AS_RaidContribution> damageList = new List<AS_RaidContribution>();
	public int timeLeft;
	
	public AS_RaidBossInfo()
    {
    }

	
	/// <summary>
	/// Returns the fields to zero or empty values; battleCount is not touched and keeps its
	/// previous value.
	/// </summary>
	public void Reset()
	{
		ownerUID = 0;
		raidUID = 0;
		timestamp = 0;
		level = 0;
		questID = 0;
		state = 0;
		bossHP = 0;
		bossMaxHP = 0;
		shared = false;
		ownerName = string.Empty;
		ownerCharID = 0;
		damageList.Clear();
		timeLeft = 0;
	}
}

public class AS_RaidBossInfoTable  : MonoBehaviour 
{
	private static AS_RaidBossInfoTable instance;
	
	public Boomlagoon.JSON.JSONObject jsonObject;
	
	public bool loaded = false;

	public List<AS_RaidBossInfo> bossList;
	
	//---------------------
	public static AS_RaidBossInfoTable Instance
	{
		get
		{
			// Lazily resolves the singleton: first any AS_RaidBossInfoTable already in the scene,
			// else a new GameObject named RaidBossTable with the component added, whose Awake then
			// sets instance and creates bossList.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(AS_RaidBossInfoTable)) as AS_RaidBossInfoTable;
				
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "RaidBossTable";
                	instance = go.AddComponent(typeof(AS_RaidBossInfoTable)) as AS_RaidBossInfoTable;
				}
			}			
			return instance;
		}
	}

    void Awake() 
    {
        // A second copy destroys its own GameObject and returns before Init, so only the first
        // instance keeps bossList.
        if(instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
		
		// Kept across scene loads so the boss list survives scene changes.
		DontDestroyOnLoad(gameObject);
        instance = this;
		
		Init();
    }
	
	void Start()
	{
	}
	
	private void Init()
	{
		bossList = new List<AS_RaidBossInfo>();
	}
	
	// ========================================
	public void ParseList(JSONObject jsonObject)
	{
		// Appends without clearing bossList, so parsing twice duplicates entries unless Reset runs
		// first; keys other than list are ignored.
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "list", true) == 0)
			{
				// List of boss
				if (kvp.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue jsonVal in kvp.Value.Array)
					{
						if (jsonVal.Type == JSONValueType.Object)
						{
							AS_RaidBossInfo raidInfo = new AS_RaidBossInfo();
							ParseRaidBossInfoJSONObject(jsonVal.Obj, raidInfo);
							bossList.Add(raidInfo);
						}
					}
				}
			}			
		}
	}
	
	// .....................................
	public static void ParseRaidBossInfoJSONObject(JSONObject jsonObject, AS_RaidBossInfo raidInfo)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "ownerUID", true) == 0)
			{
				raidInfo.ownerUID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "raidUID", true) == 0)
			{
				raidInfo.raidUID = (int)kvp.Value.Number;
			}			
			else if (string.Compare(kvp.Key, "timestamp", true) == 0)
			{
				raidInfo.timestamp = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "level", true) == 0)
			{
				raidInfo.level = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "questID", true) == 0)
			{
				raidInfo.questID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "state", true) == 0)
			{
				raidInfo.state = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "bossHP", true) == 0)
			{
				raidInfo.bossHP = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "bossMaxHP", true) == 0)
			{
				raidInfo.bossMaxHP = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "shared", true) == 0)
			{
				// No int cast here, so any nonzero double, even 0.5, reads as true.
				raidInfo.shared = (kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "battleCount", true) == 0)
			{
				raidInfo.battleCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "ownerName", true) == 0)
			{
				raidInfo.ownerName = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "ownerCharID", true) == 0)
			{
				raidInfo.ownerCharID = (int)kvp.Value.Number;
			}			
			else if (string.Compare(kvp.Key, "damageList", true) == 0)
			{
				// List of contributions
				if (kvp.Value.Type == JSONValueType.Object)
				{
					// damageList arrives as an object whose keys are not read; each value becomes
					// one contribution, in iteration order.
					foreach (KeyValuePair<string, JSONValue> kvp2 in kvp.Value.Obj)
					{
						string playerName = string.Empty;
						int damage = 0;
						int battleCount = 0;
						
						if (kvp2.Value.Type == JSONValueType.Object)
						{
							foreach (KeyValuePair<string, JSONValue> kvp3 in kvp2.Value.Obj)
							{
								if (string.Compare(kvp3.Key, "name", true) == 0)
								{
									playerName = kvp3.Value.Str;
								}
								else if (string.Compare(kvp3.Key, "damage", true) == 0)
								{
									damage = (int)kvp3.Value.Number;
								}
								else if (string.Compare(kvp3.Key, "battleCount", true) == 0)
								{
									battleCount = (int)kvp3.Value.Number;
								}
							}
						}
						// Added even when the value is not an object, giving an entry with an
						// empty name and zero damage and battleCount.
						raidInfo.damageList.Add(new AS_RaidContribution(playerName, damage, battleCount));
					}
				}
			}
			else if (string.Compare(kvp.Key, "timeLeft", true) == 0)
			{
				raidInfo.timeLeft = (int)kvp.Value.Number;
			}
		}
	}
	
	/// <summary>
	/// Relies on bossList having been created by Init during Awake.
	/// </summary>
	public void Reset()
	{
		jsonObject = null;
		bossList.Clear();
		loaded = false;
	}
	
	
	// ************************************************************************
	// TEST
	// ************************************************************************
	public void DebugGetRaidBossList()
	{
		AS_Client.NewSeqNo();

		StartCoroutine(SendGetRaidBossList());
	}
	
	private IEnumerator SendGetRaidBossList()
	{
		AS_ClientGetRaidBossList command = new AS_ClientGetRaidBossList();
		
		command.Execute();
		
		// Yields first so the request gets at least one frame before the first timeout check and
		// CheckReply poll.
		do
		{
			yield return null;
			if (command.IsTimeout())
			{
				AS_Log.Error("Timeout");
				yield break;	// EARLY OUT;
			}
		} while(command.CheckReply() == false);
		
		// Checked only after a reply has arrived; a parse failure ends the coroutine before result
		// is read.
		if (command.ParseError())
		{
			AS_Log.Error("Parse Reply Fail");
			yield break;	// EARLY OUT;
		}
		
		// A successful result takes no further action here; only failure is logged.
		if (command.result)
		{
		}
		else
		{
			AS_Log.Error("Fail");
		}		
		
	}

	public void DebugEnterRaidBossByIndex(int index)
	{
		AS_Client.NewSeqNo();

		StartCoroutine(SendEnterRaidBossByIndex(index));
	}
	
	/// <summary>
	/// Waits one frame and ends without sending any request.
	/// </summary>
	private IEnumerator SendEnterRaidBossByIndex(int index)
	{
		yield return null;	
	}
	
}
