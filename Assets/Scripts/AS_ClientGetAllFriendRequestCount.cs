/*
 * Asks the server how many friend requests are pending and keeps the number in requestCount.
 * Execute clears the previous count and result before sending. ParseReply fills them from the
 * reply keys, and promptMsg holds the message text from the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetAllFriendRequestCount : AS_Client
{
    public bool result = false;
    public int requestCount = 0;
    public string promptMsg = string.Empty;

    public AS_ClientGetAllFriendRequestCount()
    {}

    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_all_friend_request_count.php";

        AS_Log.Warning("AS_ClientGetAllFriendRequestCount: URL: " + url);

        isWaiting = true;
        result = false;
        // Reset so that a reply without a requestCount key leaves 0 rather than the previous
        // count.
        requestCount = 0;

        BuildData();

        SendRequest_2();
    }

    public bool CheckReply()
    {
        return InternalCheckReply(false);
    }

    override protected bool ParseReply(JSONObject jsonObject)
    {
        foreach (KeyValuePair<string, JSONValue> kvPair in jsonObject) {
            if (string.Compare(kvPair.Key, "result", true) == 0) {
                result = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "serverParseError", true) == 0) {
                serverParseError = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "versionFail", true) == 0) {
                versionFail = ((int)kvPair.Value.Number == 0) ? false : true;
            } else if (string.Compare(kvPair.Key, "promptMsg", true) == 0) {
                promptMsg = kvPair.Value.Str;
            } else if (string.Compare(kvPair.Key, "UID", true) == 0) {

            } else if (string.Compare(kvPair.Key, "requestCount", true) == 0) {
                // Truncated to int. Only this key changes requestCount; a UID key in the reply is
                // matched but has no effect.
                requestCount = (int)kvPair.Value.Number;
            }
        }

        return result;
    }
}
