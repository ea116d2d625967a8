/*
 * Reports a failed quest or raid battle to the server and applies the player and raid state it
 * sends back. Execute gathers quest, raid, damage and timing fields, some of them from
 * AS_GlobalData, and sends them. ParseReply applies server time and raid data as each key arrives.
 * It writes stamina and energy only after the loop, then marks the global data dirty whatever the
 * result.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;

public class AS_ClientQuestFail : AS_Client
{
	public bool result;
	public int UID;
	
	// msg text for pop up when there is error
	public string promptMsg = string.Empty;
	public string errorMsg = string.Empty;
	
	public void Execute(int questID, int timestamp, int ownerUID, int raidUID, int mode, float battleTime, bool timeout)
	{
		InternalExecute(questID, timestamp, ownerUID, raidUID, mode, battleTime, timeout);
	}
	
	void InternalExecute(int questID, int timestamp, int ownerUID, int raidUID, int mode, float battleTime, bool timeout)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_quest_fail.php";

		isWaiting = true;
		result = false;
		UID = 0;

		BuildData();

		AddField("questID", questID.ToString());
		AddField("timestamp", timestamp.ToString());
		// Random.Range with int arguments excludes the upper bound, so pad is a six-digit value
		// from 100000 to 999998.
		AddField("pad", UnityEngine.Random.Range(100000, 999999));
		
		AddField("ownerUID", ownerUID);
		AddField("raidUID", raidUID);
		AddField("bossDamage", AS_GlobalData.Instance.bossDamage);
				
		AddField("mode", mode);
		
		// checkNumber2 is sent as an integer list, taken straight from the global data.
		AddFieldIntList("checkNumber2", AS_GlobalData.Instance.checkNumber2);

		AddField("battleTime", battleTime);
		// The bool travels as 1 or 0.
		AddField("timeout", (timeout) ? 1 : 0);
		
		
		SendRequest_2();
	}
	
	public bool CheckReply()
	{
		return InternalCheckReply(true);
	}
	
	// parse return JSON object
	protected override bool ParseReply(JSONObject jsonObject)
	{
		// -1 means the key was not in the reply. A server value of exactly -1 is therefore treated
		// as missing and is not applied.
		float newStamina = -1f;
		float newEnergy = -1;
		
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
			else if ( string.Compare(k, "promptMsg", true) == 0 )
			{
				promptMsg = pair.Value.Str;
			}
			else if ( string.Compare(k, "versionFail", true) == 0 )
			{
				versionFail = ((int)pair.Value.Number == 0) ? false : true;
			}
			else if ( string.Compare(k, "errorMsg", true) == 0 )
			{
				errorMsg = pair.Value.Str;
			}
			else if ( string.Compare(k, "UID", true) == 0 )
			{
				UID = (int)pair.Value.Number;
			}
            else if (string.Compare(k, "serverTS", true) == 0)
            {
                // Server time is cast to uint and pushed into the global clock as soon as the key
                // is seen, not after the loop.
                uint stamp = (uint)pair.Value.Number;
                AS_GlobalData.Instance.UpdateServerTime(stamp, false);
            }
			else if ( string.Compare(k, "stamina", true) == 0 ) 
			{
				newStamina = (float)pair.Value.Number;
			}
			else if ( string.Compare(k, "energy", true) == 0 ) 
			{
				newEnergy = (float)pair.Value.Number;
			}
			
			// Raid data
			else if ( string.Compare(k, "raidQuestComplete", true) == 0 ) 
			{
				AS_GlobalData.Instance.raidQuestComplete = (int)pair.Value.Number;
			}
			else if ( string.Compare(k, "raidQuest", true) == 0 && pair.Value.Type == JSONValueType.Object) 
			{
				// raidQuestInfo is reset before parsing, so fields absent from this reply do not
				// keep values from an earlier one. A raidQuest value that is not an object is
				// ignored.
				AS_GlobalData.Instance.raidQuestInfo.Reset();
				AS_RaidBossInfoTable.ParseRaidBossInfoJSONObject(pair.Value.Obj, AS_GlobalData.Instance.raidQuestInfo);
			}
        }
        
        if (newStamina != -1)
        {
            AS_GlobalData.Instance.playerData.stamina = newStamina;
        }

        if (newEnergy != -1)
        {
            AS_GlobalData.Instance.playerData.energy = newEnergy;
        }		
        
        
		// This runs whether or not result is true, so even a failed reply marks the global data as
		// changed.
		AS_GlobalData.Instance.isDirty = true;

        return result;		
	}

}
