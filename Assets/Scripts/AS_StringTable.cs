/*
 * Loads the game's strings into a map from integer ID to text, held by a singleton that persists
 * across scenes and starts loading in Start. GetJSONUpdate first tries a downloaded asset bundle,
 * outside the editors or with the debug download flag. It then falls back to the JSON file in
 * StreamingAssets/Data. The JSON is split into blocks, and each block's offset is added to its
 * string IDs. loaded becomes true when parsing ends, but stays false if the StreamingAssets file
 * cannot be read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;

// Load string data.
public class AS_StringTable : MonoBehaviour
{
	/// <summary>
	/// Base name for both the cached bundle AS_StringTable.unity3d and the fallback
	/// AS_StringTable.json.
	/// </summary>
	private readonly string NAME = "AS_StringTable";
	
	// singleton.
	private static AS_StringTable instance;
	
	// map
	public Dictionary<int, string> stringMap;
	
	public string testStr1;
	public string testStr2;
	
	// resource load flag.
	public bool loaded;		// this flag is not loaded status, but it means load finished or not.


	////////////////////////////////////////////////////////////////
	// <method> Properties
	public static AS_StringTable Instance
	{
		get
		{
			if (instance == null)
			{
				// get instance.
				instance = (AS_StringTable) UnityEngine.Object.FindObjectOfType(typeof(AS_StringTable));

				// if instance not exist, create new one.
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "StringTable";
					instance = (AS_StringTable) go.AddComponent(typeof(AS_StringTable));
				}
			}

			return instance;
		}
	}


	////////////////////////////////////////////////////////////////
	// <method> Unity Method
	void Awake()
	{
		// Only the first instance survives and creates the map. A duplicate is destroyed without
		// initialising its own.
		if (instance != null && instance != this)
		{
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}
		else
		{
			UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
			instance = this;
			
			Init();
		}
	}


	void Start()
	{
		LoadData();
	}


	////////////////////////////////////////////////////////////////
	// <method>
	private void Init()
	{
		stringMap = new Dictionary<int, string>();
	}


	IEnumerator GetJSONUpdate()
	{
		// JSON Load.
		float elapsedTime = 0.0f;
		string dataText = string.Empty;
		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle ||
			Application.platform != RuntimePlatform.WindowsEditor &&
			Application.platform != RuntimePlatform.OSXEditor)
		{
			// 1. From Caching
			string path = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";
			if (File.Exists(path))
			{
				path = "file://" + path;
				
				// load asset bundle.
				WWW www = new WWW(path);
				yield return www;
				
				if (www.assetBundle != null)
				{
					TextAsset textAssetBundle = (TextAsset) UnityEngine.Object.Instantiate(www.assetBundle.mainAsset);
					dataText = textAssetBundle.text;
					
					www.assetBundle.Unload(false);
					
					AS_Log.Log(">>> AS_StringTable load asset bundle");
				}
				www.Dispose();
			}
		}
		
		
		// 2. In StreamingAssets
		if (dataText == string.Empty)
		{
			string path = Application.streamingAssetsPath + "/Data/" + NAME + ".json";
			if (Application.platform == RuntimePlatform.WindowsEditor)
			{
				yield return null;
		
				// read file.
				StreamReader sr = null;
				// An unreadable file ends the coroutine with yield break, so loaded stays false.
				try
				{
					sr = File.OpenText(path);
				}
				catch (Exception ex)
				{
					AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
					AS_Log.Error("Exception:" + ex.ToString());
					yield break;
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
				WWW www = new WWW(path);
				
				// read file.
				while (!www.isDone)
				{
					elapsedTime += Time.deltaTime;
					if (elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
					{
						break;
					}
					yield return null;
				}
				// A timeout or a WWW error also ends the coroutine early without setting loaded.
				if (!www.isDone || !string.IsNullOrEmpty(www.error))
				{
					AS_Log.Error(string.Format("www fail!\n{0}", www.error));
					yield break;
				}
				dataText = www.text;

				if (AS_GlobalData.Instance.isDebugShowLoadFileLog)
				{
					AS_Log.Log("Elapased Time: " + elapsedTime + " to load " + NAME);
				}
			}
		}


		// parse json.
		try
		{
			// Any exception while parsing, such as a duplicate string ID, is logged here and stops
			// the rest of the parse. loaded is still set.
			JSONObject jsonObject = JSONObject.Parse(dataText);
			if (jsonObject != null)
			{
				ParseStringTable(jsonObject);
			}
			else
			{
				AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
			}
			jsonObject = null;
		}
		catch (Exception ex)
		{
			AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
			AS_Log.Error("Exception:" + ex.ToString());
		}

		loaded = true;
	}


	/**
	 * parse string table.
	 */
	private void ParseStringTable(JSONObject jsonObject)
	{
		// step 0. parse json
		// parse for "stringDataTable"
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			// Each top-level value that is an object is one block of strings. Values of other
			// types are ignored.
			if (kvp.Value.Type == JSONValueType.Object)
			{
				ParseStringTableJSONObject(kvp.Value.Obj);
			}
		}
	}
	
	
	private void ParseStringTableJSONObject(JSONObject jsonObject)
	{
		int offset = 0;
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObject)
		{
			// The offset applies only to keys read after it in this block; earlier keys use 0. For
			// example, offset 1000 with key "5" stores the text under 1005.
			if (string.Compare(kvp.Key, "offset", true) == 0)
			{
				offset = (int) kvp.Value.Number;
			}
			else
			{
				int strID = System.Convert.ToInt32(kvp.Key);
				// Every non-offset key must be a decimal string, or Convert.ToInt32 throws. Add
				// throws if two entries reach the same final ID.
				stringMap.Add(offset + strID, kvp.Value.Str);
			}
		}
	}


	////////////////////////////////////////////////////////////////
	// <method>
	public void LoadData()
	{
		// Reset needs the stringMap that Init creates, so LoadData must run after Awake; Start
		// meets this.
		Reset();
			
		StartCoroutine(GetJSONUpdate());
	}
	
	
	public void Reset()
	{
		stringMap.Clear();
		loaded = false;
	}
	
	
	public void Reload()
	{
		Reset();
		
		// Call GC.Collect to reduce memory usage.
		GC.Collect();
		
		LoadData();
	}
}
