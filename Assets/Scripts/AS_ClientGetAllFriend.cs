/*
 * Fetches the player's full friend list and replaces the global friend data with it. Execute sends
 * only the base request fields. ParseReply copies result, the error flags, the prompt message and
 * UID, and rebuilds the friend list from the "friend" array. The list is rebuilt whenever that key
 * is present, regardless of result, and the global dirty flag is not set.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientGetAllFriend : AS_Client
{
    public bool result = false;
    public int UID = 0;

    public string promptMsg = string.Empty;

    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_all_friend.php";

        isWaiting = true;
        result = false;
        UID = 0;
        BuildData();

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
            else if (string.Compare(pair.Key, "friend", true) == 0)
            {
                // Clearing comes before the type check, so a non-array value leaves the list
                // empty. Inside an array only objects become entries, so [{...}, 5, {...}] yields
                // two friends.
                AS_GlobalData.Instance.friendData.Clear();
                if (pair.Value.Type == JSONValueType.Array)
                {
                    foreach (JSONValue j in pair.Value.Array)
                    {
                        if (j.Type == JSONValueType.Object)
                        {
                            AS_FriendData friendData = new AS_FriendData();
                            AS_GlobalData.Instance.ParseFriendDataJSONObject(j.Obj, friendData);
                            AS_GlobalData.Instance.friendData.Add(friendData);
                        }
                    }
                }
            }         
        }

        // A reply without a "result" key returns false, because Execute reset it.
        return result;
    }
}
