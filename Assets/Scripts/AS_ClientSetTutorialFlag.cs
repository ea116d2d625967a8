/*
 * Asks the server, through as_set_tutorial_flag.php, to set the tutorial flag for one quest ID,
 * then parses the reply's status flags and prompt message. Execute starts the request and
 * CheckReply is polled for the outcome.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientSetTutorialFlag : AS_Client
{
	public bool result;
	private int UID;
	public string promptMsg = string.Empty;


	public AS_ClientSetTutorialFlag()
	{
	}


	public void Execute(int questID)
	{
		InternalExecute(questID);
	}


	private void InternalExecute(int questID)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_set_tutorial_flag.php";

		// result is reset before sending, so a reply without a result key reads as failure.
		isWaiting = true;
		result  = false;
		UID = 0;

		BuildData();

		AddField("questID", questID);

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
			if (string.Compare(kvp.Key, "result", true) == 0)
			{
				// Any result whose integer part is non-zero counts as success.
				result = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "serverParseError", true) == 0)
			{
				serverParseError  = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "versionFail", true) == 0)
			{
				versionFail  = ((int)kvp.Value.Number != 0);
			}
			else if (string.Compare(kvp.Key, "promptMsg", true) == 0)
			{
				promptMsg = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "UID", true) == 0)
			{
				UID = (int)kvp.Value.Number;
			}
		}

		return result;
	}
}
