/*
 * Redeems a rescue code with the server. When the reply carries a backend inheritance object, the
 * local player data is overwritten with what that object describes. Execute posts the code and
 * process value. ParseReply reads the status keys, passes any backendInheritance object to
 * ParseInheritanceObject, then runs ParseDebugData over the whole reply. ParseInheritanceObject
 * rewrites player identity, quest progress, character gains and locks in AS_GlobalData.Instance,
 * clears mail and gift state, and saves base data when a UID is known. ParseDebugData is static so
 * AS_ClientItemCode can apply the same server-sent debug settings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Text.RegularExpressions;
                
    public class AS_ClientUseRescueCode : AS_Client
    {
        public bool result = false;


            public int UID = 0;

            public string promptMsg = string.Empty;
            /// <summary>
            /// Set true only when backendInheritance is an object. A null or any other type leaves
            /// it as it was.
            /// </summary>
            public bool isBackendInheritance = false;
            /// <summary>
            /// Copied from the inheritance object's processed key. Any nonzero number reads true.
            /// </summary>
            public bool isBackendInheritanceProcessed = false;
            public int inheritanceUID = 0;
            /// <summary>
            /// True when ParseDebugData handled at least one debug key that sets its return flag.
            /// </summary>
            public bool isBackToTitle = false;

        public AS_ClientUseRescueCode()
        {
        }

        /// <summary>
        /// Only result and UID are cleared here. The inheritance fields, promptMsg and
        /// isBackToTitle keep whatever an earlier Execute on this instance left.
        /// </summary>
        public void Execute(string ItemCode, int process)
        {
            url = AS_GlobalData.Instance.serverPath + "/as_use_rescue_code.php";

            isWaiting = true;
            result = false;
            UID = 0;
            BuildData();
            AddField("code", ItemCode);
            AddField("process", process);
            SendRequest_2();
        }


        public bool CheckReply()
        {
            return InternalCheckReply(false);
        }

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
                    // A JSON null means no inheritance. Only an object value is parsed, and any
                    // other type is skipped without error.
                    if(string.Compare(pair.Key, "backendInheritance", true) == 0)
                    {
                        if(pair.Value.Type == JSONValueType.Null)
                        {
                            continue;
                        }
                        if(pair.Value.Type == JSONValueType.Object)
                        {
                            isBackendInheritance = true;
                            JSONObject innerObject = pair.Value.Obj;
                            ParseInheritanceObject(innerObject);
                        }
                        continue;
                    }
            }

                // Second pass over the reply for debug keys, after the main loop, so they are seen
                // regardless of their position.
                if(ParseDebugData(jsonObject))
                {
                    isBackToTitle = true;
                }


            AS_GlobalData.Instance.isDirty = true;
            return result;
        }

        /// <summary>
        /// Scans a reply for debug keys and updates the server, event and patch paths, the notice
        /// text, the battle debug panel flag and the new-quest markers on AS_GlobalData.Instance.
        /// Returns true if any key that sets ret was found. debugPanel changes state without
        /// setting ret, so a reply whose only debug key is debugPanel returns false.
        /// </summary>
        static public bool ParseDebugData(JSONObject jsonObject)
        {
            bool ret = false;

            foreach(KeyValuePair<string,JSONValue> pair in jsonObject)
            {
                if(string.Compare(pair.Key, "debugServer", true) == 0)
                {
                    ret = true;
                    
                    string ip = pair.Value.Str;
                    if(ip != string.Empty)
                    {
                        AS_GlobalData.Instance.debugServerPath = "http://" + ip + "/asserver";
                        AS_GlobalData.Instance.debugEventDataPath = "http://" + ip + "/asevent";
                        AS_GlobalData.Instance.serverPath = AS_GlobalData.Instance.debugServerPath;
                        AS_GlobalData.Instance.eventDataPath = AS_GlobalData.Instance.debugEventDataPath;
                    }
                    else
                    {
                        AS_GlobalData.Instance.debugServerPath = string.Empty;
                        AS_GlobalData.Instance.debugEventDataPath = string.Empty;
                        AS_GlobalData.Instance.InitServerPath();
                    }
                    continue;
                }

                if(string.Compare(pair.Key, "debugAndroidPatchPath", true) == 0)
                {
                    // Taken only when not running on an iPhone player and the iPhone asset bundle
                    // debug flag is off. Otherwise the key is ignored and does not set ret.
                    if(!AS_GlobalData.Instance.isDebugIPhoneAssetBundle && Application.platform != RuntimePlatform.IPhonePlayer)
                    {
                        ret = true;

                        // Regex.Unescape turns escape sequences such as \/ back into plain
                        // characters. An empty result clears only debugPatchPath and leaves
                        // patchPath unchanged.
                        string patchPath = Regex.Unescape(pair.Value.Str);
                        if(patchPath != string.Empty)
                        {
                            AS_GlobalData.Instance.debugPatchPath = patchPath;
                            AS_GlobalData.Instance.patchPath = AS_GlobalData.Instance.debugPatchPath;
                        }
                        else
                        {
                            AS_GlobalData.Instance.debugPatchPath = string.Empty;
                        }
                    }

                    continue;
                }

                if(string.Compare(pair.Key, "debugIOSPatchPath", true) == 0)
                {
                    // This condition is the exact complement of the Android branch's, so on any
                    // device exactly one of the two patch keys is honored.
                    if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
                    {
                        ret = true;

                        string patchPath = Regex.Unescape(pair.Value.Str);
                        if(patchPath != string.Empty)
                        {
                            AS_GlobalData.Instance.debugPatchPath = patchPath;
                            AS_GlobalData.Instance.patchPath = AS_GlobalData.Instance.debugPatchPath;
                        }
                        else
                        {
                            AS_GlobalData.Instance.debugPatchPath = string.Empty;
                        }
                    }
                    continue;
                }

                if(string.Compare(pair.Key, "debugResetPatchPath", true) == 0)
                {
                    ret = true;
                    
                    // Clears the debug patch path, reinitialises the paths, then puts back the
                    // debug server and event paths from an earlier debugServer key over those set
                    // by InitServerPath.
                    AS_GlobalData.Instance.debugPatchPath = string.Empty;
                    AS_GlobalData.Instance.InitServerPath();
                    AS_GlobalData.Instance.serverPath = AS_GlobalData.Instance.debugServerPath;
                    AS_GlobalData.Instance.eventDataPath = AS_GlobalData.Instance.debugEventDataPath;
                    continue;
                }

                if(string.Compare(pair.Key, "debugNotice", true) == 0)
                {
                    ret = true;
                    
                    AS_GlobalData.Instance.debugNotice = pair.Value.Str;
                    continue;
                }

                if(string.Compare(pair.Key, "debugPanel", true) == 0)
                {
                    AS_GlobalData.Instance.isShowBattleDebugPanel = (pair.Value.Number != 0)?true:false;
                    continue;
                }

                // Clears every debug override and hides the debug panel, leaving the active paths
                // as InitServerPath sets them.
                if(string.Compare(pair.Key, "debugReset", true) == 0)
                {
                    ret = true;
                    
                    AS_GlobalData.Instance.debugServerPath = string.Empty;
                    AS_GlobalData.Instance.debugEventDataPath = string.Empty;
                    AS_GlobalData.Instance.debugPatchPath = string.Empty;
                    AS_GlobalData.Instance.debugNotice = string.Empty;
                    AS_GlobalData.Instance.InitServerPath();
                    AS_GlobalData.Instance.isShowBattleDebugPanel = false;
                    continue;
                }

                if(string.Compare(pair.Key, "clearQuestNew", true) == 0)
                {
                    ret = true;

                    AS_GlobalData.Instance.questNewData.Clear();
                    continue;
                }
            }

            return ret;
        }



        /// <summary>
        /// Applies the inheritance object key by key: identity fields, the player record, quest
        /// clears, character gains and locks are overwritten. Keys that are absent leave the
        /// matching global data untouched. After the loop, mail and gift state is reset, base data
        /// is saved when UID is nonzero, and the loaded flags are raised.
        /// </summary>
        private void ParseInheritanceObject(JSONObject jsonObject)
        {
            foreach(KeyValuePair<string,JSONValue> pair in jsonObject)
            {
                if(string.Compare(pair.Key, "processed", true) == 0)
                {
                    isBackendInheritanceProcessed = (pair.Value.Number != 0)?true:false;
                    continue;
                }

                if(string.Compare(pair.Key, "inheritanceUID", true) == 0)
                {
                    inheritanceUID = (int)pair.Value.Number;                    
                    continue;
                }

                if(string.Compare(pair.Key, "newUID", true) == 0)
                {
                    AS_GlobalData.Instance.playerData.UID = (int)pair.Value.Number;
                    continue;
                }
                if(string.Compare(pair.Key, "creationTime", true) == 0)
                {
                    // creationTime and checksum are cast to uint, unlike the int casts used
                    // elsewhere.
                    AS_GlobalData.Instance.playerData.creationTime = (uint)pair.Value.Number;
                    continue;
                }
                if(string.Compare(pair.Key, "checksum", true) == 0)
                {
                    AS_GlobalData.Instance.playerData.checksum = (uint)pair.Value.Number;
                    continue;
                }
                if(string.Compare(pair.Key, "player", true) == 0)
                {
                    // Passes pair.Value.Obj on without checking the value's type.
                    AS_GlobalData.Instance.ParsePlayerJSONObject(pair.Value.Obj);
                    continue;
                }
                if(string.Compare(pair.Key, "questClear", true) == 0)
                {
                    // A present array replaces both the cleared set and the new-quest set with the
                    // same quest numbers. For example, [3, 7] leaves both holding 3 and 7 as key
                    // and value. A non-array value leaves both untouched.
                    if(pair.Value.Type == JSONValueType.Array)
                    {
                        AS_GlobalData.Instance.questClearData.Clear();
                        AS_GlobalData.Instance.questNewData.Clear();
                        foreach(JSONValue questClearElement in pair.Value.Array)
                        {
                            if(questClearElement.Type == JSONValueType.Number)
                            {
                                int questClear = (int)questClearElement.Number;
                                AS_GlobalData.Instance.questClearData.Add(questClear, questClear);
                                AS_GlobalData.Instance.questNewData.Add(questClear, questClear);
                            }
                        }
                    }
                    continue;
                }

                if(string.Compare(pair.Key, "charGain", true) == 0)
                {
                    if(pair.Value.Type == JSONValueType.Array)
                    {
                        // charGain is cleared and then refilled through AddCharGain rather than by
                        // adding to the list directly.
                        AS_GlobalData.Instance.charGain.Clear();
                        foreach(JSONValue charGainElement in pair.Value.Array)
                        {
                            if(charGainElement.Type == JSONValueType.Number)
                            {
                                int charGain = (int)charGainElement.Number;
                                AS_GlobalData.Instance.AddCharGain(charGain);
                            }
                        }
                    }
                    continue;
                }
                if(string.Compare(pair.Key, "charLock", true) == 0)
                {
                    if(pair.Value.Type == JSONValueType.Array)
                    {
                        // Replacing the lock list also discards pending lock and unlock changes.
                        // charLockUploaded is set to 1 only when an array was present.
                        AS_GlobalData.Instance.charLockData.Clear();
						AS_GlobalData.Instance.charLockDirty.Clear ();
						AS_GlobalData.Instance.charUnlockDirty.Clear ();
                        foreach(JSONValue charLockElement in pair.Value.Array)
                        {
                            if(charLockElement.Type == JSONValueType.Number)
                            {
                                int charLock = (int)charLockElement.Number;
                                AS_GlobalData.Instance.charLockData.Add(charLock);
                            }
                        }
                        AS_GlobalData.Instance.charLockUploaded = 1;
                    }
                    continue;
                }
            }            

            // Runs after the key loop whatever keys were present. Mail, gifts, the gift count, the
            // new mail count and friend requests are reset for every inheritance object.
            AS_GlobalData.Instance.mailList.Clear();
            AS_GlobalData.Instance.giftList.Clear();
            AS_GlobalData.Instance.giftCount = 0;
            AS_GlobalData.Instance.newMailCount = 0;
            AS_GlobalData.Instance.friendRequest = 0;

            // Base data is saved only when a UID is known. With UID 0, for example when newUID was
            // absent and no earlier UID was set, an error is logged and the save is skipped.
            if(AS_GlobalData.Instance.playerData.UID != 0)
            {
                AS_GlobalData.Instance.SaveBaseData(AS_GlobalData.Instance.GetBaseDataPath());
            }
            else
            {
                AS_Log.Error("ERROR: CHECK: AS_ClientNewPlayer with UID == 0");
            }
            // Set even when the save was skipped.
            AS_GlobalData.Instance.baseLoaded = true;
            AS_GlobalData.Instance.loaded = true;
            AS_GlobalData.Instance.isDirty = true;
        }
    }
