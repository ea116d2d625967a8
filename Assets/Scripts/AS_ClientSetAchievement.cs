/*
 * Uploads the current counts for a list of achievements and folds the server's answer back into
 * AS_AchievementsTable. Execute turns each AS_AchievementDefine into an entry holding id, version
 * and count, and puts all entries into one JSON array field. ParseReply reads the status keys and
 * hands the achievements array to ParseAchievement. That method rebuilds each entry's state
 * through SetState and appends the returned defines to achievementList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Set achievement new state. Call this after mision update
/// AchievmentUpdate
/// </summary>
public class AS_ClientSetAchievement : AS_Client
{
	public bool result;
	int UID;
	
	// msg text for pop up when there is error
	public string promptMsg = string.Empty;
	
	/// <summary>
	/// Nothing in this class clears this list, so defines from earlier replies stay in it alongside
	/// new ones.
	/// </summary>
	public List<AS_AchievementDefine> achievementList = new List<AS_AchievementDefine>();	// new complete list
	public List<string> FailList = new List<string>();				// Just for fail
	
	public void Execute(List<AS_AchievementDefine> newStateList)
	{
		InternalExecute(newStateList);
	}
	
	void InternalExecute(List<AS_AchievementDefine> newStateList)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_set_achievements.php";

		isWaiting = true;
		result = false;
		UID = 0;

		BuildData();
		
		// build achievement list
		JSONArray array = new JSONArray();
		
		// An empty input list produces an empty array, which is still sent.
		for (int i = 0 ; i < newStateList.Count ; i++)
		{
			JSONObject jsonObject = new JSONObject();
			
			jsonObject["id"] = newStateList[i].id;
			jsonObject["v"] = newStateList[i].version;	
			
			jsonObject["count"] = newStateList[i].curCount;
			
			array.Add(jsonObject);
		}
		
		// All entries go into one field, so the server receives the whole batch in a single
		// request.
		AddFieldJSON("achievementValues", array);
		
		SendRequest_2();
	}
	
	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}
	
	// parse return JSON object
	protected override bool ParseReply(JSONObject jsonObject)
	{
        foreach(var pair in jsonObject) 
		{
			string k = pair.Key;
			
			if ( string.Compare(k, "result", true) == 0 )
			{
				result = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if ( string.Compare(k, "serverParseError", true) == 0 )
			{
				serverParseError = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if ( string.Compare(k, "versionFail", true) == 0 )
			{
				versionFail = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if ( string.Compare(k, "promptMsg", true) == 0 )
			{
				promptMsg = pair.Value.Str;
			}
			else if ( string.Compare(k, "UID", true) == 0 )
			{
				UID = (int)pair.Value.Number;
			}
			else if ( string.Compare(k, "achievements", true) == 0 ) 
			{
				// A value that is not an array is skipped without failing the parse.
				if (pair.Value.Type == JSONValueType.Array)
				{
					ParseAchievement(pair.Value.Array);
				}
			}
			else if ( string.Compare(k, "failedAchievements", true) == 0 )
			{
				if (pair.Value.Type == JSONValueType.Array)
				{
					ParseFailList(pair.Value.Array);
				}
			}
		}
		
		return result;		
	}
	
	protected void ParseAchievement(JSONArray jsonObject)
	{
		// Each element is read as an object. Its fields default to zero or false, so an entry
		// without an id reaches SetState with id 0.
		for (int i = 0 ; i < jsonObject.Length ; i++)
		{
			int id = 0;
			int version = 0;
			int curCount = 0;
			int completedAt = 0;
			bool gifted = false;

	        foreach(var pair in jsonObject[i].Obj) 
			{
				string k = pair.Key;
				
				if ( string.Compare(k, "id", true) == 0 )
				{
					id = (int)pair.Value.Number;
				} 
				else if ( string.Compare(k, "v", true) == 0 )
				{
					version = (int)pair.Value.Number;		
				}
				else if ( string.Compare(k, "count", true) == 0 )
				{
					curCount = (int)pair.Value.Number;
				}
				else if ( string.Compare(k, "updateAt", true) == 0 )
				{
					continue;
				}
				else if ( string.Compare(k, "completedAt", true) == 0 )
				{
					completedAt = (int)pair.Value.Number;	
				}
				else if ( string.Compare(k, "giftedAt", true) == 0 )
				{
					// Only the presence of giftedAt counts: any value, even 0, sets gifted to
					// true.
					gifted = true;
				}
				else
				{
					continue;
				}
			}			
			
			// SetState returns either a define or null, and only a non-null define is appended to
			// achievementList.
			AS_AchievementDefine define = AS_AchievementsTable.instance.SetState(id, version, curCount, completedAt, gifted);
			
			if (define != null)
			{
				achievementList.Add(define);
			}
		}
	}
	
	protected void ParseFailList(JSONArray jsonObject)
	{
		for (int i = 0 ; i < jsonObject.Length ; i++)
		{
			int id = 0;
			int version = 0;
			int curCount = 0;
			bool gifted = false;

	        foreach(var pair in jsonObject[i].Obj) 
			{
				string k = pair.Key;
				
				if ( string.Compare(k, "id", true) == 0 )
				{
					id = (int)pair.Value.Number;
				} 
				else if ( string.Compare(k, "v", true) == 0 )
				{
					version = (int)pair.Value.Number;		
				}
			}			
		}
	}
}
