/*
 * Answers a pending friend request from fromUID, sending accept as a plain integer, and reads the
 * outcome. ParseReply copies result, the error flags, the prompt message and UID. When a newFriend
 * object is present, it parses that object into a fresh AS_FriendData and appends it to the global
 * friend list. Unlike the leader, evolution and gacha clients, it does not set the global dirty
 * flag.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

public class AS_ClientConfirmFriend : AS_Client
{
    public bool result = false;
    public int UID = 0;
    public AS_FriendData newFriend;
    
    public string promptMsg = string.Empty;

    public void Execute(int fromUID, int accept )
    {
        url = AS_GlobalData.Instance.serverPath + "/as_confirm_friend.php";

        isWaiting = true;
        result = false;
        UID = 0;
        BuildData();

        AddField("fromUID", fromUID.ToString());
        AddField("accept", accept.ToString());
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
            else if (string.Compare(pair.Key, "newFriend", true) == 0)
            {
                // The append does not look at result, so any reply that carries newFriend adds an
                // entry.
                AS_FriendData friendData = new AS_FriendData();
                AS_GlobalData.Instance.ParseFriendDataJSONObject(pair.Value.Obj, friendData);
                AS_GlobalData.Instance.friendData.Add(friendData);
            }           
        }

        return result;
    }
}
