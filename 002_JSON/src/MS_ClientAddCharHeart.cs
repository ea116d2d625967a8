using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Adds heart items to a character; the reply carries the gifts earned by a level up.
/// </summary>
public class MS_ClientAddCharHeart : AS_Client
{
	public bool result = false;
	public string promptMsg = string.Empty;
	public List<AS_Gift> giftList = new List<AS_Gift>();

	public MS_ClientAddCharHeart()
	{
	}

	public void Execute(int charUID, int itemID, int count)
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
