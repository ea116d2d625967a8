/*
 * Loads one sync-rate entry per character from the AS_SyncRateDefine table file and answers
 * lookups by character ID. Instance finds the scene copy or creates one. Awake keeps the first
 * copy alive across scene loads and destroys any later copy. Start calls LoadData, which clears
 * the map and runs AS_DataFile.Read as a coroutine. The text read reaches ParseSyncRateTable,
 * which fills the map and then sets loaded. Until the parse has run, Find returns the shared empty
 * entry for every ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton table of the sync-rate limits and limit-break bonuses, one entry a character.
/// </summary>
public class AS_SyncRateTable : MonoBehaviour
{
	public static AS_SyncRateTable instance;

	private readonly string NAME = "AS_SyncRateDefine";

	// key: character ID
	private Dictionary<int, AS_SyncRateDefine> syncRateMap = new Dictionary<int, AS_SyncRateDefine>();
	/// <summary>
	/// All its numbers are zero and breakSkill is empty, so a character missing from the table
	/// reads as zeros.
	/// </summary>
	private AS_SyncRateDefine emptySyncRate = new AS_SyncRateDefine();

	/// <summary>
	/// LoadData clears this and the parse callback sets it, even when the file was empty or failed
	/// to parse, so it marks that loading finished, not that it succeeded.
	/// </summary>
	public bool loaded = false;

	public static AS_SyncRateTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (AS_SyncRateTable) FindObjectOfType(typeof(AS_SyncRateTable));
				// A copy already in the scene is used before a new object is made, so an early
				// Instance call does not make a duplicate of a table placed in the scene.
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "SyncRateTable";
					instance = (AS_SyncRateTable) go.AddComponent(typeof(AS_SyncRateTable));
				}
			}

			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			// The whole GameObject of the later copy is removed; the first instance keeps its map.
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
		// Clearing the map before the read starts means Find returns the empty entry for every ID
		// while a reload is running.
		syncRateMap.Clear();
		StartCoroutine(AS_DataFile.Read(NAME, ParseSyncRateTable));
	}

	/// <summary>
	/// { "syncRate": [ { "id": charID, "maxAddHp": n, ..., "breakSkill": [ skill IDs ] } ] }; keys are
	/// the define's field names, matched ignoring case. A repeated id keeps the first entry.
	/// </summary>
	void ParseSyncRateTable(string dataText)
	{
		try
		{
			JSONObject jsonObject = JSONObject.Parse(dataText);
			JSONValue list = jsonObject == null ? null : jsonObject.GetValue("syncRate");
			if (list == null || list.Type != JSONValueType.Array)
			{
				AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
			}
			else
			{
				foreach (JSONValue item in list.Array)
				{
					int id = 0;
					AS_SyncRateDefine def = new AS_SyncRateDefine();
					foreach (KeyValuePair<string, JSONValue> pair in item.Obj)
					{
						// The value is cast to int, so a fraction is dropped: 2.9 is stored as 2.
						int number = (int)pair.Value.Number;
						if (string.Compare(pair.Key, "id", true) == 0)
						{
							id = number;
						}
						else if (string.Compare(pair.Key, "maxAddHp", true) == 0)
						{
							def.maxAddHp = number;
						}
						else if (string.Compare(pair.Key, "maxAddAtk", true) == 0)
						{
							def.maxAddAtk = number;
						}
						else if (string.Compare(pair.Key, "maxAddDef", true) == 0)
						{
							def.maxAddDef = number;
						}
						else if (string.Compare(pair.Key, "maxAddHel", true) == 0)
						{
							def.maxAddHel = number;
						}
						else if (string.Compare(pair.Key, "breakLimit", true) == 0)
						{
							def.breakLimit = number;
						}
						else if (string.Compare(pair.Key, "breakHp", true) == 0)
						{
							def.breakHp = number;
						}
						else if (string.Compare(pair.Key, "breakAtk", true) == 0)
						{
							def.breakAtk = number;
						}
						else if (string.Compare(pair.Key, "breakDef", true) == 0)
						{
							def.breakDef = number;
						}
						else if (string.Compare(pair.Key, "breakHel", true) == 0)
						{
							def.breakHel = number;
						}
						else if (string.Compare(pair.Key, "breakSkill", true) == 0 && pair.Value.Type == JSONValueType.Array)
						{
							foreach (JSONValue v in pair.Value.Array) def.breakSkill.Add((int)v.Number);
						}
					}
					// An entry without an id key is stored under 0.
					if (!syncRateMap.ContainsKey(id))
					{
						syncRateMap.Add(id, def);
					}
				}
			}
		}
		catch (Exception e)
		{
			// An exception stops the parse partway through. Entries added before it stay in the
			// map, and loaded is still set below.
			AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
			AS_Log.Error("Exception:" + e.ToString());
		}

		loaded = true;
	}

	/// <summary>
	/// The entry of the character; a character without one gets a shared empty entry (callers read
	/// it without a null check and must not change it).
	/// </summary>
	public AS_SyncRateDefine Find(int charID)
	{
		AS_SyncRateDefine def;
		if (!syncRateMap.TryGetValue(charID, out def))
		{
			// Each miss is logged, so repeated lookups of an ID that is not in the table log on
			// every call.
			AS_Log.Log("SyncRate " + charID + " not find !");
			return emptySyncRate;
		}
		return def;
	}
}
