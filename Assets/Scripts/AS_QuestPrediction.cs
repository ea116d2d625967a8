/*
 * Keeps one quest's pre-generated battle data in a single MonoBehaviour that survives scene loads
 * and is reached through Instance: sections with enemies and terrain launchers, reward, drop, raid
 * boss figures and enemy and boss stat growth. Data arrives by LoadData, which resets and starts a
 * coroutine that reads a JSON file from streaming assets, or by LoadJSONFile, which resets and
 * reads a given path, decrypting it unless told the text is plain. Both routes end in
 * ParsePredictionJSONObject, which walks the top-level keys and passes nested objects to private
 * helpers that build reward, drop, section, enemy, dead-drop and terrain records. The loaded flag
 * is raised by the parse step, so users of the asynchronous route poll it. IsValid then checks
 * that an ID and a section count were read.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Boomlagoon.JSON;

//! Predictable quest data instance.
/*! AS_QuestPrediction store the auto gen quest data result and pass to battle next time. */
[System.Serializable]
public class AS_QuestPrediction : MonoBehaviour
{
	//! Instance of AS_QuestPrediction
	static AS_QuestPrediction instance;

	/*!
	*@name Constant */
	//@{
	/*! cache file name */
	private readonly string FILENAME = "/Data/AS_QuestPrediction.json";
	//@}

	/*!
	*@name Property */
	//@{
	/*! data load flag */
	public bool loaded;

	/*! Is shnapshot flag. This data is not valid, just snap shot for QuestManager */
	public bool isSnapshot;

	/*! Quest data id. this is server side QuestID */
	public int ID;

	/*! Battle ground id */
	public int BGID;

	/*! Battle ground music */
	public string BGM = string.Empty;

	/*! ExBoss BGM  */
	public int exBossBGM;

	/*! Boss battle ground music */
	public string bossBGM = string.Empty;

	/*! Final drama serial number */
	public int finishDrama;

	/*! Max section count */
	public int maxSection;

	/*! Quest reward */
	public AS_QuestReward reward;

	/*! Quest drop */
	public AS_QuestDrop drop;

	/*! No continue flag */
	public bool noCont;

	/*! Battle time limit */
	public int battleTimeLimit;

	/*! Start from full sp flag */
	public bool isSpFull;

	/*! Boss eneny ID */
	public int boss;

	/*! Owner user ID */
	public int ownerUID;

	/*! Raid ID */
	public int raidUID;

	/*! Raid BOSS quest level */
	public int raidQuestLevel;

	/*! Raid BOSS current HP */
	public int raidBossHP;

	/*! Raid BOSS max HP */
	public int raidBossMaxHP;

	/*! Raid battle count */
	public int raidBattleCount;

	/*! Raid master character ID */
	public int bossCharID;

	/*! Enemy stats growth */
	public AS_EnemyStatGrowth enemyGrowth = new AS_EnemyStatGrowth();

	/*! Boss stats growth */
	public AS_EnemyStatGrowth bossGrowth = new AS_EnemyStatGrowth();

	/**
	*@brief generate timestamp */
	public int timestamp;

	/**
	*@brief check number */
	public int checkNumber1;

	/*! Section list */
	public List<AS_QuestSection> sectionList = new List<AS_QuestSection>();
	//@}

	/**
	*@name Cipher key */
	//@{
	public string SAVE_KEY = "SAVE_KEY_PLACEHOLDER_32_CHARS___";
	public string SAVE_IV = "SAVE_IV_PLCHLDR_";
	//@}

	//! File name of quest prediction save data file.
	public static string PREDICTION_SAVE = "/AS_TempData1.dat";

	/*!
	*@brief Singleton instance: access with the singleton class name. */
    public static AS_QuestPrediction Instance
    {
        // Lazily resolves the singleton, first from any existing component in the loaded scenes,
        // then by creating a GameObject named QuestPrediction with the component added.
        // AddComponent runs Awake at once, which registers the instance and runs Init and Reset,
        // so the assignment after it stores the same object.
        get
        {
            if (instance == null)
            {
                // See if object this script is attached to already exists
                instance = (AS_QuestPrediction)FindObjectOfType(typeof(AS_QuestPrediction));

				if(instance == null)
				{
					GameObject inst = new GameObject();
					inst.name = "QuestPrediction";
					instance = (AS_QuestPrediction) inst.AddComponent(typeof(AS_QuestPrediction));
				}
            }
            return instance;
        }
    }

