/// <summary>
/// Holds the game's client-side state in one Unity object that survives scene loads, and stores
/// that state in encrypted JSON files under persistentDataPath. Awake keeps the first instance,
/// then runs Init (server paths, cache folders, empty collections, default flags), Reset (cleared
/// data and default settings) and Load, which reads the main save and the base file when they
/// exist, decrypting each through AS_Protect and falling back to plain JSON. InternalSaveFile
/// writes the same fields back, and pause or quit first copies the old save to a backup. The party,
/// character, quest, item, lock and purchase helpers read and change these shared lists, and the
/// Quest*State methods decide what is playable from questClearData and the quest tables.
/// </summary>
public class AS_GlobalData : UnityEngine.MonoBehaviour {
    public const bool IS_DEBUG = false;

    // / ----- Member Variables ------ 
    private static AS_GlobalData instance;

    /// <summary>
    /// File names under persistentDataPath. Each starts with a slash because it is appended
    /// straight to the directory path. The base file holds only UID, creationTime and checksum,
    /// while the save file holds everything InternalSaveFile writes.
    /// </summary>
    private readonly string BASE_DATA_FILENAME = "/AS_BaseData.dat";
    private readonly string FILENAME = "/AS_SaveData.dat";
    /// <summary>
    /// Destination of BackupSave, which overwrites it with a copy of the main save before each
    /// pause or quit save.
    /// </summary>
    private readonly string BACKUP_FILENAME = "/AS_SaveDataBackup.dat";
    private readonly string DEMO_FILENAME = "/Data/AS_DemoData.dat";
    /// <summary>
    /// Plain-text save written by SaveDecodeFile and read by LoadDecodeFile. The next name is the
    /// matching plain base-data file, used by LoadDecodeBaseFile.
    /// </summary>
    private readonly string DEBUG_SAVE_FILENAME = "/debugSaveData.dat";

    // 內建資料
    private readonly string DEBUG_BASE_FILENAME = "/debugBaseData.dat";
    /// <summary>
    /// Defaults come from InitServerPath. A non-empty debug path read from the save replaces the
    /// matching path during ParseSaveJSONObject.
    /// </summary>
    public string serverPath = string.Empty;
    public string eventDataPath = string.Empty;
    public string patchPath = string.Empty;
    /// <summary>
    /// Init clears these, so they only take effect after a load finds non-empty values for them in
    /// the save file.
    /// </summary>
    public string debugServerPath = string.Empty;
    public string debugEventDataPath = string.Empty;
    public string debugPatchPath = string.Empty;
    public string debugNotice = string.Empty;
    public AS_LogLevel logLevel = AS_LogLevel.WARNING;
    /// <summary>
    /// Start resets these debug switches to off, except isDebugSkipLoadFileError, which it turns
    /// on, and the two asset bundle switches, which it leaves alone.
    /// </summary>
    public bool isDebugSkill = false;
    public bool isDebugDamageNotFinalize = false;
    public bool isDebugNoHitSound = false;
    public bool isDebugShowBattleLog = false;
    public bool isDebugShowLoadFileLog = false;
    public bool isDebugShowRespond = false;
    public bool isDebugSkipDeviceID = false;
    public bool isDebugSkipLoadFileError = false;
    public bool isDebugEditorDownloadAssetBundle = false;
    /// <summary>
    /// InitServerPath reads this during Awake, before Start runs, so its serialized value selects
    /// the iOS patch path on any platform.
    /// </summary>
    public bool isDebugIPhoneAssetBundle = false;
    public bool isShowBattleDebugPanel = false;
    /// <summary>
    /// Version read from the last save file. InternalSaveFile rewrites the base file whenever this
    /// is 1.2 or lower. It stays 0 when no save was read, which also triggers that rewrite.
    /// </summary>
    public float lastSaveVersion = 0.0f;
    public float lastClientVersion = 0.0f;

    // 運行數據
    public bool isDirty = false;
    /// <summary>
    /// LoadJSONFile sets loaded once a save file parses, and ProcLoad clears it first.
    /// InternalSaveFile writes nothing to the main save while it is false. baseLoaded plays the
    /// same role for LoadBaseFile.
    /// </summary>
    public bool loaded = false;
    public bool baseLoaded = false;
    public bool started = false;
    /// <summary>
    /// Every main save records this value as saveVersion, and the next load reads it back into
    /// lastSaveVersion.
    /// </summary>
    private readonly float SAVE_VERSION = 1.3f;
    /// <summary>
    /// debug1 and debug2 are passed to AS_Protect as key and IV for the base file, and debug3 and
    /// debug4 for the main save. Loading and saving must use the same pair, or the decrypted text
    /// will not parse and the loader falls back to reading the raw file.
    /// </summary>
    public string debug1;
    public string debug2;
    public string debug3;
    public string debug4;
    private string deviceID;
    public AS_PlayerData playerData;
    public int curParty = 0;
    public System.Collections.Generic.List<int> checkNumber2 = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> checkNumber3 = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> checkNumber4 = new System.Collections.Generic.List<int>();
    /// <summary>
    /// Reset gives this a random value from 1 to 99999999, because Unity's integer Random.Range
    /// excludes its upper bound. A later load then overwrites it with the saved value, so once
    /// saved it stays the same across sessions.
    /// </summary>
    public int checkNumber1;
    public int SelectQuest;
    public int buyQuestID;
    public int ownerUID;
    public int raidUID;
    public int energyUse;
    /// <summary>
    /// The backing field holds the value XORed with Instance.m3, and the getter XORs it again. For
    /// example, with m3 = 5, setting 100 stores 97, and reading gives 97 ^ 5 = 100. Reading returns
    /// what was set only while m3 stays the same, and both accessors need Instance to be assigned.
    /// </summary>
    private int _bossDamage;                            public int bossDamage { get { return this._bossDamage ^ Instance.m3; } set { this._bossDamage = value ^ Instance.m3; } }
    public AS_AssistData curAssist;
    public int assistLeaderSelect;

    // -- Save Data --
    public System.Collections.Generic.List<AS_PartyData> partyData = new System.Collections.Generic.List<AS_PartyData>();

    /// <summary>
    /// Reset fills this from SystemInfo.deviceUniqueIdentifier. It is not written to the save or
    /// read from it.
    /// </summary>
    public string DeviceID { get { return deviceID; } }

    /// <summary>
    /// Saved and loaded as a plain number; this class only stores it.
    /// </summary>
    public int partyUploaded = 0;

    // -- Server Data --
    public System.Collections.Generic.List<AS_CharData> charData;
    /// <summary>
    /// Keyed by character ID, with every stored value true. A key means the character was obtained
    /// at some point; DeleteCharacter does not remove keys from it.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, bool> charGain;

    public int charGainUploaded = 0;

    /// <summary>
    /// charLockData holds locked character UIDs. charLockDirty and charUnlockDirty record pending
    /// lock and unlock changes, and LockChar and UnLockChar keep a UID out of both pending lists at
    /// once.
    /// </summary>
    public System.Collections.Generic.List<int> charLockData;
    public System.Collections.Generic.List<int> charLockDirty;
    public System.Collections.Generic.List<int> charUnlockDirty;
    public int charLockUploaded;

    /// <summary>
    /// Reset sets these four volumes and the slot time to 1, and a load overwrites any of them
    /// found in the save.
    /// </summary>
    public float mainVolume;
    public float bgmVolume;
    public float sfxVolume;
    public float voiceVolume;
    public float CharMoveSlotTime;
    public System.DateTime eventListTime = System.DateTime.Now;
    public bool pushNotificationEnabled;

    // -- Server Data  --
    public System.Collections.Generic.List<AS_ItemData> itemData;
    public System.Collections.Generic.List<AS_FriendData> friendData;
    /// <summary>
    /// Init replaces these two lists with new empty ones, and Reset clears them. DeleteGift also
    /// lowers giftCount, which is saved as a separate counter.
    /// </summary>
    public System.Collections.Generic.List<AS_Mail> mailList = new System.Collections.Generic.List<AS_Mail>();
    public System.Collections.Generic.List<AS_Gift> giftList = new System.Collections.Generic.List<AS_Gift>();
    public System.Collections.Generic.List<AS_EggDrop> newCharList = new System.Collections.Generic.List<AS_EggDrop>();
    public System.Collections.Generic.List<AS_ItemData> newItemList = new System.Collections.Generic.List<AS_ItemData>();
    /// <summary>
    /// Kept separate from itemData. ParseExGachaTicketList and UpdateExGachaTicketCount fill it,
    /// and InternalSaveFile does not write it.
    /// </summary>
    public System.Collections.Generic.List<AS_ItemData> exGachaTicket;
    /// <summary>
    /// GetItemData and GetExGachaTicketData return this when no entry has the requested item ID.
    /// </summary>
    private AS_ItemData dummyItemData;
    /// <summary>
    /// Item IDs carried into battle, one per slot up to MAX_BATTLE_ITEM_LIST. Reset fills them with
    /// 1, 2, 3 and so on. Loading an itemCarry array zeroes all slots before copying into them.
    /// </summary>
    public int[] itemCarryID;
    public AS_SystemItem systemItem;
    /// <summary>
    /// Holds MAX_ASSIST_LIST entries. Init creates each one and ResetAllAssist resets them.
    /// </summary>
    public AS_AssistData[] assistData;

    // -- Config --
    public int charDataTS = 0;

    // -- Server Time Stamp
    public int itemDataTS = 0;
    public int friendPointAdd = 0;

    // -- Quest Data --
    public System.Collections.Generic.Dictionary<int, int> questClearData;
    /// <summary>
    /// questNewData holds quests the player has already seen, and CheckQuestNew returns true for
    /// IDs not in it. Like questClearData it maps each ID to itself, so only the keys matter.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, int> questNewData;

    // -- 活動關卡列表.
    public System.Collections.Generic.List<AS_QuestInfo> eventList;
    public bool reloadEventList = false;
    // -- Cache Data  --
    public int LastQuest = 0;

    // -- UI showing Data
    public int giftCount = 0;

    public int newMailCount = 0;
    public int friendRequest = 0;
    public bool isBattleWin = false;
    public int firstRewardMagicStone = 0;
    public int firstRewardExGachaTicketID = 0;
    public int firstRewardExGachaTicketCount = 0;
    public int firstRewardCharID = 0;
    public int rewardItemID = 0;
    public int rewardItemCount = 0;
    public int rewardExGachaTicketID = 0;
    public int rewardExGachaTicketCount = 0;
    public int rewardCharID = 0;
    public bool isFirstClear = false;
    /// <summary>
    /// lastPlayerRank is the rank that CanRankUp, RankUp and GetNextRankExpNeed step from. It is
    /// kept apart from playerData.playerRank.
    /// </summary>
    public int lastPlayerExp = 0;
    public int lastPlayerRank = 0;
    public int addMoney = 0;
    public int addSoul = 0;
    public int addPlayerExp = 0;
    public int questExGachaTicketID = 0;
    public int questExGachaTicketAdded = 0;
    public int turnCount = 0;
    public float timePass = 0.0f;
    public int continueCount = 0;
    public int sectionTurnCount = 0;
    public int recordPlayerUID = 0;
    public int liveDefaultPlayerUID = 0;
    public System.Collections.Generic.List<AS_PurchaseLog> purchaseLogList;
    public bool purchaseLogChecked = false;
    /// <summary>
    /// Seconds by which the local clock is ahead of the server. UpdateServerTime sets it and
    /// IsClientDayChanged subtracts it.
    /// </summary>
    public int serverTSOffset = 0;
    public int serverTimeZoneOffset = 0;
    /// <summary>
    /// enterYear, enterMonth and enterDay hold the server date at the first update of the session.
    /// The cur fields hold the latest date, and IsDayChanged compares the two sets.
    /// </summary>
    public int enterYear = 0;
    public int enterMonth = 0;
    public int enterDay = 0;
    public int curYear = 0;
    public int curMonth = 0;
    public int curDay = 0;
    public int monthLoginCount = 0;
    public int newMonthLoginCount;
    /// <summary>
    /// Unix epoch; UpdateServerTime adds the server's seconds to it.
    /// </summary>
    public System.DateTime dateTimeZero = new System.DateTime(1970, 1, 1, 0, 0, 0);
    public int CharUIDSelect = 0;
    /// <summary>
    /// The sort order last applied. CharSorting returns at once when asked for this type again
    /// without force.
    /// </summary>
    public int charSortType = AS_Define.SORT_DEFAULT;
    // Character list filters, indexed by type, element and race (index 0 unused); true shows
    // that kind, so everything is shown by default.
    public bool[] charFilterType = { true, true, true, true, true, true, true };
    public bool[] charFilterElement = { true, true, true, true, true, true };
    public bool[] charFilterRace = { true, true, true, true, true, true, true, true, true, true, true, true, true,
                                     true, true, true, true, true, true, true, true, true, true, true, true, true };
    /// <summary>
    /// Sized MAX_SELECT and allocated with the object.
    /// </summary>
    public int[] CharUIDsSelect = new int[AS_Define.MAX_SELECT];

    // -- Next Scene Info
    public AS_NextScene nextScene;

    public bool firstDownloadPatch = false;
    public bool haveMiniGameReward = false;
    public string md5LoginGift = string.Empty;
    public string md5Banner = string.Empty;
    public string md5GachaBanner = string.Empty;
    public string md5Notice = string.Empty;
    public string md5ShopBanner = string.Empty;
    public bool firstLoginAfterTutorial = false;
    public int staminaRecoverTime = 360;
    public int energyRecoverTime = 120;
    public int tutorialState;

    // -- UI for show himts (获取角色，物品可获提示用)
    public bool isDirtyUIHimts = true;
    /// <summary>
    /// AddHimts adds IDs and ClearHimts removes them. Both set isDirtyUIHimts, which starts out
    /// true.
    /// </summary>
    public System.Collections.Generic.List<int> UIHimts = new System.Collections.Generic.List<int>();

    // -- Enable Flags -- 
    public bool noticeFlag = false;

    // -- Char heart (key: sync group, value: heart points) --
    public System.Collections.Generic.Dictionary<int, int> charHeartList = new System.Collections.Generic.Dictionary<int, int>();

    // -- Gift exchange (key: shop table ID) --
    public System.Collections.Generic.Dictionary<int, MS_GiftExchangeData> giftExchangeDataList = new System.Collections.Generic.Dictionary<int, MS_GiftExchangeData>();
    public int giftExchangeTimeStamp = 0;

    public int playerChecksum1 = 0;
    public int enemyChecksum1 = 0;
    public uint contentTS = 0;
    public uint patchTS = 0;
    /// <summary>
    /// Both dictionaries are keyed by string. The save writes each as a JSON object, and loading
    /// replaces the whole dictionary.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, int> shopBuyCount = new System.Collections.Generic.Dictionary<string, int>();
    public System.Collections.Generic.Dictionary<string, int> shopBuyResetTime = new System.Collections.Generic.Dictionary<string, int>();
    /// <summary>
    /// Awake copies e1 and e2 into AS_Client.tag1 and tag2 before it calls Load.
    /// </summary>
    public string e1;
    public string e2;
    public int m1;
    public int m2;
    /// <summary>
    /// m3 is the XOR value used by bossDamage.
    /// </summary>
    public int m3;
    /// <summary>
    /// These two are saved and read back as JSON booleans, unlike the flags stored as 0 or 1.
    /// FirstBuyGoods is handled the same way.
    /// </summary>
    public bool LoadFromCache = true;
    public bool IconLoadFromCache = true;
    public uint um2;
    public bool FirstBuyGoods = false;
    public int AgeConfirm = 0;
    public float TotalExpense = 0;

