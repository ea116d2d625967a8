/*
 * Sends a request to as_add_team_limit.php and applies its reply to AS_GlobalData. Execute sets
 * the url, clears result and UID, builds the base payload and sends it; the caller then polls
 * CheckReply each frame until it returns true. ParseReply walks the reply keys case-insensitively,
 * copying the status flags, both stone balances and teamLimit into global player data, and appends
 * one fresh party slot when the new limit exceeds the party count. It marks the global data dirty
 * and returns result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using Boomlagoon.JSON;


public class AS_ClientAddTeamLimit : AS_Client 
{
	public bool result;
	public int UID;
	public string promptMsg = string.Empty;
	
	public AS_ClientAddTeamLimit()
	{
	}

	// ==================================================================
	// Send
	// ==================================================================
	public void Execute()
	{
		url		= AS_GlobalData.Instance.serverPath + "/as_add_team_limit.php";
		
		isWaiting = true;
		
		// Reset before sending so a reply lacking the result key reads as failure.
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
				UID	= (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "magicStone", true) == 0)
			{
				AS_GlobalData.Instance.playerData.magicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "freeMagicStone", true) == 0)
			{
				AS_GlobalData.Instance.playerData.freeMagicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "teamLimit", true) == 0)
			{
				AS_GlobalData.Instance.playerData.partyTeamLimit = (int)kvp.Value.Number;
				
				// Only one entry is appended per teamLimit key, even when the gap is larger: a
				// limit of 5 with 3 parties leaves 4 entries.
				if (AS_GlobalData.Instance.playerData.partyTeamLimit > AS_GlobalData.Instance.partyData.Count)
				{
					AS_GlobalData.Instance.partyData.Add(new AS_PartyData());
					AS_GlobalData.Instance.partyData[AS_GlobalData.Instance.partyData.Count-1].Reset();
				}
			}
		}
		
		// Raised after any parsed reply, whether result is true or false.
		AS_GlobalData.Instance.isDirty = true;
		
		return result;
	}

}
