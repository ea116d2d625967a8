/*
 * Requests the raid boss list for the current raid event and loads it into global state. Execute
 * sends the base fields plus the event ID. ParseReply copies the status flags and prompt message,
 * then writes the raid's boss point, kill count and level into global data, and finally refills
 * the boss info table from the same JSON object.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetRaidBossList : AS_Client
{
	public bool result;
	
	public string promptMsg = string.Empty;
	
	/*
	 * 생성자
	 */
	public AS_ClientGetRaidBossList()
	{		
	}
	
	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_raid_boss_list.php";
		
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
	
	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> elem in jsonObject)
		{
			if (string.Compare(elem.Key, "result", true) == 0)
				result = (int)elem.Value.Number != 0;
			
			else if (string.Compare(elem.Key, "serverParseError", true) == 0)
				serverParseError = (int)elem.Value.Number != 0;
			
			else if (string.Compare(elem.Key, "versionFail", true) == 0)
				versionFail = (int)elem.Value.Number != 0;
			
			else if (string.Compare(elem.Key, "promptMsg", true) == 0)
				promptMsg = elem.Value.Str;
			
			else if (string.Compare(elem.Key, "UID", true) == 0)
			{
				// This class keeps no UID, so the key is ignored.
				continue;
			}
			else if (string.Compare(elem.Key, "bossPoint", true) == 0)
				AS_GlobalData.Instance.raidBossPoint = (int)elem.Value.Number;
			
			else if (string.Compare(elem.Key, "killCount", true) == 0)
				AS_GlobalData.Instance.raidKillCount = (int)elem.Value.Number;
			
			else if (string.Compare(elem.Key, "level", true) == 0)
				AS_GlobalData.Instance.raidLevel = (int)elem.Value.Number;
		}
		
		// The table is reset and refilled on every reply, including one whose result is false.
		AS_RaidBossInfoTable.Instance.Reset();
		AS_RaidBossInfoTable.Instance.ParseList(jsonObject);
		
		return result;
	}
}
