/*
 * Keeps one ability table per process, mapping ability IDs to definitions parsed from JSON.
 * Instance finds or creates the component, and Awake keeps only the first copy, makes it survive
 * scene loads and creates the map. LoadData clears the map and waits until
 * AS_GlobalData.Instance.tipsWait is false. It then runs GetJSONUpdate, which reads each listed
 * file from a downloaded asset bundle, or else from the JSON under streaming assets, and adds its
 * entries through ParseAbilityTable. When every file has been tried, loaded is set.
 * GetAbilityDefine never returns null; unknown IDs get a shared empty definition.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

using UnityEngine;
using Boomlagoon.JSON;

public class AS_AbilityTable : MonoBehaviour
{
	private static AS_AbilityTable instance;
	
	// Key: abilityID, Value: ability define
    public Dictionary<int, AS_AbilityDefine> abilityMap;
    /// <summary>
    /// One shared object is returned for every unknown ID, so a change made to it by a caller shows
    /// up in all later misses.
    /// </summary>
    private AS_AbilityDefine emptyAbility = new AS_AbilityDefine();

	/// <summary>
	/// Set only after every file in the list has been tried, including files that failed to load or
	/// parse, so true does not mean the map is complete.
	/// </summary>
	public bool loaded = false;

    /// <summary>
    /// When no instance exists, this creates a GameObject named AbilityTable. AddComponent runs
    /// Awake at once, so the map exists before the getter returns.
    /// </summary>
    public static AS_AbilityTable Instance
    {
        get {
        	if (instance == null) {
				instance = (AS_AbilityTable) FindObjectOfType(typeof(AS_AbilityTable));
				
				// if is still not loaded, create new go
				if (instance == null)
				{
					GameObject obj = new GameObject();
					obj.name = "AbilityTable";
					instance = (AS_AbilityTable)obj.AddComponent(typeof(AS_AbilityTable));
				}
			}
			return instance;
		}
    }
    
    void Awake()
    {
        // A second copy destroys its own GameObject and returns before Init, so the first copy's
        // map is never replaced.
        if (instance != null && instance != this)
        {
            DestroyObject(gameObject);
            return;
        }

		DontDestroyOnLoad(gameObject);
		instance = this;
		
		Init();
	}

    void Start()
    {
    }

    private void Init()
    {
        abilityMap = new Dictionary<int, AS_AbilityDefine>();
    }

    private IEnumerator GetJSONUpdate()
    {
        string[] skillFileList = {
            "AS_Ability",
        };
        
        foreach (string skillFile in skillFileList)
        {
            float elapsedTime = 0;
            string dataText = string.Empty;

			// The downloaded bundle is tried on devices, and in the editor only when the debug
			// flag asks for it. Otherwise the editor reads the streaming-assets JSON directly.
			if(AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle
				|| (Application.platform != RuntimePlatform.OSXEditor
				&& Application.platform != RuntimePlatform.WindowsEditor))
            {
                string url = Application.persistentDataPath + "/GameData/" + skillFile + ".unity3d";
                if (File.Exists(url)) {
                    url = "file://" + url;
                    WWW www = new WWW(url);
                    yield return www;
                    
                    // A missing bundle or asset leaves dataText empty, which sends this file to
                    // the streaming-assets fallback below.
                    if (www.assetBundle != null){
                        //复制出txt资源
                        TextAsset asset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                        dataText = asset.text;
                        // Unload(false) frees the bundle but leaves the instantiated TextAsset
                        // alive; its text has already been copied to dataText.
                        www.assetBundle.Unload(false);
                        AS_Log.Log(">>> " + skillFile + " load asset bundle");
                    }
                    www.Dispose();
                }
            }
            
            if (dataText == string.Empty)
            {
                string url = Application.streamingAssetsPath + "/Data/" + skillFile + ".json";
                if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    yield return null;
                    
                    StreamReader sr = null;
                    try {
                        sr = File.OpenText(url);
                    }
                    catch (Exception ex) {
                        AS_Log.Error("ERROR: Data parsing error. File:" + url);
                        AS_Log.Error("Exception:" + ex.ToString());
                        // Skips parsing for this file only; the loop goes on, and loaded is still
                        // set at the end.
                        continue;
                    }
                    dataText = sr.ReadToEnd();
                    sr.Close();
                    sr.Dispose();
                } else {
                    if (Application.platform != RuntimePlatform.Android) {
		                url = "file://" + url;
                    }
                    WWW www = new WWW(url);
                    
                    // The timeout counts frame time, not wall time. For example, a limit of N
                    // seconds at 60 fps allows about N×60 polls of about 0.0167 s each.
                    while (!www.isDone) {
                        elapsedTime += Time.deltaTime;
                        if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT) {
                            break;
                        }
                        yield return null;
                    }
                    
                    // A timeout leaves isDone false and a failed read sets error. Either one logs
                    // and skips this file.
                    if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
                        AS_Log.Error(string.Format("www fail!\n{0}", www.error));
                        continue;
                    }
                    
                    dataText = www.text;
                    if (AS_GlobalData.Instance.isDebugShowLoadFileLog) {
                        AS_Log.Log("Elapased Time: " + elapsedTime + " to load: " + skillFile);
                    }
                }
            }
            
            // A parse exception is caught for each file, so one bad file does not stop later files
            // from loading.
            try {
                JSONObject jsonObject = JSONObject.Parse(dataText);
                
                if (jsonObject != null)
                    ParseAbilityTable(jsonObject);
                else
                    AS_Log.Error("ERROR: Fail to parse JSON file:" + skillFile);
                
                jsonObject = null;
            }
            catch (Exception ex) {
                AS_Log.Error("ERROR: Data parsing error. File:" + skillFile);
                AS_Log.Error("Exception:" + ex.ToString());
            }
        }

		loaded = true;
	}
    
    /// <summary>
    /// Walks every top-level member whose value is an array and parses each object element as one
    /// ability. Non-array members and non-object elements are ignored.
    /// </summary>
    private void ParseAbilityTable(JSONObject jsonObject)
    {
        foreach (var pair in jsonObject)
        {
            if (pair.Value.Type == JSONValueType.Array)
            {
                foreach (JSONValue jObj in pair.Value.Array)
                {
                    if (jObj.Type == JSONValueType.Object) {
                        AS_AbilityDefine abilityDefine = ParseAbilityJSONObject(jObj.Obj);
                        // Entries without a positive ID are dropped. For a duplicate ID the first
                        // entry is kept and the later one is only logged.
                        if (abilityDefine.ID > 0) {
                            try {
                                this.abilityMap.Add(abilityDefine.ID, abilityDefine);
                            }
                            catch (ArgumentException) {
                                AS_Log.Log("AS_AbilityTable : ID=" + abilityDefine.ID + "alreadys exists");
                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Keys are matched case-insensitively, and unknown keys are ignored. A repeated scalar key
    /// such as rate overwrites the earlier value, because the pairs are applied in order.
    /// </summary>
    private AS_AbilityDefine ParseAbilityJSONObject(JSONObject jsonObject)
    {
        AS_AbilityDefine ret = new AS_AbilityDefine();
        
        foreach (var pair in jsonObject) {
            if (String.Compare(pair.Key, "id", true) == 0) {
                ret.ID = (int)pair.Value.Number;
                
            } else if (String.Compare(pair.Key, "type", true) == 0) {
                // An unrecognised type string leaves applyType at whatever value the new
                // definition started with.
                if (String.Compare(pair.Value.Str, "always", true) == 0) {
                    ret.applyType = AS_AbilityApplyType.ALWAYS;
                } else if (String.Compare(pair.Value.Str, "attack", true) == 0) {
                    ret.applyType = AS_AbilityApplyType.ATTACK;
                } else if (String.Compare(pair.Value.Str, "defence", true) == 0) {
                    ret.applyType = AS_AbilityApplyType.DEFENCE;
                }
                
            } else if (String.Compare(pair.Key, "rate", true) == 0) {
                ret.rate = (float)pair.Value.Number;
                
            } else if (String.Compare(pair.Key, "selfCondition", true) == 0) {
                // Fills the condition object already held by ret instead of assigning a new one.
                AS_SkillCondition.ParseConditionJSONObject(ret.selfCondition, pair.Value.Obj);

            } else if (String.Compare(pair.Key, "selfConditionOr", true) == 0) {
                // Every object in the array is parsed into the same selfOrCondition. A non-array
                // value is ignored without logging.
                if (pair.Value.Type == JSONValueType.Array)
                {
                    foreach (JSONValue jObj in pair.Value.Array)
                    {
                        if (jObj.Type == JSONValueType.Object) {
                            AS_SkillCondition.ParseConditionJSONObject(ret.selfOrCondition, jObj.Obj);
                        }
                    }
                }
                
            } else if (String.Compare(pair.Key, "targetCondition", true) == 0) {
                AS_SkillCondition.ParseConditionJSONObject(ret.targetCondition, pair.Value.Obj);
                
            } else if (String.Compare(pair.Key, "targetConditionOr", true) == 0) {
                if (pair.Value.Type == JSONValueType.Array)
                {
                    foreach (JSONValue jObj in pair.Value.Array)
                    {
                        if (jObj.Type == JSONValueType.Object) {
                            AS_SkillCondition.ParseConditionJSONObject(ret.targetOrCondition, jObj.Obj);
                        }
                    }
                }
                
            } else if (String.Compare(pair.Key, "override", true) == 0) {
                // A fresh override object is made each time, so a repeated override key replaces
                // the earlier one instead of merging with it.
                ret.damageOverride = new AS_DamageOverride();
                AS_DamageOverride.ParseDamageOverrideJSONObject(ret.damageOverride, pair.Value.Obj);
            
            } else if (String.Compare(pair.Key, "function", true) == 0) {
                // Accepts either one modifier object or an array of them. Each modifier is
                // attached to ret by AS_Modifier. Any other JSON type only logs an error.
                if (pair.Value.Type == JSONValueType.Array)
                {
                    foreach (JSONValue jObj in pair.Value.Array)
                    {
                        if (jObj.Type == JSONValueType.Object) {
                            AS_Modifier.ParseAbilityModifierJSONObject(ret, jObj.Obj);
                        }
                    }
                } else if (pair.Value.Type == JSONValueType.Object) {
                    AS_Modifier.ParseAbilityModifierJSONObject(ret, pair.Value.Obj);
                } else {
                    AS_Log.Error("ERROR modifier define");
                }
            }
        }
        return ret;
    }
    
	public void LoadData()
	{
		Reset();
		// The coroutine is started by name, so StopCoroutine("WaitDataAndStart") can cancel it.
		StartCoroutine("WaitDataAndStart");
	}

	/// <summary>
	/// Yields one frame at a time while tipsWait is true, and only then starts the actual load.
	/// </summary>
	IEnumerator WaitDataAndStart()
	{
		while (true)
		{
			if (!AS_GlobalData.Instance.tipsWait)
			{
				break;
			}
			yield return null;
		}

		AS_Log.Warning("AS_AbilityTable: Start load");
		StartCoroutine(GetJSONUpdate());
	}

	public void Reset()
	{
		abilityMap.Clear();
		loaded = false;
	}
	
	/// <summary>
	/// The map is cleared here and cleared again inside LoadData. The GC.Collect between them can
	/// reclaim the old definitions before the reload allocates new ones.
	/// </summary>
	public void Reload()
	{
		Reset();
		GC.Collect();
		LoadData();
	}
	
	/// <summary>
	/// Reads the map of Instance, not of this object. Example: abilityID 999 with no entry logs an
	/// error and returns emptyAbility.
	/// </summary>
	public AS_AbilityDefine GetAbilityDefine(int abilityID)
	{
		AS_AbilityDefine ret = null;
		if (!AS_AbilityTable.Instance.abilityMap.TryGetValue(abilityID, out ret)) {
			ret = emptyAbility;
			AS_Log.Error("ERROR: GetAbilityDefine: abilityID not exist:" + abilityID);
		}
		return ret;
	}
}
