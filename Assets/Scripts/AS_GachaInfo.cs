/*
 * Holds the fields parsed for one gacha entry, plus a persistent singleton component whose
 * infoList collects those entries for the whole game.
 */
using UnityEngine;
using System.Collections.Generic;

public class AS_GachaInfo {
	public int type;
	public string name;
	public string info;
	public string buttonIcon;
	public string buttonInfo;
	public string startTime;
	public string endTime;
	public List<string> bannerList = new List<string>();
	public List<int> ultraCharList = new List<int>();
	public bool useTicket;
	public bool useFriendPoint;
	public int exTicketID;
	public int exTicketCount;
	public bool exTicketCheck;
	public int friendPointCount;
	public bool is9Plus1;
	public AS_BannerDefine bannerCommand;
}

public class AS_GachaList : MonoBehaviour {
	[SerializeField] public List<AS_GachaInfo> infoList;
	private static AS_GachaList instance;
	
	// Singelton creation
	public static AS_GachaList Instance { 
		get {
			if(instance == null){
				instance = (AS_GachaList)FindObjectOfType(typeof(AS_GachaList));
				// If it is still null, create a new instance
				if (instance == null) {
					GameObject obj = new GameObject();
					obj.name = "GachaList";
					instance = (AS_GachaList)obj.AddComponent(typeof(AS_GachaList));
				}
			}
			return instance;
		}
	}
	
	void Awake() {
		// A second copy destroys its GameObject; the first one survives scene loads and creates
		// infoList, so the list exists as soon as Instance returns.
		if ((instance != null) && (instance != this)) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			instance = this;
			Init();
		}
	}
	
	/// <summary>
	/// Clears the list once more before the component's first update.
	/// </summary>
	void Start () {
		Reset();
	}
	
	private void Init () {
		infoList = new List<AS_GachaInfo>();
	}
	
	public void Reset () {
		infoList.Clear();
	}
}
