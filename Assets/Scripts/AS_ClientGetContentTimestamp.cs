/*
 * Fetches the content and patch timestamps from the server and stores them as unsigned values in
 * the global data singleton. Execute sets the URL, marks the request as waiting, adds the base
 * fields and sends it, and ParseReply reads the JSON answer.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetContentTimestamp : AS_Client
{
	public bool result;
	
	public int UID;
	
	public string promptMsg = string.Empty;
	
	/*
	 * 생성자
	 */
	public AS_ClientGetContentTimestamp()
	{		
	}
	
	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_content_timestamp.php";
		
		isWaiting = true;
		result = false;
		
		UID = 0;
		
		BuildData();
		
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
			if (string.Compare(elem.Key, "contentTS", true) == 0)
				AS_GlobalData.Instance.contentTS = (uint)elem.Value.Number;
			else if (string.Compare(elem.Key, "patchTS", true) == 0)
				AS_GlobalData.Instance.patchTS = (uint)elem.Value.Number;
		}
		
		// Unlike the other replies, success here does not depend on any result key in the reply.
		result = true;
		
		return result;
	}
}
