/*
 * Keeps one table of each character's drama names for the whole game. Start reads the data file
 * and parses its JSON into dramaMap. Callers should wait for loaded before calling Find. notExist
 * marks a file that did not parse as expected, and then no entries are added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton table of the dramas (story scenes) of each character.
/// </summary>
public class MS_CharDramaTable : MonoBehaviour
{
	readonly string NAME = "MS_CharDramaDefine";
	private static MS_CharDramaTable instance;

	// key: character (sync group)
	public Dictionary<int, MS_CharDramaDefine> dramaMap = new Dictionary<int, MS_CharDramaDefine>();
	public bool loaded = false;
	public bool notExist = false;

	public static MS_CharDramaTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (MS_CharDramaTable) FindObjectOfType(typeof(MS_CharDramaTable));
				// Created on first access when none is in the scene; Awake then keeps it across
				// scene loads.
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "CharDramaTable";
					instance = (MS_CharDramaTable) go.AddComponent(typeof(MS_CharDramaTable));
				}
			}

			return instance;
		}
	}

	void Awake()
	{
		// A second copy destroys its whole GameObject, so only the first table survives.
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

	// {"CharDrama":[{"id":g,"drama":["name", ...]}]}
	void ParseText(string dataText)
	{
		JSONObject JObj = JSONObject.Parse(dataText);
		JSONValue val = (JObj != null) ? JObj.GetValue("CharDrama") : null;
		if (val != null && val.Type == JSONValueType.Array)
		{
			dramaMap.Clear();
			foreach (JSONValue v in val.Array)
			{
				MS_CharDramaDefine def = new MS_CharDramaDefine();
				JSONValue list = v.Obj.GetValue("drama");
				if (list != null && list.Type == JSONValueType.Array)
				{
					foreach (JSONValue d in list.Array)
						def.drama.Add(new MS_CharDramaItem() { drama = d.Str });
				}
				// A repeated id overwrites the earlier entry; an entry without a drama array still
				// gets an empty list.
				dramaMap[(int)v.Obj.GetNumber("id")] = def;
			}
		}
		else
		{
			notExist = true;
			AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
		}
		// Set on failure too, so waiters go on and check notExist.
		loaded = true;
	}

	/// <summary>
	/// The dramas of the character, or null when it has none.
	/// </summary>
	public MS_CharDramaDefine Find(int charID)
	{
		MS_CharDramaDefine def = null;
		dramaMap.TryGetValue(charID, out def);
		return def;
	}
}
