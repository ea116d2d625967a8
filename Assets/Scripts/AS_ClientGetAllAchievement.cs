/*
 * Requests the player's full achievement progress from the server and writes it into
 * AS_AchievementsTable. Execute resets the result fields, sets the endpoint and sends the request.
 * ParseReply then reads the reply flags and the achievements array. ParseAchievementJSONObject
 * pushes each record into the table and then sets downLoadState, which lets the
 * AS_AchievementsCheck builders return results.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetAllAchievement : AS_Client
{
	public bool result;
	public int UID;
    public string promptMsg = string.Empty;

	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_all_achievements.php";
		isWaiting = true;
		result = false;
		UID = 0;
		BuildData();

		SendRequest_2();
	}

    public new bool CheckReply()
    {
        return InternalCheckReply(false);
    }
	
	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> keyValue in jsonObject)
		{
			if(string.Compare(keyValue.Key, "result", true) == 0)
			{
				// Any nonzero number is read as true.
				result = ((int)keyValue.Value.Number == 0) ? false : true;
			}
			else if(string.Compare(keyValue.Key, "serverParseError", true) == 0)
			{
				serverParseError = ((int)keyValue.Value.Number == 0) ? false : true;
			}
			else if(string.Compare(keyValue.Key, "versionFail", true) == 0)
			{
				versionFail = ((int)keyValue.Value.Number == 0) ? false : true;
			}
            else if (string.Compare(keyValue.Key, "promptMsg", true) == 0)
            {
                promptMsg = keyValue.Value.Str;
            }
			else if(string.Compare(keyValue.Key, "UID", true) == 0)
			{
				UID = (int)keyValue.Value.Number;
			}
			else if(string.Compare(keyValue.Key, "achievements", true) == 0 &&
			   keyValue.Value.Type == JSONValueType.Array)
			{
				ParseAchievementJSONObject(keyValue.Value.Array);
			}
		}
		
		return result;
	}

	private void ParseAchievementJSONObject(JSONArray jsonObject)
	{
		for (int i = 0; i < jsonObject.Length; i++)
		{
			// Keys missing from a record leave these values at 0 or false.
			int id = 0;
			int count = 0;
			int version = 0;
			int completedAt = 0;
			bool gainAt = false;
			foreach (KeyValuePair<string, JSONValue> keyValue in jsonObject[i].Obj)
			{
				if(string.Compare(keyValue.Key, "id", true) == 0)
				{
					id = (int)keyValue.Value.Number;
				}
				else if(string.Compare(keyValue.Key, "v", true) == 0)
				{
					version = (int)keyValue.Value.Number;
				}
				else if(string.Compare(keyValue.Key, "count", true) == 0)
				{
					count = (int)keyValue.Value.Number;
				}
				else if(string.Compare(keyValue.Key, "completedAt", true) == 0)
				{
					completedAt = (int)keyValue.Value.Number;
				}
				else if(string.Compare(keyValue.Key, "giftedAt", true) == 0)
				{
					// The presence of giftedAt alone marks the reward as gained; its value is not
					// read.
					gainAt = true;
				}
			}
			
			AS_AchievementsTable.instance.SetState(id, version, count, completedAt, gainAt);
		}
		
		// This runs only after every record has been applied, so the table is complete before
		// downLoadState is set.
		AS_AchievementsTable.instance.valiOldData();
		AS_AchievementsTable.instance.downLoadState = true;
	}
}