    // -- Raid --
    public UnityEngine.AssetBundle gameDataAssetBundle;

    // -- Enabled Flag --
    public bool exchangeTerrainSkillUIEnabled = false;
    public bool syncRateUIEnabled = false;
    public bool sectionKeepSkillEnabled = false;
    // 默认章节解释.
    public int openMainChapter;
    /// <summary>
    /// Init sets the flags in this block to their defaults. ParseSystemEnabledFlag overwrites each
    /// flag whose key appears and treats any nonzero number as true.
    /// </summary>
    public bool GachaProbabilityUp = false;
    public bool CharVoiceEnabled;
    public bool abilityEnabled;
    public bool newGachaEnabled;
    public bool battleSnapshotEnabled;
    /// <summary>
    /// newQuestListEnabled switches QuestEventZoneState(chapter, zone) between its two matching
    /// rules.
    /// </summary>
    public bool newQuestListEnabled = false;
    public bool buyQuestEnabled = false;
    public bool writeLogEnabled = false;
    public bool partyTeamLimitEnabled = false;
    public bool shopPartyTeamLimitEnabled = false;
    public bool keepLeaderSkillEnabled = false;
    public bool achievementEnabled = false;
    public bool inviteCodeEnabled = false;
    public bool rareGachaNoLimit = false;
    public bool giftExchangeEnabled = false;
    public bool dailyAchievementEnabled = false;
    public bool charHeartEnabled = false;
    public bool TicTacToeEnabled = false;
    /// <summary>
    /// Expense thresholds copied from the flag object; this class only stores and saves them.
    /// </summary>
    public int expenseWarning1 = 0;
    public int expenseWarning2 = 0;
    public int expenseWarning3 = 0;
    public bool snapshotDecoded = false;

    // -- Event --
    public int liveQuestID;
    /// <summary>
    /// Init creates this list and Reset clears it.
    /// </summary>
    public System.Collections.Generic.List<int> validCharList;
    public int pointEventID = 0;
    public int PointEventGet = 0;
    public int PointEventOverKill = 0;
    public int PointEventPoint = 0;                         // -- 积分活动积分.
    public int PointEventRank = 0;                          // -- 排名
    public int pointEventHelp = 0;                          // -- 是否呼救.
    public int raidBossPoint = 0;                           // -- 讨伐积分
    public int raidKillCount = 0;                           // -- 击破计数.
    public int raidEventID = 0;                             // -- 讨伐活动ID
    public int raidQuestComplete = 0;                       // -- 讨伐任务是否完成.
    public int raidOwnerBP = 0;                             // -- 队长积分
    public int raidJoinBP = 0;                              // -- 成员积分
    public int raidMvpBP = 0;                               // -- MVP积分
    public int newRaidQuestUID = 0;                         // -- 新活动讨伐UID.
    public AS_RaidBossInfo raidQuestInfo = new AS_RaidBossInfo();
    public int newRaidBossHP = 0;
    public int newRaidBossMaxHP = 0;
    public int newRaidLevel = 0;
    /// <summary>
    /// Starts at 1 and is saved and loaded under the key raidLevel.
    /// </summary>
    public int raidLevel = 1;
    public int raidEventHelp = 0;
    /// <summary>
    /// Reset clears this, and the save stores it as 0 or 1.
    /// </summary>
    public bool dailyFirstGacha = false;

    // -- show tips wait --
    public bool tipsWait = false;

    // / --- Static Members ---
    private static int nextInstanceID;

    private int instanceID;

    /// <summary>
    /// Set by the first Awake to run and null until then. Code reached earlier, including the
    /// bossDamage accessors and InitServerPath, cannot use it.
    /// </summary>
    public static AS_GlobalData Instance {
        get {
            return instance;
        }
    }

    // / <summary>
    // / Awake this instance.
    // / </summary>
    private void Awake() {
        // Numbers every AS_GlobalData that wakes, so the logs can tell the kept instance from
        // duplicates destroyed below.
        instanceID = nextInstanceID;
        nextInstanceID++;

        AS_Log.Warning("Awake() AS_GlobalData instanceID: " + instanceID);

		// A second copy, such as one in a scene loaded again, destroys its own GameObject and
		// skips initialisation, so the first instance and its data stay in place.
		if ((instance != null) && (instance != this)) {
			UnityEngine.Object.Destroy(gameObject);
		} else {
			// The surviving object is kept across scene loads, so the state below lives for the
			// whole run.
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
			
			instance = this;
			// Init must run before Reset, because Reset clears and fills collections that Init
			// allocates. Load comes last so that saved values replace the defaults Reset sets.
			Init();
			Reset();
			AS_Client.tag1 = e1;
			AS_Client.tag2 = e2;
			// The boolean result is ignored here. Whether the save parsed is still available
			// afterwards in loaded.
			Load();
		}
    }

    // / <summary>
    // / Raises the destroy event.
    // / </summary>
    private void OnDestroy() {
        AS_Log.Warning("OnDestroy() AS_GlobalData instanceID: " + instanceID);
    }

