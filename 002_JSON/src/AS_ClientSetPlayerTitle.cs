using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Sets the player's title.
/// </summary>
public class AS_ClientSetPlayerTitle : AS_Client
{
	public bool result = false;
	public string promptMsg = string.Empty;

	public AS_ClientSetPlayerTitle()
	{
	}

	public void Execute(int titleID)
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
