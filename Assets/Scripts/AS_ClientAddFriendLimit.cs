/*
 * Sends the add-friend-limit request to the server and applies its reply. Execute sets the script
 * URL, clears the result fields, adds the common fields through BuildData and sends. CheckReply
 * passes false to InternalCheckReply in the AS_Client base, and ParseReply reads the reply's JSON
 * into this object and the global player data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientAddFriendLimit : AS_Client
{
    public bool result;
    public int UID;
    public String promptMsg = String.Empty;

    public AS_ClientAddFriendLimit()
    {
    }

    /// <summary>
    /// result and UID are reset before sending, so values from an earlier call are not taken for
    /// the new reply; promptMsg is not reset and keeps its last value.
    /// </summary>
    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_add_friend_limit.php";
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

    /// <summary>
    /// Keys match case-insensitively, and numeric flags count as true when nonzero. magicStone,
    /// freeMagicStone and shopFriendLimit overwrite the player data directly, and isDirty is set
    /// even when result is false.
    /// </summary>
    protected override bool ParseReply(JSONObject jsonObject)
    {
        foreach (KeyValuePair<String, JSONValue> pair in jsonObject)
        {
            if (0 == String.Compare(pair.Key, "result", true))
            {
                result = (0 != (int)pair.Value.Number) ? true : false;
            }
            else if (0 == String.Compare(pair.Key, "serverParseError", true))
            {
                serverParseError = (0 != (int)pair.Value.Number) ? true : false;
            }
            else if (0 == String.Compare(pair.Key, "versionFail", true))
            {
                versionFail = (0 != (int)pair.Value.Number) ? true : false;
            }
            else if (0 == String.Compare(pair.Key, "promptMsg", true))
            {
                promptMsg = pair.Value.Str;
            }
            else if (0 == String.Compare(pair.Key, "UID", true))
            {
                UID = (int)pair.Value.Number;
            }
            else if (0 == String.Compare(pair.Key, "magicStone", true))
            {
                AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
            }
            else if (0 == String.Compare(pair.Key, "freeMagicStone", true))
            {
                AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
            }
            else if (0 == String.Compare(pair.Key, "shopFriendLimit", true))
            {
                AS_GlobalData.Instance.playerData.shopFriendLimit = (int)pair.Value.Number;
            }
        }

        AS_GlobalData.Instance.isDirty = true;

        return result;
    }
}
