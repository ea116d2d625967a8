using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton table of the experience a character needs for each level, one curve per expTableID.
/// </summary>
public class AS_CharacterExpTable : MonoBehaviour
{
	public static AS_CharacterExpTable instance;

	private readonly string NAME = "AS_ExpTableDefine";

	// key: expTableID
	private Dictionary<int, AS_ExpTableDefine> expMap = new Dictionary<int, AS_ExpTableDefine>();

	public bool loaded = false;

	public static AS_CharacterExpTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (AS_CharacterExpTable) FindObjectOfType(typeof(AS_CharacterExpTable));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "CharacterExpTable";
					instance = (AS_CharacterExpTable) go.AddComponent(typeof(AS_CharacterExpTable));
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
		LoadData();
	}

	public void LoadData()
	{
		loaded = false;
		expMap.Clear();
		StartCoroutine(AS_DataFile.Read(NAME, ParseExpTable));
	}

	/// <summary>
	/// { "expTable": [ { "id": n, "exp": [ exp of level 0, level 1, ... ] } ] }; a repeated id keeps
	/// the first curve and levels past MAX_LEVEL are dropped.
	/// </summary>
	void ParseExpTable(string dataText)
	{
		try
		{
			JSONObject jsonObject = JSONObject.Parse(dataText);
			JSONValue list = jsonObject == null ? null : jsonObject.GetValue("expTable");
			if (list == null || list.Type != JSONValueType.Array)
			{
				AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
			}
			else
			{
				foreach (JSONValue item in list.Array)
				{
					AS_ExpTableDefine def = new AS_ExpTableDefine();
					foreach (KeyValuePair<string, JSONValue> pair in item.Obj)
					{
						if (string.Compare(pair.Key, "id", true) == 0)
						{
							def.ID = (int)pair.Value.Number;
						}
						else if (string.Compare(pair.Key, "exp", true) == 0 && pair.Value.Type == JSONValueType.Array)
						{
							for (int i = 0; i < pair.Value.Array.Length && i < def.exp.Length; i++)
							{
								def.exp[i] = (int)pair.Value.Array[i].Number;
							}
						}
					}
					if (!expMap.ContainsKey(def.ID))
					{
						expMap.Add(def.ID, def);
					}
				}
			}
		}
		catch (Exception e)
		{
			AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
			AS_Log.Error("Exception:" + e.ToString());
		}

		loaded = true;
	}

	/// <summary>
	/// Total experience needed to reach level on the curve expTableID; 0 for an unknown curve or a
	/// level outside 0..MAX_LEVEL, which callers read as "no next level".
	/// </summary>
	public int GetExp(int expTableID, int level)
	{
		AS_ExpTableDefine def;
		if (!expMap.TryGetValue(expTableID, out def) || level < 0 || level >= def.exp.Length)
		{
			return 0;
		}
		return def.exp[level];
	}
}
