/*
 * Fetches the character gain list from the server and replaces AS_GlobalData's charGain with it.
 * Execute sends a request made only of the common fields. ParseReply reads the status keys and
 * rebuilds the list from the charGain2 array.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ClientGetCharGainList : AS_Client
{
    public bool result = false;
    public string promptMsg = string.Empty;

    public AS_ClientGetCharGainList()
    {}

    public void Execute(int lastGiftUID)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_char_gain_list.php";
        isWaiting = true;
        result = false;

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
            } else if (string.Compare(kvPair.Key, "charGain2", true) == 0 && kvPair.Value.Type == JSONValueType.Array) {
                // Cleared first so the list is replaced, not appended to. Each numeric entry then
                // goes to AddCharGain and any other entry is skipped. Example: [3, "x", 7] passes
                // 3 and 7.
                AS_GlobalData.Instance.charGain.Clear();
                foreach(JSONValue v in kvPair.Value.Array){
                	if(v.Type == JSONValueType.Number){
                		int value = (int)v.Number;
                		AS_GlobalData.Instance.AddCharGain(value);
                	}
                }
            }
        }

        return result;
    }
}
