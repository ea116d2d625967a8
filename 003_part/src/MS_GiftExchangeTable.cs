using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton table of the gift exchange shops; PVPID and GuildID are the IDs of the PVP and guild shops.
/// </summary>
public class MS_GiftExchangeTable : MonoBehaviour
{
	public static MS_GiftExchangeTable instance;

	public List<MS_GiftExchangeDefine> ShopList = new List<MS_GiftExchangeDefine>();
	public int PVPID = 0;
	public int GuildID = 0;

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
		// TODO(shell): load the gift exchange shops; runs at start, so it must not throw.
		return;
	}
}
