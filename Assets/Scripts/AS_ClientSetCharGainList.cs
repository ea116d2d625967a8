/*
 * Uploads the ids held in AS_GlobalData.charGain to the server's as_set_char_gain_list.php
 * endpoint as a JSON array named gainList. The public Execute just forwards to InternalExecute,
 * which resets result and UID, builds the base data, adds the list and sends. CheckReply is then
 * polled for success, and ParseReply copies the reply keys into the fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientSetCharGainList : AS_Client
{
    public bool result = false;
    private int UID = 0;
    public string promptMsg = string.Empty;

    public AS_ClientSetCharGainList()
    {
    }

    public void Execute()
    {
        InternalExecute();
    }

    // Execute the async method
    private void InternalExecute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_set_char_gain_list.php";
        isWaiting = true;
        result = false;
        UID = 0;

        BuildData();

        JSONArray jsonGainArray = new JSONArray();

        // A null or empty charGain still sends the request, with an empty gainList array rather
        // than no field at all.
        if (AS_GlobalData.Instance.charGain != null &&
            AS_GlobalData.Instance.charGain.Count > 0)
        {
            foreach (KeyValuePair<int, bool> entry in AS_GlobalData.Instance.charGain)
            {
                // Only the dictionary keys are sent, as JSON numbers; the bool values are dropped,
                // so {3:true, 7:false} becomes [3, 7].
                jsonGainArray.Add( (double)entry.Key );
            }
        }

        AddFieldJSON("gainList",jsonGainArray);
        SendRequest_2();
    }

    // Return the successful status
    // If result is true, then this object may release
    public bool CheckReply()
    {
        return InternalCheckReply( false );
    }

    // Callback
    protected override bool ParseReply(JSONObject jsonObject)
    {
        foreach (var entry in jsonObject)
        {
            if (string.Compare(entry.Key, "result", true) == 0)
            {
                result = ((int)entry.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(entry.Key, "serverParseError", true) == 0)
            {
                serverParseError = ((int)entry.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(entry.Key, "versionFail", true) == 0)
            {
                versionFail = ((int)entry.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(entry.Key, "promptMsg", true) == 0)
            {
                promptMsg = entry.Value.Str;
            }
            else if (string.Compare(entry.Key, "UID", true) == 0)
            {
                UID = (int)entry.Value.Number;
            }
        }

        return result;
    }
}
