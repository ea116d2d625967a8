using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton settings of character hearts: heart items and their points, level thresholds and limits.
/// </summary>
public class MS_CharHeartSettingTable : MonoBehaviour
{
	readonly string NAME = "MS_CharHeartSettingDefine";
	private static MS_CharHeartSettingTable instance;

	// heart points needed for each level, by level (level 0 needs 0)
	public List<int> heartExp = new List<int>();
	public bool loaded = false;
	public bool notExist = false;

	// key: item ID, value: heart points the item gives
	public Dictionary<int, int> heartItem = new Dictionary<int, int>();
	// key: character (sync group), value: heart item IDs it accepts
	public Dictionary<int, List<int>> charHeartItem = new Dictionary<int, List<int>>();
	public int levelLimit = 0;
	public int overLimit = 0;

	public static MS_CharHeartSettingTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (MS_CharHeartSettingTable) FindObjectOfType(typeof(MS_CharHeartSettingTable));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "CharHeartSettingTable";
					instance = (MS_CharHeartSettingTable) go.AddComponent(typeof(MS_CharHeartSettingTable));
				}
			}

			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
			instance = this;
		}
	}

	void Start()
	{
		StartCoroutine(AS_DataFile.Read(NAME, ParseText));
	}

	void ParseText(string dataText)
	{
		JSONObject JObj = JSONObject.Parse(dataText);
		if (JObj != null)
		{
			ParseJson(JObj);
		}
		else
		{
			notExist = true;
			AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
		}
		loaded = true;
	}

	// {"levelLimit":n, "overLimit":n, "heartExp":[0, ...], "heartItem":[{"id":i,"heart":p}],
	//  "charHeartItem":[{"syncGroup":g,"item":[i, ...]}]}
	void ParseJson(JSONObject JObj)
	{
		levelLimit = (int)JObj.GetNumber("levelLimit");
		overLimit = (int)JObj.GetNumber("overLimit");
		heartExp.Clear();
		heartItem.Clear();
		charHeartItem.Clear();
		JSONValue val = JObj.GetValue("heartExp");
		if (val != null && val.Type == JSONValueType.Array)
		{
			foreach (JSONValue v in val.Array)
				heartExp.Add((int)v.Number);
		}
		val = JObj.GetValue("heartItem");
		if (val != null && val.Type == JSONValueType.Array)
		{
			foreach (JSONValue v in val.Array)
				heartItem[(int)v.Obj.GetNumber("id")] = (int)v.Obj.GetNumber("heart");
		}
		val = JObj.GetValue("charHeartItem");
		if (val != null && val.Type == JSONValueType.Array)
		{
			foreach (JSONValue v in val.Array)
			{
				List<int> items = new List<int>();
				JSONValue list = v.Obj.GetValue("item");
				if (list != null && list.Type == JSONValueType.Array)
				{
					foreach (JSONValue i in list.Array)
						items.Add((int)i.Number);
				}
				charHeartItem[(int)v.Obj.GetNumber("syncGroup")] = items;
			}
		}
	}

	/// <summary>
	/// Heart points needed to reach level; 0 past the last level (so the next level of the top one
	/// gives 0).
	/// </summary>
	public int GetExp(int level)
	{
		return (level >= 0 && level < heartExp.Count) ? heartExp[level] : 0;
	}

	/// <summary>
	/// The heart level reached with the given heart points.
	/// </summary>
	public int GetHeartLevel(int heart)
	{
		int level = 0;
		for (int i = 1; i < heartExp.Count; i++)
		{
			if (heart < heartExp[i])
				break;
			level = i;
		}
		return level;
	}
}
