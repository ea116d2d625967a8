/*
 * Loads hit and spark drop tables from JSON into two maps keyed by integer ID and serves them
 * through one persistent instance. Awake keeps the first instance and creates empty maps. Start
 * then runs LoadData, which clears the maps and starts a coroutine. The coroutine takes the text
 * from a downloaded asset bundle if one exists, otherwise from the bundled JSON, then parses it
 * and sets loaded. Callers should wait for loaded before using the lookups, which return a shared
 * empty define for unknown IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;
public class AS_HitDropTable : MonoBehaviour
{
    /// <summary>
    /// Set to true once parsing has been tried, even if it failed. It stays false if the streaming
    /// read fails or times out.
    /// </summary>
    public bool loaded = false;
    /// <summary>
    /// Filled lazily by Instance or by the first Awake. Any later copy destroys itself in Awake.
    /// </summary>
    private static AS_HitDropTable instance = null;
    public Dictionary<int, AS_HitDropDefine> hitDropMap;
    public Dictionary<int, AS_SparkDropDefine> sparkDropMap;

    private readonly string NAME = "AS_HitDropDefine";
    /// <summary>
    /// One shared fallback per map, returned for every missing ID, so changing it changes what
    /// every miss returns.
    /// </summary>
    private AS_HitDropDefine emptyHitDrop = new AS_HitDropDefine();
    private AS_SparkDropDefine emptySparkDrop = new AS_SparkDropDefine();

    public AS_HitDropTable() {}
    /// <summary>
    /// Looks for an existing component first and only creates a new GameObject if none is found.
    /// AddComponent runs Awake at once, so the maps exist before the getter returns.
    /// </summary>
    public static AS_HitDropTable Instance
    {
	    get
		{
			if (instance == null)
			{
				instance = (AS_HitDropTable)FindObjectOfType(typeof (AS_HitDropTable));
				
				if (instance == null)
				{
					GameObject container = new GameObject();
					container.name = "HitDropTable";
					instance = (AS_HitDropTable) container.AddComponent(typeof (AS_HitDropTable));
				}	
			}
			
			return instance;
		}
	}
    /// <summary>
    /// A second instance destroys its own GameObject and returns before Init, so only the kept
    /// instance owns the maps.
    /// </summary>
    void Awake()
    {
		if(instance != null && instance != this) 
		{
			Destroy(gameObject);
			return;
		}
		else
		{
		    DontDestroyOnLoad(gameObject);
		    instance = this;
		    Init();
		}
	}

    /// <summary>
    /// Start runs after Awake, so Init has already created the maps that LoadData clears.
    /// </summary>
    void Start()
    {
    	LoadData();
    }

    void Init()
    {
    	hitDropMap = new Dictionary<int, AS_HitDropDefine>();
    	sparkDropMap = new Dictionary<int, AS_SparkDropDefine>();
    }
    
    /// <summary>
    /// Tries two sources in turn and stops at the first one that yields text. The asset bundle is
    /// read from persistentDataPath, and the JSON from streamingAssetsPath.
    /// </summary>
    IEnumerator GetJSONUpdate()
    {   
        float elapsedTime = 0.0f;
        string dataText = string.Empty;
                  
        // On devices, and in the editor when the debug flag is set, a bundle at persistentDataPath
        // takes priority. In the editor without the flag the bundle is skipped.
        if(AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle == true || 
		(Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor))   
        {
            string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";

            // If no bundle file exists or it fails to load, dataText stays empty and the
            // streaming-assets JSON is used instead.
            if(File.Exists(url) == true)
            {
                url = "file://" + url;

                WWW www = new WWW(url);
                
                yield return www;
                
                if(www.assetBundle != null)
                {
                    TextAsset   tempTextAsset   = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                    dataText = tempTextAsset.text;
                    // Unload(false) frees the bundle but keeps the loaded assets; the text has
                    // already been copied out by then.
                    www.assetBundle.Unload(false);
                    AS_Log.Log(">>> " + NAME + " load asset bundle");
                }
                www.Dispose();
            }
        }
        
        // A bundle whose text is empty also ends up here, because the check compares against the
        // empty string.
        if(dataText == string.Empty) 
        {
            string  url     = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

            if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Waits one frame before the synchronous read.
                yield return null;

                StreamReader sr = null;

                try
                {
                    sr = File.OpenText(url);
                }
                catch(System.Exception e)
                {
                    AS_Log.Error("ERROR: Data parsing error. File:" + url);
                    AS_Log.Error("Exception:" + e.ToString());
                    // If the file cannot be opened, the coroutine ends here and loaded stays
                    // false.
                    yield break;
                }

                dataText = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
            }
            else
            {
                if(Application.platform != RuntimePlatform.Android)
                {
                    url = "file://" + url;
                }
                WWW     www     = new WWW(url);
                // Polls once per frame and adds up the frame time. If the total passes
                // DEFAULT_READ_TIMEOUT the loop stops, and the check below treats that as a
                // failure.
                while (!www.isDone)
                {
                    elapsedTime += Time.deltaTime;
                    if(elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT) 
                    {
                        break;
                    }
                    yield return null;
                }
        
                // A timeout or a WWW error ends the coroutine without setting loaded.
                if (!www.isDone || !string.IsNullOrEmpty(www.error))
                {
                    AS_Log.Log("Error or time out : " + www.error);
                    yield break;
                }
                dataText    = www.text;
            }
        }

        // A non-numeric ID key makes Convert.ToInt32 throw, and a duplicate ID makes
        // Dictionary.Add throw. Either is caught here, leaving whatever entries were added before
        // the error.
        try
        {
            JSONObject JObj = JSONObject.Parse(dataText);
            if(JObj != null)
            {
                ParseDropTable(JObj);
            }
            else
            {
                AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
            }
        }
        catch(System.Exception e)
        {
            AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
            AS_Log.Error("Exception:" + e.ToString());
        }
        
        // Runs after both success and caught parse errors, so loaded means an attempt was made,
        // not that the maps are complete.
        loaded = true;

    }
    
    /// <summary>
    /// Top-level keys are matched without regard to case. Unknown keys, and values that are not
    /// objects, are skipped.
    /// </summary>
    private void ParseDropTable(JSONObject jsonObject)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if(string.Compare(pair.Key, "hitDrop", true) == 0)
            {
                if(pair.Value.Type == JSONValueType.Object)
                {
                    ParseAllHitDropJSONObject(pair.Value.Obj);
                }
            }
            else if(string.Compare(pair.Key, "sparkDrop", true) == 0)
            {
                if(pair.Value.Type == JSONValueType.Object)
                {
                    ParseAllSparkDropJSONObject(pair.Value.Obj);
                }
            }
        }
    }

    private void ParseAllHitDropJSONObject(JSONObject jsonObject)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if(pair.Value.Type == JSONValueType.Object)
            {
                // Each key is an ID string, for example "12" becomes 12.
                int iID = System.Convert.ToInt32(pair.Key);
                AS_HitDropDefine drop = new AS_HitDropDefine();
                ParseHitDropJSONObject(pair.Value.Obj, drop);
                hitDropMap.Add(iID, drop);
            }
        }
    }

    private void ParseAllSparkDropJSONObject(JSONObject jsonObject)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if(pair.Value.Type == JSONValueType.Object)
            {
                int iID = System.Convert.ToInt32(pair.Key);
                AS_SparkDropDefine drop = new AS_SparkDropDefine();
                ParseSparkDropJSONObject(pair.Value.Obj, drop);
                sparkDropMap.Add(iID, drop);
            }
        }
    }

    /// <summary>
    /// Fills the rate slots and the min/max counts from case-insensitive keys and ignores unknown
    /// keys. BuildRateTable runs only after every key has been read, so it sees the final values.
    /// </summary>
    public void ParseHitDropJSONObject(JSONObject jsonObject, AS_HitDropDefine drop)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if(string.Compare(pair.Key, "money", true) == 0)
            {
                drop.table[(int)AS_DropType.MONEY]          = (float)pair.Value.Number;   
            }
            else if(string.Compare(pair.Key, "soul", true) == 0)
            {
                drop.table[(int)AS_DropType.SOUL]           = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "ss", true) == 0)
            {
                drop.table[(int)AS_DropType.S_STONE]     = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "rs", true) == 0)
            {
                drop.table[(int)AS_DropType.R_STONE]   = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "ssMin", true) == 0)
            {
                drop.skillStoneMin      = (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "ssMax", true) == 0)
            {
                drop.skillStoneMax      = (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "rsMin", true) == 0)
            {
                drop.recoverStoneMin    = (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "rsMax", true) == 0)
            {
                drop.recoverStoneMax    = (int)pair.Value.Number;
            }
        }

        drop.BuildRateTable();
    }
    
    /// <summary>
    /// Same pattern as the hit drop parser but with the spark keys. Again, BuildRateTable is called
    /// once after the loop.
    /// </summary>
    public void ParseSparkDropJSONObject(JSONObject jsonObject, AS_SparkDropDefine drop)
    {
        foreach(KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if(string.Compare(pair.Key, "money", true) == 0)
            {
                drop.table[(int)AS_DropType.MONEY]          = (float)pair.Value.Number;   
            }
            else if(string.Compare(pair.Key, "soul", true) == 0)
            {
                drop.table[(int)AS_DropType.SOUL]           = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "bss", true) == 0)
            {
                drop.table[(int)AS_DropType.BS_STONE]  = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "brs", true) == 0)
            {
                drop.table[(int)AS_DropType.BR_STONE]= (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "es", true) == 0)
            {
                drop.table[(int)AS_DropType.EXP]        = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "item", true) == 0)
            {
                drop.table[(int)AS_DropType.ITEM]           = (float)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "bssMin", true) == 0)
            {
                drop.bigSkillStoneMin       = (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "bssMax", true) == 0)
            {
                drop.bigSkillStoneMax       = (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "brsMin", true) == 0)
            {
                drop.bigRecoverStoneMin     = (int)pair.Value.Number;
            }
            else if(string.Compare(pair.Key, "brsMax", true) == 0)
            {
                drop.bigRecoverStoneMax     = (int)pair.Value.Number;
            }
        }

        drop.BuildRateTable();
    }
    
    /// <summary>
    /// Leaves the map objects in place so existing references still see the cleared contents.
    /// </summary>
    public void Reset()
    {
        hitDropMap.Clear();
        sparkDropMap.Clear();
        loaded = false;
    }

    /// <summary>
    /// Clears the maps, forces a garbage collection, then reloads. LoadData clears the maps again,
    /// which is harmless.
    /// </summary>
    public void Reload()
    {
        Reset();
        System.GC.Collect();
        LoadData();
    }

    /// <summary>
    /// Clears first so entries from an earlier load cannot collide with Dictionary.Add. Results
    /// arrive asynchronously, so loaded is false until the coroutine finishes.
    /// </summary>
    public void LoadData()
    {
        Reset();
        StartCoroutine(GetJSONUpdate());
    }

    /// <summary>
    /// Returns the stored define for a known ID. Otherwise it logs the ID and returns the shared
    /// empty define, never null.
    /// </summary>
    public AS_HitDropDefine GetHitDropDefine(int id)
    {
        AS_HitDropDefine drop;
        
        if(hitDropMap.TryGetValue(id, out drop))
        {
            return drop;
        }
        
        AS_Log.Log("HitDrop " + id + " not find !");
        return emptyHitDrop;
    }
    
    public AS_SparkDropDefine GetSparkDropDefine(int id)
    {
        AS_SparkDropDefine drop;
        
        if(sparkDropMap.TryGetValue(id, out drop))
        {
            return drop;
        }

        AS_Log.Log("SparkDrop " + id + " not find !");
        return emptySparkDrop;
    }
}
