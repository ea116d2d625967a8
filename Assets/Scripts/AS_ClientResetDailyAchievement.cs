/*
 * Asks the server to reset the player's daily achievements, sending only the account fields,
 * protected. Execute starts the request, the caller polls CheckReply until it returns true, and
 * ParseReply copies the reply's flags. Nothing local changes here.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Resets the daily achievements on the server; the caller fetches the new list afterwards.
/// </summary>
public class AS_ClientResetDailyAchievement : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;

	public AS_ClientResetDailyAchievement()
	{
	}

	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_reset_daily_achievement.php";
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
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			// Keys match ignoring case. A flag is true for any nonzero number, and keys not listed
			// here are skipped.
			if (string.Compare(pair.Key, "result", true) == 0)
				result = (int)pair.Value.Number != 0;
			else if (string.Compare(pair.Key, "serverParseError", true) == 0)
				serverParseError = (int)pair.Value.Number != 0;
			else if (string.Compare(pair.Key, "versionFail", true) == 0)
				versionFail = (int)pair.Value.Number != 0;
			else if (string.Compare(pair.Key, "promptMsg", true) == 0)
				promptMsg = pair.Value.Str;
			else if (string.Compare(pair.Key, "UID", true) == 0)
				UID = (int)pair.Value.Number;
		}
		return result;
	}
}
