/*
 * Fetches charList from as_live_get_valid_char_list.php into AS_GlobalData.validCharList. Execute
 * resets result and UID, builds the base payload and sends; the caller polls CheckReply each frame
 * until it returns true. ParseReply matches keys case-insensitively, records the status flags,
 * promptMsg and UID, and returns result.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientLiveGetValidCharList : AS_Client 
{
	public bool result;
	public int UID;
	public string promptMsg = string.Empty;
	
	public AS_ClientLiveGetValidCharList()
	{
	}

	// ==================================================================
	// Send
	// ==================================================================
	public void Execute()
	{
		url		= AS_GlobalData.Instance.serverPath + "/as_live_get_valid_char_list.php";
		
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
				// The double is cast to int before the zero test, so only values of magnitude 1 or
				// more read as true.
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
			else if (string.Compare(kvp.Key, "charList", true) == 0)
			{
				// Cleared whenever the key is present, so a charList that is not an array leaves
				// the global list empty rather than holding the previous IDs.
				AS_GlobalData.Instance.validCharList.Clear();
				
				if (kvp.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue jsonVal in kvp.Value.Array)
					{
						// Non-numeric entries are skipped; numbers are truncated, so 12.9 is
						// stored as 12.
						if (jsonVal.Type == JSONValueType.Number)
						{
							AS_GlobalData.Instance.validCharList.Add((int)jsonVal.Number);
						}
					}
				}
			}
		}
		return result;

	}
}
