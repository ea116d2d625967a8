using UnityEngine;

/// <summary>
/// Singleton table of the sync-rate limits and limit-break bonuses, one entry a character.
/// </summary>
public class AS_SyncRateTable : MonoBehaviour
{
	public static AS_SyncRateTable instance;

	public static AS_SyncRateTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (AS_SyncRateTable) FindObjectOfType(typeof(AS_SyncRateTable));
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
		// TODO(shell): load the sync-rate definitions; runs at start, so it must not throw.
		return;
	}

	/// <summary>
	/// The entry of the character, or null when it has none.
	/// </summary>
	public AS_SyncRateDefine Find(int charID)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
