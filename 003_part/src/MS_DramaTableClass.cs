using UnityEngine;

/// <summary>
/// Singleton loader of one drama's script. LoadDrama starts loading; loaded turns true when it has finished, and notExist tells that the drama was not found.
/// </summary>
public class MS_DramaTableClass : MonoBehaviour
{
	public static MS_DramaTableClass instance;

	public bool loaded = false;
	public bool notExist = false;

	public static MS_DramaTableClass Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (MS_DramaTableClass) FindObjectOfType(typeof(MS_DramaTableClass));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "DramaTable";
					instance = (MS_DramaTableClass) go.AddComponent(typeof(MS_DramaTableClass));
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

	public void LoadDrama(string drama)
	{
		throw new System.NotImplementedException(); // TODO(shell)
	}
}