	/// <summary>
	/// A second component created while one is registered destroys its whole GameObject. The first
	/// one is kept across scene loads, registered, and given a fresh section list and reset fields.
	/// </summary>
	void Awake()
	{
		// make sure that duplicate instances of this object are destroyed
        if (instance != null && instance != this) {
			Destroy(this.gameObject);

		}
        else
        {
            // make this object survive scene loads and attach script instance
            DontDestroyOnLoad(this.gameObject);
            instance = this;

            Init();
            Reset();
        }
    }

	void Start ()
	{

	}

	/*! Initialize method */
	private void Init()
	{
		// Replaces the list from the field initializer; Reset afterwards only clears it in place.
		sectionList = new List<AS_QuestSection>();
	}

	/*!
	*@brief Quest prediction data retrieve coroutine. */
	private IEnumerator GetJSONUpdate()
    {
		string url = Application.streamingAssetsPath + FILENAME;
		if(Application.platform != RuntimePlatform.Android)
		{
			url = "file://" + url;
		}

		WWW www = new WWW(url);
		float elapsedTime = 0.0f;

		// Time.deltaTime is added each frame, so the timeout counts scaled game time. Once it
		// reaches AS_Define.DEFAULT_READ_TIMEOUT the loop exits with the request unfinished, and
		// the check below treats that as a failure.
		while (!www.isDone)
        {
			elapsedTime += Time.deltaTime;
			if(elapsedTime >= AS_Define.DEFAULT_READ_TIMEOUT)
				break;

            yield return null;
        }

		// On timeout or a request error the coroutine ends here, leaving loaded false as Reset set
		// it in LoadData.
		if (!www.isDone || !String.IsNullOrEmpty(www.error))
		{
			AS_Log.Error( string.Format("www fail!\n{0}", www.error) );
			yield break;
		}

		//------------------------------------
		// parse
		//------------------------------------
		string dataText = www.text;

		AS_Log.Log("Elapased Time: " + elapsedTime);

		try
		{
			JSONObject jsonObject = JSONObject.Parse(dataText);
			if (jsonObject != null)
			{
				ParsePredictionJSONObject(jsonObject);
			}
			else
			{
				AS_Log.Error("ERROR: Fail to parse JSON file:" + url);
			}

			jsonObject = null;
		}
		catch(Exception e)
		{
			AS_Log.Error("ERROR: Data parsing error. File:" + FILENAME);
			AS_Log.Error("Exception:" + e.ToString());
		}

		// Reached after a successful parse and after a caught exception alike, so loaded marks
		// that parsing was attempted, not that every field was filled.
		loaded = true;
	}

