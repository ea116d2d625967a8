/*
 * Shares a raid quest with a list of players through the server. Execute forwards to
 * InternalExecute, which adds the raid UID and the player UIDs as a JSON array to the base fields
 * and sends the request. ParseReply then reads the status flags, the prompt message and the UID
 * from the reply.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientShareRaidQuest : AS_Client
{
	public bool result;
	
	private int UID;
	
	public string promptMsg = string.Empty;
	
	/*
	 * 생성자
	 */
	public AS_ClientShareRaidQuest()
	{		
	}
	
	public void Execute(int raidUID, List<int> playerUIDList)
	{
		InternalExecute(raidUID, playerUIDList);
	}
	
	private void InternalExecute(int raidUID, List<int> playerUIDList)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_share_raid_quest.php";
		
		isWaiting = true;
		result = false;
		
		UID = 0;
		
		BuildData();
		
		AddField("raidUID", raidUID);
		JSONArray jsonList = new JSONArray();
		foreach (int playerUID in playerUIDList)
		{
			// Only positive IDs are sent, so for {5, 0, -2, 7} the array becomes [5, 7]. An empty
			// list, or one where every entry is filtered out, sends an empty array.
			if (playerUID > 0)
				jsonList.Add(playerUID);
		}
		AddFieldJSON("playerUIDList", jsonList);
		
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
				UID = (int)elem.Value.Number;
		}
		
		return result;
	}
}
