/*
 * Asks the server to make the character with the given UID the player's leader and reads back the
 * outcome. Execute resets result and UID, builds the base request fields, adds charUID and sends;
 * CheckReply hands over to the base InternalCheckReply with false. ParseReply copies result, the
 * error flags, the prompt message and UID from the reply, then marks global data dirty.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientChangeLeader : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public string promptMsg = string.Empty;

    public void Execute(int charUID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_change_leader.php";

        isWaiting = true;
        result = false;
        UID = 0;
        BuildData();

        AddField("charUID", charUID.ToString());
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
            if (string.Compare(pair.Key, "result", true) == 0)
            {
                // The number is truncated to int before the test, so 1 and 2.7 read as true while
                // 0.4 reads as false.
                result = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "serverParseError", true) == 0)
            {
                serverParseError = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "versionFail", true) == 0)
            {
                versionFail = ((int)pair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(pair.Key, "promptMsg", true) == 0)
            {
                promptMsg = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "UID", true) == 0)
            {
                UID = (int)pair.Value.Number;
            }			
        }

        if (result)
        {
        }
		
		// Set whether or not result is true, so every parsed reply flags the shared data.
		AS_GlobalData.Instance.isDirty = true;
		
        return result;
    }
}
