using UnityEngine;

/// <summary>
/// Singleton parameters of the upgrade formulas in AS_CharacterUpgrade: c1-c4 for the experience, b1-b4 for the cost.
/// </summary>
public class AS_FormulaPara : MonoBehaviour
{
	public static AS_FormulaPara instance;

	public float c1;
	public float c2;
	public float c3;
	public float c4;
	public float b1;
	public float b2;
	public float b3;
	public float b4;

	public static AS_FormulaPara Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (AS_FormulaPara) FindObjectOfType(typeof(AS_FormulaPara));
				if (instance == null)
				{
					GameObject go = new GameObject();
					go.name = "FormulaPara";
					instance = (AS_FormulaPara) go.AddComponent(typeof(AS_FormulaPara));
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
		// TODO(shell): load the formula parameters; runs at start, so it must not throw.
		return;
	}
}
