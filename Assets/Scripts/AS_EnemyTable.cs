/*
 * Loads enemy definitions, shared dead-drop tables and shared action tables from JSON into
 * dictionaries, and answers lookups by character ID and level. Every key is charID *
 * CHAR_ID_KEY_OFFSET plus a second number: a level, a drop type or an action type. LoadData clears
 * the maps and starts WaitDataAndStart, which waits for the character, level and hit-drop tables.
 * On a device, or when the debug flag is set, it reads one packed asset bundle; otherwise it reads
 * one raw JSON file per character. Both paths parse through ParseEnemyTable, then link each enemy
 * to its drop and action entries by type number, and then set loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

using Boomlagoon.JSON;

public class AS_EnemyTable : MonoBehaviour
{
	/// <summary>
	/// Keys stay unique only while the second part is below 1000. For example, charID 12 with level
	/// 5 gives 12005, but charID 12 with level 1000 gives 13000, which is the same key as charID 13
	/// with level 0.
	/// </summary>
	const int CHAR_ID_KEY_OFFSET = 1000;

    /// <summary>
    /// Cached singleton, resolved lazily by Instance and claimed in Awake.
    /// </summary>
    private static AS_EnemyTable instance;

    /// <summary>
    /// Filled by ParseEnemyJSONObject. After the linking pass, each value also holds references to
    /// its dead drop and action lists.
    /// </summary>
    public Dictionary<int, AS_EnemyDefine> enemyMap;				// < ID * OFFSET + level, drop >
    /// <summary>
    /// Filled by ParseAllDeadDropJSONObject from each character's "deadDrop" object. The second
    /// part of the key is the numeric JSON key of the drop entry.
    /// </summary>
    public Dictionary<int, AS_DeadDropDefine> deadDropMap;			// < ID * OFFSET + drop, drop >
    
    /// <summary>
    /// Filled by ParseAllActionJSONObject. It shares its keys with actionCountMap, so one key finds
    /// both lists for an enemy.
    /// </summary>
    public Dictionary<int, List<AS_ActionRate>> actionRateMap;		// < ID * OFFSET + actionType, action rate array >
    public Dictionary<int, List<AS_ActionCount>> actionCountMap;	// < ID * OFFSET + actionType, action count array >

    /// <summary>
    /// A single shared instance is given to every enemy whose deadDropType has no table entry, so
    /// changing it changes all of those enemies.
    /// </summary>
    AS_DeadDropDefine emptyDeadDrop = new AS_DeadDropDefine();
    /// <summary>
    /// Shared the same way among every enemy whose actionType has no entry, so adding to it would
    /// give actions to all of them.
    /// </summary>
    List<AS_ActionRate> emptyActionArray = new List<AS_ActionRate>();
    
    /// <summary>
    /// Reset sets this to false. It becomes true only at the end of either load coroutine, after
    /// the linking pass.
    /// </summary>
    public bool loaded;

	string debugFileName = string.Empty;

    public static AS_EnemyTable Instance
    {
        get
        {
            // First looks for an existing component in the scene. If there is none, it creates a
            // GameObject and adds the component, whose Awake then registers it and runs Init.
            if (instance == null)
            {
                instance = (AS_EnemyTable)FindObjectOfType(typeof(AS_EnemyTable));
                if (instance == null)
                {
                    GameObject o = new GameObject();
                    o.name = "EnemyTable";
                    instance = (AS_EnemyTable)o.AddComponent(typeof(AS_EnemyTable));
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// The first instance survives scene loads and builds the empty maps. Any later copy destroys
    /// its whole GameObject, so the maps always exist before Reset or parsing touches them.
    /// </summary>
    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            
            Init();
        }
    }

    void Start()
    {    	
    }

    void Init()
    {
        enemyMap = new Dictionary<int, AS_EnemyDefine>();
        deadDropMap = new Dictionary<int, AS_DeadDropDefine>();
        actionRateMap = new Dictionary<int, List<AS_ActionRate>>();
        actionCountMap = new Dictionary<int, List<AS_ActionCount>>();
    }

    /// <summary>
    /// Combines a character ID and a level into one key; see CHAR_ID_KEY_OFFSET.
    /// </summary>
    int GetKey(int charID, int level)
    {
        return (charID * CHAR_ID_KEY_OFFSET + level);
    }

    /// <summary>
    /// Returns null and logs an error when no entry exists, which also happens during loading or
    /// after Reset.
    /// </summary>
    public AS_EnemyDefine GetEnemyDefine(int charID, int level)
    {
        AS_EnemyDefine item = null;

        int key = GetKey(charID, level);
        if (enemyMap.TryGetValue(key, out item) == false)
        {
            AS_Log.Error("ERROR: Fail to get AS_EnemyDefine CharID:" + charID + ", level:" + level);
        }

        return item;
    }

#region > JSON

    IEnumerator GetPackJSONUpdate()
    {
		AS_Tracer tracer = new AS_Tracer("AS_EnemyTable.GetPackJSONUpdate");

		string fname = "AS_AllEnemyDefine";
        float elapsedTime = 0.0f;
        string dataText = String.Empty;

		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			string url = Application.persistentDataPath + "/GameData/" + fname + ".unity3d"; 
			if (System.IO.File.Exists(url) == true)
			{
				url = "file://" + url;
				WWW www = new WWW(url);
				yield return www;
				
				if (www.assetBundle != null)
				{
					// Copies the bundle's main asset as a TextAsset and reads its text.
					// Unload(false) then frees the bundle but keeps the objects already loaded
					// from it.
					TextAsset tempTextAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
					dataText = tempTextAsset.text;

					www.assetBundle.Unload(false);
					AS_Log.Log(">>> " + fname + " load asset bundle");
				}

				www.Dispose();
			}		
		}
		
		// The streaming-assets fallback runs only when the first stage produced no text.
		if (dataText == String.Empty)
		{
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
	
			yield return www;
			
			if (www.assetBundle != null)
			{
				TextAsset tempTextAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
				dataText = tempTextAsset.text;

				www.assetBundle.Unload(false);
				AS_Log.Log(">>> " + fname + " load asset bundle in streamingAssets");
			}

			www.Dispose();
		}
		
		// If parsing fails, an error is logged, but the linking pass still runs and loaded still
		// becomes true. So loaded means the attempt finished, not that any data exists.
		JSONObject jsonObject = JSONObject.Parse(dataText);
		if (jsonObject != null)
		{
			ParseAllEnemyTable(jsonObject);
		}
		else
		{
			AS_Log.Error("Invalid file: " + fname);
		}

		jsonObject = null;

		// The linking pass. For example, enemy ID 12 with deadDropType 3 looks up key 12003 in
		// deadDropMap. TryGetValue writes straight into the enemy's field and sets it to null on a
		// miss, which is then replaced by the shared empty object. Enemies with inline drops or
		// actions keep a type of 0, so this pass leaves them untouched.
		foreach (KeyValuePair<int, AS_EnemyDefine> kvp in enemyMap)
		{
			if (kvp.Value.deadDropType > 0)
			{
				// the key is specified in drop table 
				int key = kvp.Value.ID * CHAR_ID_KEY_OFFSET + kvp.Value.deadDropType;
				if (deadDropMap.TryGetValue(key, out kvp.Value.deadDrop) == false)
				{
					kvp.Value.deadDrop = emptyDeadDrop;
				}
			}
			
			if (kvp.Value.actionType > 0)
			{
				// the key is specified in action table
				int key = kvp.Value.ID * CHAR_ID_KEY_OFFSET + kvp.Value.actionType;
				if (actionRateMap.TryGetValue(key, out kvp.Value.actionArray) == false)
				{
					kvp.Value.actionArray = emptyActionArray; // no action rate
				}

				if (actionCountMap.TryGetValue(key, out kvp.Value.actionCountArray) == false)
				{
					kvp.Value.actionCountArray = null; // no action count
				}
			}
		}
		
		tracer.Exit();
		tracer = null;
		
        loaded = true;
    }

    /// <summary>
    /// Reads one file per positive character ID in the character table. The ID is zero-padded to
    /// four digits, so charID 7 reads "AS_Enemy0007Define.json". The Windows editor reads it
    /// synchronously and silently skips files that cannot be opened. Other editors use WWW with a
    /// timeout.
    /// </summary>
    IEnumerator GetRawJSONUpdate()
    {
		AS_Tracer tracer = new AS_Tracer("AS_EnemyTable.GetRawJSONUpdate");

		foreach (KeyValuePair<int, AS_CharacterDefine> kvp in AS_CharacterTable.Instance.GetCharacterTable())
        {
        	int charID = kvp.Key;
        	// Non-positive IDs are skipped, matching ParseAllEnemyTable.
        	if (charID <= 0) continue;

	        string fname = "AS_Enemy" + string.Format("{0:D4}", charID) + "Define";
	        float elapsedTime = 0.0f;
	        string dataText = String.Empty;

	        string url = Application.dataPath + "/asdata/Enemy/" + fname + ".json";
	        if (Application.platform == RuntimePlatform.WindowsEditor)
	        {
		        // Yields one frame per file so that a long run of synchronous reads is spread over
		        // frames.
		        yield return null;
		
		        StreamReader sr = null;
		        try
		        {
			        sr = File.OpenText(url);
		        }
		        catch (Exception e)
		        {
			        continue;
		        }
		
		        dataText = sr.ReadToEnd();
		        sr.Close();
		        sr.Dispose();
	        }
	        else
	        {	
		        if (Application.platform != RuntimePlatform.Android)
		        {
			        url = "file://" + url;
		        }
		
		        WWW www = new WWW(url);
		        // The timeout is the total of frame deltaTime values, so the wait is measured in
		        // game time. The loop stops once it reaches AS_Define.DEFAULT_READ_TIMEOUT.
		        while (!www.isDone)
		        {
			        elapsedTime += Time.deltaTime;
			        if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
			        {
				        break;
			        }
			
			        yield return null;
		        }


		        // A timeout leaves isDone false. A timeout or a WWW error skips this character;
		        // the warning can be muted by a debug flag.
		        if (!www.isDone || 	string.IsNullOrEmpty(www.error) == false)
		        {
			        if (AS_GlobalData.Instance.isDebugSkipLoadFileError == false)
			        {
				        AS_Log.Warning(string.Format("www fail!\n{0}", (www.error != null ? www.error : String.Empty)));
			        }

			        continue;
		        }

		        dataText = www.text;

		        if (AS_GlobalData.Instance.isDebugShowLoadFileLog == true)
		        {
			        AS_Log.Log("Elapased Time: " + elapsedTime + " to load " + url);
		        }
	        }
	
	        JSONObject jsonObject = JSONObject.Parse(dataText);
	        if (jsonObject != null)
	        {
		        ParseEnemyTable(charID, jsonObject);
	        }
	        else
	        {
		        AS_Log.Error("Invalid file: " + fname);
	        }
	
	        jsonObject = null;
	        
	        // Yields a frame after each parsed file.
	        yield return null;
        }
        
        // The same linking pass as in GetPackJSONUpdate, run once after all files have been
        // parsed.
        foreach (KeyValuePair<int, AS_EnemyDefine> kvp in enemyMap)
        {
        	if (kvp.Value.deadDropType > 0)
        	{
        		// the key is specified in drop table 
        		int key = kvp.Value.ID * CHAR_ID_KEY_OFFSET + kvp.Value.deadDropType;
        		if (deadDropMap.TryGetValue(key, out kvp.Value.deadDrop) == false)
        		{
					kvp.Value.deadDrop = emptyDeadDrop;
        		}
        	}
        	
        	if (kvp.Value.actionType > 0)
        	{
        		// the key is specified in action table
        		int key = kvp.Value.ID * CHAR_ID_KEY_OFFSET + kvp.Value.actionType;
        		if (actionRateMap.TryGetValue(key, out kvp.Value.actionArray) == false)
        		{
					kvp.Value.actionArray = emptyActionArray; // no action rate
        		}

				if (actionCountMap.TryGetValue(key, out kvp.Value.actionCountArray) == false)
				{
					kvp.Value.actionCountArray = null; // no action count
				}
        	}
        }
        
		tracer.Exit();
		tracer = null;
        
        loaded = true;
    }

    /// <summary>
    /// Top-level keys are character IDs written as strings. A non-numeric key makes Convert.ToInt32
    /// throw, which ends the coroutine before loaded is set. Entries with non-positive IDs, or
    /// whose value is not an object, are skipped.
    /// </summary>
    void ParseAllEnemyTable(JSONObject jsonObject)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			int charID = System.Convert.ToInt32(kvp.Key);
			if (charID <= 0) continue;

			if (kvp.Value.Type == JSONValueType.Object)
			{
				ParseEnemyTable(charID, kvp.Value.Obj);
			}
		}
    }

    /// <summary>
    /// Dispatches on case-insensitive keys. "enemy" holds an array of per-level records, while
    /// "deadDrop" and "action" hold numbered shared tables. Unknown keys and values of the wrong
    /// JSON type are ignored.
    /// </summary>
    void ParseEnemyTable(int ID, JSONObject jsonObject)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "enemy", true) == 0)
			{
				if (kvp.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue value in kvp.Value.Array)
					{
						if (value.Type == JSONValueType.Object)
						{
							ParseEnemyJSONObject(ID, value.Obj);
						}
					}
				}
			}
			else if (string.Compare(kvp.Key, "deadDrop", true) == 0)
			{
				if (kvp.Value.Type == JSONValueType.Object)
				{
					ParseAllDeadDropJSONObject(ID, kvp.Value.Obj);
				}
			}
			else if (string.Compare(kvp.Key, "action", true) == 0)
			{
				if (kvp.Value.Type == JSONValueType.Object)
				{
					ParseAllActionJSONObject(ID, kvp.Value.Obj);
				}
			}
		}
    }
    
    void ParseEnemyJSONObject(int ID, JSONObject jsonObject)
    {
    	// Scale defaults to 1.0 when the key is missing. Other fields keep the defaults of
    	// AS_EnemyDefine. Integer fields are truncated, so 2.9 becomes 2.
    	AS_EnemyDefine enemy = new AS_EnemyDefine();
    	
        enemy.ID = ID;
        enemy.scale = 1.0f;

		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "level", true) == 0)
			{
				enemy.level = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "scale", true) == 0)
			{
				enemy.scale = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hp", true) == 0)
			{
				enemy.hp = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "atk", true) == 0)
			{
				enemy.atk = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "def", true) == 0)
			{
				enemy.def = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hel", true) == 0)
			{
				enemy.hel = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "overKill", true) == 0)
			{
				enemy.overKill = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "overkillDrop", true) == 0)
			{
				enemy.overKillDrop = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hitDrop", true) == 0)
			{
				// A number refers to a shared entry in AS_HitDropTable, which is why loading waits
				// for that table. Any other value is parsed as an inline object.
				if (kvp.Value.Type == JSONValueType.Number)
				{
					enemy.hitDropType = (int)kvp.Value.Number;
					enemy.hitDrop = AS_HitDropTable.Instance.GetHitDropDefine(enemy.hitDropType);
				}
				else
				{
					enemy.hitDrop = new AS_HitDropDefine();
					AS_HitDropTable.Instance.ParseHitDropJSONObject(kvp.Value.Obj, enemy.hitDrop);
				}
			}
			else if (string.Compare(kvp.Key, "sparkDrop", true) == 0)
			{
				if (kvp.Value.Type == JSONValueType.Number)
				{
					enemy.sparkDropType = (int)kvp.Value.Number;
					enemy.sparkDrop = AS_HitDropTable.Instance.GetSparkDropDefine(enemy.sparkDropType);
				}
				else
				{
					enemy.sparkDrop = new AS_SparkDropDefine();
					AS_HitDropTable.Instance.ParseSparkDropJSONObject(kvp.Value.Obj, enemy.sparkDrop);
				}
			}
			else if (string.Compare(kvp.Key, "deadDrop", true) == 0)
			{
				// A number is resolved later in the linking pass. An inline object is parsed now
				// and leaves deadDropType at its default, so the linking pass skips it.
				if (kvp.Value.Type == JSONValueType.Number)
				{
					enemy.deadDropType = (int)kvp.Value.Number;
				}
				else
				{
					enemy.deadDrop = new AS_DeadDropDefine();
					ParseDeadDropJSONObject(kvp.Value.Obj, enemy.deadDrop);
				}
			}
			else if (string.Compare(kvp.Key, "action", true) == 0)
			{
				// A number is resolved later in the linking pass. An array is parsed now, and
				// values of any other type are ignored.
				if (kvp.Value.Type == JSONValueType.Number)
				{
					enemy.actionType = (int)kvp.Value.Number;
				}
				else if (kvp.Value.Type == JSONValueType.Array)
				{
					enemy.actionArray = ParseActionArrayJSONObject(kvp.Value.Array);
				}
			}
			else if (string.Compare(kvp.Key, "elite", true) == 0)
			{
				enemy.elite = (int)kvp.Value.Number;
			}
		}
	
		// Callers pass only positive IDs, so the key is not positive only when the level is very
		// negative; for example, ID 1 with level -1000 gives 0. A duplicate charID and level makes
		// Add throw. The first entry is kept, and both entries are logged.
		int key = GetKey(enemy.ID, enemy.level);
		if (key > 0)
		{
			try
            {
            	enemyMap.Add(key, enemy);
            }
            catch (Exception e)
            {
				AS_Log.Error("ERROR: ParseEnemyJSONObject : file: " + debugFileName + " CharID:" + enemy.ID + ", level:" + enemy.level + " Exception:" + e.ToString());

				AS_EnemyDefine before = null;
				if (enemyMap.TryGetValue(key, out before) == true)
				{
					AS_Log.Error("ERROR: previous enemy with the key: " + key + " CharID:" + before.ID + " level:" + before.level);
				}
            }
		}
		else
		{
			AS_Log.Error("ERROR: ParseEnemyJSONObject: file: " + debugFileName + " Invalid Key: ID:" + enemy.ID + ", level:" + enemy.level);
		}
    }

	/// <summary>
	/// Unset rates keep their previous values. rateTable is built as running totals in item,
	/// treasure, egg order. For example, item 0.1, treasure 0.2 and egg 0.05 give 0.1, 0.3 and
	/// 0.35.
	/// </summary>
	void ParseDeadDropJSONObject(JSONObject jsonObject, AS_DeadDropDefine drop)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "itemRate", true) == 0)
			{
				drop.itemRate = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "treasureRate", true) == 0)
			{
				drop.treasureRate = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "eggRate", true) == 0)
			{
				drop.eggRate = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "treasureID", true) == 0)
			{
				drop.treasureID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "eggID", true) == 0)
			{
				drop.eggID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "eggLevel", true) == 0)
			{
				drop.eggLevel = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "eggSync", true) == 0)
			{
				drop.eggSync = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "itemID", true) == 0)
			{
				drop.itemID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "itemCount", true) == 0)
			{
				drop.itemCount = (int)kvp.Value.Number;
			}
		}

        drop.rateTable[AS_DeadDropDefine.ITEM_INDEX] = drop.itemRate;
        drop.rateTable[AS_DeadDropDefine.TREASURE_INDEX] = drop.rateTable[AS_DeadDropDefine.ITEM_INDEX] + drop.treasureRate;
        drop.rateTable[AS_DeadDropDefine.EGG_INDEX] = drop.rateTable[AS_DeadDropDefine.TREASURE_INDEX] + drop.eggRate;
    }

    /// <summary>
    /// "hp" is another name for "hpUnder", so whichever appears later in the object wins.
    /// "cooldown" and "cooldownAction" both set the same field.
    /// </summary>
    void ParseActionRateJSONObject(JSONObject jsonObject, AS_ActionRate actionRate)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "id", true) == 0)
			{
				actionRate.actionID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hpAbove", true) == 0)
			{
				actionRate.triggerHPAbove = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hpUnder", true) == 0)
			{
				actionRate.triggerHPUnder = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hp", true) == 0)
			{
				actionRate.triggerHPUnder = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "rate", true) == 0)
			{
				actionRate.triggerRate = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "skill", true) == 0)
			{
				actionRate.skillID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "charge", true) == 0)
			{
				actionRate.charge = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "terrainState", true) == 0)
			{
				actionRate.terrainStateID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "cooldown", true) == 0 || string.Compare(kvp.Key, "cooldownAction", true) == 0)
			{
				actionRate.cooldownActionCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "cooldownTurn", true) == 0)
			{
				actionRate.cooldownTurnCount = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "sectionMax", true) == 0)
			{
				actionRate.sectionMax = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "startTurn", true) == 0)
			{
				actionRate.startTurn = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "startAliveTurn", true) == 0)
			{
				actionRate.startAliveTurn = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "move", true) == 0)
			{
				actionRate.move = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "next", true) == 0)
			{
				actionRate.next = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "label", true) == 0)
			{
				actionRate.label = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "spawn", true) == 0)
			{
				// A nested spawn object is parsed into a new AS_EnemySpawn owned by this action.
				actionRate.spawn = new AS_EnemySpawn();
				ParseEnemySpawnJSONObject(kvp.Value.Obj, actionRate.spawn);
			}
		}
    }

    /// <summary>
    /// "pos" may be a single number or an array, and every value is appended. For example, [1,3]
    /// adds 1 and then 3. posList and enemyConfig must already exist on the passed spawn.
    /// </summary>
    void ParseEnemySpawnJSONObject(JSONObject jsonObject, AS_EnemySpawn spawn)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "id", true) == 0)
			{
				spawn.charID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "level", true) == 0)
			{
				spawn.charLevel = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "pos", true) == 0)
			{
				if (kvp.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue value in kvp.Value.Array)
					{
						spawn.posList.Add((int)value.Number);
					}
				}
				else
				{
					spawn.posList.Add((int)kvp.Value.Number);
				}
			}
		}
		
		// Copies the ID and level into enemyConfig after the loop, so the order of keys in the
		// JSON does not matter.
		spawn.enemyConfig.ID = spawn.charID;
		spawn.enemyConfig.level = spawn.charLevel;
    }

    /// <summary>
    /// uid counts only object entries, so skipped entries leave no gaps. For example, [obj, 5, obj]
    /// gives uids 0 and 1. A uid is unique only within one list.
    /// </summary>
    List<AS_ActionRate> ParseActionArrayJSONObject(JSONArray jsonArray)
    {
		List<AS_ActionRate> actionLoop = new List<AS_ActionRate>();
		 
		int uid = 0;
		foreach (JSONValue jsonRate in jsonArray)
		{
			if (jsonRate.Type == JSONValueType.Object)
			{
				AS_ActionRate actionRate = new AS_ActionRate();
				ParseActionRateJSONObject(jsonRate.Obj, actionRate);

				actionRate.uid = uid; // unique id in the array
				uid += 1;
				
				actionLoop.Add(actionRate);
			}
		}
		
		return actionLoop;
    }

    /// <summary>
    /// Reads the same trigger fields as an action rate, plus count. Unknown keys are ignored.
    /// </summary>
    void ParseActionCountJSONObject(JSONObject jsonObject, AS_ActionCount actionCount)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "count", true) == 0)
			{
				actionCount.count = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hpAbove", true) == 0)
			{
				actionCount.triggerHPAbove = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hpUnder", true) == 0)
			{
				actionCount.triggerHPUnder = (float)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "rate", true) == 0)
			{
				actionCount.triggerRate = (float)kvp.Value.Number;
			}
		}
    }

    /// <summary>
    /// Builds the list in JSON order and skips non-object entries. Unlike action rates, entries get
    /// no uid.
    /// </summary>
    List<AS_ActionCount> ParseActionCountArrayJSONObject(JSONArray jsonArray)
    {
		List<AS_ActionCount> countArray = new List<AS_ActionCount>();
		
		foreach (JSONValue jsonRate in jsonArray)
		{
			if (jsonRate.Type == JSONValueType.Object)
			{
				AS_ActionCount actionCount = new AS_ActionCount();
				ParseActionCountJSONObject(jsonRate.Obj, actionCount);
				countArray.Add(actionCount);
			}
		}
		
		return countArray;
    }
    
    /// <summary>
    /// Each numeric key is a drop type. Non-object values are skipped before conversion. A repeated
    /// key for the same character, for example from parsing it twice without Reset, is logged, and
    /// the first entry is kept.
    /// </summary>
    void ParseAllDeadDropJSONObject(int charID, JSONObject jsonObject)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (kvp.Value.Type == JSONValueType.Object)
			{
				int deadDropType = System.Convert.ToInt32(kvp.Key);
				
				AS_DeadDropDefine deadDrop = new AS_DeadDropDefine();
				ParseDeadDropJSONObject(kvp.Value.Obj, deadDrop);
				
				try
				{
					deadDropMap.Add(charID * CHAR_ID_KEY_OFFSET + deadDropType, deadDrop);
				}
				catch (Exception e)
				{
					AS_Log.Error("ERROR: ParseAllDeadDropJSONObject : charID:" + charID + " typeID: " + deadDropType + ", Exception:" + e.ToString());
				}
			}
		}
    }

    /// <summary>
    /// Each numbered entry may hold an "action" array, an "actionCount" array, or both, stored
    /// under the same key. A missing array adds no entry, so linking gives the shared empty list or
    /// null.
    /// </summary>
    void ParseAllActionJSONObject(int charID, JSONObject jsonObject)
    {
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (kvp.Value.Type == JSONValueType.Object)
			{
				int actionType = System.Convert.ToInt32(kvp.Key);
				
				JSONValue jsonAction = kvp.Value.Obj.GetValue("action");
				if (jsonAction != null && jsonAction.Type == JSONValueType.Array)
				{
					List<AS_ActionRate> actionList = ParseActionArrayJSONObject(jsonAction.Array);
					
					try
					{
						actionRateMap.Add(charID * CHAR_ID_KEY_OFFSET + actionType, actionList);
					}
					catch (Exception e)
					{
						AS_Log.Error("ERROR: ParseAllActionJSONObject action: " + (charID * CHAR_ID_KEY_OFFSET + actionType) + ", Exception:" + e.ToString());
					}
				}
				
				JSONValue jsonActionCount = kvp.Value.Obj.GetValue("actionCount");
				if (jsonActionCount != null && jsonActionCount.Type == JSONValueType.Array)
				{
					List<AS_ActionCount> countList = ParseActionCountArrayJSONObject(jsonActionCount.Array);
					
					try
					{
						actionCountMap.Add(charID * CHAR_ID_KEY_OFFSET + actionType, countList);
					}
					catch (Exception e)
					{
						AS_Log.Error("ERROR: ParseAllActionJSONObject actionCount: " + (charID * CHAR_ID_KEY_OFFSET + actionType) + ", Exception:" + e.ToString());
					}
				}
			}
		}
    }

	/// <summary>
	/// Polls every frame until the three tables are loaded and tipsWait is false. It then picks the
	/// load path with the same platform test that GetPackJSONUpdate uses.
	/// </summary>
	IEnumerator WaitDataAndStart()
	{
		while (!AS_CharacterTable.Instance.loaded ||
			   !AS_LevelTable.Instance.loaded ||
			   !AS_HitDropTable.Instance.loaded ||
			   AS_GlobalData.Instance.tipsWait)
		{
			yield return null;
		}

		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
		{
			StartCoroutine(GetPackJSONUpdate());
		}
		else
		{
			StartCoroutine(GetRawJSONUpdate());
		}
	}

    /// <summary>
    /// Clears the maps at once, but they are refilled only over later frames, so callers should
    /// poll loaded.
    /// </summary>
    public void LoadData()
    {
		Reset();
		StartCoroutine(WaitDataAndStart());
    }
    
    /// <summary>
    /// Enemy objects that callers still hold stay usable, but they are no longer reachable through
    /// the maps.
    /// </summary>
    public void Reset()
    {
        loaded = false;
        
        enemyMap.Clear();
        deadDropMap.Clear();
        actionRateMap.Clear();
    	actionCountMap.Clear();
    }
    
    /// <summary>
    /// Forces a garbage collection after the maps are cleared, so the old definitions can be freed
    /// before the new ones are loaded.
    /// </summary>
    public void Reload()
    {
        Reset();
        
        System.GC.Collect();
        
        LoadData();
    }

#endregion
}
