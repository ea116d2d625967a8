/*
 * Drives one title entry's buttons. The use button shows a confirmation dialog built from text
 * looked up at an offset plus TitleID. On confirm it shows the connecting message, advances the
 * sequence number and sends a set-title request from a coroutine. The info button shows a
 * description.
 */
using UnityEngine;
using System.Collections;

public class AS_PlayerTitleButtonClass : MonoBehaviour
{
	public int TitleID;

	private void UseButtonClick()
	{
		AS_MessageDialogClass.Show(ST.s(2500000+TitleID)+"\n"+ST.sys(180), UseTitle, null, false);
	}
	private void InfoButtonClick()
	{
		AS_MessageDialogClass.Show("\n"+ST.s(2600000+TitleID));
	}
	private void UseTitle()
	{
		AS_ConnectingMsgClass.Show();
		AS_Client.NewSeqNo();
		ClientUseTitle();
	}
	
#region Client
	
	private void ClientUseTitle()
	{
		StartCoroutine(SendClientUseTitle());
	}
	private IEnumerator SendClientUseTitle()
	{
		AS_ClientSetPlayerTitle command = new AS_ClientSetPlayerTitle();
		command.Execute(TitleID);

		// Polls once per frame; on timeout it restarts through ClientUseTitle, which issues a new
		// command.
		while (true)
		{
			yield return null;
	
			if (command.IsTimeout())
			{
				AS_ConnectingMsgClass.ReConnecting(ClientUseTitle);
				yield break;
			}
			if (command.CheckReply())
				break;
		}

		AS_ConnectingMsgClass.hide();

		if (command.ParseError())
		{
			AS_Log.Error("Parse Reply Fail");
			// The connecting message hidden above is reopened before retrying.
			AS_ConnectingMsgClass.Show();
			AS_ConnectingMsgClass.ReConnecting(ClientUseTitle);
			yield break;
		}
		else if (command.result)
		{
			AS_GlobalData.Instance.playerData.playerTitle = TitleID;
			AS_PlayerInfoClass.instance.ReflechTitle();
		}
		else
		{
			AS_Log.Error("Fail PlayerRename");
			AS_MessageDialogClass.Show(command.promptMsg);
		}
	}

#endregion
}
