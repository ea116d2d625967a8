/*
 * Sends a delete request for one mail to the server's as_delete_mail.php endpoint and reads the
 * JSON reply. Execute starts the request and CheckReply is polled for the outcome. ParseReply
 * copies the status flags and removes the deleted mail from the local AS_GlobalData cache.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;
public class AS_ClientDeleteMail : AS_Client
{
	public bool result;
	public int UID;
	public int deletedMailUID;
	public string promptMsg = string.Empty;


	public AS_ClientDeleteMail()
	{
	}


	public void Execute(int mailUID)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_delete_mail.php";

		// Reply fields are cleared before sending, so values left from an earlier request on this
		// object are not read as this request's result.
		isWaiting = true;
		result  = false;
		UID = 0;
		deletedMailUID = 0;

		BuildData();
		
		AddField("mailUID", mailUID.ToString());
		
		SendRequest_2();
	}


	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}


	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			// Keys are matched ignoring case. A numeric flag counts as true when its integer part
			// is non-zero, so 0.5 reads as false.
			if (string.Compare(kvp.Key, "result", true) == 0)
			{
				result = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "serverParseError", true) == 0)
			{
				serverParseError = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "versionFail", true) == 0)
			{
				versionFail = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "promptMsg", true) == 0)
			{
				promptMsg = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "UID", true) == 0)
			{
				UID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "mailUID", true) == 0)
			{
				deletedMailUID = (int)kvp.Value.Number;
				// The local copy is removed as soon as the reply carries mailUID, whatever the
				// result key says.
				AS_GlobalData.Instance.DeleteMail(deletedMailUID);
			}
		}

		return result;
	}
}
