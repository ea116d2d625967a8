using UnityEngine;

/// <summary>
/// Singleton table of the experience a character needs for each level, one curve per expTableID.
/// </summary>
public class AS_CharacterExpTable : MonoBehaviour
{
	public static AS_CharacterExpTable instance;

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
		// TODO(shell): load the experience curves; runs at start, so it must not throw.
		return;
	}

	/// <summary>
	/// Total experience needed to reach level on the curve expTableID.
	/// </summary>
	public int GetExp(int expTableID, int level)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
