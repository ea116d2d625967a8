using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton settings of character hearts: heart items and their points, level thresholds and limits.
/// </summary>
public class MS_CharHeartSettingTable : MonoBehaviour
{
	private static MS_CharHeartSettingTable instance;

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
		// TODO(shell): load the heart settings; runs at start, so it must not throw.
		return;
	}

	/// <summary>
	/// Heart points needed to reach level.
	/// </summary>
	public int GetExp(int level)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}

	/// <summary>
	/// The heart level reached with the given heart points.
	/// </summary>
	public int GetHeartLevel(int heart)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
