/*
 * Loads the gift exchange shops from a JSON data file into one persistent MonoBehaviour. Instance
 * finds or creates the object, Awake keeps the first copy across scene loads, and Start calls
 * LoadData, which empties the list and starts AS_DataFile.Read with ParseJson as its callback.
 * ParseJson sets the PVP and guild shop IDs and builds each shop through ParseShopJSONObject. It
 * sets loaded even after an error, so polling loaded shows that the read ended, not that it
 * succeeded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Singleton table of the gift exchange shops; PVPID and GuildID are the IDs of the PVP and guild shops.
/// </summary>
public class MS_GiftExchangeTable : MonoBehaviour
{
	public static MS_GiftExchangeTable instance;

	public List<MS_GiftExchangeDefine> ShopList = new List<MS_GiftExchangeDefine>();
	/// <summary>
	/// These are zero until a file sets them. LoadData does not reset them, so a reload whose file
	/// lacks the key keeps the old ID.
	/// </summary>
	public int PVPID = 0;
	public int GuildID = 0;

	private readonly string NAME = "MS_GiftExchangeDefine";

	public bool loaded = false;

	public static MS_GiftExchangeTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (MS_GiftExchangeTable) FindObjectOfType(typeof(MS_GiftExchangeTable));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "GiftExchangeTable";
					// AddComponent runs Awake first, which finds instance still null and takes
					// this copy.
					instance = (MS_GiftExchangeTable) go.AddComponent(typeof(MS_GiftExchangeTable));
				}
			}

			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this)
		{
			// A later copy removes its whole GameObject, so only one table lives on across scene
			// loads.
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
		// Reset so that pollers wait again until ParseJson finishes the new read.
		loaded = false;
		ShopList.Clear();
		StartCoroutine(AS_DataFile.Read(NAME, ParseJson));
	}

	/// <summary>
	/// { "PVPID": n, "GuildID": n, "shop": [ shop ] }; a shop holds its define's fields (flags as
	/// 0/1) and "goods": [ { id, name, item, startTime, endTime, money, magicStone, friendPoint,
	/// exchangePoint, exTicket } ].
	/// </summary>
	void ParseJson(string dataText)
	{
		try
		{
			JSONObject JObj = JSONObject.Parse(dataText);
			if (JObj == null)
			{
				AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
			}
			else
			{
				foreach (KeyValuePair<string, JSONValue> pair in JObj)
				{
					// Keys match ignoring case, so "pvpid" also counts; unknown keys are skipped.
					if (string.Compare(pair.Key, "PVPID", true) == 0)
					{
						PVPID = (int)pair.Value.Number;
					}
					else if (string.Compare(pair.Key, "GuildID", true) == 0)
					{
						GuildID = (int)pair.Value.Number;
					}
					else if (string.Compare(pair.Key, "shop", true) == 0 && pair.Value.Type == JSONValueType.Array)
					{
						foreach (JSONValue shop in pair.Value.Array)
						{
							// A shop entry that is not an object gives a null Obj, whose
							// enumeration throws. The catch then ends the parse and keeps the
							// shops already added.
							ShopList.Add(ParseShopJSONObject(shop.Obj));
						}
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

	MS_GiftExchangeDefine ParseShopJSONObject(JSONObject JObj)
	{
		MS_GiftExchangeDefine def = new MS_GiftExchangeDefine();
		foreach (KeyValuePair<string, JSONValue> pair in JObj)
		{
			// Read for every key and truncated toward zero (2.7 gives 2); for a string or array
			// value it is 0 and goes unused.
			int number = (int)pair.Value.Number;
			if (string.Compare(pair.Key, "id", true) == 0)
			{
				def.id = number;
			}
			else if (string.Compare(pair.Key, "name", true) == 0)
			{
				def.name = pair.Value.Str;
			}
			else if (string.Compare(pair.Key, "icon", true) == 0)
			{
				def.icon = number;
			}
			else if (string.Compare(pair.Key, "startTime", true) == 0)
			{
				def.startTime = pair.Value.Str;
			}
			else if (string.Compare(pair.Key, "endTime", true) == 0)
			{
				def.endTime = pair.Value.Str;
			}
			else if (string.Compare(pair.Key, "money", true) == 0)
			{
				// A flag: 0 gives false, and any other number, such as 1 or 2, gives true.
				def.money = number != 0;
			}
			else if (string.Compare(pair.Key, "magicStone", true) == 0)
			{
				def.magicStone = number != 0;
			}
			else if (string.Compare(pair.Key, "friendPoint", true) == 0)
			{
				def.friendPoint = number != 0;
			}
			else if (string.Compare(pair.Key, "exchangePoint", true) == 0)
			{
				def.exchangePoint = number != 0;
			}
			else if (string.Compare(pair.Key, "exTicketID", true) == 0)
			{
				def.exTicketID = number;
			}
			else if (string.Compare(pair.Key, "canReset", true) == 0)
			{
				def.canReset = number != 0;
			}
			else if (string.Compare(pair.Key, "resetTime", true) == 0)
			{
				def.resetTime = number;
			}
			else if (string.Compare(pair.Key, "resetPrice", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				foreach (JSONValue v in pair.Value.Array) def.resetPrice.Add((int)v.Number);
			}
			else if (string.Compare(pair.Key, "goods", true) == 0 && pair.Value.Type == JSONValueType.Array)
			{
				foreach (JSONValue v in pair.Value.Array)
				{
					// Keys missing from a goods entry keep the defaults: empty strings, and 0 for
					// the numbers.
					MS_GiftExchangeGoodsDefine goods = new MS_GiftExchangeGoodsDefine();
					foreach (KeyValuePair<string, JSONValue> g in v.Obj)
					{
						if (string.Compare(g.Key, "id", true) == 0)
						{
							goods.id = (int)g.Value.Number;
						}
						else if (string.Compare(g.Key, "name", true) == 0)
						{
							goods.name = g.Value.Str;
						}
						else if (string.Compare(g.Key, "item", true) == 0)
						{
							goods.item = (int)g.Value.Number;
						}
						else if (string.Compare(g.Key, "startTime", true) == 0)
						{
							goods.startTime = g.Value.Str;
						}
						else if (string.Compare(g.Key, "endTime", true) == 0)
						{
							goods.endTime = g.Value.Str;
						}
						else if (string.Compare(g.Key, "money", true) == 0)
						{
							goods.money = (int)g.Value.Number;
						}
						else if (string.Compare(g.Key, "magicStone", true) == 0)
						{
							goods.magicStone = (int)g.Value.Number;
						}
						else if (string.Compare(g.Key, "friendPoint", true) == 0)
						{
							goods.friendPoint = (int)g.Value.Number;
						}
						else if (string.Compare(g.Key, "exchangePoint", true) == 0)
						{
							goods.exchangePoint = (int)g.Value.Number;
						}
						else if (string.Compare(g.Key, "exTicket", true) == 0)
						{
							// Goods read the key exTicket, while a shop reads exTicketID.
							goods.exTicket = (int)g.Value.Number;
						}
					}
					// Every entry is added in array order, even an empty object.
					def.goodsList.Add(goods);
				}
			}
		}
		return def;
	}
}
