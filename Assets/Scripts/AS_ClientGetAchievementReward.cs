/*
 * Asks the server to hand out an achievement's reward and copies the achievement state it returns
 * into AS_AchievementsTable. Execute fills in the request fields and sends the request. When a
 * reply arrives, ParseReply reads its JSON object and sets result, the error flags and the prompt
 * text. Only after that does it update the table.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Get achievement gift client.
/// </summary>
public class AS_ClientGetAchievementReward : AS_Client
{
	public bool result;
	int UID;
	int achievementID;
	int achievementVer;
	public bool achievementGain;
	
	// msg text for pop up when there is error
	public string promptMsg = string.Empty;
	
	public void Execute(int id, int ver)
	{
		InternalExecute(id, ver);
	}
	
	void InternalExecute(int id, int ver)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_receive_achievement_gift.php";
		
		isWaiting = true;
		result = false;
		UID = 0;
		// achievementID is preset from the argument, so SetState still gets an id when the reply's
		// achievement object omits one.
		achievementID = id;
		
		BuildData();

		AddField("id", id);
		AddField("v", ver);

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
				// Keys match case-insensitively. The number is truncated to int, so only a value
				// whose integer part is non-zero reads as true.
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
			else if ( string.Compare(k, "achievement", true) == 0 ) 
			{
				foreach(var q in pair.Value.Obj) 
				{
					string key = q.Key;
					
					if ( string.Compare(key, "id", true) == 0 )
					{
						achievementID = (int)q.Value.Number;
					}
					else if ( string.Compare(key, "v", true) == 0 )
					{
						achievementVer = (int)q.Value.Number;
					}
					else if ( string.Compare(key, "giftedAt", true) == 0 )
					{
						// Unlike the flags above, giftedAt is compared as a raw number, so any
						// non-zero value, even a fraction, marks the achievement as gained.
						achievementGain = (q.Value.Number == 0) ? false : true;
					}
				}
				
				// SetState runs once per achievement object, after all of its keys are read, so
				// key order inside the object does not matter.
				AS_AchievementsTable.instance.SetState(achievementID, achievementVer, achievementGain);
			}
		}
		
		return result;		
	}

}
