/*
 * Loads achievement definitions from three JSON files into a persistent singleton and stores the
 * progress later reported for them. LoadData starts WaitDataAndStart, which runs GetJSONUpdate.
 * GetJSONUpdate loads the normal, time-limited and event files one after another through
 * LoadJSONFile, and sets loaded once all three have finished. Each file's text comes from a
 * downloaded asset bundle, from Resources or from StreamingAssets, and is parsed into
 * AS_AchievementDefine entries that are appended to the matching list. SetState and GetAchievement
 * then look up entries by id and version, and valiOldData drops dated entries that have run out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Boomlagoon.JSON;

public class AS_AchievementsTable : MonoBehaviour {
	private readonly string FILENAME = "AS_AchievementsDefine";
	private readonly string FILENAME1 = "AS_AchievementsDefine";
	private readonly string FILENAME2 = "AS_AchievementsTimeLimit";
	private readonly string FILENAME3 = "AS_AchievementsEvent";
    /// <summary>
    /// Set false when a load starts and true once all three files have been processed, whether or
    /// not each one produced data.
    /// </summary>
    public bool loaded = false;
    /// <summary>
    /// Set when a file yields no text or parses to null; nothing in this class clears it, Reset
    /// included.
    /// </summary>
    public bool notExist = false;
    public bool downLoadState = false;

    /// <summary>
    /// The three lists are filled from the define, time-limit and event files in that order, and
    /// parsing only ever appends to their tables.
    /// </summary>
    public AS_AchievementList normal = new AS_AchievementList();
    public AS_AchievementList timeLimit = new AS_AchievementList();
    public AS_AchievementList achEvent = new AS_AchievementList();
    public static AS_AchievementsTable instance;

    // Daily achievements: IDs of today's list, and its end in seconds since 1970-01-01.
    public List<int> DailyList = new List<int>();
    public double DailyEndTime = 0;
    
    // Singelton creation
    public static AS_AchievementsTable Instance { 
		get {
			// Falls back to FindObjectOfType and then to a new GameObject; AddComponent runs Awake
			// at once, which also registers the new component as instance.
			if(instance == null){
				instance = (AS_AchievementsTable)FindObjectOfType(typeof(AS_AchievementsTable));
				// If it is still null, create a new instance
				if (instance == null) {
					GameObject obj = new GameObject();
					obj.name = "AchievementsTable";
					instance = (AS_AchievementsTable)obj.AddComponent(typeof(AS_AchievementsTable));
			    }
			}
			return instance;
		}
    }

    void Awake() {
        // A second copy destroys its whole GameObject, so only the first table survives, and it is
        // kept across scene loads.
        if ((instance != null) && (instance != this)) {
			Destroy(this.gameObject);
		} else {
            DontDestroyOnLoad(this.gameObject);
			instance = this;
			Init();
		}
	}

    void Start() {
        LoadData();
	}
		
	/// <summary>
	/// Clears the tables and the loaded flag but leaves notExist and the lists' start and end times
	/// untouched.
	/// </summary>
	public void Reset() {
		loaded = false;
		if(normal.table!=null) normal.table.Clear();
		if(timeLimit.table!=null) timeLimit.table.Clear();
		if(achEvent.table!=null) achEvent.table.Clear();
	}

	public void Reload () {
		// Reset has to come first because parsing appends; loading again without it would add
		// every entry a second time.
		Reset ();
		System.GC.Collect();
		LoadData ();
	}

    public void Init() {
        // Creates any missing table so the later Add and Find calls always have a list to work on.
        if (normal.table == null) normal.table = new List<AS_AchievementDefine>();
        if (timeLimit.table == null) timeLimit.table = new List<AS_AchievementDefine>();
        if (achEvent.table == null) achEvent.table = new List<AS_AchievementDefine>();
	}

	//-------------------------------------------------------------
	// methods for coroutines 
    private IEnumerator GetJSONUpdate() {
        // Each yield waits for one file to finish, so the three files load strictly in sequence
        // and loaded turns true only after the last one.
        yield return StartCoroutine(LoadJSONFile(FILENAME,normal,false));
		yield return StartCoroutine(LoadJSONFile(FILENAME2,timeLimit,true));
		yield return StartCoroutine(LoadJSONFile(FILENAME3,achEvent,true));
		 
        loaded = true;
    }

    private IEnumerator LoadJSONFile(string filename, AS_AchievementList achievementList,bool Schedule)
    {
		string dataText = string.Empty;
		// The downloaded asset bundle is tried only outside the Windows and macOS editors, or in
		// them when the debug flag asks for it.
		if (AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle || ((Application.platform != RuntimePlatform.WindowsEditor) && (Application.platform != RuntimePlatform.OSXEditor))) {
            string url = Application.persistentDataPath + "/GameData/" + filename + ".unity3d";
            if (File.Exists(url)) {
                url = "file://" + url;

                WWW www = new WWW(url);
                yield return www;

                if (www.assetBundle != null) {
                    // The bundle's main asset is copied as a TextAsset before the bundle is
                    // unloaded with false, which leaves already loaded objects in memory.
                    TextAsset ta = (TextAsset)Instantiate(www.assetBundle.mainAsset);
                    dataText = ta.text;
                    www.assetBundle.Unload(false);

                    AS_Log.Log(">>> " + filename + " load asset bundle");
                }
                www.Dispose();
            }
        }

		// Second source: a TextAsset of the same name under Resources/GameData.
		if (string.IsNullOrEmpty (dataText)) {
			AS_Log.Log(">>> " + filename + " load asset bundle from Resources");
			TextAsset ta = (TextAsset)Resources.Load("GameData/" + filename);
            if (ta != null) {
				dataText = ta.text;
			} else {
				AS_Log.Log("File no find : " + filename);
			}
		}

		// Last source: the .json file under StreamingAssets/Data.
		if (string.IsNullOrEmpty (dataText)) {
			string url = Application.streamingAssetsPath + "/Data/" + filename + ".json";
			
				// In the Windows editor the file is read directly after one frame; if opening
				// fails, this load is logged and ends without setting notExist.
				if (Application.platform == RuntimePlatform.WindowsEditor) {
				yield return null;

				StreamReader sr = null;
                try {
                    sr = File.OpenText(url);
                } catch (Exception e) {
                    AS_Log.Error("ERROR: Data parsing error. File:" + url);
                    AS_Log.Error("Exception:" + e.ToString());
                    yield break;
                }
				dataText = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
			} else {
				if (Application.platform != RuntimePlatform.Android)
					url = "file://" + url;
				
			
				WWW www = new WWW(url);

                float elapsedTime = 0.0f;

                // time out the download
                while (!www.isDone)
                {
                    // Adds up each frame's time; past AS_Define.DEFAULT_READ_TIMEOUT seconds the
                    // wait stops, and the check below treats the unfinished request as an error.
                    elapsedTime += Time.deltaTime;
                    if (elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
                    {
                        break;
                    }
                    yield return null;
                }
                
                // Errors and timeouts end the load quietly: notExist keeps its value and the list
                // gets no entries.
                if (!www.isDone || !string.IsNullOrEmpty(www.error))
                {
                    AS_Log.Log("Error or time out : " + www.error);
                    yield break;
                }

				dataText = www.text;
			}
		}
		
		// Reached only when no source gave any text.
		if (string.IsNullOrEmpty (dataText)) { 
			notExist = true;
			yield break; 
		}
		
        try
        {
            // Schedule files wrap their blocks in a schedule array, while the normal file is a
            // single block. A parse exception is logged and swallowed, so entries added before it
            // stay in the list.
            JSONObject json = JSONObject.Parse(dataText);
            if (json == null) {
                notExist = true;
            }else if(Schedule){
				ParseJSONObjectSchedule(json, achievementList); 
            }else{
				ParseJSONObject(json, achievementList);
			}
        }
        catch (Exception e)
        {
            Debug.LogError("ERROR: Data parsing error. File:" + FILENAME);
            Debug.LogError("Exception:" + e.ToString());
        }
	}
	
	private IEnumerator WaitDataAndStart() {
        StartCoroutine(GetJSONUpdate());
        // Polls once per frame until GetJSONUpdate sets loaded.
        while (!Instance.loaded) {
			    yield return null;		
		}
	}
	//
	//-------------------------------------------------------------

	public void LoadData() {
		// Cleared first so that anything waiting on loaded sees the new load as unfinished.
		loaded = false;
		StartCoroutine ("WaitDataAndStart");
	}

    /// <summary>
    /// Parses each element of the schedule array as one block; a missing schedule key adds nothing.
    /// </summary>
    private void ParseJSONObjectSchedule(JSONObject jObj, AS_AchievementList dataList){
		JSONValue val;

		val = jObj.GetValue("schedule");
		if(val == null) return;
		
		if(val.Type == JSONValueType.Array){
			foreach (JSONValue jv in val.Array)
			{
				ParseJSONObject(jv.Obj,dataList);
			}
		}
	}

    /// <summary>
    /// A block holds a data array plus a time array of dated windows, a week number, or both. Its
    /// data entries are added once for each accepted window and once more for the week.
    /// </summary>
    private void ParseJSONObject(JSONObject jObj, AS_AchievementList dataList) {
		JSONValue val;
		
		val = jObj.GetValue("data");
		if(val == null) return;	

		JSONValue tm = jObj.GetValue("time");
        val = tm;
		int ver;
		DateTime start, end, dt_tmp;
		if(tm!=null && val.Type == JSONValueType.Array){
			// Current time shifted back by the server offset in seconds; the list's start and end
			// times begin at this value and can only widen.
			dt_tmp = DateTime.Now - TimeSpan.FromSeconds (AS_GlobalData.Instance.serverTSOffset);
			dataList.startTime = dataList.endTime = start = end = dt_tmp;
			foreach (JSONValue jv in val.Array)
			{
				start = default(DateTime);
				end = default(DateTime);
				ver = 0;
                foreach (KeyValuePair<string, JSONValue> keyValue in jv.Obj) {
                    if (string.Compare(keyValue.Key, "start", true) == 0) {
                        // The format is day-month-year with 24-hour time, and leading zeros are
                        // optional; a missing or unparseable value leaves DateTime's default, the
                        // earliest possible date.
                        DateTime.TryParseExact(keyValue.Value.Str, "d-M-yyyy H:m:s",
                            null, System.Globalization.DateTimeStyles.None, out start);
                    }
                    else if (string.Compare(keyValue.Key, "end", true) == 0) {
                        DateTime.TryParseExact(keyValue.Value.Str, "d-M-yyyy H:m:s",
                            null, System.Globalization.DateTimeStyles.None, out end);
                    }else if (string.Compare(keyValue.Key, "v", true) == 0){
						ver = (int)keyValue.Value.Number;
					}
                }

				// Windows that have not begun yet are skipped; windows that have ended are still
				// added, carrying their end time, so valiOldData can weigh them later.
				if (dt_tmp < start) {
					continue;
				}

				// Only a window that contains now widens the list's span. Example: if now falls
				// inside a window running from three days ago to two days ahead, startTime moves
				// back three days and endTime moves forward two.
				if(start <= dt_tmp && dt_tmp <= end){
					if(dataList.startTime > start) dataList.startTime = start;
					if(dataList.endTime < end) dataList.endTime = end;
				}

				ParseDataJSONObject(jObj,dataList,ver,start,end,-1);
			}
		}

		val = jObj.GetValue("week");
		// Weekly entries get version 0, default dates and the week number, while dated entries use
		// -1 as their week.
		if(val!=null) ParseDataJSONObject(jObj,dataList,0,default(DateTime),default(DateTime),(int)val.Number);
	}

	/// <summary>
	/// Builds one AS_AchievementDefine per element of data, stamps it with the window's version,
	/// dates and week, and appends it. Keys match case-insensitively and unknown keys are ignored.
	/// </summary>
	private void ParseDataJSONObject(JSONObject jObj, AS_AchievementList dataList, int ver, DateTime start, DateTime end, int week){
		JSONValue val;
		
		val = jObj.GetValue("data");
		if(val == null) return;	
		
		if(val.Type == JSONValueType.Array){
			foreach (JSONValue dataVal in val.Array)
			{
				AS_AchievementDefine data = new AS_AchievementDefine();
				data.version = ver;
				data.start = start;
				data.end = end;
				data.week = week;
                foreach (KeyValuePair<string, JSONValue> keyValue in dataVal.Obj) {
                    if (string.Compare(keyValue.Key, "id", true) == 0) {
						data.id = (int)keyValue.Value.Number;
					} else if (string.Compare(keyValue.Key, "type", true) == 0) {
						data.type = (int)keyValue.Value.Number;
                    } else if (string.Compare(keyValue.Key, "depand", true) == 0 || string.Compare(keyValue.Key, "depend", true) == 0) {
						data.depend = (int)keyValue.Value.Number;
                    } else if (string.Compare(keyValue.Key, "txt", true) == 0) {
						data.text = keyValue.Value.Str;
					} else if (string.Compare(keyValue.Key, "subject", true) == 0) {
						data.subject = keyValue.Value.Str;
					} else if (string.Compare(keyValue.Key, "cd", true) == 0) {
						ParseConditionJSONObject(keyValue.Value.Obj,data);
					} else if (string.Compare(keyValue.Key, "reward", true) == 0) {
						// Fills the gift object that the new entry already holds.
						ParseRewardJSONObject(keyValue.Value.Obj,data.gift);
					} else if (string.Compare(keyValue.Key, "alwayDisplay", true) == 0) {
						// Any nonzero number makes these flags true.
						data.alwayDisplay = keyValue.Value.Number != 0;
					} else if (string.Compare(keyValue.Key, "hide", true) == 0) {
						data.hide = keyValue.Value.Number != 0;
					} else if (string.Compare(keyValue.Key, "freeGacha", true) == 0) {
						data.freeGacha = (int)keyValue.Value.Number;
					} else if (string.Compare(keyValue.Key, "random", true) == 0) {
						data.random = keyValue.Value.Number != 0;
					} else if (string.Compare(keyValue.Key, "bingo", true) == 0) {
						data.bingo = keyValue.Value.Number != 0;
					}
				}
				dataList.table.Add(data);
			}
		}
	}

    private void ParseConditionJSONObject(JSONObject jObj, AS_AchievementDefine data) {
        // Only an id array fills cdID, appending to whatever it already holds; numbers are
        // truncated to int.
        foreach (KeyValuePair<string, JSONValue> keyValue in jObj) {
            if (string.Compare(keyValue.Key, "id", true) == 0) {
                if (keyValue.Value.Type == JSONValueType.Array) {
                    IEnumerator<JSONValue> enumerator = keyValue.Value.Array.GetEnumerator();
                    while (enumerator.MoveNext()) {
                        data.cdID.Add((int)enumerator.Current.Number);
                    }
                }
            }
			else if (string.Compare(keyValue.Key, "count", true) == 0) {
				data.cdCount = (int)keyValue.Value.Number;
			}
		}
	}
	
	private void ParseRewardJSONObject(JSONObject jObj, AS_LoginGiftInfo gift){
        foreach (KeyValuePair<string, JSONValue> keyValue in jObj) { 
			// Each currency or item key sets both type and number, so when several appear the last
			// one read wins; count is kept separately and leaves type alone.
			if (string.Compare(keyValue.Key, "m", true) == 0) {
				gift.type = AS_LoginGiftType.MONEY;
				gift.number = (int)keyValue.Value.Number;
			} else if (string.Compare(keyValue.Key, "f", true) == 0) {
				gift.type = AS_LoginGiftType.FRIEND_POINT;
				gift.number = (int)keyValue.Value.Number;
			} else if (string.Compare(keyValue.Key, "s", true) == 0) {
				gift.type = AS_LoginGiftType.MAGIC_STONE;
				gift.number = (int)keyValue.Value.Number;
			} else if (string.Compare(keyValue.Key, "c", true) == 0) {
				gift.type = AS_LoginGiftType.CHARACTER;
				gift.number = (int)keyValue.Value.Number;
			} else if (string.Compare(keyValue.Key, "i", true) == 0) {
				gift.type = AS_LoginGiftType.ITEM;
				gift.number = (int)keyValue.Value.Number;
			} else if (string.Compare(keyValue.Key, "gacha", true) == 0) {
				gift.type = AS_LoginGiftType.GACHA_TICKET;
				gift.number = (int)keyValue.Value.Number;
			}else if (string.Compare(keyValue.Key, "stamina", true) == 0) {
				gift.type = AS_LoginGiftType.STAMINA_TICKET;
				gift.number = (int)keyValue.Value.Number;
			}else if (string.Compare(keyValue.Key, "continue", true) == 0) {
				gift.type = AS_LoginGiftType.CONTINUE_TICKET;
				gift.number = (int)keyValue.Value.Number;
			}else if (string.Compare(keyValue.Key, "count", true) == 0) {
				gift.count = (int)keyValue.Value.Number;
			}else if (string.Compare(keyValue.Key, "gachaEx", true) == 0) {
				gift.type = AS_LoginGiftType.GACHA_TICKET_EX;
				gift.number = (int)keyValue.Value.Number;
			}
		}
	}
	
	public AS_AchievementDefine SetState(int id,int ver,int count,int completedAt,bool gain){
		if(id==0){
			AS_Log.Error("ERROR: Achievement id 0");
			return null;
		}
		// The id's leading digits choose the list: integer division drops the low seven digits, so
		// 20000015 gives 2, which is then compared with the three group constants.
		int idx = id/10000000;
		AS_AchievementList list;
		if(idx == AS_AchievementType.GROUP_N){
			list = normal;
		}else if(idx == AS_AchievementType.GROUP_T){
			list = timeLimit;
		}else if(idx == AS_AchievementType.GROUP_E){
			list = achEvent;
		}else{
			AS_Log.Error("ERROR: Achievement id "+id);
			return null;
		}
		
		// Updates the first entry that matches both id and version; the same id under another
		// version, from another window, is left alone.
		AS_AchievementDefine data = list.table.Find(x => x.id == id && x.version == ver);
		if(data!=null){
			data.curCount = count;
			data.completedAt = completedAt;
			data.gain = gain;
			return data;
		}
		AS_Log.Error("No Achievement :"+id);
		return null;
	}	
	
	/// <summary>
	/// Finds an achievement by id and version in the normal, time-limited and event lists, in
	/// that order; null when none matches.
	/// </summary>
	public AS_AchievementDefine GetAchievement(int id, int version){
		AS_AchievementDefine data = normal.table.Find(x => x.id == id && x.version == version);
		if(data == null) data = timeLimit.table.Find(x => x.id == id && x.version == version);
		if(data == null) data = achEvent.table.Find(x => x.id == id && x.version == version);
		return data;
	}

	/// <summary>
	/// Same lookup as the other SetState, but only the gain flag changes.
	/// </summary>
	public void SetState(int id,int ver,bool gain){
		if(id==0){
			AS_Log.Error("ERROR: Achievement id : 0");
			return;
		}
		int idx = id/10000000;
		AS_AchievementList list;
		if(idx == AS_AchievementType.GROUP_N){
			list = normal;
		}else if(idx == AS_AchievementType.GROUP_T){
			list = timeLimit;
		}else if(idx == AS_AchievementType.GROUP_E){
			list = achEvent;
		}else{
			AS_Log.Error("ERROR: Achievement id "+id);
			return;
		}
		
		AS_AchievementDefine data = list.table.Find(x => x.id == id && x.version == ver);
		if(data!=null){
			data.gain = gain;
		}else{
			AS_Log.Error("No Achievement :"+id);
		}
	}
	
	public void valiOldData(){
		// Walks backward so that removing an entry doesn't shift the ones still to be visited.
		for(int i=timeLimit.table.Count-1;i>=0;--i){
			AS_AchievementDefine data = timeLimit.table[i];
			// Only dated entries (week below zero) that ended before the time-limited list's start
			// are candidates. Of those, entries already claimed and entries that never reached
			// cdCount are removed, while completed but unclaimed ones stay.
			if(data.week < 0 && data.end < timeLimit.startTime){
				if(data.gain || data.curCount < data.cdCount)
					timeLimit.table.Remove(data);
			}
		}
		
		// Event entries follow the same rule.
		for(int i=achEvent.table.Count-1;i>=0;--i){
			AS_AchievementDefine data = achEvent.table[i];
			if(data.week < 0 && data.end < timeLimit.startTime){
				if(data.gain || data.curCount < data.cdCount)
					achEvent.table.Remove(data);
			}
		}
	}
}
