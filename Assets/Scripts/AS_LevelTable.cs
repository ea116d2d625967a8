/*
 * Holds per-character level stat tables, keyed by character ID, in a singleton that persists
 * across scenes. After Start, loading waits until the character table has finished and the tips
 * table is not waiting. Outside the editors, or when the debug download flag is set, one combined
 * asset bundle is read from the download cache or else from StreamingAssets. In the editor, one
 * raw JSON file is read for each character ID in the character table. Both paths fill entries
 * through ParseLevelJSONObject and set loaded when they end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;

/// <summary>
/// Holds one character's stats for every level, indexed directly by level number, so levels 0
/// through MAX_LEVEL each have a slot.
/// </summary>
public class AS_LevelDefine
{
	public AS_LevelStat[] stat = new AS_LevelStat[AS_Define.MAX_LEVEL + 1];
	
	
	public AS_LevelDefine()
	{
		// Every slot is filled up front, so stat[level] is never null for an in-range level, and
		// levels absent from the data read as default stats.
		for (int i = 0; i < AS_Define.MAX_LEVEL + 1; i++)
		{
			stat[i] = new AS_LevelStat();
		}
	}
}


public class AS_LevelTable : MonoBehaviour
{
	// singleton.
	private static AS_LevelTable instance;
	
	private Dictionary<int, AS_LevelDefine> levelTable;		// indexed by CharID.
	/// <summary>
	/// GetLevelTable returns this for any unknown character ID. The same instance is shared by all
	/// such lookups until Reset replaces it.
	/// </summary>
	AS_LevelDefine emptyTable;
	
	// resource load flag.
	public bool loaded;		// this flag is not loaded status, but it means load finished or not.



	////////////////////////////////////////////////////////////////
	// <method> Properties
	public static AS_LevelTable Instance
	{
		get
		{
			// An existing component is looked for first. A GameObject named LevelTable is created
			// only when none is found.
			if (instance == null)
			{
				// get instance.
				instance = (AS_LevelTable) UnityEngine.Object.FindObjectOfType(typeof(AS_LevelTable));

				// if instance not exist, create new one.
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "LevelTable";
					instance = (AS_LevelTable) go.AddComponent(typeof(AS_LevelTable));
				}
			}

			return instance;
		}
	}


	////////////////////////////////////////////////////////////////
	// <method> Unity Method
	void Awake()
	{
		// A second component is destroyed along with its GameObject and returns before Init, so
		// only the first instance owns the table and persists across scene loads.
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		else
		{
			UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			instance = this;
		}
		
		Init();
	}


	void Start()
	{
		LoadData();
	}


	////////////////////////////////////////////////////////////////
	// <method>
	public void Init()
	{
		levelTable = new Dictionary<int, AS_LevelDefine>();
		emptyTable = new AS_LevelDefine();
	}


	IEnumerator GetPackJSONUpdate()
	{
		// Tracer
		AS_Tracer tracer
			= new AS_Tracer("AS_LevelTable.GetPackJSONUpdate");

		// make filename.
		string fname = "AS_AllCharLevel";
		
		// Load From AssetBundle Caching
		float elapsedTime = 0.0f;
		string dataText = string.Empty;
		// The download cache is tried only outside the Windows and macOS editors, unless the debug
		// download flag forces it. WaitDataAndStart uses the same test to choose this coroutine.
		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			Application.platform != RuntimePlatform.WindowsEditor &&
			Application.platform != RuntimePlatform.OSXEditor)
		{
			// 1. From Caching
			string path = Application.persistentDataPath + "/GameData/" + fname + ".unity3d";
			// The downloaded bundle is used only if the file exists. Otherwise dataText stays
			// empty and the StreamingAssets copy is tried.
			if (File.Exists(path))
			{
				path = "file://" + path;
				
				// load asset bundle.
				WWW www = new WWW(path);
				yield return www;
				
				if (www.assetBundle != null)
				{
					// The bundle's main asset is a TextAsset holding the whole JSON. Unload(false)
					// frees the bundle while keeping the instantiated asset.
					TextAsset textAssetBundle = (TextAsset) UnityEngine.Object.Instantiate(www.assetBundle.mainAsset);
					dataText = textAssetBundle.text;
					
					www.assetBundle.Unload(false);
					
					AS_Log.Log(">>> " + fname + " load asset bundle");
				}
				www.Dispose();
			}
		}
		
		
		// 2. In StreamingAssets
		if (dataText == string.Empty)
		{
			string path = Application.streamingAssetsPath + "/1/" + fname + ".unity3d";
			// iOS reads the bundle from StreamingAssets/2; every other platform reads from
			// StreamingAssets/1.
			if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				path = Application.streamingAssetsPath + "/2/" + fname + ".unity3d";
			}
			AS_Log.Log("Load: url:" + path);
			
			if (Application.platform != RuntimePlatform.Android)
			{
				path = "file://" + path;
			}
			
			// load asset bundle.
			WWW www = null;
			try
			{
				www = new WWW(path);
			}
			catch (Exception ex)
			{
				AS_Log.Warning("ERROR: GetJSONUpdate fail. File:" + path);
				AS_Log.Warning("Exception:" + ex.ToString());
			}
			
			yield return www;
			
			if (www.assetBundle != null)
			{
				TextAsset textAssetBundle = (TextAsset) UnityEngine.Object.Instantiate(www.assetBundle.mainAsset);
				dataText = textAssetBundle.text;
				
				www.assetBundle.Unload(false);
				
				AS_Log.Log(">>> " + fname + " load asset bundle in streamingAssets");
			}
			www.Dispose();
		}


		JSONObject jsonObject = JSONObject.Parse(dataText);
		// If parsing gives null, an error is logged and the table stays empty. loaded is still set
		// below.
		if (jsonObject != null)
		{
			ParseAllLevelTable(jsonObject);
		}
		else
		{
			AS_Log.Error("Invalid file: " + fname);
		}
		jsonObject = null;

		// Exit from tracer. 
		tracer.Exit();
		tracer = null;

		loaded = true;
	}


	IEnumerator GetRawJSONUpdate()
	{
		int c = 0;
		
		// Tracer
		AS_Tracer tracer
			= new AS_Tracer("AS_LevelTable.GetRawJSONUpdate");

		// The raw path visits every character ID known to AS_CharacterTable, so that table must
		// already be loaded. WaitDataAndStart waits for this before starting the load.
		foreach (KeyValuePair<int, AS_CharacterDefine> kvp in AS_CharacterTable.Instance.GetCharacterTable())
		{
			int charID = kvp.Key;
			
			// System 而係Enemy All Type係Zero
			if (charID <= 0) continue;
			
				// c counts character IDs above zero, including those whose file later fails to
				// load, and is logged at the end.
				c++;
			
			// make filename.
			string fname = "AS_Char" + string.Format("{0:D4}", charID) + "Level";
			
			// JSON Load.
			float elapsedTime = 0.0f;
			string dataText = string.Empty;
			// The ID is padded to four digits, so character 7 reads
			// asdata/Level/AS_Char0007Level.json under the data path.
			string path = Application.dataPath + "/asdata/Level/" + fname + ".json";
			// In the Windows editor the file is read synchronously after yielding one frame. A
			// file that cannot be opened skips that character without logging.
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				yield return null;
		
				// read file.
				StreamReader sr = null;
				try
				{
					sr = File.OpenText(path);
				}
				catch (Exception)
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
					path = "file://" + path;
				}
				
				// open WWW connection.
				WWW www = null;
				try
				{
					www = new WWW(path);
				}
				catch (Exception ex)
				{
					AS_Log.Warning("ERROR: GetJSONUpdate fail. File:" + path);
					AS_Log.Warning("Exception:" + ex.ToString());
				}
				
				// read file.
				while (!www.isDone)
				{
					// elapsedTime starts at zero for each file and adds each frame's deltaTime.
					// The wait therefore ends after DEFAULT_READ_TIMEOUT seconds of game time.
					elapsedTime += Time.deltaTime;
					if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
					{
						break;
					}
					yield return null;
				}
				// A timeout leaves isDone false and counts as a failure, just like a WWW error.
				// The character is skipped, and the warning is suppressed when the debug skip flag
				// is set.
				if (!www.isDone || !string.IsNullOrEmpty(www.error))
				{
					if (!AS_GlobalData.Instance.isDebugSkipLoadFileError)
					{
						AS_Log.Warning(string.Format("www fail!\n{0}", www.error));
					}
					continue;
				}
				dataText = www.text;
			}

			if (AS_GlobalData.Instance.isDebugShowLoadFileLog)
			{
				AS_Log.Log("Elapased Time: " + elapsedTime + " to load " + fname);
			}


			// convert json
			JSONObject jsonObject = JSONObject.Parse(dataText);
			if (jsonObject != null)
			{
				ParseLevelTable(jsonObject, charID);
			}
			else
			{
				AS_Log.Error("Invalid file: " + fname);
			}
			
			// delete.
			jsonObject = null;

		}	// End of CharFor

		
		// Exit from tracer. 
		tracer.Exit();
		tracer = null;

		AS_Log.Warning("count:"+c);

		// loaded marks only that the pass has finished, even if some characters were skipped.
		loaded = true;
	}


	private void ParseAllLevelTable(JSONObject jsonObject)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			// Each top-level key is a character ID written as a decimal string, and its value is
			// that character's array of level objects. IDs of zero or below are skipped.
			int charID = System.Convert.ToInt32(kvp.Key);
		
			// System 而係Enemy All Type係Zero
			if (charID <= 0) continue;

			// create entry & insert to basedts.
			try
			{
				AS_LevelDefine levelDef = new AS_LevelDefine();
				// A duplicate ID makes Add throw. The error is logged and the earlier entry is
				// kept, so the following level objects are parsed into that earlier entry.
				levelTable.Add(charID, levelDef);
			}
			catch (ArgumentException)
			{
				AS_Log.Error("levelTable : ID=" + charID + "alreadys exists");
			}

			// step 1. parse level entries
			if (kvp.Value.Type == JSONValueType.Array)
			{
				IEnumerator<JSONValue> it = kvp.Value.Array.GetEnumerator();
				while (it.MoveNext())
				{
					if (it.Current.Type == JSONValueType.Object)
					{
						ParseLevelJSONObject(it.Current.Obj, charID);
					}
				}
			}
				
		}
	}
	

	private void ParseLevelTable(JSONObject jsonObject, int charID)
	{
		// create entry & insert to basedts.
		try
		{
			AS_LevelDefine levelDef = new AS_LevelDefine();
			// Duplicates are handled as on the combined path: after the logged error, the first
			// entry stays in place for ParseLevelJSONObject to fill.
			levelTable.Add(charID, levelDef);
		}
		catch (ArgumentException)
		{
			AS_Log.Error("levelTable : ID=" + charID + "alreadys exists");
		}

		// step 0. parse json
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			// levelTable.
			if (string.Compare(kvp.Key, "levelTable", true) == 0)
			{
				// Only the levelTable key is read, and only when it is an array. Each of its
				// object elements is one level.
				if (kvp.Value.Type == JSONValueType.Array)
				{
					IEnumerator<JSONValue> it = kvp.Value.Array.GetEnumerator();
					while (it.MoveNext())
					{
						if (it.Current.Type == JSONValueType.Object)
						{
							ParseLevelJSONObject(it.Current.Obj, charID);
						}
					}
				}
			}
		}
	}


	private void ParseLevelJSONObject(JSONObject jsonObject, int charID)
	{
		// The entry must already exist; both callers add it before parsing, and the indexer would
		// throw otherwise.
		AS_LevelDefine levelDef = levelTable[charID];

		// step 1. parse stats of one level
		int level = 0;
		// Stats go to the level most recently read in this object, starting at 0. The level key
		// must come before hp, atk, def and hel for them to land in the right slot, and the level
		// must lie in 0 to MAX_LEVEL.
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			if (string.Compare(kvp.Key, "level", true) == 0)
			{
				level = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hp", true) == 0)
			{
				 levelDef.stat[level].HP = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "atk", true) == 0)
			{
				 levelDef.stat[level].ATK = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "def", true) == 0)
			{
				 levelDef.stat[level].DEF = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "hel", true) == 0)
			{
				 levelDef.stat[level].HEL = (int)kvp.Value.Number;
			}
		}
	}


	IEnumerator WaitDataAndStart()
	{
		while (true)
		{
			if (AS_CharacterTable.Instance.loaded &&
				!AS_GlobalData.Instance.tipsWait)		// Hack: TipsTable load need LevelTable, so incurrs dead lock.
													// Let TipsTable load first so wait here instead of TipsTable.
			{
				break;
			}
			yield return null;
		}

		// The combined bundle is used outside the editors or with the debug download flag.
		// Otherwise the per-character JSON files are read.
		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			Application.platform != RuntimePlatform.WindowsEditor &&
			Application.platform != RuntimePlatform.OSXEditor)
		{
			StartCoroutine(GetPackJSONUpdate());
		}
		else
		{
			StartCoroutine(GetRawJSONUpdate());
		}
	}


	public void LoadData()
	{
		// loaded is cleared at once, so anyone polling it waits for the new pass. Only the chosen
		// load coroutine sets it back to true.
		loaded = false;
		
		StartCoroutine("WaitDataAndStart");
	}
	
	
	public void Reset()
	{
		loaded = false;
		
		levelTable.Clear();
		// After Reset, GetLevelTable returns a fresh empty table for unknown ids.
		emptyTable = new AS_LevelDefine();
	}
	
	
	public void Reload()
	{
		// Reset runs first so the new pass fills an empty dictionary and Add does not meet the old
		// IDs as duplicates.
		Reset();
		
		// Call GC.Collect to reduce memory usage.
		GC.Collect();
		
		LoadData();
	}


	public AS_LevelDefine GetLevelTable(int charID)
	{
		AS_LevelDefine levelDef = null;

		// A missing ID logs a warning and returns the shared emptyTable rather than null, so
		// callers can index stat without a null check.
		if (!levelTable.TryGetValue(charID, out levelDef))
		{
			AS_Log.Warning("ERROR: Fail to get AS_LevelDefine CharID:" + charID);
			return emptyTable;
		}

		return levelDef;
	}
}
