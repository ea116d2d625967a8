/*
 * Loads character action definitions from JSON into a lookup keyed by character and action ID, and
 * offers editor helpers that edit and save per-character action files. LoadData waits for the
 * level and character tables. On devices, or in the debug asset-bundle mode, it then reads one
 * packed file covering all characters from an asset bundle; in the editor it reads one JSON file
 * per character. Each load path ends in ParseActionJSONObject, which fills actionMap, and sets
 * loaded once parsing finishes. A separate upgrade path reads the single legacy table into
 * rootJsonObject and splits it into per-character files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ActionTable : MonoBehaviour
{
    /// <summary>
    /// Base file name for the single-table JSON and its asset bundle, used by GetJSONUpdate and
    /// SaveActionTable.
    /// </summary>
    private string NAME = "AS_ActionDefine";

    /// <summary>
    /// Written into the "version" field by SaveActionTable; fileVersion holds whatever version the
    /// parsed file carried instead.
    /// </summary>
    private const int FILE_VERSION    = 102;
    public int fileVersion;

    /// <summary>
    /// Cleared by Reset and set at the end of each load coroutine; WaitLoadActionDefineAndUpgrade
    /// polls it, and other code can check it before calling GetAction.
    /// </summary>
    public bool loaded;

    private static AS_ActionTable instance;

    /// <summary>
    /// Keyed by GetKey(charID, actionID); filled only by ParseActionJSONObject.
    /// </summary>
    public Dictionary<int, AS_ActionDefine> actionMap;

    /// <summary>
    /// Set only by GetJSONUpdate and searched by OldFindActionJSONObject during the upgrade.
    /// </summary>
    public JSONObject rootJsonObject;
    /// <summary>
    /// Document of the character file most recently read by LoadSingleActionFile; the Editor*
    /// methods and SaveSingleActionFile all work on this one object.
    /// </summary>
    public JSONObject singleFileJsonObject;

    public static AS_ActionTable Instance
    {
        get{
            // Lazy lookup: uses the component already in the scene if there is one, otherwise
            // creates a GameObject and adds the component, whose Awake registers it and runs Init.
            if (instance == null)
            {
                instance = (AS_ActionTable)FindObjectOfType(typeof(AS_ActionTable));
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "ActionTable";
                    instance = (AS_ActionTable)go.AddComponent(typeof(AS_ActionTable));
                }
            }

            return instance;
        }
    }

	void Awake()
	{
        // A second copy, for example one placed in a scene loaded later, removes its own
        // GameObject, so only the first instance keeps its actionMap.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
		    // Keeps the table alive across scene loads so the parsed actions are loaded once.
		    DontDestroyOnLoad(gameObject);
		    instance = this;
            Init();
        }
	}

	// Use this for initialization
	void Start()
	{
	}

    public void Init()
    {
        // Must run before Reset or any parse, since those use actionMap without a null check;
        // Awake guarantees this order.
        actionMap = new Dictionary<int, AS_ActionDefine>();
    }

    public void Reset()
    {
        // Drops the legacy table document and the parsed actions; singleFileJsonObject is left as
        // it is.
        rootJsonObject = null;
        actionMap.Clear();
        loaded = false;
    }

    public void Reload()
    {
        Reset();
        GC.Collect();
        // LoadData calls Reset again, so the table is empty until the new load finishes.
        LoadData();
    }

    public int GetKey (int charID, int actionID)
    {
        // Packs both IDs into one int, e.g. charID 12, actionID 3 gives 1203; keys stay distinct
        // only while actionID stays in 1–99.
        return charID * 100 + actionID;
    }

    public AS_ActionDefine GetAction(int charID, int actionID)
    {
        AS_ActionDefine action = null;

        // Reads through Instance rather than this, so calling it on a non-singleton copy still
        // queries the live table.
        int mapKey = Instance.GetKey(charID, actionID);

        // Leaves action null when the pair isn't loaded, so callers get null for unknown or
        // not-yet-loaded actions.
        Instance.actionMap.TryGetValue(mapKey, out action);

        return action;
    }

    /// <summary>
    /// Reads the legacy single action table and parses it into rootJsonObject and actionMap; only
    /// UpgradeActionDefineFile starts this coroutine.
    /// </summary>
    private IEnumerator GetJSONUpdate()
    {
        AS_Tracer tracer = new AS_Tracer("AS_ActionTable.GetJSONUpdate");

        float elapsedTime = 0;
        string dataText = string.Empty;

        // device & DownloadAssetBundle mode
        if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
            ((Application.platform != RuntimePlatform.OSXEditor) && (Application.platform != RuntimePlatform.WindowsEditor)))
        {
            // The downloaded bundle in persistent storage is tried first; when it is absent or
            // holds no bundle, dataText stays empty and the streaming-assets JSON below is used.
            string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";

            // check if file exists
            if (File.Exists(url))
            {
                url = "file://" + url;

                WWW www = new WWW(url);
                yield return www;

                if (www.assetBundle != null)
                {
                    // The bundle's main asset is the table as a TextAsset; a copy is instantiated
                    // so its text can be read after the bundle is unloaded.
                    TextAsset textAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                    dataText = textAsset.text;

                    // Unload(false) frees the bundle but keeps already loaded objects, so the
                    // instantiated copy stays valid.
                    www.assetBundle.Unload(false);

                    AS_Log.Log(">>> AS_ActionDefine load asset bundle");
                }

                www.Dispose();
            }
        }

        // デバッグメニュー経由で「 -- assetBundleファイル作成（暗号化なし）」したファイルが残存している場合の不具合回避
        if (dataText == string.Empty)
        {
            string url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

            if (Application.platform != RuntimePlatform.Android)
            {
                url = "file://" + url;
            }

            WWW www = null;
            try
            {
                www = new WWW(url);
            }
            catch (Exception e)
            {
                AS_Log.Error("ERROR: GetJSONUpdate fail. File:" + NAME);
                AS_Log.Error("Exception:" + e.ToString());
            }

            // Polls each frame and adds frame time, so the wait is capped at DEFAULT_READ_TIMEOUT
            // seconds of game time.
            while (!www.isDone)
            {
                elapsedTime += Time.deltaTime;

                // check timeout
                if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT) {
                    break;
                }

                yield return null;
            }

            // On timeout or an error the coroutine ends here: nothing is parsed and loaded stays
            // false.
            if (!www.isDone || !String.IsNullOrEmpty(www.error))
            {
                AS_Log.Error(string.Format("www fail!\n{0}", www.error));
                yield break;
            }

            dataText = www.text;
        }

        if (AS_GlobalData.Instance.isDebugShowLoadFileLog)
        {
            AS_Log.Log("Elapased Time: " + elapsedTime);
        }

        // Keeps the parsed root for OldFindActionJSONObject while ParseActionTable copies each
        // action into actionMap.
        rootJsonObject = JSONObject.Parse(dataText);
        ParseActionTable(rootJsonObject);

        tracer.Exit(); tracer = null;
        
        // Set last, so anyone polling loaded sees a fully parsed table.
        loaded = true;
    }

    /// <summary>
    /// Device load path: reads the packed file of all characters, whose top-level keys are
    /// character IDs, and parses every character's actions into actionMap.
    /// </summary>
    private IEnumerator GetPackJSONUpdate()
    {
        AS_Tracer tracer = new AS_Tracer("AS_ActionTable.GetPackJSONUpdate");

        string fname = "AS_AllActionDefine";

        float elapsedTime = 0;
        string dataText = string.Empty;

        // device & DownloadAssetBundle mode
        if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
            ((Application.platform != RuntimePlatform.OSXEditor) && (Application.platform != RuntimePlatform.WindowsEditor)))
        {
            string url = Application.persistentDataPath + "/GameData/" + fname + ".unity3d";

            // check if file exists
            if (File.Exists(url))
            {
                url = "file://" + url;

                WWW www = new WWW(url);
                yield return www;

                if (www.assetBundle != null)
                {
                    TextAsset textAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                    dataText = textAsset.text;

                    www.assetBundle.Unload(false);

                    AS_Log.Log(">>> " + fname + " load asset bundle");
                }

                www.Dispose();
            }
        }

        // デバッグメニュー経由で「 -- assetBundleファイル作成（暗号化なし）」したファイルが残存している場合の不具合回避
        if (dataText == string.Empty)
        {
            // The bundled copy sits in a platform folder: "/2/" on iPhone and "/1/" on every other
            // platform.
            string url = Application.streamingAssetsPath + "/1/" + fname + ".unity3d";

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = Application.streamingAssetsPath + "/2/" + fname + ".unity3d";
            }

            AS_Log.Log("Load: url:" + url);

            if (Application.platform != RuntimePlatform.Android)
            {
                url = "file://" + url;
            }

            WWW www = null;
            try
            {
                www = new WWW(url);
            }
            catch (Exception e)
            {
                AS_Log.Warning("ERROR: GetJSONUpdate fail. File:" + url);
                AS_Log.Warning("Exception:" + e.ToString());
            }

            // Unlike GetJSONUpdate, this waits for the request with no timeout.
            yield return www;

            if (www.assetBundle != null)
            {
                TextAsset textAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                dataText = textAsset.text;

                www.assetBundle.Unload(false);

                AS_Log.Log(">>> " + fname + " load asset bundle in streamingAssets");
            }

            www.Dispose();
        }

        JSONObject root = JSONObject.Parse(dataText);

        // When the text doesn't parse to an object, the error is logged, actionMap stays empty,
        // and loaded is still set below.
        if (root != null)
        {
            ParseAllActionDefine(root);
        }
        else
        {
            AS_Log.Error("Invalid file: " + fname);
        }

        root = null;

        tracer.Exit(); tracer = null;
        
        loaded = true;
    }


    /// <summary>
    /// Editor load path: reads one JSON file per character straight from the project's asset
    /// folder.
    /// </summary>
    private IEnumerator GetRawJSONUpdate()
    {
        AS_Tracer tracer = new AS_Tracer("AS_ActionTable.GetRawJSONUpdate");

        List<int> charIDList = new List<int>();
        {
            foreach (var kvp in AS_CharacterTable.Instance.GetCharacterTable())
            {
                int charID = kvp.Key;
                // Character IDs of zero or below are skipped and get no action file.
                if (charID <= 0) continue;

                charIDList.Add(charID);
            }
        }
        
        // Load All
        foreach (int charID in charIDList)
        {
            // Each call is synchronous and replaces singleFileJsonObject, so after the loop it
            // holds the last character's document.
            LoadSingleActionFile(charID);
        }

        tracer.Exit(); tracer = null;
        
        loaded = true;
        // The single yield only makes this a coroutine; all loading is already done by then.
        yield return null;
    }

    /// <summary>
    /// Each top-level key of the packed file is a character ID in text form; Convert.ToInt32 throws
    /// on a non-numeric key.
    /// </summary>
    private void ParseAllActionDefine(JSONObject jsonObject)
    {
        foreach (var pair in jsonObject)
        {
            int charID = Convert.ToInt32(pair.Key);
            JSONValue val = pair.Value;

            if (val.Type == JSONValueType.Object)
            {
                JSONObject subObject = val.Obj;
                // Values that aren't objects are ignored.
                ParseSingleActionTable(subObject, charID);
            }
        }
    }

    /// <summary>
    /// Keys are matched without regard to case; unknown keys are ignored, and non-object entries in
    /// the action array are skipped.
    /// </summary>
    private void ParseActionTable(JSONObject jsonObject)
    {
        foreach (var pair in jsonObject)
        {
            if (String.Compare(pair.Key, "version", true) == 0)
            {
                // The version number is read straight into fileVersion and checked nowhere else in
                // this class.
                fileVersion = (int)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "action", true) == 0 && pair.Value.Type == JSONValueType.Array)
            {
                IEnumerator<JSONValue> enumerator = (IEnumerator<JSONValue>)pair.Value.Array.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Type == JSONValueType.Object)
                    {   
                        ParseActionJSONObject(enumerator.Current.Obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The charID argument isn't read here; each action is keyed by the charID stored inside its
    /// own object.
    /// </summary>
    private void ParseSingleActionTable(JSONObject jsonObject, int charID)
    {
        foreach (var pair in jsonObject)
        {
            if (String.Compare(pair.Key, "action", true) == 0 && pair.Value.Type == JSONValueType.Array)
            {
                IEnumerator<JSONValue> enumerator = (IEnumerator<JSONValue>)pair.Value.Array.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Type == JSONValueType.Object)
                    {   
                        ParseActionJSONObject(enumerator.Current.Obj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds one AS_ActionDefine from an action object and stores it in actionMap; every field
    /// missing from the JSON keeps its default value.
    /// </summary>
    private void ParseActionJSONObject(JSONObject jsonObject)
    {
        AS_ActionDefine def = new AS_ActionDefine();
        List<AS_HitDefine> hitList = new List<AS_HitDefine>();

        foreach (var pair in jsonObject)
        {
            if (String.Compare(pair.Key, "charID", true) == 0)
            {
                def.charID = (int)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "actionID", true) == 0)
            {
                def.actionID = (int)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "name", true) == 0)
            {
                def.name = pair.Value.Str;
            }
            else
            if (String.Compare(pair.Key, "position", true) == 0)
            {
                // JSON numbers arrive as double and are cast straight to the enum, so any value
                // becomes a member, named or not.
                def.position = (AS_ActionPos)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "aniName", true) == 0)
            {
                def.actionAniName = pair.Value.Str;
            }
            else
            if (String.Compare(pair.Key, "moveFrame", true) == 0)
            {
                // The (int) cast truncates toward zero, e.g. 2.9 becomes 2.
                def.moveFrame = (int)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "power", true) == 0)
            {
                def.power = (float)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "actionType", true) == 0)
            {
                def.actionType = (AS_ActionType)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "actionArea", true) == 0)
            {
                def.actionArea = (AS_ActionArea)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "dimBG", true) == 0)
            {
                // Any non-zero number counts as true, e.g. 2 gives true and 0 gives false.
                def.dimBG = (((int)pair.Value.Number) == 0) ? false : true;
            }
            else
            if (String.Compare(pair.Key, "hit", true) == 0)
            {
                // The sum starts at zero only when a "hit" key is present.
                def.totalRatio = 0.0f;

                if (pair.Value.Type == JSONValueType.Array)
                {
                    IEnumerator<JSONValue> enumerator = (IEnumerator<JSONValue>)pair.Value.Array.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        if (enumerator.Current.Type == JSONValueType.Object)
                        {
                            AS_HitDefine hit = ParseHitJSONObject(enumerator.Current.Obj);
                            hitList.Add(hit);
                            // Only hits other than SELF_EFFECT and TEAM_EFFECT count, e.g. ratios
                            // 0.3 and 0.7 plus a SELF_EFFECT at 1.0 give totalRatio 1.0.
                            if (hit.type != AS_HitType.SELF_EFFECT && hit.type != AS_HitType.TEAM_EFFECT)
                            {
                                def.totalRatio += hit.ratio;
                            }
                        }
                    }
                }
            }
        }

        // Actions lacking a positive charID or actionID, including ones where either key is
        // missing, are dropped without a log.
        if (def.charID > 0 && def.actionID > 0)
        {
            int mapKey = GetKey(def.charID, def.actionID);

            try {
                // An action with no "hit" key still gets an empty list, never null.
                def.hit = hitList;
                // Indexer assignment replaces any existing entry, so a later definition with the
                // same key overwrites the earlier one.
                actionMap[mapKey] = def;
            }
            catch (System.ArgumentException) {
                AS_Log.Error("AS_ActionTable : Key=" + mapKey + "alreadys exists: CharID: " + def.charID + " actionID: " + def.actionID);
            }
            catch (Exception e) {
                AS_Log.Error("AS_ActionTable Exception:" + e.ToString());
            }
        }
    }

    /// <summary>
    /// Maps one hit object onto AS_HitDefine; the JSON names "maxDelay" and "duration" fill
    /// maxDelayFrame and moveFrame, matching the names BuildHitJSONArray writes.
    /// </summary>
    private AS_HitDefine ParseHitJSONObject(JSONObject jsonObject)
    {
        AS_HitDefine def = new AS_HitDefine();

        foreach (var pair in jsonObject)
        {
            if (String.Compare(pair.Key, "type", true) == 0)
            {
                def.type = (AS_HitType)pair.Value.Number;
            }
            if (String.Compare(pair.Key, "checkTargetExist", true) == 0)
            {
                // As with dimBG, any non-zero number means true.
                def.checkTargetExist = (((int)pair.Value.Number) == 0) ? false : true;
            }
            else
			if (String.Compare(pair.Key, "frame", true) == 0)
            {
                def.frame = (int)pair.Value.Number;
            }
            else
            if (String.Compare(pair.Key, "maxDelay", true) == 0)
            {
                def.maxDelayFrame = (int)pair.Value.Number;
            }
            else
			if (String.Compare(pair.Key, "startPosX", true) == 0)
            {
                def.startPosX = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "startPosY", true) == 0)
            {
                def.startPosY = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "startPosZ", true) == 0)
            {
                def.startPosZ = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "duration", true) == 0)
            {
                def.moveFrame = (int)pair.Value.Number;
            }
            else
			if (String.Compare(pair.Key, "effectType", true) == 0)
            {
                def.effectType = (AS_EffectType)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "effectFileID", true) == 0)
            {
                def.effectFileID = (int)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "particleName", true) == 0)
            {
                def.particleName = pair.Value.Str;
            }
			else
			if (String.Compare(pair.Key, "effect", true) == 0)
            {
                def.effect = (int)pair.Value.Number;
            }
            else
			if (String.Compare(pair.Key, "noFlip", true) == 0)
            {
                def.noFlip = (((int)pair.Value.Number) == 0) ? false : true;
            }
			else
			if (String.Compare(pair.Key, "shakeID", true) == 0)
            {
                def.shakeID = (int)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "soundName", true) == 0)
            {
                def.soundName = pair.Value.Str;
            }
			else
			if (String.Compare(pair.Key, "posX", true) == 0)
            {
                def.posX = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "posY", true) == 0)
            {
                def.posY = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "posZ", true) == 0)
            {
                def.posZ = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "range", true) == 0)
            {
                def.range = (float)pair.Value.Number;
            }
			else
			if (String.Compare(pair.Key, "ratio", true) == 0)
            {
                // ratio is the value ParseActionJSONObject sums into totalRatio for non-effect
                // hits.
                def.ratio = (float)pair.Value.Number;
            }
        }

        return def;
    }

    /// <summary>
    /// Linear search of the legacy table for the first action whose charID and actionID match; it
    /// needs GetJSONUpdate to have set rootJsonObject and returns null when nothing matches.
    /// </summary>
    public JSONObject OldFindActionJSONObject(int charID, int actionID)
    {
        foreach (var pair in rootJsonObject)
        {
            if (String.Compare(pair.Key, "action", true) == 0 && pair.Value.Type == JSONValueType.Array)
            {
                IEnumerator<JSONValue> enumerator = (IEnumerator<JSONValue>)pair.Value.Array.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Type == JSONValueType.Object)
                    {   
                        JSONObject jsonObject = enumerator.Current.Obj;

                        double foundCharID = jsonObject.GetNumber("charID");
                        double foundActionID = jsonObject.GetNumber("actionID");

                        // The stored numbers are compared as doubles, so only whole-number IDs in
                        // the file can match.
                        if (foundCharID == charID && foundActionID == actionID)
                        {
                            // Returns the live object from the table, not a copy.
                            return enumerator.Current.Obj; // hit
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Finds the first matching action in the currently loaded character file; LoadSingleActionFile
    /// must have run so singleFileJsonObject is set.
    /// </summary>
    public JSONObject EditorFindActionJSONObject(int charID, int actionID)
    {
        JSONObject found = null;

        JSONValue value = singleFileJsonObject.GetValue("action");
        if (value != null && value.Type == JSONValueType.Array)
        {
            IEnumerator<JSONValue> enumerator = (IEnumerator<JSONValue>)value.Array.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Type == JSONValueType.Object)
                {   
                    JSONObject jsonObject = enumerator.Current.Obj;

                    // Numbers are truncated to int before comparing, so 3.5 in the file would
                    // match actionID 3.
                    int foundCharID = (int)jsonObject.GetNumber("charID");
                    int foundActionID = (int)jsonObject.GetNumber("actionID");

                    if (foundCharID == charID && foundActionID == actionID)
                    {
                        found = enumerator.Current.Obj; // hit
                        break;
                    }
                }
            }
        }

        return found;
    }

    /// <summary>
    /// Appends to the in-memory action array only, with no duplicate check; nothing reaches disk
    /// until SaveSingleActionFile.
    /// </summary>
    public void EditorAddActionJSONObject(JSONObject newObject)
    {
        JSONValue value = singleFileJsonObject.GetValue("action");
        if (value != null && value.Type == JSONValueType.Array)
        {
            value.Array.Add(newObject);
        }
    }

    /// <summary>
    /// Serializes hits with the same key names ParseHitJSONObject reads, so hits survive a save and
    /// reload.
    /// </summary>
    public JSONArray BuildHitJSONArray(List<AS_HitDefine> hitArray)
    {
        JSONArray arr = new JSONArray();

        if (hitArray == null)
        {
            AS_Log.Error("CHECK: hit array is null");
        }

        int index = 0;
        foreach (AS_HitDefine def in hitArray)
        {
            // Null entries are left out of the array.
            if (def != null)
            {
                JSONObject jsonObject = new JSONObject();

                jsonObject.Add ("type", (double)def.type);
                // Booleans are written as 1 or 0, which the parser reads back as false only for 0.
                jsonObject.Add ("checkTargetExist", def.checkTargetExist ? (double)1 : (double)0);
                jsonObject.Add ("frame", (double)def.frame);
                jsonObject.Add ("maxDelay", (double)def.maxDelayFrame);
                jsonObject.Add ("startPosX", (double)def.startPosX);
                jsonObject.Add ("startPosY", (double)def.startPosY);
                jsonObject.Add ("startPosZ", (double)def.startPosZ);
                jsonObject.Add ("duration", (double)def.moveFrame);
                jsonObject.Add ("effectType", (double)def.effectType);
                jsonObject.Add ("effectFileID", (double)def.effectFileID);
                jsonObject.Add ("effect", (double)def.effect);
                jsonObject.Add ("noFlip", def.noFlip ? (double)1 : (double)0);
                jsonObject.Add ("particleName", def.particleName);
                jsonObject.Add ("shakeID", (double)def.shakeID);
                jsonObject.Add ("soundName", def.soundName);
                jsonObject.Add ("posX", (double)def.posX);
                jsonObject.Add ("posY", (double)def.posY);
                jsonObject.Add ("posZ", (double)def.posZ);
                jsonObject.Add ("range", (double)def.range);
                jsonObject.Add ("ratio", (double)def.ratio);

                arr.Add(jsonObject);
            }
            index ++;
        }

        return arr;
    }

    /// <summary>
    /// Stamps FILE_VERSION into the document and writes the legacy single table back to streaming
    /// assets, replacing the file.
    /// </summary>
    private void SaveActionTable(JSONObject jsonObject)
    {
        string sfile = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

        jsonObject["version"] = (double)FILE_VERSION; // write update version

        // save
        System.IO.File.WriteAllText(sfile, jsonObject.ToTabString());	// write new ToTabString
    }
    
    public void LoadData()
    {
        Reset();
        // Starting the coroutine by name lets it be stopped by name with StopCoroutine.
        StartCoroutine("WaitDataAndStart");
    }

    /// <summary>
    /// Waits until the character and level tables are loaded and tipsWait is off; GetRawJSONUpdate
    /// needs the character table for its ID list.
    /// </summary>
    private IEnumerator WaitDataAndStart()
    {
        while (true)
        {
            // Checked once per frame; the loop has no timeout, so loading waits as long as any
            // condition stays unmet.
            if (AS_LevelTable.Instance.loaded &&
                AS_CharacterTable.Instance.loaded &&
                !AS_GlobalData.Instance.tipsWait)
            {
                break;
            }
            
            yield return null;
        }
        
        // 先にキャラクタテーブルとレベルテーブルのロードが完了してないと動かない
        AS_Log.Warning("AS_ActionTable: Start load");

        // Same platform test as the loaders: devices or debug asset-bundle mode use the packed
        // file, the editor uses per-character files.
        if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
            ((Application.platform != RuntimePlatform.OSXEditor) && (Application.platform != RuntimePlatform.WindowsEditor)))
        {
            StartCoroutine(GetPackJSONUpdate());
        }
        else
        {
            StartCoroutine(GetRawJSONUpdate());
        }
        
    }

    // ***** UPGRADE SECTION *****
    public void UpgradeActionDefineFile()
    {
        Reset();
        GC.Collect();
        // Both coroutines start together; the second polls loaded so it acts only after this load
        // completes.
        StartCoroutine(GetJSONUpdate());

        StartCoroutine(WaitLoadActionDefineAndUpgrade());
    }

    private IEnumerator WaitLoadActionDefineAndUpgrade()
    {
        while (true) {

            // If GetJSONUpdate ends early on timeout or error, loaded stays false and this loop
            // keeps waiting.
            if (loaded) {
                break;
            }

            yield return null;
        }

        AS_Log.Warning("##################################");
        AS_Log.Warning("AS_ActionTable: UPGRADE START");

        foreach (var kvp in AS_CharacterTable.Instance.GetCharacterTable())
        {
            int charID = kvp.Key;
            if (charID <= 0) continue;

            // Each character with an ID above zero gets its own file rebuilt from the legacy
            // table.
            UpgradeSingleActionFile(charID);
        }

        AS_Log.Warning("##################################");
        AS_Log.Warning("AS_ActionTable: UPGRADE COMPLETE");
    }

    public void UpgradeSingleActionFile(int charID)
    {
        // The ID is zero-padded to four digits, e.g. charID 7 gives AS_Action0007.json.
        string sfname = Application.dataPath + "/asdata/Action/AS_Action" + string.Format("{0:D4}", charID) + ".json";

        JSONObject rootObject = new JSONObject();
        JSONArray arr = new JSONArray();

        // Only action IDs 1 through 20 are copied; higher IDs in the legacy table are left out of
        // the new file.
        const int MAX_ACTION_COUNT = 20;
        for (int i = 1; i <= MAX_ACTION_COUNT; ++i)
        {
            JSONObject jsonObject = AS_ActionTable.Instance.OldFindActionJSONObject(charID, i);
            if (jsonObject != null)
            {
                arr.Add(jsonObject);
            }
        }

        rootObject["id"] = (double)charID;
        // Output has the layout LoadSingleActionFile reads and makes: an "id" number and an
        // "action" array.
        rootObject["action"] = arr;

        // Overwrites any existing file for that character.
        System.IO.File.WriteAllText(sfname, rootObject.ToTabString());
    }


    // ***** EDITOR ONLY SECTION *****
    public void LoadSingleActionFile(int charID)
    {
        // Read synchronously from the project asset folder; parsed actions are added to actionMap
        // and the document is kept in singleFileJsonObject for editing.
        singleFileJsonObject = null;

        string fname = "AS_Action" + string.Format("{0:D4}", charID);

        float elapsedTime = 0;
        string dataText = string.Empty;

        // Editor からのロードはここ
        string sfile = Application.dataPath + "/asdata/Action/" + fname + ".json";

        StreamReader stream = null;
        // A missing or unreadable file is swallowed here, leaving dataText empty for the parse
        // below.
        try
        {
            stream = File.OpenText(sfile);
            dataText = stream.ReadToEnd();
            stream.Close();
            stream.Dispose();
        }
        catch (Exception)
        {
            // do nothing
        }

        if (AS_GlobalData.Instance.isDebugShowLoadFileLog) {
            AS_Log.Log("Elapased Time: " + elapsedTime + " to load " + fname);
        }

        singleFileJsonObject = JSONObject.Parse(dataText);

        if (singleFileJsonObject != null)
        {
            // Actions found in the file are merged into actionMap, replacing entries with the same
            // key.
            ParseSingleActionTable(singleFileJsonObject, charID);
        }
        else
        {
            // make one
            singleFileJsonObject = new JSONObject();
            JSONArray arr = new JSONArray();
            
            singleFileJsonObject["id"] = (double)charID;
            singleFileJsonObject["action"] = arr;
        }
    }

    public JSONObject GetSingleActionJsonObject()
    {
        // Returns the live document, so edits through it change what SaveSingleActionFile writes.
        return singleFileJsonObject;
    }

    public void SaveSingleActionFile(int charID)
    {
        // Uses the same four-digit path as LoadSingleActionFile; the document's own "id" field
        // isn't checked against charID.
        string sfile = Application.dataPath + "/asdata/Action/AS_Action" + string.Format("{0:D4}", charID) + ".json";

        // Nothing is written when no character file has been loaded.
        if (singleFileJsonObject != null)
        {
            // save
            System.IO.File.WriteAllText(sfile, singleFileJsonObject.ToTabString());	// write new ToTabString
        }
    }
}
