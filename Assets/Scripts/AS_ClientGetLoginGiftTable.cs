/*
 * Fetches the login gift table for the current year and month and caches it in
 * AS_LoginGiftTable.Instance. Execute sends the year, the month and the cached md5. ParseReply
 * stores the returned md5 and parses each loginGift object into the shared table. It then sets
 * notExist from the result and saves the table when it is loaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientGetLoginGiftTable : AS_Client
{
    public bool result = false;
    public int update = 0;
    public string promptMsg = string.Empty;
    
    public void Execute()
    {
        url = AS_GlobalData.Instance.serverPath + "/as_get_login_gift_table.php";
        isWaiting = true;
        result = false;

        BuildData();
        AddField("year", AS_GlobalData.Instance.curYear);
        AddField("month", AS_GlobalData.Instance.curMonth);
        // The cached md5 is sent as it is; an md5 in the reply overwrites it during parsing.
        AddField("md5", AS_LoginGiftTable.Instance.md5);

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
            else if (string.Compare(pair.Key, "UID", true) == 0)
			{
			}           
            else if (string.Compare(pair.Key, "md5", true) == 0)
            {
                AS_LoginGiftTable.Instance.md5 = pair.Value.Str;
            }
            else if (string.Compare(pair.Key, "loginGift", true) == 0)
            {
                if(pair.Value.Type == JSONValueType.Array)
                {
                    IEnumerator<JSONValue> giftEnum = pair.Value.Array.GetEnumerator();
                    while(giftEnum.MoveNext())
                    {
                        if(giftEnum.Current.Type == JSONValueType.Object)
                        {
                            // Non-object entries are skipped; each object is parsed into the
                            // shared loginGift collection.
                            AS_LoginGiftTable.Instance.ParseLoginGiftJSONObject(giftEnum.Current.Obj, AS_LoginGiftTable.Instance.loginGift);
                        }
                    }
                }
            	// loaded becomes true whenever the loginGift key is present, even if its value is
            	// not an array.
            	AS_LoginGiftTable.Instance.loaded = true;
            }
        }

        // A false result marks the table as not existing, regardless of whether any gifts were
        // parsed.
        AS_LoginGiftTable.Instance.notExist = !result;
        // This class never resets loaded, so a table loaded earlier is saved again even when this
        // reply had no loginGift.
        if(AS_LoginGiftTable.Instance.loaded == true)
        {
            AS_LoginGiftTable.Instance.SaveData();
        }
        return result;
    }
}
