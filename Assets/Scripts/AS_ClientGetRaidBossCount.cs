/*
 * Asks the server how many raid bosses the current raid event has and stores the number in
 * raidBossCount. Execute sends the event ID taken from AS_GlobalData. ParseReply reads the result,
 * the error flags, the prompt text and the count.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class AS_ClientGetRaidBossCount : AS_Client
{
	public bool result;
	public int raidBossCount;
	
	// msg text for pop up when there is error
	public string promptMsg = string.Empty;
		
	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_raid_boss_count.php";

		isWaiting = true;
		result = false;

		BuildData();
		
		AddField("eventID", AS_GlobalData.Instance.raidEventID);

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
				// A UID key is matched here only so that it is consumed without storing anything.
				;
			}
			else if ( string.Compare(k, "raidBossCount", true) == 0 )
			{
				// Execute does not reset raidBossCount, so a reply without this key leaves the
				// previous count in place.
				raidBossCount = (int)pair.Value.Number;
			}
        }
        
		return result;		
	}
}
