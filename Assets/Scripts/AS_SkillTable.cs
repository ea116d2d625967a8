/*
 * Loads skill definitions from four JSON files into a dictionary keyed by skill ID, held by a
 * singleton component that persists across scenes. Start calls LoadData, which clears the map and
 * waits until the global tipsWait flag is off before starting the loader coroutine. The loader
 * reads each file in turn, preferring a downloaded asset bundle over streamingAssets, and a failed
 * read skips only that file. Every top-level array is parsed into skill objects, with nested pre,
 * post and hit functions parsed recursively. GetSkillDefine looks up a skill and falls back to a
 * shared empty definition.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Boomlagoon.JSON;

public class AS_SkillTable : MonoBehaviour
{
    private static AS_SkillTable instance;

    /// <summary>
    /// Created by Init from Awake; Reset and the parser assume it already exists.
    /// </summary>
    public Dictionary<int, AS_SkillDefine> skillMap;

    public bool loaded = false;

	/// <summary>
	/// Returned by GetSkillDefine for unknown IDs; it is one shared object, so any change to it
	/// shows up on every later miss.
	/// </summary>
	private AS_SkillDefine emptySkill = new AS_SkillDefine();
	
    public static AS_SkillTable Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (AS_SkillTable) FindObjectOfType(typeof(AS_SkillTable));
                if ( instance == null) 
				{
					GameObject go = new GameObject();
					go.name = "SkillTable";
					instance = (AS_SkillTable) go.AddComponent(typeof(AS_SkillTable));
				}				
            }

            return instance;
        }
    }

	// Awake before Start() and before other MonBehaviours
	void Awake() 
	{
		// Only the surviving instance runs Init, so skillMap exists before Start calls LoadData.
		if (instance != null && instance != this)
		{
			Destroy (this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			
			instance = this;
			
	        Init();
	    }
	}
	
	void Start()
    {
        LoadData();
    }

	private void Init()
	{
		// map
        skillMap = new Dictionary<int, AS_SkillDefine>();
	}

    IEnumerator GetJSONUpdate()
    {
		// Files are read in this order, and duplicate IDs are skipped, so an ID defined in an
		// earlier file wins over the same ID in a later one.
		string[] skillFileList = 
						{ "AS_Skill", "AS_SkillLeader"
						, "AS_SkillTerrain", "AS_SkillBoss"
						};
		foreach(string skillFile in skillFileList)
		{
	        // Reset for each file, so one file's text or timer does not carry over into the next.
	        float elapsedTime = 0;
	        string dataText = "";
	
			// load from asset bundle outside the editor (or when the debug flag asks for it)
			if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || (Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.WindowsEditor))
			{
				string url = Application.persistentDataPath + "/GameData/" + skillFile + ".unity3d";
				
				if (System.IO.File.Exists(url))
				{
					url = "file://" + url;
			        WWW www = new WWW(url);
	
			        yield return www;
	
					if (www.assetBundle != null)
					{
						TextAsset textAsset = (TextAsset)Instantiate(www.assetBundle.mainAsset);
						
						dataText = textAsset.text;
						
						// Unload(false) frees the bundle but keeps the instantiated text asset
						// whose text was already copied.
						www.assetBundle.Unload(false);
						
						AS_Log.Log(">>> " + skillFile + " load asset bundle");
					}
						
					www.Dispose();
				}
			}
			
			// No bundle text was read for this file, so the streamingAssets JSON is used instead.
			if (dataText == string.Empty)
			{
		        string url = Application.streamingAssetsPath + "/Data/" + skillFile + ".json";

				if (Application.platform == RuntimePlatform.WindowsEditor)
				{
					yield return null; // Important: Allow file sync
						
					System.IO.StreamReader sr = null;
					
					try
					{
						sr = System.IO.File.OpenText(url);
					}
					catch (Exception e)
					{
						AS_Log.Error("ERROR: Data parsing error. File:" + url);
						
						AS_Log.Error("Exception:" + e.ToString());
					
						// continue moves on to the next file instead of ending the coroutine, so
						// one unreadable file leaves the others loaded.
						continue;
					}
				
					dataText = sr.ReadToEnd();
					
					sr.Close();
					sr.Dispose();
				}
				else
				{
					// Add "file://" if NOT on Android
					if(Application.platform != RuntimePlatform.Android)
					{
						url = "file://" + url;
					}	
					
					WWW www = new WWW(url);
				
			        // Polls once per frame until DEFAULT_READ_TIMEOUT; a timeout leaves isDone
			        // false and is handled as a failure below.
			        while( !www.isDone) 
					{
						elapsedTime += Time.deltaTime;
						
						if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
						{
							break;
						}
						
				        yield return null;
					}
				
			        if ( !www.isDone || !string.IsNullOrEmpty(www.error) ) 
					{
			            AS_Log.Error( string.Format("www fail!\n{0}", www.error) );
						continue;
			        }
					
					dataText = www.text;
					
					if (AS_GlobalData.Instance.isDebugShowLoadFileLog)
					{
						AS_Log.Log("Elapased Time: " + elapsedTime + " to load: " + skillFile);
					}
				}
			}
			
	        // A parse error is logged for this file only; the loop still goes on to the remaining
	        // files.
	        try 
			{
				JSONObject jsonObject = JSONObject.Parse(dataText);
				if (jsonObject != null)
				{
					ParseSkillTable(jsonObject);	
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
		
		// Marks that all four files were attempted, not that each one loaded or parsed.
		loaded = true;
    }
	
	/// <summary>
	/// Key names are not checked: every array-valued top-level entry is treated as a list of
	/// skills, and items that are not objects are skipped.
	/// </summary>
	void ParseSkillTable(JSONObject jsonObject)
	{
        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
			// skill table
			if (pair.Value.Type == JSONValueType.Array)
			{
                foreach (JSONValue item in pair.Value.Array)
	            {
					if (item.Type == JSONValueType.Object)
					{
					    AS_SkillDefine skill = ParseSkillJSONObject(item.Obj);
						// Objects without a positive id, including ones with no "id" key, are
						// dropped here.
						if (skill.ID > 0)
						{
							try
							{
							    skillMap.Add(skill.ID, skill);
							}
							catch (ArgumentException)
							{
								// Dictionary.Add throws ArgumentException on a repeated key;
								// catching it keeps the first definition and only logs the clash.
								AS_Log.Log("AS_SkillTable : ID=" + skill.ID + "alreadys exists");
							}
						}
					}
				}
			}    
		}
	}
	
    /// <summary>
    /// Matches keys without regard to case and ignores unknown keys, so any missing key leaves that
    /// field at the AS_SkillDefine default.
    /// </summary>
    AS_SkillDefine ParseSkillJSONObject(JSONObject jsonObject)
    {
        AS_SkillDefine skill = new AS_SkillDefine();
        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            if (string.Compare(pair.Key, "id", true) == 0)
            {
                skill.ID = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "singleID", true) == 0)
            {
                skill.singleID = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "type", true) == 0)
            {
                // A type string matching none of these leaves skillType unchanged.
                if (string.Compare(pair.Value.Str, "attack", true) == 0)
                {
					skill.skillType = AS_SkillType.ATTACK;
                }
                else if (string.Compare(pair.Value.Str, "heal", true) == 0)
                {
					skill.skillType = AS_SkillType.HEAL;
                }
                else if (string.Compare(pair.Value.Str, "support", true) == 0)
                {
					skill.skillType = AS_SkillType.SUPPORT;
                }
				else if (string.Compare(pair.Value.Str, "leader", true) == 0)
                {
					skill.skillType = AS_SkillType.LEADER;
                }
				else if (string.Compare(pair.Value.Str, "terrain", true) == 0)
                {
					skill.skillType = AS_SkillType.TERRAIN;
                }
            }
            else if (string.Compare(pair.Key, "target", true) == 0)
            {
				if (string.Compare(pair.Value.Str, "self", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.SELF;
				}
				else if (string.Compare(pair.Value.Str, "ally", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.ALLY;
				}
				else if (string.Compare(pair.Value.Str, "team", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.TEAM;
				}
				else if (string.Compare(pair.Value.Str, "enemy", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.ENEMY;
				}
				else if (string.Compare(pair.Value.Str, "allEnemy", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.ALL_ENEMY;
				}
				else if (string.Compare(pair.Value.Str, "teamExcludeSelf", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.TEAM_EXCLUDE_SELF;
				}
				else if (string.Compare(pair.Value.Str, "environment", true) == 0)
				{
					skill.targetType = AS_SkillTargetType.ENVIRONMENT;
				}
            }
            else if (string.Compare(pair.Key, "source", true) == 0 || string.Compare(pair.Key, "selfCondition", true) == 0)
            {
				// "source" and "selfCondition" are aliases for the same sourceCondition; if both
				// are present, both are parsed into it in key order.
				AS_SkillCondition.ParseConditionJSONObject(skill.sourceCondition, pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "sourceOr", true) == 0 || string.Compare(pair.Key, "selfConditionOr", true) == 0)
            {
				// The Or forms take an array of condition objects, each parsed in order into
				// sourceOrCondition; any other value type is ignored without a log.
				if (pair.Value.Type == JSONValueType.Array)
				{
	                foreach (JSONValue item in pair.Value.Array)
	                {
						if (item.Type == JSONValueType.Object)
						{
							AS_SkillCondition.ParseConditionJSONObject(skill.sourceOrCondition, item.Obj);
						}
					}
				}
            }
            else if (string.Compare(pair.Key, "condition", true) == 0 || string.Compare(pair.Key, "targetCondition", true) == 0)
            {
				AS_SkillCondition.ParseConditionJSONObject(skill.targetCondition, pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "conditionOr", true) == 0 || string.Compare(pair.Key, "targetConditionOr", true) == 0)
            {
				if (pair.Value.Type == JSONValueType.Array)
				{
	                foreach (JSONValue item in pair.Value.Array)
	                {
						if (item.Type == JSONValueType.Object)
						{
							AS_SkillCondition.ParseConditionJSONObject(skill.targetOrCondition, item.Obj);
						}
					}
				}
            }
            else if (string.Compare(pair.Key, "firstCheck", true) == 0)
            {
				AS_SkillCondition.ParseConditionJSONObject(skill.firstCheckCondition, pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "firstCheckOr", true) == 0)
            {
				if (pair.Value.Type == JSONValueType.Array)
				{
	                foreach (JSONValue item in pair.Value.Array)
	                {
						if (item.Type == JSONValueType.Object)
						{
							AS_SkillCondition.ParseConditionJSONObject(skill.firstCheckOrCondition, item.Obj);
						}
					}
				}
            }
            else if (string.Compare(pair.Key, "modifier", true) == 0)
            {	
				// may has custom modifier (overwrite default one)
				if (pair.Value.Type == JSONValueType.Array)
				{
	                // A modifier may be one object or an array of them; any other value type logs
	                // an error and adds nothing.
	                foreach (JSONValue item in pair.Value.Array)
	                {
						if (item.Type == JSONValueType.Object)
						{
							AS_Modifier.ParseModifierJSONObject(skill, item.Obj);
						}
					}
				}
				else if(pair.Value.Type == JSONValueType.Object)
				{
					AS_Modifier.ParseModifierJSONObject(skill, pair.Value.Obj);	
				}
				else
				{
					AS_Log.Error("ERROR modifier define");
				}
            }
            else if (string.Compare(pair.Key, "turn", true) == 0)
            {
				// Setting a turn count also forces TURN; an "apply" key later in the same object
				// can replace that, so key order decides the final applyType.
				skill.SetMaxTurn((int)pair.Value.Number);
				skill.applyType = AS_SkillApplyType.TURN;
            }
			else if (string.Compare(pair.Key, "apply", true) == 0)
            {
				if (string.Compare(pair.Value.Str, "once", true) == 0)
				{
					skill.applyType = AS_SkillApplyType.ONCE;
				}
				else if (string.Compare(pair.Value.Str, "turn", true) == 0)
				{
					skill.applyType = AS_SkillApplyType.TURN;
				}
				else
				{
					// Any apply string other than once or turn, including a misspelling, becomes
					// FOREVER.
					skill.applyType = AS_SkillApplyType.FOREVER;
				}
            }
            else if (string.Compare(pair.Key, "preFunction", true) == 0)
            {
                // Nested functions go through this same parser but are not added to skillMap
                // unless they also appear at the top level.
                skill.preFunction = ParseSkillJSONObject(pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "postFunction", true) == 0)
            {
                skill.postFunction = ParseSkillJSONObject(pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "hitFunction", true) == 0)
            {
                skill.hitFunction = ParseSkillJSONObject(pair.Value.Obj);
            }
            else if (string.Compare(pair.Key, "override", true) == 0)
            {
                // A new override object is created each time, so a repeated "override" key
                // replaces the earlier one.
                skill.damageOverride = new AS_DamageOverride();
                AS_DamageOverride.ParseDamageOverrideJSONObject(skill.damageOverride, pair.Value.Obj);
            }
			else if (string.Compare(pair.Key, "displayValue", true) == 0)
            {
				skill.displayValue = (float)pair.Value.Number;
			}
            else if (string.Compare(pair.Key, "power", true) == 0)
            {
				skill.power = (int)pair.Value.Number;
            }
            else if (string.Compare(pair.Key, "rate", true) == 0)
            {
				skill.rate = (float)pair.Value.Number;
            }
        }
        return skill;
    }

    public void LoadData()
    {
        Reset();

        StartCoroutine("WaitDataAndStart");
    }

    IEnumerator WaitDataAndStart()
    {
        // Checks once per frame and starts the loader only after tipsWait turns false; while it
        // stays true, nothing loads.
        while (true)
        {
            if (!AS_GlobalData.Instance.tipsWait)
            {
                break;
            }
            yield return null;
        }
        AS_Log.Warning("AS_SkillTable: Start load");
        StartCoroutine(GetJSONUpdate());
    }

    public void Reset()
    {
        // Relies on Init having created skillMap during Awake.
        skillMap.Clear();

        loaded = false;
    }

    public void Reload()
    {
        Reset();

        // Forces a collection between clearing and reloading so old definitions can be freed
        // before the new ones are parsed.
        System.GC.Collect();

        LoadData();
    }

    public AS_SkillDefine GetSkillDefine(int skillID)
    {
        AS_SkillDefine result = null;
		// Reads from the singleton's map, not this instance's, and never returns null: a miss logs
		// an error and returns emptySkill.
		if(!Instance.skillMap.TryGetValue(skillID, out result))
		{
			result = emptySkill;
			
			AS_Log.Error("ERROR: GetSkillDefine: skillID not exist:" + skillID);
		}

        return result;
    }
}

/// <summary>
/// Orders skill definitions by ascending ID, for sorting collections of them.
/// </summary>
public class AS_SkillDefineComparer : IComparer<AS_SkillDefine>
{
    public int Compare(AS_SkillDefine x, AS_SkillDefine y)
    {
        return x.ID.CompareTo(y.ID);
    }
}