	/*! Parse prediction cache file json object */
	public void ParsePredictionJSONObject(JSONObject jsonObject)
	{
		// Keys match case-insensitively and unknown keys are skipped. Numbers are cast to int,
		// which truncates, so 2.9 becomes 2. A repeated key overwrites scalar fields, but each
		// section array appends to sectionList, which is why both load paths call Reset first.
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "id", true) == 0)
			{
				ID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "timestamp", true) == 0)
			{
				timestamp = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "checkNumber1", true) == 0)
			{
				checkNumber1 = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "bg", true) == 0)
			{
				BGID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "BGM", true) == 0)
			{
				BGM = pair.Value.Str;
			}
			else if(string.Compare(pair.Key, "bossBGM", true) == 0)
			{
				bossBGM = pair.Value.Str;
			}
			else if(string.Compare(pair.Key, "exBossBGM", true) == 0)
			{
				exBossBGM = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "finishDrama", true) == 0)
			{
				finishDrama = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "maxSection", true) == 0)
			{
				maxSection = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "reward", true) == 0)
			{
				// A reward value that is not an object still yields an empty AS_QuestReward, so
				// reward is non-null whenever the key appears. Without the key it stays null from
				// Reset.
				if(pair.Value.Type == JSONValueType.Object)
				{
					reward = ParseRewardJSONObject(pair.Value.Obj);
				}
				else
				{
					reward = new AS_QuestReward();
				}
			}
			else if(string.Compare(pair.Key, "drop", true) == 0)
			{
				if(pair.Value.Type == JSONValueType.Object)
				{
					drop = ParseQuestDropJSONObject(pair.Value.Obj);
				}
				else
				{
					drop = new AS_QuestDrop();
				}
			}
			else if(string.Compare(pair.Key, "section", true) == 0)
			{
				// Array entries that are not objects are dropped, so sectionList can hold fewer
				// entries than the array and than maxSection.
				if(pair.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue array in pair.Value.Array)
					{
						if(array.Type == JSONValueType.Object)
						{
							sectionList.Add(ParseSectionJSONObject(array.Obj));
						}
					}
				}
			}
			else if(string.Compare(pair.Key, "noCont", true) == 0)
			{
				// noCont tests the raw number, while spFull is truncated first: a value of 0.5
				// makes noCont true but isSpFull false.
				noCont = (pair.Value.Number > 0) ? true : false;
			}
			else if(string.Compare(pair.Key, "battleTimeLimit", true) == 0)
			{
				battleTimeLimit = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "spFull", true) == 0)
			{
				isSpFull = ((int) pair.Value.Number == 0) ? false : true;
			}
			else if(string.Compare(pair.Key, "boss", true) == 0)
			{
				boss = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "ownerUID", true) == 0)
			{
				ownerUID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "raidUID", true) == 0)
			{
				raidUID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "raidQuestLevel", true) == 0)
			{
				raidQuestLevel = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "raidBossHP", true) == 0)
			{
				raidBossHP = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "raidBossMaxHP", true) == 0)
			{
				raidBossMaxHP = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "raidBattleCount", true) == 0)
			{
				raidBattleCount = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "bossCharID", true) == 0)
			{
				bossCharID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "enemyGrowth", true) == 0)
			{
				// Growth objects fill the existing enemyGrowth and bossGrowth in place, and keys
				// missing from them keep the values Reset gave. Any non-object value resets the
				// record instead.
				if(pair.Value.Type == JSONValueType.Object)
				{
					ParseEnemyGrowthJSONObject(pair.Value.Obj);
				}
				else
				{
					enemyGrowth.Reset();
				}
			}
			else if(string.Compare(pair.Key, "bossGrowth", true) == 0)
			{
				if(pair.Value.Type == JSONValueType.Object)
				{
					ParseBossGrowthJSONObject(pair.Value.Obj);
				}
				else
				{
					bossGrowth.Reset();
				}
			}
		}

		// Sets loaded for callers that pass a JSONObject directly; LoadJSONFile sets it again
		// after this returns.
		loaded = true;
	}

	/*! Parse reward section*/
	private AS_QuestReward ParseRewardJSONObject(JSONObject jsonObject)
	{
		// Absent keys keep the constructor defaults of AS_QuestReward. Here rexp fills rankExp and
		// exp fills charExp.
		AS_QuestReward obj = new AS_QuestReward();

		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "money", true) == 0)
			{
				obj.money = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "soul", true) == 0)
			{
				obj.soul = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "rexp", true) == 0)
			{
				obj.rankExp = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "exp", true) == 0)
			{
				obj.charExp = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "itemID", true) == 0)
			{
				obj.itemID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "itemCount", true) == 0)
			{
				obj.itemCount = (int) pair.Value.Number;
			}
		}

		return obj;
	}

	/*! Parse quest drop section*/
	private AS_QuestDrop ParseQuestDropJSONObject(JSONObject jsonObject)
	{
		// Same scheme as the reward parser, but exp fills the single exp field and only three keys
		// are read.
		AS_QuestDrop obj = new AS_QuestDrop();

		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "money", true) == 0)
			{
				obj.money = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "soul", true) == 0)
			{
				obj.soul = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "exp", true) == 0)
			{
				obj.exp = (int) pair.Value.Number;
			}
		}

		return obj;
	}

	/*! Parse dead drop result section */
	private AS_DeadDropResult ParseDeadDropJSONObject(JSONObject jsonObject)
	{
		// Used for both the deadDrop and overkillDrop objects of an enemy; absent keys keep
		// AS_DeadDropResult defaults.
		AS_DeadDropResult obj = new AS_DeadDropResult();

		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "treasure", true) == 0)
			{
				obj.treasure = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "eggID", true) == 0)
			{
				obj.eggID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "eggLevel", true) == 0)
			{
				obj.eggLevel = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "eggSync", true) == 0)
			{
				obj.eggSync = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "itemID", true) == 0)
			{
				obj.itemID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "itemCount", true) == 0)
			{
				obj.itemCount = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "point", true) == 0)
			{
				obj.point = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "exGachaTicketID", true) == 0)
			{
				obj.exGachaTicketID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "overkillID", true) == 0)
			{
				obj.overkillID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "deadDropID", true) == 0)
			{
				obj.deadDropID = (int) pair.Value.Number;
			}
		}

		return obj;
	}

	/*! Parse quest enemy definition */
	private AS_EnemyConfig ParseEnemyConfigJSONObject(JSONObject jsonObject)
	{
		AS_EnemyConfig obj = new AS_EnemyConfig();

		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "id", true) == 0)
			{
				obj.ID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "level", true) == 0)
			{
				obj.level = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "deadDrop", true) == 0)
			{
				obj.deadDrop = ParseDeadDropJSONObject(pair.Value.Obj);
			}
			else if(string.Compare(pair.Key, "overkillDrop", true) == 0)
			{
				obj.overkillDrop = ParseDeadDropJSONObject(pair.Value.Obj);
			}
			else if(string.Compare(pair.Key, "motherCharID", true) == 0)
			{
				obj.motherCharID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "pos", true) == 0)
			{
				obj.pos = (int) pair.Value.Number;
			}
		}

		// Entries whose id is not positive come back as null, and ParseSectionJSONObject leaves
		// them out of enemyList.
		if(obj.ID > 0)
			return obj;

		return null;
	}

	private AS_TerrainStateLauncher ParseTerrainStateLauncherJSONObject(JSONObject jsonObject)
	{
		var config = new AS_TerrainStateLauncher();

		foreach (var pair in jsonObject)
		{
			if(string.Compare(pair.Key, "id", true) == 0)
			{
				config.ID = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "startTurn", true) == 0)
			{
				config.startTurn = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "repeat", true) == 0)
			{
				// The value is truncated to int before the test, so 0.7 counts as not repeating
				// and any nonzero whole number as repeating.
				config.isRepeat = (int) pair.Value.Number == 0 ? false : true;
			}
			else if(string.Compare(pair.Key, "coolDown", true) == 0)
			{
				config.coolDown = (int) pair.Value.Number;
			}
		}

		// The same positive-id rule as enemies: other launchers return null and are skipped by the
		// caller.
		if(config.ID > 0)
			return config;

		return null;
	}
	
	private AS_QuestSection ParseSectionJSONObject(JSONObject jsonObject)
	{
		// Enemy and terrainState entries that are objects with a positive id are added in array
		// order. The terrainState branch only matches when its value is an array, so any other
		// type falls through and is ignored.
		AS_QuestSection obj = new AS_QuestSection();

		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "enemy", true) == 0)
			{
				if(pair.Value.Type == JSONValueType.Array)
				{
					foreach (JSONValue array in pair.Value.Array)
					{
						if(array.Type == JSONValueType.Object)
						{
							AS_EnemyConfig enemy = ParseEnemyConfigJSONObject(array.Obj);

							if(enemy != null)
							{
								obj.enemyList.Add(enemy);
							}
						}
					}
				}
			}
			
			else if(string.Compare(pair.Key, "terrainState", true) == 0 &&
			        pair.Value.Type == JSONValueType.Array)
			{
				foreach (var array in pair.Value.Array)
				{
					if(array.Type == JSONValueType.Object)
					{
						var config = ParseTerrainStateLauncherJSONObject(array.Obj);

						if(config != null)
						{
							obj.terrainStateLauncher.Add(config);
						}
					}
				}
			}
		}

		return obj;
	}

	/*! Parse enemy growth section */
	private void ParseEnemyGrowthJSONObject(JSONObject jsonObject)
	{
		// Writes into enemyGrowth in place, so keys absent here keep what enemyGrowth.Reset left.
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "hp", true) == 0)
			{
				enemyGrowth.hp = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "atk", true) == 0)
			{
				enemyGrowth.atk = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "def", true) == 0)
			{
				enemyGrowth.def = (int) pair.Value.Number;
			}
		}
	}

	/*! Parse boss growth section */
	private void ParseBossGrowthJSONObject(JSONObject jsonObject)
	{
		// Writes into bossGrowth in place under the same rule as the enemy growth parser.
		foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
		{
			if(string.Compare(pair.Key, "hp", true) == 0)
			{
				bossGrowth.hp = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "atk", true) == 0)
			{
				bossGrowth.atk = (int) pair.Value.Number;
			}
			else if(string.Compare(pair.Key, "def", true) == 0)
			{
				bossGrowth.def = (int) pair.Value.Number;
			}
		}
	}

	//! Reset instance state.
	public void Reset()
	{
		// Returns the parsed fields to their empty state. The section list and both growth records
		// are cleared in place rather than replaced, so references held elsewhere see the cleared
		// values, while reward and drop become null.
		loaded = false;
		isSnapshot = false;

		ID = 0;
		BGID = 0;
		BGM = string.Empty;
		bossBGM = string.Empty;
		exBossBGM = 0;
		finishDrama = 0;
		maxSection = 0;
		reward = null;
		drop = null;
		sectionList.Clear();
		noCont = false;
		battleTimeLimit = 0;
		isSpFull = false;
		boss = 0;
		ownerUID = 0;
		raidUID = 0;
		raidQuestLevel = 0;
		raidBossHP = 0;
		raidBossMaxHP = 0;
		raidBattleCount = 0;
		bossCharID = 0;
		enemyGrowth.Reset();
		bossGrowth.Reset();
		timestamp = 0;
		checkNumber1 = 0;
	}

	/*!
	*@brief load quest prediction data. */
	public void LoadData()
	{
		// Loading is asynchronous: loaded stays false from Reset until the coroutine reaches its
		// parse step, and StartCoroutine needs this GameObject to be active.
		Reset();
		StartCoroutine( GetJSONUpdate() );
	}

	/*!
	*@brief load quest prediction data from save file. */
	public void LoadJSONFile(string path, bool isDecode)
	{
		Reset();

		Debug.LogWarning("Load save data file:" + path);

		// open the file.
		StreamReader reader = null;
		try
		{
			// If the file cannot be opened, the method logs and returns with the cleared state
			// from Reset, so IsValid reports false.
			reader = File.OpenText(path);
		}
		catch(Exception e)
		{
			Debug.LogError("ERROR: Load file Fail:" + path);
			DebugConsole.Log("ERROR: Load file Fail:" + path);
			DebugConsole.Log("Exception:" + e.ToString());
			return;
		}
		
		string text = reader.ReadToEnd();
		reader.Close();
		reader.Dispose();
		
		string decode = string.Empty;
		
		// When isDecode is false, the text is treated as encrypted: the key, IV and sizes are set
		// on AS_Protect before the Rijndael decrypt. When it is true, the text is parsed as read.
		if(isDecode == false)
		{
			AS_Protect.SetKey(SAVE_KEY);
			AS_Protect.SetIV(SAVE_IV);
			AS_Protect.keySize = 256;
			AS_Protect.blockSize = 128;
			decode = AS_Protect.DecryptRJ256(text);
		}
		else
		{
			decode = text;
		}

		JSONObject jsonObject = null;

		// If decryption gives an empty string or text that does not parse, the raw file text is
		// parsed instead, so a plain JSON file still loads when isDecode is false.
		if(decode != string.Empty)
			jsonObject = JSONObject.Parse(decode);
		
		if(jsonObject == null)
			jsonObject = JSONObject.Parse(text);
		
		if(jsonObject != null)
		{				
			try
			{
				ParsePredictionJSONObject(jsonObject);
				// If the parse throws partway, loaded stays false but the fields read before the
				// throw remain set.
				loaded = true;
			}
			catch(Exception e)
			{
				Debug.LogError("Exception : Fail to load save file : " + path + "Exception:" + e.ToString());
			}
		}
		else
		{
			Debug.LogError("ERROR: Fail to load save file: " + path);
		}
	}

	/*! Check valid state method
	*@return valid state */
	public bool IsValid()
	{
		// Both values are zero after Reset, so a cleared or failed load is invalid. A file with an
		// id but a maxSection of 0 is also invalid.
		return (ID != 0) && (maxSection > 0);
	}
}
