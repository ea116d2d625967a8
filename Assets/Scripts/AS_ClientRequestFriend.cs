/*
 * Sends a friend request to targetUID and reads the outcome. Execute resets result and UID, adds
 * targetUID to the base fields and sends. ParseReply copies only result, the two error flags, the
 * prompt message and UID, and leaves global data and its dirty flag untouched.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientRequestFriend : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public AS_FriendData waitingFriend;

    public string promptMsg = string.Empty;

    public void Execute(int targetUID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_request_friend.php";

        isWaiting = true;
        result = false;
        UID = 0;
        BuildData();

        AddField("targetUID", targetUID.ToString());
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
                // Nonzero numbers, after truncation to int, count as success; 0 or a missing key
                // leaves result false.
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
                // UID comes only from the reply; Execute sets it to 0, so a reply without it reads
                // 0.
                UID = (int)pair.Value.Number;
            }
        }

        return result;
    }
}
