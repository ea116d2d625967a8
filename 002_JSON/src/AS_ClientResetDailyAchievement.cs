using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Resets the daily achievements.
/// </summary>
public class AS_ClientResetDailyAchievement : AS_Client
{
	public bool result = false;
	public string promptMsg = string.Empty;

	public AS_ClientResetDailyAchievement()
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
