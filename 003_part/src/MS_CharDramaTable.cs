using UnityEngine;

/// <summary>
/// Singleton table of the dramas (story scenes) of each character.
/// </summary>
public class MS_CharDramaTable : MonoBehaviour
{
	private static MS_CharDramaTable instance;

	public static MS_CharDramaTable Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (MS_CharDramaTable) FindObjectOfType(typeof(MS_CharDramaTable));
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
		// TODO(shell): load the character dramas; runs at start, so it must not throw.
		return;
	}

	/// <summary>
	/// The dramas of the character, or null when it has none.
	/// </summary>
	public MS_CharDramaDefine Find(int charID)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
