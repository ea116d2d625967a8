/*
 * Sends a request to share a character, identified by charUID and charID, to the server's
 * as_fb_share_char.php endpoint and reads back the outcome. Execute resets the result and UID
 * outputs, builds the base data, adds the two ids as strings and sends. CheckReply is polled for
 * success, and the overridden ParseReply copies the reply's keys into the public fields.
 */
using UnityEngine;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientFbShareChar : AS_Client
{
	public bool result = false;
	public int UID = 0;
	public string promptMsg = string.Empty;

	public AS_ClientFbShareChar ()
	{
	}

	// Execute the async method
	public void Execute (int charUID, int charID)
	{
		url = AS_GlobalData.Instance.serverPath + "/as_fb_share_char.php";
		isWaiting = true;
		result = false;
		UID = 0;

		BuildData ();

		AddField ("charUID", charUID.ToString ());
		AddField ("charID", charID.ToString ());

		SendRequest_2 ();
	}

	// Return the successful status
	// If result is true, then this object may release
	public bool CheckReply ()
	{
		return InternalCheckReply (false);
	}

	// Callback
	protected override bool ParseReply (JSONObject jsonObject)
	{
		foreach (var entry in jsonObject) {
			// Keys match case-insensitively. Numeric flags are truncated to int, so 1 gives true
			// while 0 or 0.5 gives false. Keys not listed here are ignored.
			if (string.Compare (entry.Key, "result", true) == 0) {
				result = ((int)entry.Value.Number == 0) ? false : true;
			} else if (string.Compare (entry.Key, "serverParseError", true) == 0) {
				serverParseError = ((int)entry.Value.Number == 0) ? false : true;
			} else if (string.Compare (entry.Key, "versionFail", true) == 0) {
				versionFail = ((int)entry.Value.Number == 0) ? false : true;
			} else if (string.Compare (entry.Key, "promptMsg", true) == 0) {
				promptMsg = entry.Value.Str;
			} else if (string.Compare (entry.Key, "UID", true) == 0) {
				UID = (int)entry.Value.Number;
			}
		}

		return result;
	}
}
