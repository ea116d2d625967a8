/*
 * Asks the server's check-server endpoint for its status and exposes the reply as flags. Execute
 * resets result, builds the base request with no extra fields and sends it. CheckReply defers to
 * the base class. ParseReply copies the result, error, version, notice and back-to-title flags
 * plus the prompt message into fields without touching global data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientCheckServer : AS_Client
{
    public bool result = false;
    /// <summary>
    /// showNotice and backTitle are not reset by Execute, so they keep an earlier reply's value
    /// unless the new reply carries the key.
    /// </summary>
    public bool showNotice = false;
    public bool backTitle = false;
    public string promptMsg = string.Empty;

    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_check_server.php";
        isWaiting = true;
        result = false;
        BuildData();
        SendRequest();
    }
    
    public bool CheckReply()
    {
        return InternalCheckReply();
    }
    
    protected override bool ParseReply(JSONObject jsonObject)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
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
            else if (string.Compare(pair.Key, "showNotice", true) == 0)
			{
                showNotice = ((int)pair.Value.Number == 0) ? false : true;
			}
            else if (string.Compare(pair.Key, "backTitle", true) == 0)
			{
                backTitle = ((int)pair.Value.Number == 0) ? false : true;
			}
        }
        return result;
    }
}
