/*
 * Requests a first gacha draw of a given count and commits its outcome only on success. Execute
 * clears the outputs and the buffered character list, adds the count and sends the request;
 * CheckReply defers to the base class. ParseReply buffers the new characters and the new stone
 * total. After the loop it writes them into AS_GlobalData.Instance only when result is true, while
 * charDataTS is applied immediately.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;
using Boomlagoon.JSON;

public class AS_ClientFirstGacha : AS_Client
{
    public bool result = false;
    
    public int UID = 0;
    public string promptMsg = string.Empty;
    public int newMagicStone = 0;
    /// <summary>
    /// Holds the characters parsed from the latest reply; each Execute clears it, so a retry does
    /// not duplicate entries.
    /// </summary>
    public List<AS_CharData> newCharList = new List<AS_CharData>();
    
    public void Execute(int count)
    {
        url = AS_GlobalData.Instance.serverPath + "/as_first_gacha.php";
        isWaiting = true;
        result = false;
        UID = 0;
        newMagicStone = 0;
        newCharList.Clear();
        
        BuildData();
        AddField("count", count.ToString());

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
                UID = (int)pair.Value.Number;
			}
            else if (string.Compare(pair.Key, "newCharacter", true) == 0)
            {
                // A newCharacter value that is not an array, or array entries that are not
                // objects, add nothing.
                if(pair.Value.Type == JSONValueType.Array)
                {
                    IEnumerator<JSONValue> treasureEnum = pair.Value.Array.GetEnumerator();
                    while(treasureEnum.MoveNext())
                    {
                        if(treasureEnum.Current.Type == JSONValueType.Object)
                        {
                            AS_CharData charData = new AS_CharData();
                            AS_GlobalData.Instance.ParseCharDataJSONObject(treasureEnum.Current.Obj, charData);
                            newCharList.Add(charData);
                        }
                    }
                }
            }
            else if (string.Compare(pair.Key, "newMagicStone", true) == 0)
            {
                newMagicStone = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "charDataTS", true) == 0)
            {
                AS_GlobalData.Instance.charDataTS = (int)pair.Value.Number;
            }
        }

        // Committing after the loop means a failed reply leaves stones and characters untouched,
        // whatever order the keys arrive in.
        if(result == true)
        {
            // The stone balance is replaced with newMagicStone, not incremented.
            AS_GlobalData.Instance.playerData.magicStone = newMagicStone;
            foreach (AS_CharData data in newCharList)
            {
                AS_GlobalData.Instance.StoreNewCharacter(data);
            }
            // Dirty Data
            AS_GlobalData.Instance.isDirty = true;
        }
        // isDirty is set only on success here, unlike ContinueQuest and AddMagicStone, which mark
        // dirty unconditionally.
        return result;
    }
}
