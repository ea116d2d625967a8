/*
 * Sends an invite code to the server and reads the result. Execute resets result and UID, adds the
 * common fields via BuildData and the code, then sends. CheckReply passes false to
 * InternalCheckReply in the AS_Client base, and ParseReply fills the fields from the reply JSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientUseInviteCode : AS_Client
{
    public bool result;
    public int UID;
    public String promptMsg = String.Empty;

    public AS_ClientUseInviteCode()
    {
    }

    /// <summary>
    /// The invite code goes out as the field named code; promptMsg is not reset and keeps the
    /// previous reply's text until a new one arrives.
    /// </summary>
    public void Execute(int inviteCode)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_use_invite_code.php";
        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();
        AddField("code", inviteCode);

        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(false);
    }

    /// <summary>
    /// Keys match case-insensitively, nonzero numbers count as true for the flags, and isDirty is
    /// set even when result is false.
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
        }

        AS_GlobalData.Instance.isDirty = true;

        return result;
    }
}
