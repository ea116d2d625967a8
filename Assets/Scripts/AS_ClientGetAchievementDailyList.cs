/*
 * Fetches today's daily achievement ids and their end time from the server and stores them in the
 * shared AS_AchievementsTable. Execute fills in the url, marks the request as waiting and sends
 * the account fields protected. The caller then polls CheckReply each frame until it returns true,
 * and the base class hands the decoded reply to ParseReply.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Gets today's daily achievement list and when it ends, into AS_AchievementsTable.
/// </summary>
public class AS_ClientGetAchievementDailyList : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;

	public AS_ClientGetAchievementDailyList()
	{
	}

	public void Execute()
	{
		url = AS_GlobalData.Instance.serverPath + "/as_get_achievement_daily_list.php";
		isWaiting = true;
		// Cleared before sending, so a reply without these keys leaves result false and UID 0.
		result = false;
		UID = 0;

		BuildData();
		SendRequest_2();
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	/// <summary>
	/// dailyList replaces the whole list; dailyEndTime is in seconds since 1970-01-01.
	/// </summary>
	protected override bool ParseReply(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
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
			else if (string.Compare(pair.Key, "dailyEndTime", true) == 0)
				AS_AchievementsTable.Instance.DailyEndTime = pair.Value.Number;
			else if (string.Compare(pair.Key, "dailyList", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				// Emptied first so that the reply's list replaces the old one. When dailyList is
				// missing or not an array, the table is left as it was.
				AS_AchievementsTable.Instance.DailyList.Clear();
				foreach (JSONValue id in pair.Value.Array)
				{
					if (id.Type == JSONValueType.Number)
						AS_AchievementsTable.Instance.DailyList.Add((int)id.Number);
				}
			}
		}
		return result;
	}
}
