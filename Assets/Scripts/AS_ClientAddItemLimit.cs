/*
 * Sends a request to the server's item-limit script and copies the JSON reply into the shared
 * player data. Execute clears the reply fields and posts the request. CheckReply reads the reply
 * back, and ParseReply writes the returned stone counts and item limit into
 * AS_GlobalData.Instance.playerData, then marks the global data dirty.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;
                
    public class AS_ClientAddItemLimit : AS_Client
    {
        public bool result = false;


            public int UID = 0;

            public string promptMsg = string.Empty;

        public AS_ClientAddItemLimit()
        {
        }

        /// <summary>
        /// Clears result and UID before sending, so values from an earlier call on this instance
        /// cannot be mistaken for this reply. Only what BuildData adds is sent.
        /// </summary>
        public void Execute()
        {
            url = AS_GlobalData.Instance.serverPath + "/as_add_item_limit.php";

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
        /// Keys are matched ignoring case. Numbers are truncated to int, and a flag reads true for
        /// any nonzero value, so 0.5 truncates to 0 and reads false. Keys not listed here are
        /// skipped.
        /// </summary>
        protected override bool ParseReply(JSONObject jsonObject)
        {
            foreach(KeyValuePair<string,JSONValue> pair in jsonObject)
            {
                if(string.Compare(pair.Key, "result", true) == 0)
                {
                    result = (((int)pair.Value.Number) != 0)?true:false;
                    continue;
                }
                if(string.Compare(pair.Key, "serverParseError", true) == 0)
                {
                    serverParseError = (((int)pair.Value.Number) != 0)?true:false;
                    continue;
                }
                    if(string.Compare(pair.Key, "versionFail", true) == 0)
                    {
                        versionFail = (((int)pair.Value.Number) != 0)?true:false;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "promptMsg", true) == 0)
                    {
                        promptMsg = pair.Value.Str;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "UID", true) == 0)
                    {
                        UID = (int)pair.Value.Number;
                        continue;
                    
                    
                    }
                    if(string.Compare(pair.Key, "magicStone", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.magicStone = (int)pair.Value.Number;
                        continue;
                    }
                    if(string.Compare(pair.Key, "freeMagicStone", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.freeMagicStone = (int)pair.Value.Number;
                        continue;
                    }

                    // The reply key is itemLimit, but the value is stored in itemListLimit.
                    if(string.Compare(pair.Key, "itemLimit", true) == 0)
                    {
                        AS_GlobalData.Instance.playerData.itemListLimit = (int)pair.Value.Number;
                        continue;
                    }


            }
            
            // Set even when result is false, because stone counts and the limit may already have
            // been overwritten above.
            AS_GlobalData.Instance.isDirty = true;
            return result;
        }
    }
