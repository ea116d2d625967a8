/*
 * Registers a push notification token with the server. Execute adds the provider ID and the token
 * to the base fields and sends the request. ParseReply then reads the result, the error flags, the
 * prompt message and the UID from the reply.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientSetPushToken : AS_Client
{
	public bool result;
	
	public int UID;
	public string promptMsg = string.Empty;
	
	/*
	 * 생성자
	 */
	public AS_ClientSetPushToken()
	{		
	}
	
	public void Execute(string providerName, int providerID, string token)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_set_push_token.php";
		
		isWaiting = true;
		result = false;
		
		// Cleared so that a reply without a UID key leaves it at 0 rather than at the value from
		// an earlier call.
		UID = 0;
		
		BuildData();
		
		AddField("provider", providerID);
		AddField("token", token);
		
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