    /// <summary>
    /// Chooses the server, event and patch paths. Japanese localization picks among the test,
    /// temporary and production server types. Every other localization keeps the default server and
    /// event paths set at the top and only chooses a patch path. In each case the iOS patch path is
    /// used on iPhone or when isDebugIPhoneAssetBundle is set.
    /// </summary>
    public void InitServerPath() {
        serverPath = "http://lb.example/asserver";
        eventDataPath = "http://lb.example/asevent";

        // Reads AS_ProjectSetting.Instance, so that object must exist before this AS_GlobalData
        // wakes.
        AS_Localization localization = AS_ProjectSetting.Instance.localization;

        switch (localization) {
            case AS_Localization.eLang_Japanese:
                if (AS_ProjectSetting.Instance.server == AS_ServerType.SERVER_TEST) {
                    if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) || (Instance.isDebugIPhoneAssetBundle)) {
                        patchPath = "http://cdn-jp.example/ios/test/2.0JP";
                    } else {
                        patchPath = "http://cdn-jp.example/android/test/2.0JP";
                    }

                    serverPath = "http://test-jp.example/asserver";
                    eventDataPath = "http://test-jp.example/asevent";
                } else if (AS_ProjectSetting.Instance.server == AS_ServerType.SERVER_TEMP) {
                    if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) || (Instance.isDebugIPhoneAssetBundle)) {
                        patchPath = "http://cdn-jp.example/ios/test/2.0JP";
                    } else {
                        patchPath = "http://cdn-jp.example/android/test/2.0JP";
                    }

                    serverPath = "http://game-jp.example/asserver";
                    eventDataPath = "http://game-jp.example/asevent";
                } else {
                    if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) || (Instance.isDebugIPhoneAssetBundle)) {
                        patchPath = "http://cdn-jp.example/ios/prod/2.0JP";
                    } else {
                        patchPath = "http://cdn-jp.example/android/prod/2.0JP";
                    }

                    serverPath = "http://game-jp.example/asserver";
                    eventDataPath = "http://game-jp.example/asevent";
                }
                break;
            default:
                if ((UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer) || (Instance.isDebugIPhoneAssetBundle)) {
                    patchPath = "http://cdn.example/AS/ResourcesIOS/2.2";
                } else {
                    patchPath = "http://cdn.example/AS/Resources/2.2";
                }
                break;
        }
    }

    /// <summary>
    /// Runs once, from Awake. Besides the server paths it creates the cache folders, allocates the
    /// collections that Reset and the parsers rely on, and sets the server-controlled flags to
    /// their defaults.
    /// </summary>
    public void Init() {
        InitServerPath();
        // Debug paths start empty, and only a later load can fill them.
        debugServerPath = string.Empty;
        debugEventDataPath = string.Empty;
        debugPatchPath = string.Empty;
        debugNotice = string.Empty;
        string path0 = UnityEngine.Application.persistentDataPath + "/Data";
        // Directory.CreateDirectory does nothing if the folder already exists, so these calls can
        // repeat on every launch.
        System.IO.Directory.CreateDirectory(path0);
        string path1 = UnityEngine.Application.persistentDataPath + "/Image";
        System.IO.Directory.CreateDirectory(path1);
        string charFullPath = UnityEngine.Application.persistentDataPath + "/CharFull";
        System.IO.Directory.CreateDirectory(charFullPath);
        string charBoxPath = UnityEngine.Application.persistentDataPath + "/CharBox";
        System.IO.Directory.CreateDirectory(charBoxPath);
        string charCutIn = UnityEngine.Application.persistentDataPath + "/CutIn";
        System.IO.Directory.CreateDirectory(charCutIn);
        string charBattlePath = UnityEngine.Application.persistentDataPath + "/BattleChar";
        System.IO.Directory.CreateDirectory(charBattlePath);
        string gameDataPath = UnityEngine.Application.persistentDataPath + "/GameData"; // -- for GameData Asset Bundle
        System.IO.Directory.CreateDirectory(gameDataPath);
        string path2 = UnityEngine.Application.persistentDataPath + "/BattleEffect";
        System.IO.Directory.CreateDirectory(path2);
        string path3 = UnityEngine.Application.persistentDataPath + "/QuestIcon";
        System.IO.Directory.CreateDirectory(path3);
        string path4 = UnityEngine.Application.persistentDataPath + "/QuestLayer";
        System.IO.Directory.CreateDirectory(path4);
        string path5 = UnityEngine.Application.persistentDataPath + "/BGM";
        System.IO.Directory.CreateDirectory(path5);
        string path6 = UnityEngine.Application.persistentDataPath + "/ZoneMap";
        System.IO.Directory.CreateDirectory(path6);
        string path7 = UnityEngine.Application.persistentDataPath + "/BattleBG";
        System.IO.Directory.CreateDirectory(path7);
        string path8 = UnityEngine.Application.persistentDataPath + "/Event";
        System.IO.Directory.CreateDirectory(path8);
        string path9 = UnityEngine.Application.persistentDataPath + "/Other";
        System.IO.Directory.CreateDirectory(path9);
        string path10 = UnityEngine.Application.persistentDataPath + "/Voice";
        System.IO.Directory.CreateDirectory(path10);
        string path11 = UnityEngine.Application.persistentDataPath + "/Sound";
        System.IO.Directory.CreateDirectory(path11);
        string path12 = UnityEngine.Application.persistentDataPath + "/Drama";
        System.IO.Directory.CreateDirectory(path12);

        // A fresh AS_PlayerData supplies partyTeamLimit, which decides how many parties the loop
        // below creates.
        playerData = new AS_PlayerData();
        itemData = new System.Collections.Generic.List<AS_ItemData>();
        // Sized to MAX_BATTLE_ITEM_LIST, matching the loops in Reset, InternalSaveFile and the
        // itemCarry branch of the loader.
        itemCarryID = new int[AS_Define.MAX_BATTLE_ITEM_LIST];
        exGachaTicket = new System.Collections.Generic.List<AS_ItemData>();
        charData = new System.Collections.Generic.List<AS_CharData>();
        charGain = new System.Collections.Generic.Dictionary<int, bool>();
        friendData = new System.Collections.Generic.List<AS_FriendData>();
        charLockData = new System.Collections.Generic.List<int>();
        charLockDirty = new System.Collections.Generic.List<int>();
        charUnlockDirty = new System.Collections.Generic.List<int>();
        systemItem = new AS_SystemItem();
        // The array starts with empty slots; the loop further down fills every slot before Reset
        // calls ResetAllAssist.
        assistData = new AS_AssistData[AS_Define.MAX_ASSIST_LIST];
        questClearData = new System.Collections.Generic.Dictionary<int, int>();
        questNewData = new System.Collections.Generic.Dictionary<int, int>();
        eventList = new System.Collections.Generic.List<AS_QuestInfo>();

        mailList = new System.Collections.Generic.List<AS_Mail>();
        giftList = new System.Collections.Generic.List<AS_Gift>();

        // Clearing first keeps the number of parties equal to partyTeamLimit, even if the list
        // already held entries.
        partyData.Clear();
        for (int i = 0; i < playerData.partyTeamLimit; i++) {
            partyData.Add(new AS_PartyData());
        }
        for (int i = 0; i < AS_Define.MAX_ASSIST_LIST; i++) {
            assistData[i] = new AS_AssistData();
        }
        purchaseLogList = new System.Collections.Generic.List<AS_PurchaseLog>();
        Holoville.HOTween.HOTween.Init(true, true, true);

        AS_Client.ResetClientLog();

        // Custom Enabled Flags default value
        exchangeTerrainSkillUIEnabled = false;
        syncRateUIEnabled = false;
        sectionKeepSkillEnabled = false;
        GachaProbabilityUp = false;
        // Voice, ability, new gacha and battle snapshot default to on. The other flags default to
        // off until the save or the server turns them on.
        CharVoiceEnabled = true;
        abilityEnabled = true;
        newGachaEnabled = true;
        battleSnapshotEnabled = true;
        newQuestListEnabled = false;
        buyQuestEnabled = false;
        writeLogEnabled = false;
        partyTeamLimitEnabled = false;
        shopPartyTeamLimitEnabled = false;
        keepLeaderSkillEnabled = false;
        achievementEnabled = false;
        inviteCodeEnabled = false;
        rareGachaNoLimit = false;
        giftExchangeEnabled = false;
        dailyAchievementEnabled = false;
        charHeartEnabled = false;
        TicTacToeEnabled = false;
        expenseWarning1 = expenseWarning2 = expenseWarning3 = 0;
        snapshotDecoded = false;

		// Default for openMainChapter, used until ParseSystemEnabledFlag reads that key.
		openMainChapter = 5;
        pointEventID = 0; // -- 全局积分活动ID，从活动列表获取.
        // Allocated here because Reset clears this list and would throw on null.
        validCharList = new System.Collections.Generic.List<int>();
        raidEventID = 0; // -- 全局讨伐活动ID，从活动列表获取.
        pointEventHelp = 0;
        raidEventHelp = 0;
    }

    /// <summary>
    /// Returns the object to a logged-out state. It clears server data, resets the player, parties
    /// and assists, restores audio settings and session counters, and takes a fresh device ID. Init
    /// must already have run.
    /// </summary>
    public void Reset() {
        playerData.Reset();

        // - Party
        if (this.partyData.Count > 5) {
            this.partyData.RemoveAt(5);
        }

        for (int i = 0; i < this.partyData.Count; ++i) {
            this.partyData[i].Reset();
        }

        // - Item
        itemData.Clear();
        // Default carry slots hold item IDs 1 up to MAX_BATTLE_ITEM_LIST in order; with three
        // slots, for example, they become 1, 2 and 3.
        for (int i = 0; i < AS_Define.MAX_BATTLE_ITEM_LIST; i++) {
            itemCarryID[i] = i + 1;
        }
        // These collections are cleared in place rather than reallocated, so they keep the objects
        // Init created.
        exGachaTicket.Clear();
        charData.Clear();
        charGain.Clear();
        friendData.Clear();
        systemItem.Reset();
        ResetAllAssist();
        questClearData.Clear();
        questNewData.Clear();

        mailList.Clear();
        giftList.Clear();

        // Zero timestamps are saved and loaded as charDataTS and itemDataTS like any other value.
        charDataTS = 0;
        itemDataTS = 0;

        mainVolume = 1.0f;
        bgmVolume = 1.0f;
        sfxVolume = 1.0f;
        voiceVolume = 1.0f;
        CharMoveSlotTime = 1.0f;
        // Push notifications default to on, and the save stores the setting as 1 or 0.
        pushNotificationEnabled = true;
        friendPointAdd = 0;

        // -- generate new DeviceID
        deviceID = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        // -- 有效角色.
        validCharList.Clear();
        // Battle and event counters below start from zero for the new session.
        turnCount = 0;
        timePass = 0;
        continueCount = 0;
        recordPlayerUID = 0;
        sectionTurnCount = 0;
        liveDefaultPlayerUID = 0;
        ownerUID = 0;
        raidUID = 0;
        energyUse = 0;
        // Goes through the bossDamage setter, so the stored field becomes 0 ^ m3 and reads back as
        // 0.
        bossDamage = 0;
        checkNumber1 = UnityEngine.Random.Range(1, 100000000);
        dailyFirstGacha = false;
        // -- 呼救.
        pointEventHelp = 0;
        raidEventHelp = 0;
    }

    /// <summary>
    /// Needs every assistData slot filled, which Init does; a null slot would throw here.
    /// </summary>
    public void ResetAllAssist() {
        for (int i = 0; i < AS_Define.MAX_ASSIST_LIST; i++) {
            assistData[i].Reset();
        }
    }

    /// <summary>
    /// Sets the default party.
    /// </summary>
    public void SetDefaultParty() {
        // Resets every party, then gives only the first one its default members. partyData must
        // have at least one entry, or the index below throws.
        for (int i = 0; i < this.partyData.Count; ++i) {
            this.partyData[i].Reset();
        }
        this.partyData[0].SetDefault();
    }

    /// <summary>
    /// Start runs after Awake, so these assignments override both the serialized values and
    /// anything set during Awake.
    /// </summary>
    private void Start() {
        isDebugSkill = false;
        isDebugDamageNotFinalize = false;
        isDebugNoHitSound = false;
        isDebugShowBattleLog = false;
        isDebugShowLoadFileLog = false;
        isDebugShowRespond = false;
        isDebugSkipDeviceID  = false;
        isDebugSkipLoadFileError = true;
        isShowBattleDebugPanel = false;
        started = true;
    }

    private void Update() {
    }

    /// <summary>
    /// Saving on pause covers mobile apps that are suspended and later closed without a quit event.
    /// The backup is made before the write, so it still holds the previous save if the new write is
    /// cut short.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        AS_Log.Warning("OnApplicationPause");
        if (pause) {
            BackupSave();
            InternalSaveFile(false);
        }
    }

    /// <summary>
    /// Same backup-then-save order as on pause.
    /// </summary>
    private void OnApplicationQuit() {
        AS_Log.Warning("OnApplicationQuit");
        BackupSave();
        InternalSaveFile(false);
    }

    public bool Load() {
        return ProcLoad();
    }

    /// <summary>
    /// Reads the main save, then the base file, and each step runs only if its file exists. Returns
    /// whether the main save parsed, and marks the data dirty whatever the outcome.
    /// </summary>
    private bool ProcLoad() {
        loaded = false;
        baseLoaded = false;
        string filePath = UnityEngine.Application.persistentDataPath + FILENAME;
        if (System.IO.File.Exists(filePath)) {
            LoadJSONFile(filePath, false);
        }

        string filePath2 = UnityEngine.Application.persistentDataPath + BASE_DATA_FILENAME;
        // The base file is read after the save file, so its UID, creationTime and checksum replace
        // the values that ParsePlayerJSONObject may have set.
        if (System.IO.File.Exists(filePath2)) {
            LoadBaseFile(filePath2, false);
        }
        isDirty = true;
        return loaded;
    }

    /// <summary>
    /// Linear search that returns null when no owned character has the UID.
    /// </summary>
    public AS_CharData FindCharByUID(int UID) {
        AS_CharData result = charData.Find(delegate(AS_CharData data){ return data.UID == UID; });
        return result;
    }

    /// <summary>
    /// Returns the first match, since several owned characters can share an ID.
    /// </summary>
    public AS_CharData FindCharByID(int ID) {
        AS_CharData result = charData.Find(delegate(AS_CharData data){ return data.ID == ID; });
        return result;
    }

    /// <summary>
    /// Uses the indexer, so repeating an ID overwrites the entry instead of throwing.
    /// </summary>
    public void AddCharGain(int ID) {
        charGain[ID] = true;
    }

    /// <summary>
    /// IDs not in the dictionary count as not obtained.
    /// </summary>
    public bool FindCharGain(int ID) {
        bool gain = false;
        if (!charGain.TryGetValue(ID, out gain)) {
            gain = false;
        }
        return gain;
    }

    /// <summary>
    /// Counts true entries. Every value stored through AddCharGain is true, so this equals the
    /// number of keys.
    /// </summary>
    public int CharGainTotal() {
        int result = 0;
        foreach (System.Collections.Generic.KeyValuePair<int, bool> var in charGain) {
            if (var.Value) {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// Recounts the nonzero UIDs across MAX_PARTY_SLOT slots and caches the total in charSize;
    /// slots {12, 0, 7, 0, 0} give 2. An index out of range returns 0 and caches nothing.
    /// </summary>
    public int PartySize(int party) {
        if (party < 0 || party >= this.partyData.Count) {
            return 0;
        }
        this.partyData[party].charSize = 0;
        for (int i = 0; i < AS_Define.MAX_PARTY_SLOT; i++) {
            if (this.partyData[party].charUID[i] != 0) {
                this.partyData[party].charSize++;
            }
        }
        return this.partyData[party].charSize;
    }

    /// <summary>
    /// For each party, clears slots whose UID no owned character has, then trims parties that have
    /// more than MAX_PARTY_MEMBER members.
    /// </summary>
    public void PartyVali() {
        for (int i = 0; i < this.partyData.Count; i++) {
            int count = 0;
            for (int j = 0; j < AS_Define.MAX_PARTY_SLOT; j++) {
                if (this.partyData[i].charUID[j] != 0) {
                    // A UID missing from charData is cleared, so parties never point at characters
                    // that are no longer owned.
                    if (FindCharByUID(this.partyData[i].charUID[j]) == null) {
                        this.partyData[i].charUID[j] = 0;
                    } else {
                        count++;
                    }
                }
            }
            // -- 回收过多角色
            if (count > AS_Define.MAX_PARTY_MEMBER) {
                for (int k = AS_Define.MAX_PARTY_SLOT - 1; k >= 0; --k) {
                    if (this.partyData[i].charUID[k] != 0 && k != this.partyData[i].charLeader) {
                        this.partyData[i].charUID[k] = 0;
                        --count;
                    }
                    if (count <= AS_Define.MAX_PARTY_MEMBER) {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// If the current party is empty, switches curParty to the first party that has any member. If
    /// every party is empty, curParty stays as it is. curParty must be a valid index.
    /// </summary>
    public void PartyValiTeam() {
        bool parytEmpty = true;

        for (int j = 0; j < AS_Define.MAX_PARTY_SLOT; j++) {
            if (this.partyData[this.curParty].charUID[j] != 0) {
                parytEmpty = false;
                break;
            }
        }
        if (parytEmpty) {
            for (int i = 0; i < this.partyData.Count; ++i) {
                for (int j = 0; j < AS_Define.MAX_PARTY_SLOT; j++) {
                    if (this.partyData[i].charUID[j] != 0) {
                        this.curParty = i;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sums members over all parties, so a character placed in two parties counts twice.
    /// </summary>
    public int PartyMemberCount() {
        int count = 0;

        for (int i = 0; i < this.partyData.Count; i++) {
            for (int j = 0; j < AS_Define.MAX_PARTY_SLOT; j++) {
                if (this.partyData[i].charUID[j] != 0) {
                    count++;
                }
            }
        }

        return count;
    }

    /// <summary>
    /// Adds experience only. Rank changes go through CanRankUp and RankUp against lastPlayerRank.
    /// </summary>
    public void AddExp(int expAdd) {
        playerData.playerExp += expAdd;
    }

    /// <summary>
    /// Appends without checking for a repeated UID, and touches neither charGain nor the heart
    /// list.
    /// </summary>
    public bool StoreNewCharacter(AS_CharData newChar) {
        charData.Add(newChar);
        return true;
    }

    // Fills charHeartList from the characters' hearts: per sync group, the highest heart of the group.
    public void UpdateCharHeartList() {
        // Rebuilt from scratch on each call, so a group with no owned character drops out.
        charHeartList.Clear();
        foreach (AS_CharData c in charData) {
            AS_CharacterDefine def = AS_CharacterTable.Instance.GetCharDefine(c.ID);
            int heart;
            // Characters whose ID has no definition are skipped. The first character of a group
            // sets its entry, and later ones replace it only with a strictly higher heart.
            if (def != null && (!charHeartList.TryGetValue(def.syncGroup, out heart) || heart < c.heart)) {
                charHeartList[def.syncGroup] = c.heart;
            }
        }
    }

    /// <summary>
    /// Finds the character by UID and hands the new data to Assign on the existing object, keeping
    /// its place in the list. Returns false if the UID is absent.
    /// </summary>
    public bool UpdateCharacter(AS_CharData newChar) {
        AS_CharData curChar = charData.Find(delegate(AS_CharData data){ return data.UID == newChar.UID; });
        if (curChar != null) {
            curChar.Assign(newChar);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the first character with the UID. Party slots that still hold it are not touched
    /// here; PartyVali clears them.
    /// </summary>
    public bool DeleteCharacter(int charUID) {
        AS_CharData charToDel = charData.Find(delegate(AS_CharData data){ return data.UID == charUID; });
        if (charToDel != null) {
            charData.Remove(charToDel);
            return true;
        }
        return false;
    }

    public void DeleteAllCharacter() {
        charData.Clear();
    }

    /// <summary>
    /// Friend, mail and gift deletion each remove only the first entry with the given ID and report
    /// whether one was found.
    /// </summary>
    public bool DeleteFriend(int friendUID) {
        AS_FriendData friendToDel = friendData.Find(delegate(AS_FriendData data){ return data.UID == friendUID; });
        if (friendToDel != null) {
            friendData.Remove(friendToDel);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when any friend in friendData has the UID.
    /// </summary>
    public bool CheckFriend(int friendUID) {
        AS_FriendData friendToCheck = friendData.Find(delegate(AS_FriendData data){ return data.UID == friendUID; });
        if (friendToCheck != null) {
            return true;
        }
        return false;
    }

    public bool DeleteMail(int mailUID) {
        AS_Mail mailToDel = mailList.Find(delegate(AS_Mail data){ return data.mailUID == mailUID; });
        if (mailToDel != null) {
            mailList.Remove(mailToDel);
            return true;
        }
        return false;
    }

    public bool DeleteGift(int giftUID) {
        AS_Gift giftToDel = giftList.Find(delegate(AS_Gift data){ return data.giftUID == giftUID; });
        if (giftToDel != null) {
            giftList.Remove(giftToDel);
            // Lowers giftCount once for each gift removed. The counter is saved separately and is
            // not recomputed from the list size.
            giftCount--;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds the quest to the cleared set. An ID already present makes Add throw ArgumentException,
    /// which is swallowed, so clearing a quest again still returns true. IDs of zero or below
    /// return false.
    /// </summary>
    public bool AddClearQuest(int questID) {
        if (questID > 0) {
            try {
                questClearData.Add(questID, questID);
            } catch (System.ArgumentException) {
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only the key matters, since each stored value equals its ID.
    /// </summary>
    public bool CheckQuestClear(int questID) {
        int gain = 0;
        if (questClearData.TryGetValue(questID, out gain)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True when every quest in the table with this chapter and zone is cleared. A chapter and zone
    /// with no quests also give true.
    /// </summary>
    public bool CheckQuestZoneClear(int chapter, int zone) {
        foreach (System.Collections.Generic.KeyValuePair<int, AS_QuestInfo> var in AS_QuestInfoTable.Instance.questMap) {
            if (var.Value.chapter == chapter && var.Value.zone == zone) {
                if (!CheckQuestClear(var.Value.ID)) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Same test across a whole chapter of the quest table, again true for a chapter with no
    /// quests.
    /// </summary>
    public bool CheckQuestChapterClear(int chapter) {
        foreach (System.Collections.Generic.KeyValuePair<int, AS_QuestInfo> var in AS_QuestInfoTable.Instance.questMap) {
            if (var.Value.chapter == chapter) {
                if (!CheckQuestClear(var.Value.ID)) {
                    return false;
                }
            }
        }
        return true;
    }

    // -- 指定章节的活动关卡是否通关，即判断整个章节是否通关，而不是指定区域.
    public bool CheckEvenrQuestZoneClear(int chapter, int zone) {
        // Matches quests on both chapter and zone, searching eventList rather than the quest
        // table.
        for (int i = 0; i < eventList.Count; ++i) {
            if (eventList[i].chapter == chapter && eventList[i].zone == zone) {
                if (!CheckQuestClear(eventList[i].ID)) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Marks a quest as seen in questNewData, handling repeated and nonpositive IDs the same way as
    /// AddClearQuest.
    /// </summary>
    public bool AddOldQuest(int questID) {
        if (questID > 0) {
            try {
                questNewData.Add(questID, questID);
            } catch (System.ArgumentException) {
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reversed lookup: an ID present in questNewData is not new.
    /// </summary>
    public bool CheckQuestNew(int questID) {
        int gain = 0;
        if (questNewData.TryGetValue(questID, out gain)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// True only if every quest in the chapter and zone is still unseen. One seen quest makes it
    /// false, and an empty zone gives true.
    /// </summary>
    public bool CheckQuestZoneNew(int chapter, int zone) {
        foreach (System.Collections.Generic.KeyValuePair<int, AS_QuestInfo> var in AS_QuestInfoTable.Instance.questMap) {
            if (var.Value.chapter == chapter && var.Value.zone == zone) {
                if (!CheckQuestNew(var.Value.ID)) {
                    return false;
                }
            }
        }
        return true;
    }

    // -- 指定章节的活动关卡是否通关，即判断整个章节是否通关，而不是指定区域.
    public bool CheckEventQuestZoneNew(int chapter, int zone) {
        // Same test over eventList, also matching both chapter and zone.
        for (int i = 0; i < eventList.Count; ++i) {
            if (eventList[i].chapter == chapter && eventList[i].zone == zone) {
                if (!CheckQuestNew(eventList[i].ID)) {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the base file into playerData's UID, creationTime and checksum. With isDecode false
    /// the text is decrypted with the debug1/debug2 pair. If that gives empty text or JSON that
    /// will not parse, the raw contents are parsed instead, so a plain-text file still loads.
    /// </summary>
    private void LoadBaseFile(string path, bool isDecode) {
        System.IO.StreamReader fileHandle = null;
        try {
            // A file that cannot be opened is logged and skipped, leaving baseLoaded false.
            fileHandle = System.IO.File.OpenText(path);
        } catch (System.Exception e) {
            AS_Log.Error("ERROR: Load file Fail:" + path);
            DebugConsole.Log("ERROR: Load file Fail:" + path);
            DebugConsole.Log("Exception:" + e.ToString());
            return;
        }

        // Store the contents of the file into a string to be passed
        // to the static Parse function of the JSONObject class
        string contents = fileHandle.ReadToEnd();
        fileHandle.Close();
        fileHandle.Dispose();

        // Parse the contents of the string and store a reference to the returned object
        string simpleContent = string.Empty;
        if (!isDecode) {
            AS_Protect.SetKey(this.debug1);
            AS_Protect.SetIV(this.debug2);
            // AS_Protect's settings are static and shared by both files, so the key, IV and sizes
            // are set again before every use.
            AS_Protect.keySize = 256;
            AS_Protect.blockSize = 128;
            simpleContent = AS_Protect.DecryptRJ256(contents);
        } else {
            simpleContent = contents;
        }
        Boomlagoon.JSON.JSONObject saveObject = null;
        // Parsing is skipped for empty text, and a null result from either Parse call is treated
        // as failure.
        if (simpleContent != string.Empty) {
            saveObject = Boomlagoon.JSON.JSONObject.Parse(simpleContent);
        }
        if (saveObject == null) {
            saveObject = Boomlagoon.JSON.JSONObject.Parse(contents);
        }

        if (saveObject != null) {
            try {
                ParseBaseDataJSONObject(saveObject, playerData);
                // baseLoaded is set only if parsing finishes without an exception.
                baseLoaded = true;
            } catch (System.Exception e) {
                AS_Log.Error("Exception : Fail to load base data file : " + path + "Exception:" + e.ToString());
            }
        } else {
            AS_Log.Error("ERROR: Fail to load base data file: " + path);
        }
    }

    /// <summary>
    /// Overload that always encrypts.
    /// </summary>
    internal void SaveBaseData(string savePath) {
        SaveBaseData(savePath, false);
    }

    /// <summary>
    /// Writes UID, creationTime and checksum as tab-formatted JSON, encrypted with debug1/debug2
    /// unless isDecode is true. Nothing is written while UID is 0, so this method never replaces a
    /// base file with one whose UID is 0.
    /// </summary>
    internal void SaveBaseData(string savePath, bool isDecode) {
        AS_Log.Warning("InstanceID: " + instanceID + " Save path:" + savePath );

        if (playerData.UID == 0) {
            AS_Log.Error("ERROR: SaveBaseData: playerData UID == 0");
            return;
        }

        Boomlagoon.JSON.JSONObject saveObject = new Boomlagoon.JSON.JSONObject();
        saveObject["UID"] = playerData.UID;
        saveObject["creationTime"] = playerData.creationTime;
        saveObject["checksum"] = playerData.checksum;
        if (!isDecode) {
            AS_Protect.SetKey(this.debug1);
            AS_Protect.SetIV(this.debug2);
            AS_Protect.keySize = 256;
            AS_Protect.blockSize = 128;
            string enContent = AS_Protect.EncryptRJ256(saveObject.ToTabString());
            // WriteAllText replaces any existing file completely.
            System.IO.File.WriteAllText(savePath, enContent);
        } else {
            System.IO.File.WriteAllText(savePath, saveObject.ToTabString());
        }
    }

    /// <summary>
    /// Same open, decrypt-or-raw and parse steps as LoadBaseFile, but with the debug3/debug4 pair
    /// and ParseSaveJSONObject. An exception during parsing leaves loaded false, even though fields
    /// parsed before it keep their new values.
    /// </summary>
    internal void LoadJSONFile(string path, bool isDecode) {
        AS_Log.Warning("Load save data file:" + path );

        // Create a file handle and assign it to the return value of the File.OpenText function
        System.IO.StreamReader fileHandle = null;

        try {
            fileHandle = System.IO.File.OpenText(path);
        } catch (System.Exception e) {
            AS_Log.Error("ERROR: Load file Fail:" + path);
            DebugConsole.Log("ERROR: Load file Fail:" + path);
            DebugConsole.Log("Exception:" + e.ToString());
            return;
        }

        string contents = fileHandle.ReadToEnd();
        fileHandle.Close();
        fileHandle.Dispose();

        string simpleContent = string.Empty;
        if (!isDecode) {
            AS_Protect.SetKey(this.debug3);
            AS_Protect.SetIV(this.debug4);
            AS_Protect.keySize = 256;
            AS_Protect.blockSize = 128;
            simpleContent = AS_Protect.DecryptRJ256(contents);
        } else {
            simpleContent = contents;
        }
        Boomlagoon.JSON.JSONObject saveObject = null;
        if (simpleContent != string.Empty) {
            saveObject = Boomlagoon.JSON.JSONObject.Parse(simpleContent);
        }
        if (saveObject == null) {
            saveObject = Boomlagoon.JSON.JSONObject.Parse(contents);
        }

        if (saveObject != null) {
            try {
                ParseSaveJSONObject(saveObject);
                // loaded is what later allows InternalSaveFile to write the main save.
                loaded = true;
            } catch (System.Exception e) {
                AS_Log.Error("Exception : Fail to load save file : " + path + "Exception:" + e.ToString());
            }
        } else {
            AS_Log.Error("ERROR: Fail to load save file: " + path);
        }
    }

    /// <summary>
    /// Copies the current save over the backup. If there is no save file yet, File.Copy throws
    /// FileNotFoundException, which is logged, so no backup is made.
    /// </summary>
    internal void BackupSave() {
        string saveDataPath = UnityEngine.Application.persistentDataPath + FILENAME;
        string backupPath = UnityEngine.Application.persistentDataPath + BACKUP_FILENAME;
        try {
            System.IO.File.Copy(saveDataPath, backupPath, true);
        } catch (System.Exception e) {
            AS_Log.Error("BackupSave Exception:" + e.ToString());
        }
    }

    public void Save() {
        InternalSaveFile(false);
    }

    internal void InternalSaveFile() {
        InternalSaveFile(false);
    }

    /// <summary>
    /// Writes the base file when needed and then, if a save was loaded, the whole state as JSON.
    /// With isDecode true the JSON goes unencrypted to the debug save file, together with a plain
    /// debug base file, and the normal save file is left as it is.
    /// </summary>
    internal void InternalSaveFile(bool isDecode) {
        string saveBasePath = UnityEngine.Application.persistentDataPath + BASE_DATA_FILENAME;
        if (playerData.UID != 0) {
            // The base file is written when it is missing or when the last save had version 1.2 or
            // lower; otherwise the existing base file is kept.
            if (!System.IO.File.Exists(saveBasePath) || lastSaveVersion <= 1.2f) {
                SaveBaseData(saveBasePath, false);
            }
        } else {
            AS_Log.Error("ERROR: InternalSaveFile: playerData UID == 0. Do not save BaseData");
        }

        // Stops after a failed or skipped load, so the defaults from Reset do not overwrite the
        // save file on disk.
        if (!loaded) {
            AS_Log.Error("The GlobalData is not loaded. So do not save now");
            return;
        }

        string savePath = UnityEngine.Application.persistentDataPath + FILENAME;
        AS_Log.Warning("InstanceID: " + instanceID + " Save path:" + savePath );

        Boomlagoon.JSON.JSONObject saveObject = null;
        saveObject = new Boomlagoon.JSON.JSONObject();
        saveObject["saveVersion"] = SAVE_VERSION;
        if (AS_ProjectSetting.Instance.localization == AS_Localization.eLang_Japanese) {
            // The client version string is converted to a float here, and a string that is not a
            // number would throw.
            saveObject["clientVersion"] = System.Convert.ToSingle(AS_Define.CLIENT_VERSION_JP);
        } else {
            saveObject["clientVersion"] = System.Convert.ToSingle(AS_Define.CLIENT_VERSION);
        }
        // UID, creationTime and checksum are also stored in the save; on load,
        // ParsePlayerJSONObject reads back only the checksum, and the base file that follows
        // supplies the rest.
        saveObject["UID"] = playerData.UID;
        saveObject["creationTime"] = playerData.creationTime;
        saveObject["checksum"] = playerData.checksum;

        // -- 玩家数据 --
        saveObject["name"] = playerData.playerName;
        saveObject["rank"] = playerData.playerRank;
        saveObject["playerTitle"] = playerData.playerTitle;
        saveObject["exp"] = playerData.playerExp;
        saveObject["money"] = playerData.playerMoney;
        saveObject["soul"] = playerData.soul;
        saveObject["magicStone"] = playerData.magicStone;
        saveObject["freeMagicStone"] = playerData.freeMagicStone;
        saveObject["friendPoint"] = playerData.friendPoint;
        saveObject["maxStamina"] = playerData.maxStamina;
        saveObject["maxCost"] = playerData.maxCost;
        saveObject["charLimit"] = playerData.characterListLimit;
        saveObject["itemLimit"] = playerData.itemListLimit;
        saveObject["friendLimit"] = playerData.friendListLimit;
        saveObject["shopFriendLimit"] = playerData.shopFriendLimit;
        saveObject["achievementLoginCount"] = playerData.achievementLoginCount;

        // -- 保存配置 --
        saveObject["curParty"] = curParty;
        saveObject["partyTeamLimit"] = playerData.partyTeamLimit;
        saveObject["SelectQuest"] = SelectQuest;
        saveObject["LastQuest"] = LastQuest;
        saveObject["ownerUID"] = ownerUID;
        saveObject["raidUID"] = raidUID;
        saveObject["energyUse"] = energyUse;
        saveObject["liveDefaultPlayerUID"] = liveDefaultPlayerUID;
        saveObject["dailyFirstGacha"] = dailyFirstGacha ? 1 : 0;
        // The selected assist is saved with the keys ParseAssistDataJSONObject reads. Both leaders
        // go through BuildCharDataJSONObject, which writes an empty object for a null character.
        if (curAssist != null) {
            Boomlagoon.JSON.JSONObject assistObject = new Boomlagoon.JSON.JSONObject();
            assistObject.Add("playerUID", curAssist.data.UID);
            assistObject.Add("name", curAssist.data.playerName);
            assistObject.Add("rank", curAssist.data.playerRank);
            assistObject.Add("favor", curAssist.data.favor);
            assistObject.Add("onlineTimeDiff", curAssist.data.onlineTimeDiff);
            Boomlagoon.JSON.JSONObject charObject = BuildCharDataJSONObject(curAssist.data.leaderChar);
            assistObject.Add("leader", charObject);
            Boomlagoon.JSON.JSONObject charObject2 = BuildCharDataJSONObject(curAssist.leaderChar2);
            assistObject.Add("leader2", charObject2);
            assistObject.Add("isFriend", curAssist.friend);
            assistObject.Add("pointAdd", curAssist.pointAdd);

            saveObject["curAssist"] = assistObject;
        }
        saveObject["assistLeaderSelect"] = assistLeaderSelect;

        // Each party stores its leader, its friend slot and a charUID array, which
        // ParsePartyJSONObject copies back index by index.
        Boomlagoon.JSON.JSONArray partyArray = new Boomlagoon.JSON.JSONArray();
        for (int i = 0; i < this.partyData.Count; i++) {
            Boomlagoon.JSON.JSONObject partyObject = new Boomlagoon.JSON.JSONObject();
            partyObject["charLeader"] = this.partyData[i].charLeader;
            partyObject["friendSlot"] = this.partyData[i].friendSlot;

            Boomlagoon.JSON.JSONArray charArray = new Boomlagoon.JSON.JSONArray();
            // Writes AS_BattleDefine.MAX_BATTLE_SLOT entries per party, and loading copies back as
            // many as the array holds, so charUID must have room for that many.
            for (int j = 0; j < AS_BattleDefine.MAX_BATTLE_SLOT; j++) {
                charArray.Add(this.partyData[i].charUID[j]);
            }
            partyObject["charUID"] = charArray;

            partyArray.Add(partyObject);
        }
        saveObject["party"] = partyArray;
        saveObject["partyUploaded"] = partyUploaded;

        // -- 玩家拥有角色 --
        Boomlagoon.JSON.JSONArray charArray2 = new Boomlagoon.JSON.JSONArray();
        // Only non-null characters with a positive UID are saved.
        for (int i = 0; i < charData.Count; i++) {
            if (charData[i] != null && charData[i].UID > 0) {
                Boomlagoon.JSON.JSONObject charObject2 = new Boomlagoon.JSON.JSONObject();
                charObject2.Add("UID", charData[i].UID);
                charObject2.Add("ID", charData[i].ID);
                charObject2.Add("level", charData[i].level);
                charObject2.Add("exp", charData[i].exp);
                charObject2.Add("skillLevel", charData[i].skillLevel);
                charObject2.Add("breakMaxSync", charData[i].breakMaxSync);
                charObject2.Add("addHp", charData[i].addHp);
                charObject2.Add("addAtk", charData[i].addAtk);
                charObject2.Add("addDef", charData[i].addDef);
                charObject2.Add("addHel", charData[i].addHel);
                charObject2.Add("terrainSkillID", charData[i].terrainSkillID);
                charObject2.Add("terrainSkillLevel", charData[i].terrainSkillLevel);
                charObject2.Add("heart", charData[i].heart);
                charArray2.Add(charObject2);
            }
        }
        saveObject["char"] = charArray2;

        // -- 道具 --
        Boomlagoon.JSON.JSONArray itemArray = new Boomlagoon.JSON.JSONArray();
        // Items with an ID of 0 or below are dropped, and counts are stored as they are.
        for (int i = 0; i < itemData.Count; i++) {
            AS_ItemData data = itemData[i];
            if (data.itemID > 0) {
                Boomlagoon.JSON.JSONObject itemObject = new Boomlagoon.JSON.JSONObject();
                itemObject.Add("itemID", itemData[i].itemID);
                itemObject.Add("count", itemData[i].count);
                itemArray.Add(itemObject);
            }
        }
        saveObject["item"] = itemArray;
        Boomlagoon.JSON.JSONArray itemCarryArray = new Boomlagoon.JSON.JSONArray();
        for (int i = 0; i < AS_Define.MAX_BATTLE_ITEM_LIST; i++) {
            itemCarryArray.Add(itemCarryID[i]);
        }
        saveObject["itemCarry"] = itemCarryArray;

        // -- 好友 --
        Boomlagoon.JSON.JSONArray friendArray = new Boomlagoon.JSON.JSONArray();
        // Friends store their ID under UID. ParseFriendDataJSONObject reads playerUID instead, so
        // the load loop reads UID itself afterwards.
        for (int i = 0; i < friendData.Count; i++) {
            if (friendData[i] != null && friendData[i].UID != 0) {
                Boomlagoon.JSON.JSONObject friendObject = new Boomlagoon.JSON.JSONObject();
                friendObject.Add("UID", friendData[i].UID);
                friendObject.Add("name", friendData[i].playerName);
                friendObject.Add("rank", friendData[i].playerRank);
                friendObject.Add("favor", friendData[i].favor);
                friendObject.Add("onlineTimeDiff", friendData[i].onlineTimeDiff);
                Boomlagoon.JSON.JSONObject charObject = BuildCharDataJSONObject(friendData[i].leaderChar);
                friendObject.Add("leader", charObject);
                friendArray.Add(friendObject);
            }
        }
        saveObject["friend"] = friendArray;

        // -- 系统道具 --
        Boomlagoon.JSON.JSONObject systemItemObject = new Boomlagoon.JSON.JSONObject();
        // Same keys that ParseSystemItem reads back.
        systemItemObject.Add("gacha", systemItem.gachaTicket);
        systemItemObject.Add("stamina", systemItem.staminaTicket);
        systemItemObject.Add("continue", systemItem.continueTicket);
        systemItemObject.Add("energy", systemItem.energyTicket);
        systemItemObject.Add("quest", systemItem.questTicket);
        systemItemObject.Add("exchangePoint", systemItem.exchangePoint);
        saveObject["systemItem"] = systemItemObject;

        // Only the keys of questClearData are written, as a flat array, and loading rebuilds the
        // ID-to-ID map from it.
        Boomlagoon.JSON.JSONArray questClearDataArray = new Boomlagoon.JSON.JSONArray();
        if (questClearData != null) {
            foreach (int value in questClearData.Keys) {
                questClearDataArray.Add(value);
            }
        }
        saveObject["questClear"] = questClearDataArray;
        saveObject["charDataTS"] = charDataTS;
        saveObject["itemDataTS"] = itemDataTS;

        // -- 信箱 --
        saveObject["giftCount"] = giftCount;
        // -- newMail
        saveObject["newMailcount"] = newMailCount;
        // The mail counter's key is spelled newMailcount; the loader compares keys
        // case-insensitively.
        saveObject["friendRequest"] = friendRequest;

        // -- 完了クエストキャッシュ --
        Boomlagoon.JSON.JSONArray questNewDataArray = new Boomlagoon.JSON.JSONArray();
        if (questNewData != null) {
            foreach (int value in questNewData.Keys) {
                questNewDataArray.Add(value);
            }
        }
        saveObject["questNew"] = questNewDataArray;
        // -- ログインカウンタ --
        saveObject["monthLoginCount"] = monthLoginCount;
        saveObject["serverTSOffset"] = serverTSOffset;
        saveObject["enterYear"] = enterYear;
        saveObject["enterMonth"] = enterMonth;
        saveObject["enterDay"] = enterDay;
        // -- UIHimts (获取角色，物品可获提示用)
        Boomlagoon.JSON.JSONArray arrayUIHimts = new Boomlagoon.JSON.JSONArray();
        foreach (int id in UIHimts) {
            arrayUIHimts.Add(id);
        }
        // The key is written as UIhimts, which the loader matches without regard to case.
        saveObject["UIhimts"] = arrayUIHimts;

        // -- 其他设置需保存项目
        saveObject["CharSorting"] = charSortType;
        saveObject["mainVolume"] = mainVolume;
        saveObject["bgmVolume"] = bgmVolume;
        saveObject["sfxVolume"] = sfxVolume;
        saveObject["voiceVolume"] = voiceVolume;
        saveObject["CharMoveSlotTime"] = CharMoveSlotTime;
        // Booleans in this block are written as 1 or 0 and read back as number != 0.
        saveObject["pushNotificationEnabled"] = pushNotificationEnabled ? 1 : 0;

        // -- 角色图鉴
        Boomlagoon.JSON.JSONArray arrayCharGain = new Boomlagoon.JSON.JSONArray();
        if (charGain != null) {
            // Only the keys are saved, and loading rebuilds each one as true through AddCharGain.
            foreach (System.Collections.Generic.KeyValuePair<int,bool> var in charGain) {
                arrayCharGain.Add(var.Key);
            }
        }
        saveObject["charGain"] = arrayCharGain;
        saveObject["charGainUploaded"] = charGainUploaded;

        // 角色锁定
        Boomlagoon.JSON.JSONArray arrayLock = new Boomlagoon.JSON.JSONArray();
        if (arrayLock != null) {
            for (int i = 0; i < charLockData.Count; i++) {
                arrayLock.Add(charLockData[i]);
            }
        }
        // The lock set and both pending lists are written as plain UID arrays.
        saveObject["charLock"] = arrayLock;

        Boomlagoon.JSON.JSONArray arrayLockDirty = new Boomlagoon.JSON.JSONArray();
        if (arrayLockDirty != null) {
            for (int i = 0; i < charLockDirty.Count; i++) {
                arrayLockDirty.Add(charLockDirty[i]);
            }
        }
        saveObject["charLockDirty"] = arrayLockDirty;

        Boomlagoon.JSON.JSONArray arrayUnlockDirty = new Boomlagoon.JSON.JSONArray();
        if (arrayUnlockDirty != null) {
            for (int i = 0; i < charUnlockDirty.Count; i++) {
                arrayUnlockDirty.Add(charUnlockDirty[i]);
            }
        }
        saveObject["charUnlockDirty"] = arrayUnlockDirty;
        saveObject["charLockUploaded"] = charLockUploaded;

        // #Store Store用的购买记录（由于iOS会出现购买后闪退的情况）
        AS_Log.Warning("#Store purchase receipt START");
        // Each purchase is saved with its receipt as a nested JSON object when the receipt text
        // parses, or as receiptStr when it does not. ParsePurchaseLogJSONObject accepts either
        // form.
        Boomlagoon.JSON.JSONArray arrayPurchaseLog = new Boomlagoon.JSON.JSONArray();
        for (int i = 0; i < purchaseLogList.Count; i++) {
            Boomlagoon.JSON.JSONObject logObject = new Boomlagoon.JSON.JSONObject();
            logObject.Add("id", purchaseLogList[i].id);
            logObject.Add("timstamp", purchaseLogList[i].timstamp);
            logObject.Add("count", purchaseLogList[i].count);
            // Parse returns null for text that is not JSON, which sends it to the receiptStr
            // branch.
            Boomlagoon.JSON.JSONObject receiptObject = Boomlagoon.JSON.JSONObject.Parse(purchaseLogList[i].receipt);
            if (receiptObject != null) {
                logObject.Add("receipt", receiptObject);
            } else {
                logObject.Add("receiptStr", purchaseLogList[i].receipt);
            }
            logObject.Add("received", purchaseLogList[i].received);
            logObject.Add("error", purchaseLogList[i].error);
            arrayPurchaseLog.Add(logObject);
        }
        saveObject["purchaseLog"] = arrayPurchaseLog;
        AS_Log.Warning("#Store purchase receipt END");
        // Written as a JSON boolean, matching the Boolean read in the loader.
        saveObject["FirstBuyGoods"] = FirstBuyGoods;

        saveObject["checkNumber1"] = checkNumber1;

        // -- Counter
        Boomlagoon.JSON.JSONObject counterObject = new Boomlagoon.JSON.JSONObject();
        foreach (System.Collections.Generic.KeyValuePair<string, int> var in shopBuyCount) {
            counterObject.Add(var.Key, var.Value);
        }
        // Shop counters are written as an object whose keys are the dictionary's string keys.
        saveObject["buyCount"] = counterObject;

        Boomlagoon.JSON.JSONObject resetTimeObject = new Boomlagoon.JSON.JSONObject();
        foreach (System.Collections.Generic.KeyValuePair<string, int> var in shopBuyResetTime) {
            resetTimeObject.Add(var.Key, var.Value);
        }
        saveObject["buyResetTime"] = resetTimeObject;

        // testMode
        saveObject["debugServerPath"] = debugServerPath;
        saveObject["debugEventDataPath"] = debugEventDataPath;
        saveObject["debugPatchPath"] = debugPatchPath;
        saveObject["debugNotice"] = debugNotice;
        saveObject["AgeConfirm"] = AgeConfirm;
        saveObject["TotalExpense"] = TotalExpense;

        // 从服务器获取的开关状态
        saveObject["syncRateUIEnabled"] = this.syncRateUIEnabled ? 1 : 0;
        saveObject["battleSnapshotEnabled"] = this.battleSnapshotEnabled ? 1 : 0;
        saveObject["newQuestListEnabled"] = this.newQuestListEnabled ? 1 : 0;
        saveObject["writeLogEnabled"] = this.writeLogEnabled ? 1 : 0;
        saveObject["partyTeamLimitEnabled"] = this.partyTeamLimitEnabled ? 1 : 0;
        saveObject["shopPartyTeamLimitEnabled"] = this.shopPartyTeamLimitEnabled ? 1 : 0;
        saveObject["keepLeaderSkillEnabled"] = this.keepLeaderSkillEnabled ? 1 : 0;
        saveObject["achievementEnabled"] = this.achievementEnabled ? 1 : 0;
        saveObject["inviteCodeEnabled"] = this.inviteCodeEnabled ? 1 : 0;
        saveObject["rareGachaNoLimit"] = this.rareGachaNoLimit ? 1 : 0;
        saveObject["giftExchangeEnabled"] = this.giftExchangeEnabled ? 1 : 0;
        saveObject["dailyAchievementEnabled"] = this.dailyAchievementEnabled ? 1 : 0;
        saveObject["charHeartEnabled"] = this.charHeartEnabled ? 1 : 0;
        saveObject["TicTacToeEnabled"] = this.TicTacToeEnabled ? 1 : 0;
        saveObject["expenseWarning1"] = this.expenseWarning1;
        saveObject["expenseWarning2"] = this.expenseWarning2;
        saveObject["expenseWarning3"] = this.expenseWarning3;

        // save point event.
        saveObject["pointEventID"] = Instance.pointEventID;
        // save raid event.
        saveObject["raidEventID"] = Instance.raidEventID;

        // testMode2
        saveObject["LoadFromCache"] = this.LoadFromCache;
        saveObject["IconLoadFromCache"] = this.IconLoadFromCache;
        // These three flags are stored as 1 or 0, unlike the two cache flags above them.
        saveObject["firstDownloadPatch"] = firstDownloadPatch ? 1 : 0;
        saveObject["haveMiniGameReward"] = haveMiniGameReward ? 1 : 0;
        saveObject["firstLoginAfterTutorial"] = firstLoginAfterTutorial ? 1 : 0;

        // User Data
        saveObject["raidBossPoint"] = raidBossPoint;
        saveObject["raidKillCount"] = raidKillCount;
        saveObject["raidLevel"] = raidLevel; // 讨伐难度
        saveObject["pointEventHelp"] = pointEventHelp;
        saveObject["raidEventHelp"] = raidEventHelp;

        // Encrypted with debug3/debug4, the pair LoadJSONFile uses to read it back.
        if (!isDecode) {
            AS_Protect.SetKey(this.debug3);
            AS_Protect.SetIV(this.debug4);
            AS_Protect.keySize = 256;
            AS_Protect.blockSize = 128;
            string enContent = AS_Protect.EncryptRJ256(saveObject.ToTabString());
            System.IO.File.WriteAllText(savePath, enContent);
        } else {
            // Debug mode writes both plain files and leaves the encrypted save and base file
            // untouched.
            string debugSavePath = UnityEngine.Application.persistentDataPath + DEBUG_SAVE_FILENAME;
            System.IO.File.WriteAllText(debugSavePath, saveObject.ToTabString());
            string debugBaseSavePath = UnityEngine.Application.persistentDataPath + DEBUG_BASE_FILENAME;
            SaveBaseData(debugBaseSavePath, isDecode);
        }
    }

    /// <summary>
    /// Fills an existing party from JSON. Keys match case-insensitively and unknown keys are
    /// ignored. UIDs are copied into charUID in array order, so the array must not be longer than
    /// charUID, and slots past the end of a shorter array keep their old values.
    /// </summary>
    public AS_PartyData ParsePartyJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_PartyData party) {
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "charLeader", true) == 0) {
                party.charLeader = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "friendSlot", true) == 0) {
                party.friendSlot = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "charUID", true) == 0) {
                int index = 0;

                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    // 遍历分支。
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        party.charUID[index] = (int)e.Current.Number;
                        index++;
                    }
                }
            }
        }
        return party;
    }

    /// <summary>
    /// Resets the target first, so keys missing from the JSON leave defaults instead of values from
    /// an earlier use. Numbers are truncated to int.
    /// </summary>
    public AS_CharData ParseCharDataJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_CharData data) {
        data.Reset();

        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "UID", true) == 0) {
                data.UID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "ID", true) == 0) {
                data.ID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "level", true) == 0) {
                data.level = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "exp", true) == 0) {
                data.exp = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "skillLevel", true) == 0) {
                data.skillLevel = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "breakMaxSync", true) == 0) {
                data.breakMaxSync = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "addHp", true) == 0) {
                data.addHp = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "addAtk", true) == 0) {
                data.addAtk = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "addDef", true) == 0) {
                data.addDef = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "addHel", true) == 0) {
                data.addHel = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "terrainSkillID", true) == 0) {
                data.terrainSkillID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "terrainSkillLevel", true) == 0) {
                data.terrainSkillLevel = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "heart", true) == 0) {
                data.heart = (int)enumerator.Value.Number;
            }
        }
        return data;
    }

    /// <summary>
    /// Returns an empty object for null, so callers can always attach a leader entry.
    /// </summary>
    private Boomlagoon.JSON.JSONObject BuildCharDataJSONObject(AS_CharData data) {
        Boomlagoon.JSON.JSONObject charObject = new Boomlagoon.JSON.JSONObject();
        if (data != null) {
            charObject.Add("UID", data.UID);
            charObject.Add("ID", data.ID);
            charObject.Add("level", data.level);
            charObject.Add("exp", data.exp);
            charObject.Add("skillLevel", data.skillLevel);
            charObject.Add("breakMaxSync", data.breakMaxSync);
            charObject.Add("addHp", data.addHp);
            charObject.Add("addAtk", data.addAtk);
            charObject.Add("addDef", data.addDef);
            charObject.Add("addHel", data.addHel);
            charObject.Add("terrainSkillID", data.terrainSkillID);
            charObject.Add("terrainSkillLevel", data.terrainSkillLevel);
            charObject.Add("heart", data.heart);
        }
        return charObject;
    }

    /// <summary>
    /// Creates a fresh item, and keys missing from the JSON leave AS_ItemData's defaults.
    /// </summary>
    private AS_ItemData ParseItemDataJSONObject(Boomlagoon.JSON.JSONObject jsonObject) {
        AS_ItemData data = new AS_ItemData();
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "itemID", true) == 0) {
                data.itemID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "count", true) == 0) {
                data.count = (int)enumerator.Value.Number;
            }
        }
        return data;
    }

    /// <summary>
    /// Reads the friend's ID from playerUID, not UID. A leader value with no object resets
    /// leaderChar.
    /// </summary>
    public AS_FriendData ParseFriendDataJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_FriendData data) {
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "playerUID", true) == 0) {
                data.UID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "name", true) == 0) {
                data.playerName = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "rank", true) == 0) {
                data.playerRank = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "favor", true) == 0) {
                data.favor = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "onlineTimeDiff", true) == 0) {
                data.onlineTimeDiff = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "leader", true) == 0) {
                if (enumerator.Value.Obj != null) {
                    ParseCharDataJSONObject(enumerator.Value.Obj, data.leaderChar);
                } else {
                    data.leaderChar.Reset();
                }
            }
        }
        return data;
    }


    /// <summary>
    /// Reads the assist-only keys with GetValue, then the shared friend fields into
    /// assistData.data. A missing leader2, or one that is not an object, resets leaderChar2.
    /// isFriend and pointAdd values that are not numbers are ignored.
    /// </summary>
    public AS_AssistData ParseAssistDataJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_AssistData assistData) {
        Boomlagoon.JSON.JSONValue tempObject = jsonObject.GetValue("isFriend");
        if (tempObject != null) {
            if (tempObject.Type == Boomlagoon.JSON.JSONValueType.Number) {
                assistData.friend = ((int)tempObject.Number != 0);
            }
        }
        tempObject = jsonObject.GetValue("pointAdd");
        if (tempObject != null) {
            if (tempObject.Type == Boomlagoon.JSON.JSONValueType.Number) {
                assistData.pointAdd = (int)tempObject.Number;
            }
        }
        tempObject = jsonObject.GetValue("leader2");
        if (tempObject != null && tempObject.Type == Boomlagoon.JSON.JSONValueType.Object) {
            ParseCharDataJSONObject(tempObject.Obj, assistData.leaderChar2);
        } else {
            assistData.leaderChar2.Reset();
        }
        ParseFriendDataJSONObject(jsonObject, assistData.data);
        return assistData;
    }

    /// <summary>
    /// Only the listed keys are copied, and time is cast to uint.
    /// </summary>
    public AS_Mail ParseMailJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_Mail data) {
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "mailUID", true) == 0) {
                data.mailUID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "fromUID", true) == 0) {
                data.fromPlayerUID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "fromName", true) == 0) {
                data.fromPlayerName = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "time", true) == 0) {
                data.time = (uint)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "subject", true) == 0) {
                data.subject = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "content", true) == 0) {
                data.content = enumerator.Value.Str;
            }
        }
        return data;
    }

    /// <summary>
    /// Accepts short and long key names for each field, such as s or magicStone. Fields not present
    /// keep whatever data held before the call.
    /// </summary>
    public AS_Gift ParseGiftJSONObject (Boomlagoon.JSON.JSONObject jsonObject, AS_Gift data) {

        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "giftUID", true) == 0) {
                data.giftUID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "time", true) == 0) {
                data.time = (uint)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "subject", true) == 0) {
                data.subject = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "content", true) == 0) {
                data.content = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "s", true) == 0 || string.Compare(enumerator.Key, "magicStone", true) == 0) {
                data.magicStone = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "f", true) == 0 || string.Compare(enumerator.Key, "friendPoint", true) == 0) {
                data.friendPoint = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "m", true) == 0 || string.Compare(enumerator.Key, "money", true) == 0) {
                data.money = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "c", true) == 0 || string.Compare(enumerator.Key, "char", true) == 0) {
                data.charID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "cnum", true) == 0 || string.Compare(enumerator.Key, "cc", true) == 0 || string.Compare(enumerator.Key, "charCount", true) == 0) {
                data.charCount = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "i", true) == 0 || string.Compare(enumerator.Key, "item", true) == 0) {
                data.itemID = (int)enumerator.Value.Number;                
            } else if (string.Compare(enumerator.Key, "inum", true) == 0 || string.Compare(enumerator.Key, "ic", true) == 0 || string.Compare(enumerator.Key, "itemCount", true) == 0) {
                data.itemCount = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "count", true) == 0) {
                // -- 如果角色不为，则对应数量为角色数量，否则为物品数量.
                if (data.charID != 0) {
                    data.charCount = (int)enumerator.Value.Number;
                } else if (data.itemID != 0) {
                    data.itemCount = (int)enumerator.Value.Number;
                }
            } else if (string.Compare(enumerator.Key, "gacha", true) == 0 || string.Compare(enumerator.Key, "gachaTicket", true) == 0) {
                data.gachaTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "stamina", true) == 0 || string.Compare(enumerator.Key, "staminaTicket", true) == 0) {
                data.staminaTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "continue", true) == 0 || string.Compare(enumerator.Key, "continueTicket", true) == 0) {
                data.continueTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "energy", true) == 0 || string.Compare(enumerator.Key, "energyTicket", true) == 0) {
                data.energyTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "quest", true) == 0 || string.Compare(enumerator.Key, "questTicket", true) == 0) {
                data.questTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "exGacha", true) == 0 || string.Compare(enumerator.Key, "exGachaTicketID", true) == 0) {
                data.exTicketID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "exGachaCount", true) == 0 || string.Compare(enumerator.Key, "exGachaTicketCount", true) == 0) {
                data.exTicketCount = (int)enumerator.Value.Number;
            }
        }
        return data;
    }

    // #Store
    public AS_PurchaseLog ParsePurchaseLogJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_PurchaseLog data) {
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            // Mirrors the save format: a receipt object is turned back into text with ToString,
            // and receiptStr is taken as plain text.
            if (string.Compare(enumerator.Key, "id", true) == 0) {
                data.id = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "timstamp", true) == 0) {
                data.timstamp = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "count", true) == 0) {
                data.count = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "receipt", true) == 0) {
                // A receipt value that is not an object is ignored.
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Object) {
                    data.receipt = enumerator.Value.Obj.ToString();
                }
            } else if (string.Compare(enumerator.Key, "receiptStr", true) == 0) {
                data.receipt = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "received", true) == 0) {
                data.received = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "error", true) == 0) {
                data.error = (int)enumerator.Value.Number;
            }
        }
        return data;
    }

    /// <summary>
    /// Reads only UID, creationTime and checksum into the given player. UID may be a string or a
    /// number, and a string that is not an integer makes Convert.ToInt32 throw.
    /// </summary>
    public void ParseBaseDataJSONObject(Boomlagoon.JSON.JSONObject jsonObject, AS_PlayerData player) {
        if (jsonObject == null) {
            AS_Log.Error("ParseBaseDataJSONObject: jsnObject is null");
            return;
        }
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "UID", true) == 0) {
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.String) {
                    player.UID = System.Convert.ToInt32(enumerator.Value.Str);
                } else if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Number) {
                    player.UID = (int)enumerator.Value.Number;
                }
            } else if (string.Compare(enumerator.Key, "creationTime", true) == 0) {
                player.creationTime = (uint)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "checksum", true) == 0) {
                player.checksum = (uint)enumerator.Value.Number;
            }
        }
    }

    /// <summary>
    /// Copies player fields from the object into playerData. Stamina and energy are held in locals,
    /// with -1 marking them as absent, and applied only after the loop, so a saved value of exactly
    /// -1 is treated as absent.
    /// </summary>
    public void ParsePlayerJSONObject(Boomlagoon.JSON.JSONObject jsonObject) {
        float stamina = -1;
        float energy = -1;

        if (jsonObject == null) {
            AS_Log.Error("ParsePlayerJSONObject: jsnObject is null");
            return;
        }
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "checksum", true) == 0) {
                playerData.checksum = (uint)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "name", true) == 0) {
                playerData.playerName = enumerator.Value.Str;
            } else if (string.Compare(enumerator.Key, "rank", true) == 0) {
                playerData.playerRank = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "playerTitle", true) == 0) {
                playerData.playerTitle = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "exp", true) == 0) {
                playerData.playerExp = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "money", true) == 0) {
                playerData.playerMoney = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "soul", true) == 0) {
                playerData.soul = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "magicStone", true) == 0) {
                playerData.magicStone = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "freeMagicStone", true) == 0) {
                playerData.freeMagicStone = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "friendPoint", true) == 0) {
                playerData.friendPoint = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "maxStamina", true) == 0) {
                playerData.maxStamina = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "stamina", true) == 0) {
                stamina = (float)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "maxEnergy", true) == 0) {
                playerData.maxEnergy = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "energy", true) == 0) {
                energy = (float)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "maxCost", true) == 0) {
                playerData.maxCost = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "charLimit", true) == 0) {
                playerData.characterListLimit = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "partyTeamLimit", true) == 0) {
                // partyTeamLimit is set here, before ParseSaveJSONObject's loop uses it to size
                // partyData.
                playerData.partyTeamLimit = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "itemLimit", true) == 0) {
                playerData.itemListLimit = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "friendLimit", true) == 0) {
                playerData.friendListLimit = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "shopFriendLimit", true) == 0) {
                playerData.shopFriendLimit = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "pvpCount", true) == 0) {
                playerData.pvpCount = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "achievementLoginCount", true) == 0) {
                playerData.achievementLoginCount = (int)enumerator.Value.Number;
            }
        }
        if (stamina != -1) {
            playerData.stamina = stamina;
        }
        if (energy != -1) {
            playerData.energy = energy;
        }
    }

    /// <summary>
    /// Copies system ticket counts, and keys that are absent keep the current counts.
    /// </summary>
    public void ParseSystemItem(Boomlagoon.JSON.JSONObject jsonObject) {
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "gacha", true) == 0) {
                systemItem.gachaTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "stamina", true) == 0) {
                systemItem.staminaTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "continue", true) == 0) {
                systemItem.continueTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "energy", true) == 0) {
                systemItem.energyTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "quest", true) == 0) {
                systemItem.questTicket = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "exchangePoint", true) == 0) {
                systemItem.exchangePoint = (int)enumerator.Value.Number;
            }
        }
    }

    /// <summary>
    /// Each flag becomes true for any nonzero number. Keys not present leave the current value,
    /// which is Init's default on the first load.
    /// </summary>
    public void ParseSystemEnabledFlag(Boomlagoon.JSON.JSONObject jsonObject) {
        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            if (string.Compare(enumerator.Key, "exchangeTerrainSkillUIEnabled", true) == 0) {
                this.exchangeTerrainSkillUIEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "syncRateUIEnabled", true) == 0) {
                this.syncRateUIEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "sectionKeepSkillEnabled", true) == 0) {
                this.sectionKeepSkillEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "openMainChapter", true) == 0) {
                openMainChapter = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "gachaProbabilityUp", true) == 0) {
                this.GachaProbabilityUp = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "charVoiceEnabled", true) == 0) {
                this.CharVoiceEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "abilityEnabled", true) == 0) {
                this.abilityEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "newGachaEnabled", true) == 0) {
                this.newGachaEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "battleSnapshotEnabled", true) == 0) {
                this.battleSnapshotEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "newQuestListEnabled", true) == 0) {
                this.newQuestListEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "buyQuestEnabled", true) == 0) {
                this.buyQuestEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "partyTeamLimitEnabled", true) == 0) {
                this.partyTeamLimitEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "shopPartyTeamLimitEnabled", true) == 0) {
                this.shopPartyTeamLimitEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "keepLeaderSkillEnabled", true) == 0) {
                this.keepLeaderSkillEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "achievementEnabled", true) == 0) {
                this.achievementEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "inviteCodeEnabled", true) == 0) {
                this.inviteCodeEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "rareGachaNoLimit", true) == 0) {
                this.rareGachaNoLimit = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "giftExchangeEnabled", true) == 0) {
                this.giftExchangeEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "dailyAchievementEnabled", true) == 0) {
                this.dailyAchievementEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "charHeartEnabled", true) == 0) {
                this.charHeartEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "TicTacToeEnabled", true) == 0) {
                this.TicTacToeEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "writeLogEnabled", true) == 0) {
                this.writeLogEnabled = (int)enumerator.Value.Number != 0;
            } else if (string.Compare(enumerator.Key, "expenseWarning1", true) == 0) {
                this.expenseWarning1 = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "expenseWarning2", true) == 0) {
                this.expenseWarning2 = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "expenseWarning3", true) == 0) {
                this.expenseWarning3 = (int)enumerator.Value.Number;
            }
        }
    }

    // 此为非测试服，客户端记录存档。
    private void ParseSaveJSONObject(Boomlagoon.JSON.JSONObject jsonObject) {
        // Reads the versions first, then the player fields and flags, each in its own try block so
        // a failure in one does not stop the others, and finally all remaining keys. The player
        // parse must come before the loop, because the party branch sizes partyData from
        // playerData.partyTeamLimit.
        Boomlagoon.JSON.JSONValue tempObject = jsonObject.GetValue("saveVersion");
        if (tempObject != null) {
            if (tempObject.Type == Boomlagoon.JSON.JSONValueType.Number) {
                lastSaveVersion = (float)tempObject.Number;
            }
        }
        tempObject = jsonObject.GetValue("clientVersion");
        if (tempObject != null) {
            if (tempObject.Type == Boomlagoon.JSON.JSONValueType.Number) {
                lastClientVersion = (float)tempObject.Number;
            }
        }

        try {
            ParsePlayerJSONObject(jsonObject);
        } catch (System.Exception e) {
            AS_Log.Error("Exception : ParsePlayerJSONObject : " + e.ToString());
        }

        try {
            ParseSystemEnabledFlag(jsonObject);
        } catch (System.Exception e) {
            AS_Log.Error("Exception : ParseSystemEnabledFlag : " + e.ToString());
        }

        // 遍历jsonObject，包括特定jsonObject的分支。
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> enumerator in jsonObject) {
            // Keys are compared case-insensitively, and keys that match no branch are ignored.
            if (string.Compare(enumerator.Key, "curParty", true) == 0) {
                curParty = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "SelectQuest", true) == 0) {
                SelectQuest = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "LastQuest", true) == 0) {
                LastQuest = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "ownerUID", true) == 0) {
                ownerUID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "raidUID", true) == 0) {
                raidUID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "energyUse", true) == 0) {
                energyUse = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "liveDefaultPlayerUID", true) == 0) {
                liveDefaultPlayerUID = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "dailyFirstGacha", true) == 0) {
                dailyFirstGacha = ((int)enumerator.Value.Number != 0);
            } else if (string.Compare(enumerator.Key, "curAssist", true) == 0) {
                // A new AS_AssistData replaces the previous selection instead of being reused.
                curAssist = new AS_AssistData();
                ParseAssistDataJSONObject(enumerator.Value.Obj, curAssist);
            } else if (string.Compare(enumerator.Key, "assistLeaderSelect", true) == 0) {
                assistLeaderSelect = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "party", true) == 0) {
                // Recreates partyTeamLimit empty parties, then fills them in order from the array.
                // Entries past the limit are ignored, and entries that are not objects are skipped
                // without using a slot. With a limit of 3 and four saved parties, the fourth is
                // dropped.
                this.partyData.Clear();
                for (int i = 0; i < playerData.partyTeamLimit; i++) {
                    this.partyData.Add(new AS_PartyData());
                }
                int count = 0;
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (count >= playerData.partyTeamLimit) {
                            break;
                        }
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Object) {
                            ParsePartyJSONObject(e.Current.Obj, partyData[count]);
                            count++;
                        }
                    }
                }
            } else if (string.Compare(enumerator.Key, "partyUploaded", true) == 0) {
                partyUploaded = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "char", true) == 0) {
                // Each loaded character is also marked as obtained, and the heart list is rebuilt
                // after the whole array. A charGain key reached later clears and replaces these
                // marks.
                charData.Clear();
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Object) {
                            AS_CharData tmp = new AS_CharData();
                            ParseCharDataJSONObject(e.Current.Obj, tmp);
                            charData.Add(tmp);
                            AddCharGain(tmp.ID);
                        }
                    }
                }
                UpdateCharHeartList();
            } else if (string.Compare(enumerator.Key, "item", true) == 0) {
                itemData.Clear();
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Object) {
                            AS_ItemData tmp = ParseItemDataJSONObject(e.Current.Obj);
                            itemData.Add(tmp);
                        }
                    }
                }
            } else if (string.Compare(enumerator.Key, "itemCarry", true) == 0) {
                // All carry slots are zeroed first, so a shorter saved array leaves the rest at 0.
                // Entries past MAX_BATTLE_ITEM_LIST are ignored.
                for (int i = 0; i < AS_Define.MAX_BATTLE_ITEM_LIST; i++) {
                    itemCarryID[i] = 0;
                }
                int index = 0;
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (index >= AS_Define.MAX_BATTLE_ITEM_LIST) {
                            break;
                        }
                        itemCarryID[index] = (int)e.Current.Number;
                        index++;
                    }
                }
            } else if (string.Compare(enumerator.Key, "friend", true) == 0) {
                friendData.Clear();
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Object) {
                            AS_FriendData tmp = new AS_FriendData();
                            ParseFriendDataJSONObject(e.Current.Obj, tmp);
                            // The saved friend ID sits under UID, which ParseFriendDataJSONObject
                            // does not read, so it is applied here.
                            Boomlagoon.JSON.JSONValue friendUIDValue = e.Current.Obj.GetValue("UID");
                            if (friendUIDValue != null && friendUIDValue.Type == Boomlagoon.JSON.JSONValueType.Number) {
                                tmp.UID = (int)friendUIDValue.Number;
                            }
                            friendData.Add(tmp);
                        }
                    }
                }
            } else if (string.Compare(enumerator.Key, "systemItem", true) == 0) {
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Object) {
                    ParseSystemItem(enumerator.Value.Obj);
                }
            } else if (string.Compare(enumerator.Key, "questClear", true) == 0) {
                questClearData.Clear();
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Number) {
                            int value = (int)e.Current.Number;
                            // Dictionary.Add throws ArgumentException on a repeated ID. That ends
                            // the parse and leaves loaded false in LoadJSONFile.
                            questClearData.Add(value, value);
                        }
                    }
                }
            } else if (string.Compare(enumerator.Key, "charDataTS", true) == 0) {
                charDataTS = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "itemDataTS", true) == 0) {
                itemDataTS = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "giftCount", true) == 0) {
                giftCount = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "questNew", true) == 0) {
                questNewData.Clear();
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Number) {
                            int value = (int)e.Current.Number;
                            questNewData.Add(value, value);
                        }
                    }
                }
            } else if (string.Compare(enumerator.Key, "monthLoginCount", true) == 0) {
                monthLoginCount = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "serverTSOffset", true) == 0) {
                serverTSOffset = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "enterYear", true) == 0) {
                enterYear = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "enterMonth", true) == 0) {
                enterMonth = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "enterDay", true) == 0) {
                enterDay = (int)enumerator.Value.Number;
            } else if (string.Compare(enumerator.Key, "UIhimts", true) == 0) {
                UIHimts.Clear();
                // 遍历分支。
                if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                    System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                    while (e.MoveNext()) {
                        if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Number) {
                            UIHimts.Add((int)e.Current.Number);
                        }
                    }
                }
            } else if (string.Compare(enumerator.Key, "newMailcount", true) == 0) {
                    newMailCount = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "friendRequest", true) == 0) {
                    friendRequest = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "CharSorting", true) == 0) {
                    charSortType = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "mainVolume", true) == 0) {
                    mainVolume = (float)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "bgmVolume", true) == 0) {
                    bgmVolume = (float)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "sfxVolume", true) == 0) {
                    sfxVolume = (float)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "voiceVolume", true) == 0) {
                    voiceVolume = (float)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "CharMoveSlotTime", true) == 0) {
                    CharMoveSlotTime = (float)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "charGain", true) == 0) {
                    // The dictionary is cleared before the type check, so a value that is not an
                    // array leaves it empty.
                    charGain.Clear();
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                        for (int i = 0; i < enumerator.Value.Array.Length; i++) {
                            AddCharGain((int)enumerator.Value.Array[i].Number);
                        }
                    }
                } else if (string.Compare(enumerator.Key, "charGainUploaded", true) == 0) {
                    charGainUploaded = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "charLock", true) == 0) {
                    // The lock set and the two pending lists are cleared only when their value is
                    // an array; otherwise they keep their contents.
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                        charLockData.Clear();
                        for (int i = 0; i < enumerator.Value.Array.Length; i++) {
                            charLockData.Add((int)enumerator.Value.Array[i].Number);
                        }
                    }
                } else if (string.Compare(enumerator.Key, "charLockDirty", true) == 0) {
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                        charLockDirty.Clear();
                        for (int i = 0; i < enumerator.Value.Array.Length; i++) {
                            charLockDirty.Add((int)enumerator.Value.Array[i].Number);
                        }
                    }
                } else if (string.Compare(enumerator.Key, "charUnlockDirty", true) == 0) {
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                        charUnlockDirty.Clear();
                        for (int i = 0; i < enumerator.Value.Array.Length; i++) {
                            charUnlockDirty.Add((int)enumerator.Value.Array[i].Number);
                        }
                    }
                } else if (string.Compare(enumerator.Key, "charLockUploaded", true) == 0) {
                    charLockUploaded = (int)enumerator.Value.Number;
                    // #Store
                } else if (string.Compare(enumerator.Key, "purchaseLog", true) == 0) {
                    // Replaces the whole purchase log with the saved entries.
                    purchaseLogList.Clear();
                    // 遍历分支。
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Array) {
                        System.Collections.Generic.IEnumerator<Boomlagoon.JSON.JSONValue> e = enumerator.Value.Array.GetEnumerator();
                        while (e.MoveNext()) {
                            if (e.Current.Type == Boomlagoon.JSON.JSONValueType.Object) {
                                AS_PurchaseLog tmp = new AS_PurchaseLog();
                                ParsePurchaseLogJSONObject(e.Current.Obj, tmp);
                                purchaseLogList.Add(tmp);
                            }
                        }
                    }
                    // 调试
                } else if (string.Compare(enumerator.Key, "debugServerPath", true) == 0) {
                    // An empty value keeps the path chosen by InitServerPath.
                    debugServerPath = enumerator.Value.Str;
                    if (debugServerPath != string.Empty) {
                        serverPath = debugServerPath;
                    }
                } else if (string.Compare(enumerator.Key, "debugEventDataPath", true) == 0) {
                    debugEventDataPath = enumerator.Value.Str;
                    if (debugEventDataPath != string.Empty) {
                        eventDataPath = debugEventDataPath;
                    }
                } else if (string.Compare(enumerator.Key, "debugPatchPath", true) == 0) {
                    debugPatchPath = enumerator.Value.Str;
                    if (debugPatchPath != string.Empty) {
                        patchPath = debugPatchPath;
                    }
                } else if (string.Compare(enumerator.Key, "debugNotice", true) == 0) {
                    debugNotice = enumerator.Value.Str;
                } else if (string.Compare(enumerator.Key, "AgeConfirm", true) == 0) {
                    AgeConfirm = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "TotalExpense", true) == 0) {
                    TotalExpense = (float)enumerator.Value.Number;
                    // event data ID.
                } else if (string.Compare(enumerator.Key, "pointEventID", true) == 0) {
                    Instance.pointEventID = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "raidEventID", true) == 0) {
                    Instance.raidEventID = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "LoadFromCache", true) == 0) {
                    // Read as a JSON boolean, matching how InternalSaveFile writes it.
                    LoadFromCache = enumerator.Value.Boolean;
                } else if (string.Compare(enumerator.Key, "IconLoadFromCache", true) == 0) {
                    IconLoadFromCache = enumerator.Value.Boolean;
                } else if (string.Compare(enumerator.Key, "firstDownloadPatch", true) == 0) {
                    firstDownloadPatch = (int)enumerator.Value.Number != 0;
                } else if (string.Compare(enumerator.Key, "haveMiniGameReward", true) == 0) {
                    haveMiniGameReward = (int)enumerator.Value.Number != 0;
                } else if (string.Compare(enumerator.Key, "firstLoginAfterTutorial", true) == 0) {
                    firstLoginAfterTutorial = (int)enumerator.Value.Number != 0;

                // -- 讨伐
                } else if (string.Compare(enumerator.Key, "raidBossPoint", true) == 0) {
                    this.raidBossPoint = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "raidKillCount", true) == 0) {
                    this.raidKillCount = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "raidLevel", true) == 0) {
                    this.raidLevel = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "buyCount", true) == 0) {
                        // Cleared even when the value is not an object, which leaves the counters
                        // empty.
                        shopBuyCount.Clear();
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Object) {
                        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> var in enumerator.Value.Obj) {
                            shopBuyCount[var.Key] = (int)var.Value.Number;
                        }
                    }
                } else if (string.Compare(enumerator.Key, "buyResetTime", true) == 0) {
                    shopBuyResetTime.Clear();
                    if (enumerator.Value.Type == Boomlagoon.JSON.JSONValueType.Object) {
                        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> var in enumerator.Value.Obj) {
                            shopBuyResetTime[var.Key] = (int)var.Value.Number;
                        }
                    }
                } else if (string.Compare(enumerator.Key, "FirstBuyGoods", true) == 0) {
                    FirstBuyGoods = enumerator.Value.Boolean;
                } else if (string.Compare(enumerator.Key, "checkNumber1", true) == 0) {
                    checkNumber1 = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "pointEventHelp", true) == 0) {
                    pointEventHelp = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "raidEventHelp", true) == 0) {
                    raidEventHelp = (int)enumerator.Value.Number;
                } else if (string.Compare(enumerator.Key, "pushNotificationEnabled", true) == 0) {
                        pushNotificationEnabled = (int)enumerator.Value.Number != 0;
                }
        }
    }

    /// <summary>
    /// Adds an entry marked as not received and with no error. The id field is left unset.
    /// </summary>
    public void AddPurchaseLog(int timstamp, int count, string receipt) {
        int received = 0;
        int error = 0;

        AS_PurchaseLog log = new AS_PurchaseLog();
        log.timstamp = timstamp;
        log.count = count;
        log.receipt = receipt;
        log.received = received;
        log.error = error;
        purchaseLogList.Add(log);
    }

    /// <summary>
    /// Matches on both timestamp and exact receipt text, and updates every matching entry.
    /// </summary>
    public void SetPurchaseReceived(int timestamp, string receipt, int received, int error) {
        for (int i = 0; i < purchaseLogList.Count; i++) {
            if (purchaseLogList[i].timstamp == timestamp && purchaseLogList[i].receipt == receipt) {
                purchaseLogList[i].received = received;
                purchaseLogList[i].error = error;
            }
        }
    }

    /// <summary>
    /// Counts entries whose received value is 0.
    /// </summary>
    public int TotalUnreceivedPurchase() {
        int count = 0;
        for (int i = 0; i < purchaseLogList.Count; i++) {
            if (purchaseLogList[i].received == 0) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True when the chapter has at least one playable quest. Once-only quests already cleared are
    /// passed over, and any other quest counts if it has no dependency or its dependency is
    /// cleared. A chapter holding only a cleared once-only quest and a quest that depends on an
    /// uncleared one returns false.
    /// </summary>
    public bool QuestChapterState(int chapter) {
        int gain = 0;

        foreach (System.Collections.Generic.KeyValuePair<int, AS_QuestInfo> var in AS_QuestInfoTable.Instance.questMap) {
            if (var.Value.chapter == chapter) {
                if (var.Value.Once) {
                    if (questClearData.TryGetValue(var.Value.ID, out gain)) {
                        continue;
                    }
                }

                if (var.Value.depend != 0) {
                    if (questClearData.TryGetValue(var.Value.depend, out gain)) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same rule as QuestChapterState, limited to one zone of the chapter.
    /// </summary>
    public bool QuestZoneState(int chapter, int zone) {
        int gain = 0;

        foreach (System.Collections.Generic.KeyValuePair<int, AS_QuestInfo> var in AS_QuestInfoTable.Instance.questMap) {
            if (var.Value.chapter == chapter && var.Value.zone == zone) {
                if (var.Value.Once) {
                    if (questClearData.TryGetValue(var.Value.ID, out gain)) {
                        continue;
                    }
                }

                if (var.Value.depend != 0) {
                    if (questClearData.TryGetValue(var.Value.depend, out gain)) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }

    // -- 指定章节的活动关卡是否通关，即判断整个章节是否通关，而不是指定区域.
    public bool QuestEventChapterState(int chapter) {
        // Same rule over eventList, matching on chapter only.
        int gain = 0;

        for (int i = 0; i < eventList.Count; ++i) {
            if (eventList[i].chapter == chapter) {
                if (eventList[i].Once) {
                    if (questClearData.TryGetValue(eventList[i].ID, out gain)) {
                        continue;
                    }
                }
                if (eventList[i].depend != 0) {
                    if (questClearData.TryGetValue(eventList[i].depend, out gain)) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }

    // -- 指定章节的活动关卡是否通关，即判断整个章节是否通关，而不是指定区域.
    public bool QuestEventZoneState(int chapter, int zone) {
        // Looks for any playable event quest for the zone, with the same once-only and dependency
        // rules. Which quests count as matching depends on newQuestListEnabled.
        int gain = 0;
        if (!newQuestListEnabled) {
            for (int i = 0; i < eventList.Count; ++i) {
                if (eventList[i].Once) {
                    if (questClearData.TryGetValue(eventList[i].ID, out gain)) {
                        continue;
                    }
                }
                // In the old list, chapters 50 and up need chapter and zone to match. Below 50,
                // any event quest in a chapter under 50 with the same zone counts, so chapter 12
                // zone 3 matches an event quest in chapter 7 zone 3.
                if (chapter >= 50) {
                    // -- 50以上采用章节和区域控制.
                    if (eventList[i].chapter == chapter && eventList[i].zone == zone) {
                        if (eventList[i].depend != 0) {
                            if (questClearData.TryGetValue(eventList[i].depend, out gain)) {
                                return true;
                            }
                        } else {
                            return true;
                        }
                    }
                } else {
                    // -- 50以下采用只采用区域控制.
                    if (eventList[i].chapter < 50 && eventList[i].zone == zone) {
                        if (eventList[i].depend != 0) {
                            if (questClearData.TryGetValue(eventList[i].depend, out gain)) {
                                return true;
                            }
                        } else {
                            return true;
                        }
                    }
                }
            }
        } else {
            for (int i = 0; i < eventList.Count; ++i) {
                if (eventList[i].Once) {
                    if (questClearData.TryGetValue(eventList[i].ID, out gain)) {
                        continue;
                    }
                }
                if (eventList[i].zone == zone) {
                    // -- 行式特殊处理.
                    if (!eventList[i].Group) {
                        if (eventList[i].chapter == chapter) {
                            if (eventList[i].depend != 0) {
                                if (questClearData.TryGetValue(eventList[i].depend, out gain)) {
                                    return true;
                                }
                            } else {
                                return true;
                            }
                        }
                    } else {
                        if (eventList[i].depend != 0) {
                            if (questClearData.TryGetValue(eventList[i].depend, out gain)) {
                                return true;
                            }
                        } else {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Zone-only form that ignores both the chapter and newQuestListEnabled.
    /// </summary>
    public bool QuestEventZoneState(int zone) {
        int gain = 0;
        for (int i = 0; i < eventList.Count; ++i) {
            if (eventList[i].zone == zone) {
                if (eventList[i].Once) {
                    if (questClearData.TryGetValue(eventList[i].ID, out gain)) {
                        continue;
                    }
                }
                if (eventList[i].depend != 0) {
                    if (questClearData.TryGetValue(eventList[i].depend, out gain)) {
                        return true;
                    }
                } else {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Experience still needed for the rank after lastPlayerRank. At rank 9, with rankTable[10].exp
    /// = 500 and curExp 420, it returns 80. Past the table's end it returns 0, and the result is
    /// negative when curExp already exceeds the threshold.
    /// </summary>
    public int GetNextRankExpNeed(int curExp) {
        int nextRank = this.lastPlayerRank + 1;

        if (nextRank >= AS_Define.PLAYER_RANK_TABLE_SIZE) {
            return 0;
        }

        return AS_PlayerRankTable.Instance.rankTable[nextRank].exp - curExp;
    }

    /// <summary>
    /// Compares total experience with the next rank's threshold without changing anything.
    /// </summary>
    public bool CanRankUp() {
        if (this.lastPlayerRank >= AS_Define.MAX_PLAYER_RANK) {
            return false;
        }

        if (this.playerData.playerExp >= AS_PlayerRankTable.Instance.rankTable[this.lastPlayerRank + 1].exp) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Raises lastPlayerRank by at most one per call, so a gain of several ranks needs repeated
    /// calls.
    /// </summary>
    public bool RankUp() {
        if (this.lastPlayerRank >= AS_Define.MAX_PLAYER_RANK) {
            return false;
        }

        if (this.playerData.playerExp >= AS_PlayerRankTable.Instance.rankTable[this.lastPlayerRank + 1].exp) {
            this.lastPlayerRank ++;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns the server's seconds since 1970 into a DateTime and stores how far DateTime.Now is
    /// ahead of it; a local clock 30 seconds ahead gives 30. The server time is built from the
    /// epoch with no time zone while Now is local time, so the offset also takes in the local UTC
    /// offset.
    /// </summary>
    public void UpdateServerTime(uint serverTS, bool isFirstUpdate = false) {
        System.DateTime ts = dateTimeZero.AddSeconds(serverTS);
        serverTSOffset = (int)(System.DateTime.Now - ts).TotalSeconds;
        // The entry date is fixed only on the first update, and later updates move only the
        // current date.
        if (isFirstUpdate) {
            enterYear = ts.Year;
            enterMonth = ts.Month;
            enterDay = ts.Day;
        }
        curYear = ts.Year;
        curMonth = ts.Month;
        curDay = ts.Day;
        AS_Log.Log("Server year: " + curYear + " month: " + curMonth + " day: " + curDay + "  " + ts.Hour + ":" + ts.Minute + ":" + ts.Second);
    }

    /// <summary>
    /// True once the current server date differs from the date recorded at entry.
    /// </summary>
    public bool IsDayChanged() {
        return enterYear != curYear || enterMonth != curMonth || enterDay != curDay;
    }

    /// <summary>
    /// Estimates server time from the local clock minus serverTSOffset, without asking the server,
    /// and refreshes the current date from that before comparing.
    /// </summary>
    public bool IsClientDayChanged() {
        System.DateTime ts = new System.DateTime();
        // Counting seconds from DateTime's year-1 default and adding them back gives Now shifted
        // back by the offset.
        ts = ts.AddSeconds((System.DateTime.Now - new System.DateTime()).TotalSeconds - serverTSOffset);
        curYear = ts.Year;
        curMonth = ts.Month;
        curDay = ts.Day;
        AS_Log.Log("Server year: " + curYear + " month: " + curMonth + " day: " + curDay);
        return IsDayChanged();
    }

    /// <summary>
    /// Repeated IDs are allowed, and ClearHimts removes every copy.
    /// </summary>
    public void AddHimts(int id) {
        isDirtyUIHimts = true;
        UIHimts.Add(id);
    }

    public void ClearHimts(int id) {
        // Walks backwards so that RemoveAt does not skip the element after a removed one.
        for (int i = UIHimts.Count - 1; i >= 0; i--) {
            if (UIHimts[i] == id) {
                UIHimts[i] = 0;
                UIHimts.RemoveAt(i);
                isDirtyUIHimts = true;
            }
        }
    }

    /// <summary>
    /// List.Find returns 0 when nothing matches, so only positive IDs can be reported as present.
    /// </summary>
    public bool FindHimts(int id) {
        int result = UIHimts.Find(delegate(int data){ return data == id; });
        return (result > 0);
    }

    /// <summary>
    /// Sorts charData in place and records the type. Level, rarity, cost, stats, type and race sort
    /// in descending order, and ID and element in ascending order. Every character's ID must have a
    /// definition for the comparers that read the character table.
    /// </summary>
    public void CharSorting(int type, bool force) {
        // Without force, asking again for the current order does nothing.
        if (!force && charSortType == type) {
            return;
        }


        // 升順（シート順）
        if (type == AS_Define.SORT_ID) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return a.ID.CompareTo(b.ID); });
            // 降順（レベル順）
        } else if (type == AS_Define.SORT_LV) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return b.level.CompareTo(a.level); });
            // 降順（レア順）
        } else if (type == AS_Define.SORT_RARE) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){
                                  // Rarity compares b against a to put higher rarity first, and
                                  // equal rarity falls back to ascending ID.
                                  int c = AS_CharacterTable.Instance.GetCharDefine(b.ID).rare.CompareTo(AS_CharacterTable.Instance.GetCharDefine(a.ID).rare);
                                  if (c == 0) {
                                      return a.ID.CompareTo(b.ID);
                                  }
                                  return c;
                              });
            // 昇順（属性順）
        } else if (type == AS_Define.SORT_ELE) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){
                                  int c = AS_CharacterTable.Instance.GetCharDefine(a.ID).element1.CompareTo(AS_CharacterTable.Instance.GetCharDefine(b.ID).element1);
                                  if (c == 0) {
                                      return a.ID.CompareTo(b.ID);
                                  }
                                  return c;
                              });
            // 降順（コスト）
        } else if (type == AS_Define.SORT_COST) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){
                                  int c = AS_CharacterTable.Instance.GetCharDefine(b.ID).cost.CompareTo(AS_CharacterTable.Instance.GetCharDefine(a.ID).cost);
                                  if (c == 0) {
                                      return a.ID.CompareTo(b.ID);
                                  }
                                  return c;
                              });
        } else if (type == AS_Define.SORT_HP) {
            // Stat sorts read the level table at each character's level and have no tie-breaker,
            // so List.Sort, which is not stable, may leave equal stats in any order.
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return AS_LevelTable.Instance.GetLevelTable(b.ID).stat[b.level].HP.CompareTo(AS_LevelTable.Instance.GetLevelTable(a.ID).stat[a.level].HP); });
        } else if (type == AS_Define.SORT_ATK) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return AS_LevelTable.Instance.GetLevelTable(b.ID).stat[b.level].ATK.CompareTo(AS_LevelTable.Instance.GetLevelTable(a.ID).stat[a.level].ATK); });
        } else if (type == AS_Define.SORT_DEF) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return AS_LevelTable.Instance.GetLevelTable(b.ID).stat[b.level].DEF.CompareTo(AS_LevelTable.Instance.GetLevelTable(a.ID).stat[a.level].DEF); });
        } else if (type == AS_Define.SORT_HEL) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return AS_LevelTable.Instance.GetLevelTable(b.ID).stat[b.level].HEL.CompareTo(AS_LevelTable.Instance.GetLevelTable(a.ID).stat[a.level].HEL); });

            // 职业
        } else if (type == AS_Define.SORT_TYPE) {
            // Type sorts descending, then element ascending, then ID ascending. Race below uses
            // the same pattern.
            charData.Sort(delegate(AS_CharData a, AS_CharData b){
                                  int c = AS_CharacterTable.Instance.GetCharDefine(b.ID).type1.CompareTo(AS_CharacterTable.Instance.GetCharDefine(a.ID).type1);
                                  if (c == 0) {
                                      c = AS_CharacterTable.Instance.GetCharDefine(a.ID).element1.CompareTo(AS_CharacterTable.Instance.GetCharDefine(b.ID).element1);
                                      if (c == 0) {
                                          return a.ID.CompareTo(b.ID);
                                      }
                                  }
                                  return c;
                              });
        } else if (type == AS_Define.SORT_RACE) {
            charData.Sort(delegate(AS_CharData a, AS_CharData b){
                                  int c = AS_CharacterTable.Instance.GetCharDefine(b.ID).race.CompareTo(AS_CharacterTable.Instance.GetCharDefine(a.ID).race);
                                  if (c == 0) {
                                      c = AS_CharacterTable.Instance.GetCharDefine(a.ID).element1.CompareTo(AS_CharacterTable.Instance.GetCharDefine(b.ID).element1);
                                      if (c == 0) {
                                          return a.ID.CompareTo(b.ID);
                                      }
                                  }
                                  return c;
                              });
        } else {
            // An unknown type is recorded as SORT_DEFAULT, so a later unforced SORT_DEFAULT call
            // is skipped.
            type = AS_Define.SORT_DEFAULT;
            // UID順
            charData.Sort(delegate(AS_CharData a, AS_CharData b){ return a.UID.CompareTo(b.UID); });
        }

        charSortType = type;
    }

    /// <summary>
    /// Saves the main file, then rewrites the base file every time, whereas InternalSaveFile writes
    /// it only when it is missing or old.
    /// </summary>
    public void DebugSave() {
        AS_Log.Log("# save");
        Save();
        string baseBackupPath = UnityEngine.Application.persistentDataPath + BASE_DATA_FILENAME;
        SaveBaseData(baseBackupPath, false);
    }

    public void DebugLoad() {
        AS_Log.Log("# load");
        Load();
    }

    /// <summary>
    /// Writes the plain debug save and base files instead of the encrypted ones.
    /// </summary>
    public void SaveDecodeFile() {
        InternalSaveFile(true);
    }

    /// <summary>
    /// Loads the plain debug save through the same parse path, setting loaded on success.
    /// </summary>
    public void LoadDecodeFile() {
        string filePath = UnityEngine.Application.persistentDataPath + DEBUG_SAVE_FILENAME;
        if (System.IO.File.Exists(filePath)) {
            LoadJSONFile(filePath, true);
        }
    }

    /// <summary>
    /// Loads the plain debug base file, setting baseLoaded on success.
    /// </summary>
    public void LoadDecodeBaseFile() {
        string filePath = UnityEngine.Application.persistentDataPath + DEBUG_BASE_FILENAME;
        if (System.IO.File.Exists(filePath)) {
            LoadBaseFile(filePath, true);
        }
    }

    public string GetBaseDataPath() {
        return UnityEngine.Application.persistentDataPath + BASE_DATA_FILENAME;
    }

    /// <summary>
    /// Returns the first entry with the item ID, or dummyItemData when none matches.
    /// </summary>
    public AS_ItemData GetItemData(int itemID) {
        foreach (AS_ItemData it in itemData) {
            if (it.itemID == itemID) {
                return it;
            }
        }

        return dummyItemData;
    }

    /// <summary>
    /// Sets the count of an existing entry by reading it, changing count and storing it back, or
    /// appends a new entry when the ID is absent. A count of 0 keeps the entry in the list.
    /// </summary>
    public void UpdateItemCount(int itemID, int itemCount) {
        int length = itemData.Count;
        for (int i = 0; i < length; ++i) {
            if (itemData[i].itemID == itemID) {
                AS_ItemData tmp = itemData[i];
                tmp.count = itemCount;
                itemData[i] = tmp;

                return;
            }
        }
        itemData.Add(new AS_ItemData(itemID, itemCount));
    }

    /// <summary>
    /// Replaces itemData from an object whose keys are item IDs as text; key 101 with value 3 gives
    /// item 101 with count 3. A key that is not an integer throws FormatException after the list
    /// has already been cleared.
    /// </summary>
    public void ParseItemList(Boomlagoon.JSON.JSONObject jsonObject) {
        itemData.Clear();
        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> var in jsonObject) {
            int itemID = System.Convert.ToInt32(var.Key);
            int itemCount = (int)var.Value.Number;

            itemData.Add(new AS_ItemData(itemID, itemCount));
        }
    }

    // Member: Functions
    public int GetTotalItemCount() {


        // Sums counts only for items that AS_ItemDataDefine knows, skipping unknown IDs, and reads
        // the list through Instance.
        int count = 0;

        foreach (AS_ItemData it in Instance.itemData) {
            AS_ItemDefine def = AS_ItemDataDefine.GetInstance().Find(it.itemID);
            if (def == null) {
                continue;
            }

            count += it.count;
        }

        return count;
    }

    /// <summary>
    /// Ex gacha tickets use the same lookup and fallback as GetItemData.
    /// </summary>
    public AS_ItemData GetExGachaTicketData(int itemID) {
        int length = exGachaTicket.Count;
        for (int i = 0; i < length; ++i) {
            if (exGachaTicket[i].itemID == itemID) {
                return exGachaTicket[i];
            }
        }
        return dummyItemData;
    }

    /// <summary>
    /// Same update-or-append rule as UpdateItemCount, applied to exGachaTicket.
    /// </summary>
    public void UpdateExGachaTicketCount(int itemID, int itemCount) {
        int length = exGachaTicket.Count;
        for (int i = 0; i < length; ++i) {
            if (exGachaTicket[i].itemID == itemID) {
                AS_ItemData tmp = exGachaTicket[i];
                tmp.count = itemCount;
                exGachaTicket[i] = tmp;
                return;
            }
        }
        exGachaTicket.Add(new AS_ItemData(itemID, itemCount));
    }

    /// <summary>
    /// Same format and failure behaviour as ParseItemList.
    /// </summary>
    public void ParseExGachaTicketList(Boomlagoon.JSON.JSONObject jsonObject) {
        exGachaTicket.Clear();

        foreach (System.Collections.Generic.KeyValuePair<string, Boomlagoon.JSON.JSONValue> var in jsonObject) {
            int itemID = System.Convert.ToInt32(var.Key);
            int itemCount = (int)var.Value.Number;

            exGachaTicket.Add(new AS_ItemData(itemID, itemCount));
        }
    }

    // ロック画面処理.
    public bool GetLockChar(int UID) {
        // Find returns 0 when the UID is absent, so UID 0 is never reported as locked.
        int find = charLockData.Find(delegate(int uid){ return uid == UID; });
        return (find != 0);
    }

    /// <summary>
    /// Adds the UID to the pending-lock list and to the lock set if it is missing from each, and
    /// drops it from the pending-unlock list, so after this call the two pending lists do not both
    /// hold it.
    /// </summary>
    public void LockChar(int UID) {
        int find = charLockDirty.Find(delegate(int uid){ return uid == UID; });
        if (find == 0) {
            charLockDirty.Add(UID);
        }
        charUnlockDirty.Remove(UID);
        find = charLockData.Find(delegate(int uid){ return uid == UID; });
        if (find == 0) {
            charLockData.Add(UID);
        }
    }

    /// <summary>
    /// Mirror of LockChar. Remove does nothing when the UID is absent.
    /// </summary>
    public void UnLockChar(int UID) {
        int find = charUnlockDirty.Find(delegate(int uid){ return uid == UID; });
        if (find == 0) {
            charUnlockDirty.Add(UID);
        }
        charLockDirty.Remove(UID);
        charLockData.Remove(UID);
    }

    // Load GameData AssetBundle (For raid)
    public void LoadGameDataAssetBundle() {
        // Loads the bundle from the GameData folder that Init creates.
        string path = UnityEngine.Application.persistentDataPath + "/GameData/ASGameData.unity3d";
        this.gameDataAssetBundle = UnityEngine.AssetBundle.CreateFromFile(path);
    }

    /// <summary>
    /// Overwrites the player UID and at once writes the encrypted base file with it.
    /// </summary>
    public void DebugSavePlayerUID(int uid) {
        playerData.UID = uid;
        Instance.SaveBaseData(Instance.GetBaseDataPath());
    }

}
