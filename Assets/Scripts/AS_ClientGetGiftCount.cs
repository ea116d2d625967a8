/*
 * Requests the number of gifts waiting for the player and writes it straight into
 * AS_GlobalData.giftCount. Execute zeroes that count before sending. ParseReply sets it from the
 * giftCount key along with the status fields.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetGiftCount : AS_Client
{
    public bool result = false;
    public string promptMsg = string.Empty;

    public AS_ClientGetGiftCount()
    {}

    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_gift_count.php";
        isWaiting = true;
        result = false;
        // Zeroed before the request, so the shared count reads 0 until a reply arrives, and stays
        // 0 if the reply has no giftCount key.
        AS_GlobalData.Instance.giftCount = 0;

        BuildData();

        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(false);
    }

    override protected bool ParseReply(JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> kvPair in jsonObject)
        {
            if (string.Compare(kvPair.Key, "result", true) == 0)
            {
                result = ((int)kvPair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(kvPair.Key, "serverParseError", true) == 0)
            {
                serverParseError = ((int)kvPair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(kvPair.Key, "versionFail", true) == 0)
            {
                versionFail = ((int)kvPair.Value.Number == 0) ? false : true;
            }
            else if (string.Compare(kvPair.Key, "promptMsg", true) == 0)
            {
                promptMsg = kvPair.Value.Str;
            }
            else if (string.Compare(kvPair.Key, "UID", true) == 0)
            {
            }
            else if (string.Compare(kvPair.Key, "giftCount", true) == 0)
            {
                // Truncated to int; a UID key in the reply is matched above but changes nothing.
                AS_GlobalData.Instance.giftCount = (int)kvPair.Value.Number;
            }
        }

        return result;
    }
}
