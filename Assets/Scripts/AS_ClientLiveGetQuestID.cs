/*
 * Requests the live quest ID from as_live_get_quest_id.php. Execute resets result and UID, builds
 * the base payload and sends; the caller then polls CheckReply until it returns true. ParseReply
 * reads keys case-insensitively, sets the inherited serverParseError and versionFail flags, keeps
 * UID and promptMsg locally, writes questID straight into AS_GlobalData.liveQuestID, and returns
 * result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientLiveGetQuestID : AS_Client 
{
	public bool result;
	public int UID;
	public string promptMsg = string.Empty;
	
	public AS_ClientLiveGetQuestID()
	{
	}

	// ==================================================================
	// Send
	// ==================================================================
	public void Execute()
	{
		url		= AS_GlobalData.Instance.serverPath + "/as_live_get_quest_id.php";
		
		isWaiting = true;
		
		result = false;
		UID = 0;
		
		
		BuildData();
		SendRequest_2();
	}
	
	// To be called in global monobehavior class
	// If return false, need to wait for next frame
	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}
	
	
	// ==================================================================
	// Receive
	// Overload base class ParseReply()
	// ==================================================================
	
	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "result", true) == 0)
			{
				// Any nonzero number counts as true, but the double is cast to int first, so 0.5
				// becomes 0 and reads false.
				result = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "serverParseError", true) == 0)
			{
				serverParseError = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "versionFail", true) == 0)
			{
				versionFail = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "promptMsg", true) == 0)
			{
				promptMsg = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "UID", true) == 0)
			{
				UID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "questID", true) == 0)
			{
				// Written even when result is false, so a reply that carries questID updates
				// global state regardless of success.
				AS_GlobalData.Instance.liveQuestID = (int)kvp.Value.Number;
			}
		}
		return result;

	}
}
