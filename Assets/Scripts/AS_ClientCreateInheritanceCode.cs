/*
 * Asks the server to create an inheritance code for a password and reads back the code. Execute
 * resets the result fields, adds the common fields via BuildData plus the password, and sends.
 * CheckReply passes false to InternalCheckReply in the AS_Client base, and ParseReply copies
 * result, UID, code and timestamp from the reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientCreateInheritanceCode : AS_Client
{
    public bool result;
    public int UID;
    public int code;
    public int timestamp;
    public String promptMsg = String.Empty;

    public AS_ClientCreateInheritanceCode()
    {
    }

    /// <summary>
    /// code and timestamp are zeroed first, so 0 means the reply did not carry them; the password
    /// goes out as an integer field named password.
    /// </summary>
    public void Execute(int password)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_create_inheritance_code.php";
        isWaiting = true;
        result = false;
        UID = 0;
        code = 0;
        timestamp = 0;

        BuildData();
        AddField("password", password);
        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(false);
    }

    /// <summary>
    /// Absent keys leave the reset values, nonzero numbers count as true for the flags, and isDirty
    /// is set whatever the result.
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
            else if (0 == String.Compare(pair.Key, "code", true))
            {
                code = (int)pair.Value.Number;
            }
            else if (0 == String.Compare(pair.Key, "timestamp", true))
            {
                timestamp = (int)pair.Value.Number;
            }
        }

        AS_GlobalData.Instance.isDirty = true;

        return result;
    }
}
