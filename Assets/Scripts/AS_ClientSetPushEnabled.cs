/*
 * Sends the player's push-notification setting to the server and stores the state the server
 * reports back in AS_GlobalData. Execute encodes the flag as 1 or 0. ParseReply reads the status
 * keys, the UID and the returned setting.
 */
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Set push enabled. And return new state.
/// </summary>
public class AS_ClientSetPushEnabled : AS_Client
{
	public bool result;
	public int UID;
	
	// msg text for pop up when there is error
	public string promptMsg = string.Empty;
	
	public void Execute(bool isEnabled)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_set_push_enabled.php";
		
		isWaiting = true;
		result = false;
		UID = 0;
		
		BuildData();
		
		AddField("isEnabled", isEnabled ? 1 : 0);
		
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
			else if ( string.Compare(k, "pushNotificationEnabled", true) == 0 ) 
			{
				// The global setting follows the server's reply, not the value passed to Execute,
				// and changes only when the reply contains this key. The integer part decides, so
				// 0 is off and any other whole value is on.
				AS_GlobalData.Instance.pushNotificationEnabled = ((int)pair.Value.Number == 0) ? false : true;
			}
		}
		
		return result;		
	}

}
