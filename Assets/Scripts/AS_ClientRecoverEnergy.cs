/*
 * Sends a request to as_recover_energy.php along with the useTicket choice, then copies the reply
 * into AS_GlobalData. Execute resets result, builds the base payload, appends useTicket and sends;
 * the caller polls CheckReply every frame until it reports true. ParseReply matches keys
 * case-insensitively, sets the status flags, copies energy, both stone balances and the energy
 * ticket count into global data, ignores UID, and marks the data dirty before returning result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientRecoverEnergy : AS_Client 
{
	public bool result;
	public string promptMsg = string.Empty;
	public List<AS_FriendData> requestList = new List<AS_FriendData>();
	
	public AS_ClientRecoverEnergy()
	{
	}


	// ==================================================================
	// Send
	// ==================================================================
	public void Execute(bool useTicket)
	{
		url		= AS_GlobalData.Instance.serverPath + "/as_recover_energy.php";
		
		isWaiting = true;
		
		result = false;
		
		BuildData();
		// The bool travels as an integer field, true as 1 and false as 0.
		AddField("useTicket", useTicket ? 1 : 0);

		SendRequest_2();		
	}
	
	// To be called in global monobehavior class
	// If return false, need to wait for next frame
	public bool CheckReply()
	{
		return InternalCheckReply(false);
	}
	
	
	// ==================================================================
	// Receive
	// ==================================================================
	protected override bool ParseReply(JSONObject jsonObject)
	{

		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "result", true) == 0)
			{
				result = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "serverParseError", true) == 0)
			{
				serverParseError = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "versionFail", true) == 0)
			{
				versionFail = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "promptMsg", true) == 0)
			{
				promptMsg = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "UID", true) == 0)
			{
				// dont care
			}
			else if (string.Compare(kvp.Key, "energy", true) == 0)
			{
				// Stored as float, unlike the int casts used for the other balances, so fractional
				// energy sent by the server is kept.
				AS_GlobalData.Instance.playerData.energy	= (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "magicStone", true) == 0)
			{
				AS_GlobalData.Instance.playerData.magicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "freeMagicStone", true) == 0)
			{
				AS_GlobalData.Instance.playerData.freeMagicStone = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "energyTicket", true) == 0)
			{
				// Written to systemItem rather than playerData, unlike the other balances in this
				// reply.
				AS_GlobalData.Instance.systemItem.energyTicket = (int)kvp.Value.Number;
			}
		}
		
		AS_GlobalData.Instance.isDirty = true;
		
		return result;
	}

}
