using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Gets today's daily achievement list.
/// </summary>
public class AS_ClientGetAchievementDailyList : AS_Client
{
	public bool result = false;
	public string promptMsg = string.Empty;

	public AS_ClientGetAchievementDailyList()
	{
	}

	public void Execute()
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}

	protected override bool ParseReply(JSONObject jsonObject)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
