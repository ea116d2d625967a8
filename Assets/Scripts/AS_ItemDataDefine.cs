/*
 * Loads the item table into itemList, keyed by item ID, and answers lookups. Awake keeps one
 * component across scene loads and creates the dictionary. Start then calls LoadData, which clears
 * the table and runs GetJSONUpdate. That coroutine takes its text from a downloaded asset bundle
 * if there is one, or else from the streaming-assets JSON. It builds one AS_ItemDefine per entry
 * of the item array and sets loaded last. GetInstance only returns what Awake stored, so it is
 * null until a scene object with this component has awoken.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_ItemDataDefine : MonoBehaviour
{
	public bool	loaded;

	private static AS_ItemDataDefine instance;
	public Dictionary<int, AS_ItemDefine> itemList;
	private readonly string NAME = "AS_ItemDefine";

	void Awake()
	{
		// The first component to awake becomes the instance and creates itemList; later copies are
		// destroyed.
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			Init();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public static AS_ItemDataDefine GetInstance(){
		return instance;
	}

	private void Init() {
		itemList = new Dictionary<int, AS_ItemDefine>();
	}

	// Use this for initialization
	void Start () {
		LoadData();
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Needs the itemList created by Init, which only the kept instance has run.
	/// </summary>
	public void Reset()
	{
		itemList.Clear();
		loaded = false;
	}
	
	public void Reload()
	{
		Reset();
		
		GC.Collect();
		
		LoadData();
	}
	
	public void LoadData()
	{
		Reset();
		StartCoroutine(GetJSONUpdate());
	}

	IEnumerator GetJSONUpdate()
	{
		float elapsedTime = 0.0f;
		string dataText = string.Empty;

		// check AssetBundle
		if ((AS_GlobalData.Instance.isDebugEditorDownloadAssetBundle) 
		|| (Application.platform != RuntimePlatform.OSXEditor)
		&& (Application.platform != RuntimePlatform.WindowsEditor)) {

			// try asset bundle
			string url;
			// Reached when the debug flag is set or when running outside both editors, since &&
			// binds tighter than ||. The bundle is used only if its file exists.
			url = Application.persistentDataPath + "/GameData/" + NAME + ".unity3d";

			if (File.Exists(url)) {
				url = "file://" + url;
				WWW www = new WWW(url);
				yield return www;
				
				if (www.assetBundle != null) {
					TextAsset textAsset = (TextAsset) Instantiate(www.assetBundle.mainAsset);
					dataText = textAsset.text;
					
					// Don't delete this asset sets.
					www.assetBundle.Unload(false);
					
					AS_Log.Log(">>> " + NAME + " load asset bundle");				}
				
				www.Dispose();
			}
		}
		
		// json
		if (dataText== string.Empty) {
			string url;
			// Fallback when no bundle text was found: the JSON file under streaming assets.
			url = Application.streamingAssetsPath + "/Data/" + NAME + ".json";

			if (Application.platform == RuntimePlatform.WindowsEditor) {
				yield return null;

				StreamReader sr = null;
				try {
					sr = File.OpenText (url);
				}
				catch (Exception e) {
					AS_Log.Error("ERROR: Data parsing error. File:" + url);
					AS_Log.Error("Exception:" + e.ToString());
					// A file that cannot be opened ends loading with the table empty and loaded
					// still false.
					yield break;
				}

				dataText = sr.ReadToEnd();
				sr.Close();
				sr.Dispose();
			} else {
				if (Application.platform != RuntimePlatform.Android) {
					url = "file://" + url;
				}
				WWW www = new WWW(url);
				// Waits frame by frame and gives up after AS_Define.DEFAULT_READ_TIMEOUT seconds
				// of accumulated deltaTime.
				while (!www.isDone) {
					elapsedTime += Time.deltaTime;
					if (elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT) {
						// 読み込みに時間がかかり過ぎている
						break;
					}
					
					yield return null;
				}
				if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
					AS_Log.Log("Error or time out : " + www.error);
					yield break;
				}
				
				dataText = www.text;
			}
		}
		
		JSONObject JObj = JSONObject.Parse(dataText);
		// Text that cannot be parsed ends loading with loaded still false.
		if (JObj == null) {
			AS_Log.Error("Invalid file: " + NAME);
			yield break;
		}
		
		JSONValue value = JObj.GetValue("item");
		if (value.Type == JSONValueType.Array)
		{
			AS_Log.Log("item list Length " + value.Array.Length);
			foreach(JSONValue data in value.Array)
			{
				// Keys missing from the entry keep their defaults, so skillType stays HEAL from
				// the constructor.
				AS_ItemDefine _data = new AS_ItemDefine();

				foreach (KeyValuePair<string, JSONValue> pair in data.Obj)
				{
					// Keys are matched ignoring case, so Id or ID also fill ID; unknown keys are
					// ignored.
					if (String.Compare(pair.Key, "id", true) == 0)   			// 整数値
					{
						_data.ID = (int)pair.Value.Number;
					}
					else if (String.Compare(pair.Key, "name", true) == 0)   		// 文字列
					{
						_data.name = pair.Value.Str;
					}
					else if (String.Compare(pair.Key, "icon", true) == 0)   	// 整数値
					{
						_data.icon = (int)pair.Value.Number;
					}
					else if (String.Compare(pair.Key, "des", true) == 0)   	// 文字列
					{
						_data.des = pair.Value.Str;
					}
					else if (String.Compare(pair.Key, "maxOwn", true) == 0)	// 整数値
					{
						_data.maxOwn = (int)pair.Value.Number;
					}
					else if (String.Compare(pair.Key, "maxCarry", true) == 0)	// 整数値
					{
						_data.maxCarry = (int)pair.Value.Number;
					}
					else if (String.Compare(pair.Key, "sellPrice", true) == 0)
					{
						_data.sellPrice = (int)pair.Value.Number;
					}
					else if (String.Compare(pair.Key, "type", true) == 0) 		// 文字列
					{
						// A type string not listed here leaves skillType unchanged.
						if (string.Compare(pair.Value.Str, "attack", true) == 0)
						{
							_data.skillType = AS_SkillType.ATTACK;
						}
						else if (string.Compare(pair.Value.Str, "heal", true) == 0)
						{
							_data.skillType = AS_SkillType.HEAL;
						}
						else if (string.Compare(pair.Value.Str, "support", true) == 0)
						{
							_data.skillType = AS_SkillType.SUPPORT;
						}
						else if (String.Compare(pair.Value.Str, "leader", true) == 0)
						{
							_data.skillType = AS_SkillType.LEADER;
						}
						else if (String.Compare(pair.Value.Str, "terrain", true) == 0)
						{
							_data.skillType = AS_SkillType.TERRAIN;
						}
					}
					else if (String.Compare(pair.Key, "target", true) == 0) 	// 文字列
					{
						if (string.Compare(pair.Value.Str, "self", true) == 0)
						{
							_data.targetType = AS_SkillTargetType.SELF;
						}
						else if (string.Compare(pair.Value.Str, "ally", true) == 0)
						{
							_data.targetType = AS_SkillTargetType.ALLY;
						}
						else if (String.Compare(pair.Value.Str, "team", true) == 0)
						{
							_data.targetType = AS_SkillTargetType.TEAM;
						}
						else if (string.Compare(pair.Value.Str, "enemy", true) == 0)
						{
							_data.targetType = AS_SkillTargetType.ENEMY;
						}
						else if (String.Compare(pair.Value.Str, "allEnemy", true) == 0)
						{
							_data.targetType = AS_SkillTargetType.ALL_ENEMY;
						}
						else if (String.Compare(pair.Value.Str, "teamExcludeSelf", true) == 0)
						{
							_data.targetType = AS_SkillTargetType.TEAM_EXCLUDE_SELF;
						}
					}
					else if (string.Compare(pair.Key, "condition", true) == 0) 	// JSON{object}
					{
						AS_SkillCondition.ParseConditionJSONObject(_data.targetCondition, pair.Value.Obj);
					}
					else if (string.Compare(pair.Key, "conditionOr", true) == 0) 	// JSON{object}
					{
						// Only an array is read here: each object element adds to
						// targetOrCondition, and a single object or any other shape is skipped
						// without a log.
						if (pair.Value.Type == JSONValueType.Array)
						{	// 複数条件の場合
							foreach(JSONValue jval in pair.Value.Array)
							{
								if (jval.Type == JSONValueType.Object)
								{	// 複数の条件を丸める
									AS_SkillCondition.ParseConditionJSONObject(_data.targetOrCondition, jval.Obj);
								}
							}
						}
					}
					else if (string.Compare(pair.Key, "modifier", true) == 0) 	// JSON{object}
					{
						if (pair.Value.Type == JSONValueType.Array)
						{	// 複数されている場合
							foreach(JSONValue jval in pair.Value.Array)
							{
								if (jval.Type == JSONValueType.Object)
								{	// 複数のmodifierを丸める
									AS_Modifier.ParseModifierJSONObject(_data, jval.Obj);
								}
							}
						}
						else if (pair.Value.Type == JSONValueType.Object)
						{	// 一個のみの場
							AS_Modifier.ParseModifierJSONObject(_data, pair.Value.Obj);
						}
						else
						{
							AS_Log.Error("ERROR modifier define");
						}
					}
					else if (string.Compare(pair.Key, "turn", true) == 0)  	// 整数値
					{
						// Forces TURN. Because pairs are handled in the object's order, an apply
						// key read after turn can overwrite applyType.
						_data.SetMaxTurn((int)pair.Value.Number);
						_data.applyType = AS_SkillApplyType.TURN;
					}
					else if (string.Compare(pair.Key, "apply", true) == 0) 	// 文字列
					{
						// The strings once and turn map directly; any other text gives FOREVER.
						if (string.Compare(pair.Value.Str, "once", true) == 0)
						{
							_data.applyType = AS_SkillApplyType.ONCE;
						}
						else if (string.Compare(pair.Value.Str, "turn", true) == 0)
						{
							_data.applyType = AS_SkillApplyType.TURN;
						}
						else
						{
							_data.applyType = AS_SkillApplyType.FOREVER;
						}
					}
				}
				try
				{
					// Dictionary.Add throws on a repeated ID. The catch logs it and keeps the
					// first entry, so two entries with ID 5 leave only the first, and loading
					// continues.
					itemList.Add(_data.ID, _data);
				}
				catch(Exception e)
				{
					AS_Log.Error("itemList Add ItemID " + _data.ID + " Exception:" + e.ToString());
				}
			}
		}
		
		// Set even when item is not an array, which leaves the table empty.
		loaded = true;
	}

	/// <summary>
	/// Find the specified id.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public AS_ItemDefine Find(int id)
	{
		// A miss logs a message and returns null, not the GetDummy item, so callers must check the
		// result.
		AS_ItemDefine _find = null;
		if (!itemList.TryGetValue(id, out _find))
		{	//見つからなかった
			AS_Log.Log("item " + id + " not find !");

		}
		return _find;
	}
}
