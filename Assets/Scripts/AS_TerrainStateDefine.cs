/*
 * Defines terrain states, which are support skills with target conditions, positions and resisted
 * characters, and loads them from JSON into a lookup table. AS_TerrainStateTable is a singleton
 * that persists across scene loads: Awake creates the dictionary and Start calls LoadData.
 * LoadData clears the dictionary, waits while AS_GlobalData.tipsWait is set, then runs
 * GetJSONUpdate. That coroutine reads the data from a downloaded asset bundle or, failing that,
 * from the JSON in streaming assets. It parses each object into an AS_TerrainStateDefine keyed by
 * ID and sets loaded at the end. Find returns a define by ID, and the comparer orders defines by
 * ID.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Serializable data holder describing how a terrain state attack is launched; it has no behaviour
/// of its own.
/// </summary>
[Serializable]
public class AS_TerrainStateLauncher
{
	public int ID;					// attacker terrain state. < 100000
	public int startTurn;			// attack start turn
	public bool isRepeat;			// attack repeat every AttackRound
	public int coolDown;			// next attack coolDown turn
	public float rate;				// attack rate. must 100% - defense prob
	public int coolDownCounter;		// counter for coolDown. 0 = can attack, >0 = coolDown counting, -1 = disabled (once attacked)
}

[Serializable]
public class AS_TerrainStateDefine : AS_SupportDefine
{
	// terrain state is a SUPPORT skill type. Add additional variable in here
	public int randomPos; // random pos on target (random pick in stead effect targeted to all)
	/// <summary>
	/// Filled from the pos key, which accepts either an array or a single number.
	/// </summary>
	public List<int> posList = new List<int>(); // manual set the effect pos, order by char_ID
	public List<int> resistCharList = new List<int>(); // not effect to char_ID that in list
	public string effectFile = string.Empty;

	public List<AS_SkillCondition> targetCondition = new List<AS_SkillCondition>();
	public List<AS_SkillCondition> targetOrCondition = new List<AS_SkillCondition>();
	public List<AS_SkillCondition> firstCheckCondition = new List<AS_SkillCondition>();
	public List<AS_SkillCondition> firstCheckOrCondition = new List<AS_SkillCondition>();
		
	/// <summary>
	/// The skill type is fixed here, and the JSON parser below never changes it.
	/// </summary>
	public AS_TerrainStateDefine()
	{
		skillType = AS_SkillType.SUPPORT;
	}
	
	public void SetMaxTurn(int _maxTurn)
	{
		maxTurn = _maxTurn;
	}
	
	/// <summary>
	/// Every condition must hold, and an empty list passes every character.
	/// </summary>
	public bool CheckTargetCondition(AS_BattleCharacterBaseClass targetChar)
	{
		foreach (AS_SkillCondition condition in targetCondition)
		{
			if (!condition.IsValid(targetChar))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// At least one condition must hold, but an empty list passes, so a define without an OR list
	/// never blocks a target.
	/// </summary>
	public bool CheckTargetOrCondition(AS_BattleCharacterBaseClass targetChar)
	{
		if (targetOrCondition.Count == 0)
			return true;
			
		foreach (AS_SkillCondition condition in targetOrCondition)
		{
			if (condition.IsValid(targetChar))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same all-must-hold rule as CheckTargetCondition, applied to the firstCheck list; an empty
	/// list passes.
	/// </summary>
	public bool CheckFirstCheckCondition(AS_BattleCharacterBaseClass targetChar)
	{
		foreach (AS_SkillCondition condition in firstCheckCondition)
		{
			if (!condition.IsValid(targetChar))
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Any-must-hold rule over the firstCheckOr list; an empty list passes.
	/// </summary>
	public bool CheckFirstCheckOrCondition(AS_BattleCharacterBaseClass targetChar)
	{
		if (firstCheckOrCondition.Count == 0)
			return true;
			
		foreach (AS_SkillCondition condition in firstCheckOrCondition)
		{
			if (condition.IsValid(targetChar))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// True when any of the four inherited modifier lists has an entry; a single once-modifier is
	/// enough.
	/// </summary>
	public bool HaveModifier()
	{
		return alwaysModifierList.Count > 0 
			|| turnModifierList.Count > 0
			|| sectionModifierList.Count > 0
			|| onceModifierList.Count > 0;
	}
	
	public bool InResistCharList(int charID)
	{
		return resistCharList.Contains(charID);
	}
}

public class AS_TerrainStateTable : MonoBehaviour
{
	/// <summary>
	/// Set by Instance on first use or by Awake. A second component destroys its own GameObject in
	/// Awake.
	/// </summary>
	private static AS_TerrainStateTable instance;
	
	public Dictionary<int, AS_TerrainStateDefine> dataMap;
	
	public bool loaded;
	
	/// <summary>
	/// Shared fallback that Find returns for unknown IDs. It is a single object with ID 0, so a
	/// change made to it shows up on every later miss.
	/// </summary>
	private AS_TerrainStateDefine emptyTerrainState = new AS_TerrainStateDefine();
		
	public static AS_TerrainStateTable Instance
	{
		get
		{
			if (instance == null)
			{
				// Looks for an existing component in the scene first and creates a new GameObject
				// only if none exists. AddComponent runs Awake immediately, which sets instance
				// and creates dataMap.
				instance = (AS_TerrainStateTable) FindObjectOfType(typeof(AS_TerrainStateTable));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "TerrainStateTable";
					instance = (AS_TerrainStateTable) go.AddComponent(typeof(AS_TerrainStateTable));
				}
			}
			return instance;
		}
	}

	void Awake()
	{
		// A duplicate destroys its whole GameObject and returns before DontDestroyOnLoad and Init,
		// so only the first table survives scene loads.
		if (instance != null && instance != this) 
		{
            Destroy(this.gameObject); 
            return;
        }
		
		DontDestroyOnLoad(this.gameObject);
		instance = this;
		
		Init();
	}
	
	private void Start()
	{
		// Start runs after Awake, so dataMap already exists when LoadData calls Reset.
		LoadData();
	}
		
	private void Init()
	{
		dataMap = new Dictionary<int, AS_TerrainStateDefine>();
	}
	
	private IEnumerator GetJSONUpdate()
	{
		string[] skillFileList = {"AS_TerrainState"};
		
		foreach (string skillFile in skillFileList)
		{			
			float elapsedTime = 0.0f;			
			
			string dataText = string.Empty;

			// && binds tighter than ||, so the bundle is tried when the debug flag is set or when
			// running anywhere other than the OSX and Windows editors.
			if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || 
				Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor)
			{
				string url = Application.persistentDataPath + "/GameData/" + skillFile + ".unity3d";
				
				if (System.IO.File.Exists(url))
				{
					url = "file://" + url;
									
					// load from downloaded data
					WWW www = new WWW(url);
					yield return www;
					
					if (www.assetBundle != null)
					{
						// The bundle's main asset is instantiated as a TextAsset and its text is
						// taken. Unload(false) frees the bundle but keeps the instantiated copy.
						TextAsset asetJSON = (TextAsset) Instantiate(www.assetBundle.mainAsset);
						dataText = asetJSON.text;
						www.assetBundle.Unload(false);
						AS_Log.Log(">>> " + skillFile + " load asset bundle");
					}
					www.Dispose();
				}
			}
						
			// Streaming assets are the fallback whenever the bundle was absent or gave no text.
			if (dataText == string.Empty)
			{
				string url = Application.streamingAssetsPath + "/Data/" + skillFile + ".json";

				if (Application.platform == RuntimePlatform.WindowsEditor)
				{
					// Windows editor reads the file directly
					yield return null;

					System.IO.StreamReader sr = null;
					try
					{
						sr = System.IO.File.OpenText(url);
					}
					catch (Exception e)
					{
						AS_Log.Error("ERROR: Data parsing error. File:" + url);
						AS_Log.Error("Exception:" + e.ToString());
						// A missing or unreadable file skips parsing for this name, but loaded is
						// still set after the loop.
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
					
					// wait for WWW download complete
					while (!www.isDone)
					{
						// Time.deltaTime is summed each frame, so the timeout counts scaled game
						// seconds. Reaching AS_Define.DEFAULT_READ_TIMEOUT leaves the loop with
						// isDone false, and the check below then logs a failure.
						elapsedTime += Time.deltaTime;
						
						if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
						{
							break;
						}
						yield return null;
					}
					
					if (!www.isDone || !string.IsNullOrEmpty(www.error))
					{
						AS_Log.Error(string.Format("www fail!\n{0}", www.error));
						continue;
					}
					
					dataText = www.text;

					if (AS_GlobalData.Instance.isDebugShowLoadFileLog)
					{
						AS_Log.Log("Elapased Time: " + elapsedTime + " to load: " + skillFile);
					}
				}
			}
			
			// start parsing data
			try
			{
				// Parse errors are caught and logged per file, so one bad file neither stops the
				// loop nor keeps loaded from being set.
				JSONObject jsonObject = JSONObject.Parse(dataText);
				
				if (jsonObject != null)
				{
					ParseTable(jsonObject);
				}
				else
				{
					AS_Log.Error("ERROR: Fail to parse JSON file:" + skillFile);
				}
	
				jsonObject = null;
			}
			catch (Exception e)
			{
				AS_Log.Error("ERROR: Data parsing error. File:" + skillFile);
				AS_Log.Error("Exception:" + e.ToString());
			}
		}
		
		// Set even when a file failed, so loaded means the attempt has finished, not that data is
		// present.
		loaded = true;
	}

	/// <summary>
	/// Every top-level key whose value is an array is treated as a group of definitions, whatever
	/// its name. Other values and non-object elements are skipped.
	/// </summary>
	private void ParseTable(JSONObject jsonObject)
	{
        foreach(var pair in jsonObject) 
        {
			if (pair.Value.Type == JSONValueType.Array)
			{
				var iterator = pair.Value.Array.GetEnumerator();
				while (iterator.MoveNext())
				{
					if (iterator.Current.Type == JSONValueType.Object)
					{
                        AS_TerrainStateDefine data = ParseTerrainStateGroupJSONObject(iterator.Current.Obj);
						// Entries with an ID of 0 or below, including those with no id key, are
						// dropped.
						if (data.ID > 0)
						{
							try
							{
								// Dictionary.Add throws on a duplicate key, so the first
								// definition of an ID wins and later ones are only logged.
								dataMap.Add(data.ID, data);
							}
							catch (System.ArgumentException)
							{
								AS_Log.Log("AS_TerrainStateTable : ID=" + data.ID + "alreadys exists");
							}
						}
					}
				}
			}
        }
	}
	
	/// <summary>
	/// Builds one define by handling its keys in the order they appear; unknown keys are ignored.
	/// </summary>
	private AS_TerrainStateDefine ParseTerrainStateGroupJSONObject(JSONObject jsonObject)
	{
		AS_TerrainStateDefine info = new AS_TerrainStateDefine();
				
		foreach(KeyValuePair<string, JSONValue> pair in jsonObject) 
		{
			string k = pair.Key;
			if ( string.Compare(k, "id", true) == 0 )
			{
				info.ID = (int)pair.Value.Number;
			}
			else if ( string.Compare(k, "condition", true) == 0 )
			{
				// condition is a single object that feeds the all-must-hold list, while
				// conditionOr is an array whose objects feed the any-must-hold list.
				AS_SkillCondition.ParseConditionJSONObject(info.targetCondition, pair.Value.Obj);
			}
			else if ( string.Compare(k, "conditionOr", true) == 0 ) 
			{
				if (pair.Value.Type == JSONValueType.Array)
				{
					var iterator = pair.Value.Array.GetEnumerator();
					while (iterator.MoveNext())
					{
						if (iterator.Current.Type == JSONValueType.Object)
						{						
							AS_SkillCondition.ParseConditionJSONObject(info.targetOrCondition, iterator.Current.Obj);
						}
					}
				}
			}
			else if ( string.Compare(k, "firstCheck", true) == 0 ) 
			{
				AS_SkillCondition.ParseConditionJSONObject(info.firstCheckCondition, pair.Value.Obj);
			}
			else if ( string.Compare(k, "firstCheckOr", true) == 0 ) 
			{
				if (pair.Value.Type == JSONValueType.Array)
				{
					var iterator = pair.Value.Array.GetEnumerator();
					while (iterator.MoveNext())
					{
						if (iterator.Current.Type == JSONValueType.Object)
						{						
							AS_SkillCondition.ParseConditionJSONObject(info.firstCheckOrCondition, iterator.Current.Obj);
						}
					}
				}
			}
			else if ( string.Compare(k, "modifier", true) == 0 ) 
			{
				// modifier accepts either an array of objects or one object. Both go through
				// AS_Modifier.ParseModifierJSONObject with the define itself as the target.
				if (pair.Value.Type == JSONValueType.Array)
				{
					var iterator = pair.Value.Array.GetEnumerator();
					while (iterator.MoveNext())
					{
						if (iterator.Current.Type == JSONValueType.Object)
						{
							AS_Modifier.ParseModifierJSONObject(info, iterator.Current.Obj);
						}
					}
				}
				else if (pair.Value.Type == JSONValueType.Object)
				{
					AS_Modifier.ParseModifierJSONObject( info, pair.Value.Obj);
				}
				else
				{
					AS_Log.Error("ERROR modifier define");
				}
			}
			else if ( string.Compare(k, "turn", true) == 0 ) 
			{
				// turn also forces the TURN apply type. Because keys are handled in order, an
				// apply key later in the object overrides this, while an earlier apply key is
				// overridden by it.
				info.SetMaxTurn( (int) pair.Value.Number );
				info.applyType = AS_SkillApplyType.TURN;
			}
			else if ( string.Compare(k, "apply", true) == 0 ) 
			{
                // Only once and turn are recognised, case-insensitively; any other string, such as
                // always, gives FOREVER.
                if ( string.Compare(pair.Value.Str, "once", true) == 0 )
				{
					info.applyType = AS_SkillApplyType.ONCE;
				}
				else if ( string.Compare(pair.Value.Str, "turn", true) == 0 )
				{
					info.applyType = AS_SkillApplyType.TURN;
				}
				else
				{
					info.applyType = AS_SkillApplyType.FOREVER;
				}
			}
			else if ( string.Compare(k, "effectFile", true) == 0 )
			{
				info.effectFile = pair.Value.Str;
			}
			else if ( string.Compare(k, "pos", true) == 0 )
			{
				// The list is cleared first, so a repeated pos key replaces the list instead of
				// appending. For example, pos 3 gives [3] and pos [1, 4] gives [1, 4].
				info.posList.Clear();
				
				if (pair.Value.Type == JSONValueType.Array)
				{
					var iterator = pair.Value.Array.GetEnumerator();
					while (iterator.MoveNext())
					{
						int pos = (int)iterator.Current.Number;
						info.posList.Add( pos );
					}
				}
				else if (pair.Value.Type == JSONValueType.Number)
				{
					int pos = (int)pair.Value.Number;
					info.posList.Add( pos );
				}
			}
			else if ( string.Compare(k, "randomPos", true) == 0 )
			{
				info.randomPos = (int)pair.Value.Number;
			}
			else if ( string.Compare(k, "resistChar", true) == 0 )
			{
				// Same array-or-number rule as pos; InResistCharList checks character IDs against
				// this list.
				info.resistCharList.Clear();
				
				if (pair.Value.Type == JSONValueType.Array)
				{
					var iterator = pair.Value.Array.GetEnumerator();
					while (iterator.MoveNext())
					{
						int charID = (int)iterator.Current.Number;
						info.resistCharList.Add( charID );
					}
				}
				else if (pair.Value.Type == JSONValueType.Number)
				{
					int charID = (int)pair.Value.Number;
					info.resistCharList.Add( charID );
				}
			}
        }
		
		return info;
	}

	public void LoadData()
	{
		// Assume table reside in streamingAssetsPath
		Reset();
		
		// Loading is asynchronous and Reset has just emptied dataMap, so callers must wait for
		// loaded before relying on the table.
		StartCoroutine("WaitDataAndStart");
	}
	
	private IEnumerator WaitDataAndStart()
	{
		// waiting battle tips
		while (true)
		{
			// Polls once per frame until tipsWait clears, so loading does not start while it is
			// set.
			if (AS_GlobalData.Instance.tipsWait)
			{
				yield return null;
			}
			else
			{
				break;
			}
		}
		
		AS_Log.Warning("AS_TerrainStateTable: Start load");
		StartCoroutine(GetJSONUpdate());
	}
	
	public void Reset()
	{
		dataMap.Clear();
		loaded = false;
	}

	public void Reload()
	{
		Reset();
		
        // Runs between clearing the map and reloading it, when the old defines are no longer held
        // by the map.
        System.GC.Collect();

		LoadData();
	}
		
	public AS_TerrainStateDefine Find(int skillID)
	{
		AS_TerrainStateDefine info = null;
		
		// The lookup goes through Instance rather than this component. On a miss, the shared empty
		// define is returned and an error is logged, so callers never get null.
		if (!Instance.dataMap.TryGetValue(skillID, out info))
		{
			info = emptyTerrainState;
			AS_Log.Error("ERROR: GetTerrainStateDefine: skillID not exist:" + skillID);
		}
		
		return info;
	}
}

public class AS_TerrainStateDefineComparer : IComparer<AS_TerrainStateDefine>
{
    public int Compare(AS_TerrainStateDefine x, AS_TerrainStateDefine y)
    {
		// Orders defines by ascending ID; for example, ID 5 sorts before ID 12.
		return x.ID.CompareTo(y.ID);
    }
}
