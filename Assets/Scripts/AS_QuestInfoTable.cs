/*
 * Loads the quest table into a dictionary keyed by quest ID, and keeps one instance of it alive
 * across scene loads. Awake enforces the single instance and creates the map. Start calls
 * LoadData, which clears the map and starts the GetJSONUpdate coroutine. That coroutine reads the
 * text from a downloaded asset bundle or from the bundled JSON file. ParseQuestTable then builds
 * an AS_QuestInfo for each array entry, using ParseQuestInfoJSONObject, ParseRewardJSONObject and
 * ParseQuestConditionJSONObject. The map is filled over later frames, so readers should wait until
 * loaded is true.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_QuestInfoTable : MonoBehaviour {

	/// <summary>
	/// Serves as the base of both the bundle file name and the JSON file name, and appears in log
	/// messages.
	/// </summary>
	private const string			NAME="AS_QuestInfo";
	
	private static AS_QuestInfoTable 	instance;
	
	public Dictionary<int, AS_QuestInfo>		questMap;

	public bool loaded;
	
	/// <summary>
	/// Finds an existing component or creates a new GameObject for it. AddComponent runs Awake at
	/// once, which registers the instance and creates the map. The returned object therefore has a
	/// non-null questMap, but that map stays empty until Start runs and the coroutine finishes.
	/// </summary>
	public static AS_QuestInfoTable Instance {
		get {
			if (instance == null) {
				instance = (AS_QuestInfoTable)FindObjectOfType(typeof(AS_QuestInfoTable));
				if( instance == null ) { 
					GameObject singleton = new GameObject();
					singleton.name = "QuestInfoTable";
					instance = (AS_QuestInfoTable)singleton.AddComponent(typeof(AS_QuestInfoTable));
				}
			}
			return instance;
		}
}
	
	/// <summary>
	/// A second copy destroys its whole GameObject and returns before Init, so only the first
	/// instance ever owns the map.
	/// </summary>
	void Awake() {
		if ( instance != null && instance != this ) {  
            Destroy(this.gameObject);  
            return;  
		} else {  
			DontDestroyOnLoad(this.gameObject);  
			instance = this;  
		}  
		
		Init();
	}
	
	void Start() {
		LoadData();
	}
	
	/// <summary>
	/// Reset runs first, so the map is empty and loaded is false for as long as the coroutine is
	/// running. The method returns at once.
	/// </summary>
	public void LoadData() {
		Reset();

		StartCoroutine(GetJSONUpdate());
	}
	
	private void Init() {
		questMap = new Dictionary<int, AS_QuestInfo>();
	}
	
	/// <summary>
	/// Relies on Init having created questMap already.
	/// </summary>
	public void Reset() {
		questMap.Clear();
		
		loaded = false;
	}

	/// <summary>
	/// Forces a collection after clearing the map, so the released quest objects can be reclaimed
	/// before the table is filled again.
	/// </summary>
	public void Reload() {
		Reset();

		GC.Collect();

		LoadData();
	}

	/// <summary>
	/// Stops early without setting loaded when the editor file cannot be opened or the fetch fails.
	/// Every path that reaches the parse step sets loaded true.
	/// </summary>
	private IEnumerator GetJSONUpdate() {
		float elapsedTime = 0.0f;
		string dataText = string.Empty;

		// Outside the Windows and OSX editors, a downloaded bundle is tried first. Inside them, it
		// is tried only when the debug flag is set.
		if( AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) ) {
			string url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";
		
			if( File.Exists(url) ) {
				// WWW expects a URL, so the local path gets a file scheme prefix.
				url = "file://" + url;

				WWW www	= new WWW(url);

				yield return www;

				if( www.assetBundle != null ) {
					// Takes a copy of the bundle's main asset as a TextAsset, reads its text, and
					// then unloads the bundle with false, which keeps objects already loaded from
					// it.
					TextAsset json_TextAsset = (TextAsset) Instantiate( www.assetBundle.mainAsset );

					dataText = json_TextAsset.text;

					www.assetBundle.Unload(false);

					AS_Log.Log(">>> " + NAME + " load asset bundle");
				}
				
				www.Dispose();
			}
		}

		// Falls back to the bundled JSON file whenever the bundle is missing, has no asset bundle,
		// or produced no text.
		if( dataText == string.Empty ) {
			string url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

			// In the Windows editor the file is read directly after waiting one frame.
			if( Application.platform == RuntimePlatform.WindowsEditor ) {
				yield return null;

				StreamReader sr = null;
				
				try {
					sr = File.OpenText(url);
				} catch(Exception e) {
					AS_Log.Error("ERROR: Data parsing error. File:" + url);
					AS_Log.Error("Exception:" + e.ToString());
					yield break;
				}
				
				dataText = sr.ReadToEnd();
				
				sr.Close();
				sr.Dispose();
			} else {
				// The file scheme prefix is skipped on Android, where the streaming-assets path is
				// used as given.
				if( Application.platform != RuntimePlatform.Android ) {
					url = "file://" + url;
				}
				
				WWW www	= new WWW(url);
				
				// Adds up frame time until the request finishes or the total reaches
				// AS_Define.DEFAULT_READ_TIMEOUT. At 60 frames per second, each frame adds about
				// 0.0167.
				while( !www.isDone ) {
					elapsedTime += Time.deltaTime;
					
					if( elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT ) {
						break;
					}
					
					yield return null;
				}
				
				// A timeout and a request error are handled the same way: the coroutine ends and
				// loaded stays false.
				if( !www.isDone || !String.IsNullOrEmpty(www.error) ) {
					AS_Log.Error(string.Format("www fail!\n{0}", www.error));
					
					yield break;
				}
				
				dataText = www.text;
				
				if( AS_GlobalData.Instance.isDebugShowLoadFileLog ) {
					AS_Log.Log("Elapased Time: " + elapsedTime + " to load: " + NAME);
				}
			}
		}

		// Parse failures are logged and swallowed, and loaded is still set afterwards. Loaded
		// therefore means the attempt has finished, not that it succeeded, and entries added
		// before an exception remain in the map.
		try {
			JSONObject jsonObject = JSONObject.Parse(dataText);

			if( jsonObject != null ) {
				ParseQuestTable(jsonObject);
			} else {
				AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
			}

			jsonObject = null;
		} catch(Exception e) {
			AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
			AS_Log.Error("Exception:" + e.ToString());
		}

		loaded = true;
	}

	/// <summary>
	/// Looks for a top-level "quest" key, matched case-insensitively, whose value is an array.
	/// Array items that are not objects are skipped.
	/// </summary>
	private void ParseQuestTable(JSONObject jsonObject) {
		foreach( KeyValuePair<string, JSONValue> keyValue in jsonObject ) {
			if( String.Compare(keyValue.Key, "quest", true) == 0 && keyValue.Value.Type == JSONValueType.Array ) {
				IEnumerator<JSONValue> questEnum = keyValue.Value.Array.GetEnumerator();

				while( questEnum.MoveNext() ) {
					JSONValue questValue = questEnum.Current;

					if( questValue.Type == JSONValueType.Object ) {
						AS_QuestInfo	quest	= new AS_QuestInfo();

						ParseQuestInfoJSONObject(questValue.Obj, quest);

						try {
							// Dictionary.Add throws on a repeated ID, so the first quest with that
							// ID is kept and each later one is logged and dropped. A quest with no
							// "id" key gets ID 0.
							questMap.Add(quest.ID, quest);
						} catch(ArgumentException) {
							AS_Log.Log("AS_QuestTable : ID=" + quest.ID + "alreadys exists");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Keys are matched case-insensitively, and unknown keys are ignored. "rexp" maps to rankExp
	/// and "exp" maps to charExp. Missing keys stay 0, and fractional numbers are truncated toward
	/// zero, so 3.7 becomes 3.
	/// </summary>
	private AS_QuestReward ParseRewardJSONObject(JSONObject jsonObject) {
		AS_QuestReward	questReward	= new AS_QuestReward();
		
		foreach( KeyValuePair<string, JSONValue> keyValue in jsonObject ) {
			if( String.Compare( keyValue.Key, "money", true ) == 0 ) {
				questReward.money = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "soul", true ) == 0 ) {
				questReward.soul = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "rexp", true ) == 0 ) {
				questReward.rankExp = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "exp", true ) == 0 ) {
				questReward.charExp = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "itemID", true ) == 0 ) {
				questReward.itemID = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "itemCount", true ) == 0 ) {
				questReward.itemCount = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "stone", true ) == 0 ) {
				questReward.stone = (int)keyValue.Value.Number;
			}
		}
		
		return questReward;
	}

	/// <summary>
	/// If a key repeats, the last occurrence wins, because each match simply overwrites the field.
	/// </summary>
	public void ParseQuestInfoJSONObject(JSONObject jsonObject, AS_QuestInfo quest) {
		foreach( KeyValuePair<string, JSONValue> keyValue in jsonObject ) {
			if( String.Compare( keyValue.Key, "id", true ) == 0 ) {
				quest.ID = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "chapter", true ) == 0 ) {
				quest.chapter = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "zone", true ) == 0 ) {
				quest.zone = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "stage", true ) == 0 ) {
				quest.stage = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "name", true ) == 0 ) {
				quest.name = keyValue.Value.Str;
			} else if( String.Compare( keyValue.Key, "maxSection", true ) == 0 ) {
				quest.maxSection = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "stamina", true ) == 0 ) {
				quest.stamina = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "depend", true ) == 0 ) {
				quest.depend = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "reward", true ) == 0 ) {
				quest.reward	= ParseRewardJSONObject(keyValue.Value.Obj);
			} else if( String.Compare( keyValue.Key, "firstReward", true ) == 0 ) {
				quest.firstReward	= ParseRewardJSONObject(keyValue.Value.Obj);
			} else if( String.Compare( keyValue.Key, "groupName", true ) == 0 ) {
				quest.groupName = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "groupIcon", true ) == 0 ) {
				quest.groupIcon = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "icon", true ) == 0 ) {
				quest.icon = (int)keyValue.Value.Number;
			} else if( String.Compare( keyValue.Key, "timeLeft", true ) == 0 ) {
				quest.timeLeft = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "moneyUp", true) == 0) {
				quest.moneyUp = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "dropUp", true) == 0) {
				quest.dropUp = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "rexpUp", true) == 0) {
				quest.rexpUp = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "staminaHalf", true) == 0) {
				quest.staminaHalf = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "upStartTime", true) == 0) {
				DateTime tTime;
				// With a null provider, the current culture is used. The pattern accepts
				// single-digit day, month, hour, minute and second values. On failure tTime is
				// default(DateTime), so the field becomes DateTime.MinValue.
				DateTime.TryParseExact(keyValue.Value.Str, "d-M-yyyy H:m:s", null, DateTimeStyles.None, out tTime);
				quest.upStartTime = tTime;
			} else if (String.Compare (keyValue.Key, "upEndTime", true) == 0) {
				DateTime tTime;
				DateTime.TryParseExact(keyValue.Value.Str, "d-M-yyyy H:m:s", null, DateTimeStyles.None, out tTime);
				quest.upEndTime = tTime;
			} else if (String.Compare (keyValue.Key, "once", true) == 0) {
				// These flags are true only for values greater than 0, so -1 gives false.
				// singleEnter instead treats any nonzero value as true, so -1 gives true there.
				quest.Once = (keyValue.Value.Number > 0);
			}  else if (String.Compare (keyValue.Key, "group", true) == 0) {
				quest.Group = (keyValue.Value.Number > 0);
			} else if (String.Compare (keyValue.Key, "buyQuestID", true) == 0) {
				quest.buyQuestID = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "singleEnter", true) == 0) {
				quest.singleEnter = ((int)keyValue.Value.Number==0) ? false : true;
			} else if (String.Compare (keyValue.Key, "type", true) == 0) {
				quest.Type = (int)keyValue.Value.Number;
			} else if (String.Compare (keyValue.Key, "Hints", true) == 0) {
				quest.Hints = keyValue.Value.Str;
			} else if (String.Compare (keyValue.Key, "showIcon", true) == 0) {
				quest.ShowIcon = (keyValue.Value.Number > 0);
			}else if (String.Compare(keyValue.Key, "condition", true) == 0) {
				// A condition is created only for an object value. Any other value leaves the
				// field as it was.
				if(keyValue.Value.Type == JSONValueType.Object){
					quest.condition = new AS_QuestCondition();
					ParseQuestConditionJSONObject(keyValue.Value.Obj, quest.condition);
				}
			}else if (String.Compare(keyValue.Key, "noCont", true) == 0) {
				quest.noCont = (keyValue.Value.Number > 0);
			}else if (String.Compare(keyValue.Key, "dropChar", true) == 0) {
				// The list is created before the type check, so a non-array value yields an empty
				// list rather than null.
				quest.dropChar = new List<int>();
				if(keyValue.Value.Type == JSONValueType.Array){
					for(int i = 0; i < keyValue.Value.Array.Length;i++){
						quest.dropChar.Add((int)keyValue.Value.Array[i].Number);
					}
				}
			}else if (String.Compare(keyValue.Key, "banner", true) == 0) {
				quest.banner = keyValue.Value.Str;
			}
		}
	}
	
	/// <summary>
	/// Each list is null when its key is absent, and empty when the key is present but the value is
	/// not an array. Callers can therefore tell "not given" apart from "given as something else".
	/// maxRare and totalCost stay 0 when absent.
	/// </summary>
	public void ParseQuestConditionJSONObject(JSONObject jsonObject, AS_QuestCondition condition) {
		foreach( KeyValuePair<string, JSONValue> keyValue in jsonObject ) {
			if (String.Compare(keyValue.Key, "elementOnly", true) == 0) {
				condition.elementOnly = new List<int>();
				if(keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> elementEnum = keyValue.Value.Array.GetEnumerator();
					while( elementEnum.MoveNext() ) {
						condition.elementOnly.Add((int)(elementEnum.Current.Number));
					}
				}
			} else if (String.Compare(keyValue.Key, "raceOnly", true) == 0) {
				condition.raceOnly = new List<int>();
				if(keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> raceEnum = keyValue.Value.Array.GetEnumerator();
					while( raceEnum.MoveNext() ) {
						condition.raceOnly.Add((int)(raceEnum.Current.Number));
					}
				}
			} else if (String.Compare(keyValue.Key, "typeOnly", true) == 0) {
				condition.typeOnly = new List<int>();
				if(keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> typeEnum = keyValue.Value.Array.GetEnumerator();
					while(typeEnum.MoveNext()) {
						condition.typeOnly.Add((int)(typeEnum.Current.Number));
					}
				}
			}else if(String.Compare(keyValue.Key, "charNeed", true) == 0) {
				condition.charNeed = new List<int>();
				if(keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> charNeedEnum = keyValue.Value.Array.GetEnumerator();
					while(charNeedEnum.MoveNext()) {
						condition.charNeed.Add((int)(charNeedEnum.Current.Number));
					}
				}
			}else if(String.Compare(keyValue.Key, "charBan", true) == 0) {
				condition.charBan = new List<int>();
				if(keyValue.Value.Type == JSONValueType.Array) {
					IEnumerator<JSONValue> charBanEnum = keyValue.Value.Array.GetEnumerator();
					while(charBanEnum.MoveNext()) {
						condition.charBan.Add((int)(charBanEnum.Current.Number));
					}
				}
			}else if(String.Compare(keyValue.Key, "maxRare", true) == 0) {
				condition.maxRare = (int)(keyValue.Value.Number);
			}else if(String.Compare(keyValue.Key, "totalCost", true) == 0) {
				condition.totalCost = (int)(keyValue.Value.Number);
			}
		}
		
	}
}
