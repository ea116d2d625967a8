/*
 * Loads the raid event definition for AS_GlobalData.raidEventID and exposes it as public fields on
 * a scene-persistent singleton. LoadData resets every field, then restarts the GetJSONUpdate
 * coroutine, which reads either a downloaded asset bundle from persistentDataPath or a raw JSON
 * file from streamingAssetsPath, parses it and hands the root object to ParseEvent. ParseEvent
 * dispatches each top-level section (event, gift, help, boss, char) to its own parser, each
 * writing its matching fields. Callers poll loaded, which each of GetJSONUpdate's exits sets true,
 * and read notExist to tell a missing or unparseable file apart.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;


public class AS_RaidEventTableClass : MonoBehaviour 
{
	/// <summary>
	/// Public and static, so it can be read directly, but only the Instance getter finds or creates
	/// the object when it is null.
	/// </summary>
	public static AS_RaidEventTableClass		instance;
	
	// ===============
	// Event Setting

	public int EventID;
	public string EventName = string.Empty;
	public int EventCutInID;
	public string EventBG;
	public string EventBG2;
	public string EventButton;
	public string EventEndButton;
	public AS_BannerDefine EventBanner;
	public string startTime;
	public string endTime;
	public int exTicketID;
	
	// ===============
	// Char
	public Dictionary<int, float> CharList = new Dictionary<int, float>();
	
	// ===============
	// Gift
	public List<AS_PointEventGift> GiftList = new List<AS_PointEventGift>();

	// ===============
	// Help
	public List<string> HelpList = new List<string>();

	// ===============
	// Boss
	public int bossCharID;
	
	/// <summary>
	/// Base name of the data file; raidEventID is appended, so event 3 loads AS_RaidEvent3.json or
	/// AS_RaidEvent3.unity3d.
	/// </summary>
	private readonly string FILENAME = "AS_RaidEvent";
	
	public Boomlagoon.JSON.JSONObject jsonObject;
	
	public string md5 = string.Empty;
	
	/// <summary>
	/// loaded means loading has finished, not that data exists; notExist separates the two
	/// outcomes.
	/// </summary>
	public bool loaded = false;
	public bool notExist = false;
	
	//---------------------
	public static AS_RaidEventTableClass Instance
	{
		get
		{
			// Finds an existing component in the scene or creates a GameObject named
			// RaidEventTableClass with one; Awake then claims instance.
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(AS_RaidEventTableClass)) as AS_RaidEventTableClass;
				
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "RaidEventTableClass";
                	instance = go.AddComponent(typeof(AS_RaidEventTableClass)) as AS_RaidEventTableClass;
				}
			}			
			return instance;
		}
	}

    void Awake() 
    {
        // Duplicates destroy their own GameObject so only the first instance persists across scene
        // loads.
        if(instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
		
		DontDestroyOnLoad(gameObject);
        instance = this;
		
		Init();
    }	
	
	private void Init()
	{
	}
	
	// ========================================

	public void Reload()
	{
		LoadData();
	}

	public void LoadData()
	{
		// Reset runs before the coroutine starts, so fields read while loading show defaults
		// rather than a previous event's values.
		Reset();
		
		// Stopping by name first keeps two loads from running at once; the string form of
		// StartCoroutine is needed for this string StopCoroutine to find it.
		StopCoroutine("GetJSONUpdate");
		StartCoroutine("GetJSONUpdate");
	}
	
	public void Reset()
	{
		jsonObject = null;
		loaded = false;
		notExist = false;
		
		EventID = 0;
		// Defaults to 6, not 0, when the event data has no cutInID.
		EventCutInID = 6;
		EventBG = string.Empty;
		EventBG2 = string.Empty;
		EventButton = string.Empty;
		EventEndButton = string.Empty;
		// A new banner object is created rather than cleared, so earlier references to the old
		// banner keep their values.
		EventBanner = new AS_BannerDefine();
		startTime = string.Empty;
		endTime = string.Empty;
		exTicketID = 0;
		
		GiftList.Clear();
		HelpList.Clear();
		
		CharList.Clear();
		bossCharID = 0;
	}
	
	// ========================================
	
	private IEnumerator GetJSONUpdate()
	{
		string url = string.Empty;
		string dataText = string.Empty;
		
		// No raid event is set: finish as loaded with notExist false, leaving every field at its
		// reset default.
		if (AS_GlobalData.Instance.raidEventID == 0)
		{
			// this is not a error case
			notExist = false;
			loaded = true;
			yield break;	// EARLY OUT;
		}
		
		// Built players, and the editor when isDebugEditorDownloadAssetBundle is set, read the
		// downloaded bundle; otherwise the editor reads raw JSON from StreamingAssets.
		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle
			|| (Application.platform != RuntimePlatform.WindowsEditor	// Use persistent path during release
			&& Application.platform != RuntimePlatform.OSXEditor))
		{
		    url = Application.persistentDataPath + "/GameData/" + FILENAME + AS_GlobalData.Instance.raidEventID + ".unity3d";
			url = "file://" + url;
		}
		else	// use streaming asset
		{
		    url = Application.streamingAssetsPath + "/Data/" + FILENAME + AS_GlobalData.Instance.raidEventID + ".json";
			url = "file:///" + url;
		}
		
		WWW www = new WWW(url);
		
        yield return www;
		
		// A load error marks the event missing but still sets loaded, so waiting callers stop
		// polling.
		if (!string.IsNullOrEmpty(www.error))
		{
	        AS_Log.Error(string.Format("www fail!\n{0}", www.error));
			
			AS_Log.Error("ERROR: File not exist:" + url);
			
			notExist = true;
			loaded = true;
			yield break;	// EARLY OUT;
		}
		
		AS_Log.Log("www load file complete : " + url);
		
		// The bundle's mainAsset text is taken as the JSON, then the bundle is unloaded with false
		// so already loaded assets are left alone.
		if (www.assetBundle != null)
		{
			if (www.assetBundle.mainAsset != null)
			{
				dataText = www.assetBundle.mainAsset.ToString();
			}
			www.assetBundle.Unload(false);
		}
		else if (Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.OSXEditor)
		{
			// Editor-only fallback to the raw file text; elsewhere a missing bundle leaves
			// dataText empty.
			if (www.text != null)
			{
				dataText = www.text;
			}
		}
		
		// The WWW is disposed before parsing, and the extra yield puts the parse on a later frame
		// than the load.
		www.Dispose();
		yield return null;
		
		// -------------------
		// Parse the data
		
		try
		{
			// Parsing and every section parser run inside this try, so a malformed field is logged
			// instead of stopping the coroutine.
			jsonObject = JSONObject.Parse(dataText);
			
			if (jsonObject != null)
			{
				ParseEvent(jsonObject);
			}
			else
			{
				notExist = true;
				AS_Log.Error("ERROR: Fail to parse JSON file:" + url);
			}
		}
		catch (Exception e)
		{
			// After an exception notExist stays false and loaded still becomes true, so callers
			// see partly filled fields as a completed load.
			AS_Log.Error("ERROR: Data parsing error. File:" + FILENAME);
			AS_Log.Error("Exception:" + e.ToString());
		}
		
		loaded = true;
	}
	

	private void ParseEvent(JSONObject jsonObj)
	{
		// Keys match case-insensitively and unknown sections are ignored; event and boss are read
		// through Obj, while gift, help and char check their own JSON type.
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObj)
		{
			if (string.Compare(kvp.Key, "event", true) == 0)
			{
				ParseEventInfo(kvp.Value.Obj);
			}			
			
			else if (string.Compare(kvp.Key, "gift", true) == 0)
			{
				ParseEventGiftTable(kvp.Value);
			}
			else if (string.Compare(kvp.Key, "help", true) == 0)
			{
				ParseHelpTable(kvp.Value);
			}
			else if (string.Compare(kvp.Key, "boss", true) == 0)
			{
				ParseBossInfo(kvp.Value.Obj);
			}
			else if (string.Compare(kvp.Key, "char", true) == 0)
			{
				ParseCharTable(kvp.Value);
			}
		}
	}

	private void ParseEventInfo(JSONObject jsonObj)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObj)
		{
			if (string.Compare(kvp.Key, "eventID", true) == 0)
			{
				EventID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "name", true) == 0)
			{
				EventName = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "bg", true) == 0)
			{
				EventBG = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "bg2", true) == 0)
			{
				EventBG2 = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "button", true) == 0)
			{
				EventButton = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "endButton", true) == 0)
			{
				EventEndButton = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "banner", true) == 0)
			{
				// Writes into the EventBanner instance made by Reset, so only keys present here
				// change it.
				foreach (KeyValuePair<string, JSONValue> kvp2 in kvp.Value.Obj)
				{
					if (string.Compare(kvp2.Key, "type", true) == 0)
					{
						EventBanner.Type = (AS_BannerDefine.BANNER_TYPE)((int)kvp2.Value.Number);
					}
					else if (string.Compare(kvp2.Key, "title", true) == 0)
					{
						EventBanner.title = kvp2.Value.Str;
					}
					else if (string.Compare(kvp2.Key, "name", true) == 0)
					{
						EventBanner.name = kvp2.Value.Str;
					}
					else if (string.Compare(kvp2.Key, "value", true) == 0)
					{
						// value may be a number or a string: a number fills value and clears
						// valueStr, a string fills valueStr and sets value to 0.
						EventBanner.value = (kvp2.Value.Type == JSONValueType.Number ? (int)kvp2.Value.Number : 0);
						EventBanner.valueStr = (kvp2.Value.Type == JSONValueType.String ? kvp2.Value.Str : string.Empty);
					}
				}
			}			
			else if (string.Compare(kvp.Key, "startTime", true) == 0)
			{
				startTime = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "endTime", true) == 0)
			{
				endTime = kvp.Value.Str;
			}
			else if (string.Compare(kvp.Key, "cutInID", true) == 0)
			{
				EventCutInID = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "exTicketID", true) == 0)
			{
				exTicketID = (int)kvp.Value.Number;
			}
		}
	}	

	// --------------------	
	public void ParseEventGiftTable(JSONValue jsonValue)
	{
		// Only an array replaces the list; any other type leaves GiftList as Reset left it.
		if (jsonValue.Type == JSONValueType.Array)
		{
			GiftList.Clear();
		
			foreach (JSONValue val in jsonValue.Array)
			{
				if (val.Type == JSONValueType.Object)
				{
					ParseEventGiftJSONObject(val.Obj);
				}
			}
		}
	}

	public void ParseEventGiftJSONObject(JSONObject jsonObj)
	{
		// Each gift object becomes one entry; every reward key sets both Gift.type and
		// Gift.number, so if several appear the last one read wins.
		AS_PointEventGift obj = new AS_PointEventGift();
		
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObj)
		{
			if (string.Compare(kvp.Key, "kill", true) == 0)
			{
				obj.Condition = ((int)kvp.Value.Number);
			}
			else if (string.Compare(kvp.Key, "txt", true) == 0)
			{
				obj.ConditionString = ((int)kvp.Value.Number);
			}
			else if (string.Compare(kvp.Key, "Receive", true) == 0)
			{
				obj.Receive = ((int)kvp.Value.Number == 0 ? false : true);
			}
			else if (string.Compare(kvp.Key, "m", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.MONEY;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "f", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.FRIEND_POINT;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "s", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.MAGIC_STONE;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "c", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.CHARACTER;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "i", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.ITEM;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "gacha", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.GACHA_TICKET;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "stamina", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.STAMINA_TICKET;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "continue", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.CONTINUE_TICKET;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "energy", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.ENERGY_TICKET;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "quest", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.QUEST_TICKET;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "count", true) == 0)
			{
				// count and gachaExCount or exGachaCount all write the same Gift.count field.
				obj.Gift.count = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "gachaEx", true) == 0
				|| string.Compare(kvp.Key, "exGacha", true) == 0)
			{
				obj.Gift.type = AS_LoginGiftType.GACHA_TICKET_EX;
				obj.Gift.number = (int)kvp.Value.Number;
			}
			else if (string.Compare(kvp.Key, "gachaExCount", true) == 0
				|| string.Compare(kvp.Key, "exGachaCount", true) == 0)
			{
				obj.Gift.count = (int)kvp.Value.Number;
			}
		}
		
		// Added even when no recognised key was found, keeping whatever values a new
		// AS_PointEventGift starts with.
		GiftList.Add(obj);
	}
	
	// --------------------	
	public void ParseHelpTable(JSONValue jsonValue)
	{
		if (jsonValue.Type == JSONValueType.Array)
		{
			HelpList.Clear();
		
			foreach (JSONValue val in jsonValue.Array)
			{
				HelpList.Add(val.Str);
			}
		}
	}

	public void ParseBossInfo(JSONObject jsonObj)
	{
		foreach (KeyValuePair<string, JSONValue> kvp in jsonObj)
		{
			if (string.Compare(kvp.Key, "charID", true) == 0)
			{
				bossCharID = (int)kvp.Value.Number;
			}
		}
		
	}
	
	
	// --------------------
	public void ParseCharTable(JSONValue jsonValue)
	{
		// char is an object whose keys are integer IDs written as text, each mapped to a float,
		// e.g. "12": 1.5 stores 12 with 1.5.
		if (jsonValue.Type == JSONValueType.Object)
		{
			CharList.Clear();
			
			foreach (KeyValuePair<string, JSONValue> kvp in jsonValue.Obj)
			{
				int id = 0;
				// A key that is not an integer leaves id at 0, which the next check rejects.
				int.TryParse(kvp.Key, out id);
				
				// ID 0 and repeated IDs are logged and skipped, keeping the first value; keys "7"
				// and "07" both parse to 7, so the second is dropped.
				if (id == 0 || CharList.ContainsKey(id) == true)
				{
					AS_Log.Error("Error AS_PointEventTableClass , duplicate ID : " + id);
				}
				else
				{
					CharList.Add(id, (float)kvp.Value.Number);
				}
			}
		}
	}
	

	
}
