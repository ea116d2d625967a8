using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Gets the gift exchange shops' data (AS_GlobalData.giftExchangeDataList).
/// </summary>
public class MS_ClientGetGiftExchangeList : AS_Client
{
	public bool result = false;

	public MS_ClientGetGiftExchangeList()
	{
	}

	public void Execute(int timeStamp)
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
