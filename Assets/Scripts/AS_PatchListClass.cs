/*
 * Keeps two parallel sets of id-to-MD5 tables for downloadable assets: one read from a server
 * manifest JSON file in persistent storage, and one recording the hashes of assets the device
 * already holds. The component is a scene-surviving singleton. On Start it loads the device
 * manifest asynchronously and raises loaded when that is done. LoadSource later reads the server
 * manifest and raises loadedSource, so callers start a load and then poll these flags. The Compare
 * methods check a server hash against the device hash to decide whether an asset must be fetched,
 * the Md5 methods record a new hash after a download, and Save writes the device tables back to
 * disk. A separate pair of plain-text version files is read, compared as whole strings and saved
 * in the same way.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// サーバーとパス情報の管理
/// </summary>
public class AS_PatchListClass : MonoBehaviour
{
    //シングルトン化
    static AS_PatchListClass instance;

    /// <summary>
    /// インスタンス取得
    /// </summary>
    public static AS_PatchListClass Instance
    {
        // The getter first looks for an existing component in the loaded scenes and creates a new
        // GameObject named "PatchListClass" only when none is found. The first access from any
        // script therefore yields a live instance, even if none was placed in a scene.
        get
        {
            if(instance == null)
            {
                instance = (AS_PatchListClass)FindObjectOfType(typeof(AS_PatchListClass));
                if(instance == null)
                {
                    GameObject obj = new GameObject();
                    obj.name = "PatchListClass";
                    // AddComponent runs the new component's Awake at once. Because instance is
                    // still null at that point, Awake registers the component and builds the
                    // tables through Init before this assignment stores the same reference.
                    instance = (AS_PatchListClass)obj.AddComponent(typeof(AS_PatchListClass));
                }
            }
            return instance;
        }
    }

    //管理庁からのバージョン情報
    public int version = 0;

    //ファイルを読み込むパス
    private readonly string FILENAME           = "/AS_Patch.json";
    /// <summary>
    /// Every path constant is appended directly to Application.persistentDataPath, so each one
    /// begins with a slash. The IOS variants are chosen on iPhone builds, or whenever
    /// AS_GlobalData's debug flag asks for iPhone asset bundles.
    /// </summary>
    private readonly string FILEIOS 		   = "/AS_PatchIOS.json";

    //ローカルファイルパス
    private readonly string LOCAL_FILENAME     = "/AS_LocalPatch.json";
    /// <summary>
    /// The LOCAL files hold the device's own record and are the only JSON files this class writes;
    /// the server manifest files are only read here.
    /// </summary>
    private readonly string LOCAL_FILEIOS      = "/AS_LocalPatchIOS.json";

    //ファイルバージョン管理paths
    private readonly string FILE_VERSION       = "/AS_PatchVersion.txt";
    /// <summary>
    /// The version files are plain text, and their entire content is treated as the version string,
    /// including any whitespace or line breaks.
    /// </summary>
    private readonly string FILEIOS_VERSION    = "/AS_PatchVersionIOS.txt";

    //ローカルファイルバージョン管理paths
    private readonly string LOCAL_FILE_VERSION = "/AS_LocalPatchVersion.txt";
    /// <summary>
    /// coLoadFileVersion reads these local version files, and SaveFileVersion overwrites them.
    /// </summary>
    private readonly string LOCAL_FILEIOS_VERSION = "/AS_LocalPatchVersionIOS.txt";

    // OTAからダウンロードされた画像ファイルのリストバージョン情報(ファイル単位)
    public string FileVersion = "";

    // OTAからダウンロードされた画像ファイルのリストバージョン情報(ファイル単位)
    public string LocalFileVersion = "";


    //データテーブル
    public Dictionary<int, string> CharTable;             //チャーフル画像
    /// <summary>
    /// Each server table, filled by GetJSONUpdate, is paired with a Local twin that is filled by
    /// GetLocalJSONUpdate and by the Md5 methods. Keys are asset ids, either integers or strings
    /// depending on the category, and values are MD5 strings.
    /// </summary>
    public Dictionary<int, string> CharTableLocal;
    public Dictionary<int, string> CharCutInTable;        //カットイン配信
    public Dictionary<int, string> CharCutInTableLocal;
    public Dictionary<int, string> BattleCharTable;       //バトルキャラ
    public Dictionary<int, string> BattleCharTableLocal;
    public Dictionary<int, string> CharBoxTable;          //キャラ箱
    public Dictionary<int, string> CharBoxTableLocal;
    public Dictionary<string, string> GameDataTable;      //ゲーム内データ
    public Dictionary<string, string> GameDataTableLocal;
    public Dictionary<string, string> BattleEffectTable;  //バトルエフェクト
    public Dictionary<string, string> BattleEffectTableLocal;
    public Dictionary<int, string> QuestIconTable;        //クエストアイコン
    public Dictionary<int, string> QuestIconTableLocal;
    public Dictionary<string, string> QuestLayerTable;    //クエストエリア回し
    public Dictionary<string, string> QuestLayerTableLocal;
    public Dictionary<string, string> BGMTable;           //バトルBGM
    public Dictionary<string, string> BGMTableLocal;
    public Dictionary<string, string> ZoneMapTable;       //戦闘画像
    public Dictionary<string, string> ZoneMapTableLocal;
    public Dictionary<string, string> BattleBGTable;      //バトルBG
    public Dictionary<string, string> BattleBGTableLocal;
    public Dictionary<string, string> EventTable;         //イベント
    public Dictionary<string, string> EventTableLocal;
    public Dictionary<string, string> OtherTable;         //その他
    public Dictionary<string, string> OtherTableLocal;

    /// <summary>
    /// Voice is parsed in both manifest formats, but Sound and Drama are filled only when the
    /// manifest carries a nonzero Version and so uses the object format.
    /// </summary>
    public Dictionary<string, string> VoiceTable;       //Voice
    public Dictionary<string, string> VoiceTableLocal;
    public Dictionary<string, string> SoundTable;       //Sound
    public Dictionary<string, string> SoundTableLocal;
    public Dictionary<string, string> DramaTable;       //Drama
    public Dictionary<string, string> DramaTableLocal;

    //////////////////////////////////////////////////////////////////////////////


    public bool loaded = false;
    /// <summary>
    /// loadedSource is set true whenever GetJSONUpdate stops, whether it succeeded or failed, so a
    /// poller must check sourceValid to learn whether the server tables were actually filled.
    /// </summary>
    public bool loadedSource = false;
    public bool loadedLocal = false;

    /// <summary>
    /// sourceValid becomes true only after the server manifest has parsed as a JSON object.
    /// LoadSource and LoadData reset it to false.
    /// </summary>
    public bool sourceValid = false;

    //バージョンフラグ
    public bool loadedVersionSource = false;
    /// <summary>
    /// The two version flags follow the same rule: each becomes true on every exit of
    /// coLoadFileVersion, and an empty version string marks a failed read.
    /// </summary>
    public bool loadedVersionLocal = false;

    ////////////////////////////////////////////////////////////////////////////
    void Awake()
    {
        // A second copy, for example one placed in a scene that is loaded later, destroys its own
        // GameObject, so the first registered instance keeps its tables across scene changes.
        if(instance != null && instance != this)
        {
            Destroy(base.gameObject);
        }
        else
        {
            DontDestroyOnLoad(base.gameObject);
            instance = this;
            // Init must run before any Clear, Load or Md5 method, because those methods work on
            // the dictionaries that Init allocates.
            Init();
        }
    }
    // Use this for initialization
    void Start()
    {
        //データの読み込み
        LoadData();
    }

    //サーバー情報の読み込み
    public void LoadSource()
    {
        //読み込みフラグリセット
        loadedSource = false;
        // Resetting both flags before the coroutine starts lets a caller poll loadedSource at once
        // without seeing results from an earlier load.
        sourceValid = false;
        // The server tables are emptied first because newJSonToData adds entries without clearing,
        // and adding an id that is already present would fail.
        ClearSource();

        //ローカルファイルの情報を上書き読み込み
        StartCoroutine(GetJSONUpdate());
    }

    ///
    /// 外部から呼ぶ関数
    ///

    public void Init()
    {
        //初期化
        CharTable          = new Dictionary<int, string>();
        // Init replaces every table with a fresh empty dictionary instead of clearing it, so any
        // reference another script still holds to an old table stops seeing updates.
        CharTableLocal     = new Dictionary<int, string>();
        CharCutInTable     = new Dictionary<int, string>();
        CharCutInTableLocal= new Dictionary<int, string>();
        BattleCharTable    = new Dictionary<int, string>();
        BattleCharTableLocal= new Dictionary<int, string>();
        CharBoxTable       = new Dictionary<int, string>();
        CharBoxTableLocal  = new Dictionary<int, string>();
        GameDataTable      = new Dictionary<string, string>();
        GameDataTableLocal = new Dictionary<string, string>();
        BattleEffectTable  = new Dictionary<string, string>();
        BattleEffectTableLocal = new Dictionary<string, string>();
        QuestIconTable     = new Dictionary<int, string>();
        QuestIconTableLocal= new Dictionary<int, string>();
        QuestLayerTable    = new Dictionary<string, string>();
        QuestLayerTableLocal= new Dictionary<string, string>();
        BGMTable           = new Dictionary<string, string>();
        BGMTableLocal      = new Dictionary<string, string>();
        ZoneMapTable       = new Dictionary<string, string>();
        ZoneMapTableLocal  = new Dictionary<string, string>();
        BattleBGTable      = new Dictionary<string, string>();
        BattleBGTableLocal = new Dictionary<string, string>();
        EventTable         = new Dictionary<string, string>();
        EventTableLocal    = new Dictionary<string, string>();
        OtherTable         = new Dictionary<string, string>();
        OtherTableLocal    = new Dictionary<string, string>();

        VoiceTable         = new Dictionary<string, string>();
        VoiceTableLocal    = new Dictionary<string, string>();
        SoundTable         = new Dictionary<string, string>();
        SoundTableLocal    = new Dictionary<string, string>();
        DramaTable         = new Dictionary<string, string>();
        DramaTableLocal    = new Dictionary<string, string>();
    }
    //テーブル情報をクリアする
    public void ClearLocal()
    {
        // ClearLocal empties only the in-memory device tables. The local manifest file on disk is
        // left as it is until Save or FileRestore rewrites it.
        CharTableLocal.Clear();
        CharCutInTableLocal.Clear();
        BattleCharTableLocal.Clear();
        CharBoxTableLocal.Clear();
        GameDataTableLocal.Clear();
        BattleEffectTableLocal.Clear();
        QuestIconTableLocal.Clear();
        QuestLayerTableLocal.Clear();
        BGMTableLocal.Clear();
        ZoneMapTableLocal.Clear();
        BattleBGTableLocal.Clear();
        EventTableLocal.Clear();
        OtherTableLocal.Clear();
        VoiceTableLocal.Clear();
        SoundTableLocal.Clear();
        DramaTableLocal.Clear();
    }
    /// <summary>
    /// ClearSource is the counterpart of ClearLocal for the server tables; LoadSource calls it
    /// before every reload.
    /// </summary>
    public void ClearSource()
    {
        CharTable.Clear();
        CharCutInTable.Clear();
        BattleCharTable.Clear();
        CharBoxTable.Clear();
        GameDataTable.Clear();
        BattleEffectTable.Clear();
        QuestIconTable.Clear();
        QuestLayerTable.Clear();
        BGMTable.Clear();
        ZoneMapTable.Clear();
        BattleBGTable.Clear();
        EventTable.Clear();
        OtherTable.Clear();
        VoiceTable.Clear();
        SoundTable.Clear();
        DramaTable.Clear();
    }
    //サーバーからのファイルが存在するかどうかを確認する
    public bool SourceExist()
    {
        string filename = Application.persistentDataPath;
        // The platform test here matches the one in GetJSONUpdate, so a true result means that
        // coroutine will try to open the same file.
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            filename += FILEIOS;
        }
        else
        {
            filename += FILENAME;
        }

        // Only existence is checked. A file that is present but empty or malformed still returns
        // true, and that case shows up later as sourceValid staying false.
        return File.Exists(filename);
    }
    ///
    /// ローカルから読み込むサーバー情報
    ///

    //読み込む
    private IEnumerator GetJSONUpdate()
    {
        // GetJSONUpdate reads the server manifest, picks the array or object parser from its
        // Version field, and fills the server tables. Every exit path sets loadedSource so that
        // pollers stop waiting.
        string url = Application.persistentDataPath;
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            url += FILEIOS;
        }
        else
        {
            url += FILENAME;
        }

        string dataText;

        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Because of this one-frame wait, in this branch the result is never ready in the same
            // frame the coroutine was started.
            yield return null;
            StreamReader sr = null;
            // 通常ロード
            try
            {
                sr = File.OpenText(url);
				
            }
            catch(System.Exception e)
            {
                // A file that cannot be opened ends the load with loadedSource true and
                // sourceValid still false, and the server tables stay empty after ClearSource.
                AS_Log.Error("ERROR: Data parsing error. File:" + url);
                AS_Log.Error("Exception:" + e.ToString());
                loadedSource = true;
                yield break;
            }

            dataText = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }
        else
        {
            url = "file://" + url;
            WWW www = new WWW(url);
            // elapsedTime adds Time.deltaTime once per frame, so the timeout is measured in scaled
            // game time and compared with AS_Define.DEFAULT_READ_TIMEOUT.
            float elapsedTime = 0.0f;
            while(!www.isDone)
            {
                elapsedTime += Time.deltaTime;
                if(elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
                {
                    break;
                }
                yield return null;
            }
            // This one test covers both the timeout, where the loop breaks while isDone is still
            // false, and a finished request that reported an error.
            if(!www.isDone || !string.IsNullOrEmpty(www.error))
            {
                AS_Log.Log("Error or time out : " + www.error);
                loadedSource = true;
                yield break;
            }

            dataText = www.text;
        }

        // Text that does not parse as a JSON object gives null and is treated like a missing file,
        // so sourceValid stays false.
        JSONObject JObj = JSONObject.Parse(dataText);
        if(JObj == null)
        {
            AS_Log.Error("Invalid file: " + url);
            loadedSource = true;
            yield break;
        }

        // sourceValid is raised before the tables are filled. Pollers should therefore wait for
        // loadedSource and not rely on this flag alone.
        sourceValid = true;

        AS_Log.Log("Parse source table ---------------------------------------------");
        /////////////////////////////////////////////////////////////////////////
        JSONValue _value = JObj.GetValue("Version");
        // A missing Version, or a Version equal to 0, selects the array format, whose entries each
        // carry "id" and "md5" fields. Any other number selects the object format, where each key
        // is an id and each value is a hash.
        if((_value == null) || (_value.Number ==0))
        {
            AS_Log.Log("Parse CharFull");
            _value = JObj.GetValue("CharFull");
            if(_value != null)
            {
                JSonToData(CharTable, _value);
            }

            AS_Log.Log("Parse CutIn");
            _value = JObj.GetValue("CutIn");
            if(_value != null)
            {
                JSonToData(CharCutInTable, _value);
            }

            AS_Log.Log("Parse BattleChar");
            _value = JObj.GetValue("BattleChar");
            if(_value != null)
            {
                JSonToData(BattleCharTable, _value);
            }

            AS_Log.Log("Parse CharBox");
            _value = JObj.GetValue("CharBox");
            if(_value != null)
            {
                JSonToData(CharBoxTable, _value);
            }

            AS_Log.Log("Parse GameData");
            _value = JObj.GetValue("GameData");
            if(_value != null)
            {
                JSonToData(GameDataTable, _value);
            }

            AS_Log.Log("Parse BattleEffect");
            _value = JObj.GetValue("BattleEffect");
            if(_value != null)
            {
                JSonToData(BattleEffectTable, _value);
            }

            AS_Log.Log("Parse QuestIcon");
            _value = JObj.GetValue("QuestIcon");
            if(_value != null)
            {
                // QuestIcon ids in the array format are strings carrying a prefix, so they go
                // through JSonToDataSp, which strips the prefix before turning them into integer
                // keys.
                JSonToDataSp(QuestIconTable, _value);  //注意処理必要
            }

            AS_Log.Log("Parse QuestLayer");
            _value = JObj.GetValue("QuestLayer");
            if(_value != null)
            {
                JSonToData(QuestLayerTable, _value);
            }

            AS_Log.Log("Parse BGM");
            _value = JObj.GetValue("BGM");
            if(_value != null)
            {
                JSonToData(BGMTable, _value);
            }

            AS_Log.Log("Parse ZoneMap");
            _value = JObj.GetValue("ZoneMap");
            if(_value != null)
            {
                JSonToData(ZoneMapTable, _value);
            }

            AS_Log.Log("Parse BattleBG");
            _value = JObj.GetValue("BattleBG");
            if(_value != null)
            {
                JSonToData(BattleBGTable, _value);
            }

            AS_Log.Log("Parse Event");
            _value = JObj.GetValue("Event");
            if(_value != null)
            {
                JSonToData(EventTable, _value);
            }

            AS_Log.Log("Parse Other");
            _value = JObj.GetValue("Other");
            if(_value != null)
            {
                JSonToData(OtherTable, _value);
            }

            AS_Log.Log("Parse Voice");
            _value = JObj.GetValue("Voice");
            if(_value != null)
            {
                JSonToData(VoiceTable, _value);
            }
        }
        else
        {
            AS_Log.Log("Parse CharFull");
            _value = JObj.GetValue("CharFull");
            if(_value != null)
            {
                // In the object format, integer-keyed categories go through the int overload of
                // newJSonToData, which parses each property name as the id.
                newJSonToData(CharTable, _value);
            }

            AS_Log.Log("Parse CutIn");
            _value = JObj.GetValue("CutIn");
            if(_value != null)
            {
                newJSonToData(CharCutInTable, _value);
            }

            AS_Log.Log("Parse BattleChar");
            _value = JObj.GetValue("BattleChar");
            if(_value != null)
            {
                newJSonToData(BattleCharTable, _value);
            }

            AS_Log.Log("Parse CharBox");
            _value = JObj.GetValue("CharBox");
            if(_value != null)
            {
                newJSonToData(CharBoxTable, _value);
            }

            AS_Log.Log("Parse GameData");
            _value = JObj.GetValue("GameData");
            if(_value != null)
            {
                newJSonToData(GameDataTable, _value);
            }

            AS_Log.Log("Parse BattleEffect");
            _value = JObj.GetValue("BattleEffect");
            if(_value != null)
            {
                newJSonToData(BattleEffectTable, _value);
            }

            AS_Log.Log("Parse QuestIcon");
            _value = JObj.GetValue("QuestIcon");
            if(_value != null)
            {
                newJSonToData(QuestIconTable, _value);
            }

            AS_Log.Log("Parse QuestLayer");
            _value = JObj.GetValue("QuestLayer");
            if(_value != null)
            {
                newJSonToData(QuestLayerTable, _value);
            }

            AS_Log.Log("Parse BGM");
            _value = JObj.GetValue("BGM");
            if(_value != null)
            {
                newJSonToData(BGMTable, _value);
            }

            AS_Log.Log("Parse ZoneMap");
            _value = JObj.GetValue("ZoneMap");
            if(_value != null)
            {
                newJSonToData(ZoneMapTable, _value);
            }

            AS_Log.Log("Parse BattleBG");
            _value = JObj.GetValue("BattleBG");
            if(_value != null)
            {
                newJSonToData(BattleBGTable, _value);
            }

            AS_Log.Log("Parse event");
            _value = JObj.GetValue("Event");
            if(_value != null)
            {
                newJSonToData(EventTable, _value);
            }

            AS_Log.Log("Parse Other");
            _value = JObj.GetValue("Other");
            if(_value != null)
            {
                newJSonToData(OtherTable, _value);
            }

            AS_Log.Log("Parse Voice");
            _value = JObj.GetValue("Voice");
            if(_value != null)
            {
                newJSonToData(VoiceTable, _value);
            }

            // Sound and Drama have no array-format branch, so a manifest in that format leaves
            // these two tables empty.
            AS_Log.Log("Parse Sound");
            _value = JObj.GetValue("Sound");
            if(_value != null)
            {
                newJSonToData(SoundTable, _value);
            }

            AS_Log.Log("Drama Drama");
            _value = JObj.GetValue("Drama");
            if(_value != null)
            {
                newJSonToData(DramaTable, _value);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        AS_Log.Log("GetJSONUpdate - end");
        // Reaching this line means every present category was parsed, and loadedSource tells
        // pollers the server tables are ready.
        loadedSource = true;
    }

    //JsonをJson用Dictionaryにする
    private void JSonToData(Dictionary<int, string> list, JSONValue _value)
    {
        // The array-format parser for integer keys. For [{"id":5,"md5":"ab"},{"md5":"cd"}] the
        // table ends as {5:"ab"}, because the second entry has no id. Field names are matched
        // without regard to case, and entries that are not objects are skipped.
        if(_value.Type == JSONValueType.Array)
        {
            AS_Log.Log("Source value Length " + _value.Array.Length);

            if(_value.Array.Length > 0)
            {
                // The table is cleared only when the array has entries, so an empty array leaves
                // whatever the table already held.
                list.Clear();
                foreach(JSONValue val in _value.Array)
                {
                    if(val.Type == JSONValueType.Object)
                    {
                        int keyVal = -1;
                        string md5Val = string.Empty;
                        foreach(System.Collections.Generic.KeyValuePair<string, JSONValue> item in val.Obj)
                        {
                            if(string.Compare(item.Key, "id", true) == 0)
                            {
                                // The JSON number is cast to int, which truncates toward zero, so
                                // an id of 3.9 becomes key 3.
                                keyVal = (int)item.Value.Number;
                            }
                            else if(string.Compare(item.Key, "md5", true) == 0)
                            {
                                md5Val = item.Value.Str;
                            }
                        }

                        // keyVal starts at -1, so an entry without an "id" field, or with a
                        // negative id, is dropped. An entry with no "md5" field is stored with an
                        // empty hash.
                        if(keyVal >= 0)
                        {
                            // Add requires the ids in one array to be unique, because a repeated
                            // id makes Add throw partway through the table.
                            list.Add(keyVal, md5Val);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// JSonToDataSp handles QuestIcon ids, which are strings. The "QuestIcon_" text is removed and
    /// the rest is parsed as an integer, so "QuestIcon_12" becomes key 12.
    /// </summary>
    private void JSonToDataSp(Dictionary<int, string> list, JSONValue _value)
    {
        if(_value.Type == JSONValueType.Array)
        {
            AS_Log.Log("Source value Length " + _value.Array.Length);

            if(_value.Array.Length > 0)
            {
                list.Clear();
                foreach(JSONValue val in _value.Array)
                {
                    if(val.Type == JSONValueType.Object)
                    {
                        int keyVal = -1;
                        string md5Val = string.Empty;
                        foreach(System.Collections.Generic.KeyValuePair<string, JSONValue> item in val.Obj)
                        {
                            if(string.Compare(item.Key, "id", true) == 0)
                            {
                                if(!int.TryParse(item.Value.Str.Replace("QuestIcon_", string.Empty), out keyVal))
                                {
                                    // An id that does not parse after stripping, such as
                                    // "QuestIcon_A", falls back to 0. Because 0 passes the later
                                    // check, such entries land on key 0 instead of being dropped.
                                    keyVal = 0;
                                }
                            }
                            else if(string.Compare(item.Key, "md5", true) == 0)
                            {
                                md5Val = item.Value.Str;
                            }
                        }

                        if(keyVal >= 0)
                        {
                            // Writing through the indexer means a repeated id overwrites the
                            // earlier hash, so the last entry wins.
                            list[keyVal] = md5Val;
                        }
                    }
                }
            }
        }
    }

    //JsonをJson用Dictionaryにする
    private void JSonToData(Dictionary<string, string> list, JSONValue _value)
    {
        // The same array parser for string-keyed tables. Here the id is taken as the JSON string
        // itself, with no conversion.
        if(_value.Type == JSONValueType.Array)
        {
            AS_Log.Log("Source value Length " + _value.Array.Length);

            if(_value.Array.Length > 0)
            {
                list.Clear();
                foreach(JSONValue val in _value.Array)
                {
                    if(val.Type == JSONValueType.Object)
                    {
                        string keyVal = string.Empty;
                        string md5Val = string.Empty;
                        foreach(System.Collections.Generic.KeyValuePair<string, JSONValue> item in val.Obj)
                        {
                            if(string.Compare(item.Key, "id", true) == 0)
                            {
                                keyVal = item.Value.Str;
                            }
                            else if(string.Compare(item.Key, "md5", true) == 0)
                            {
                                md5Val = item.Value.Str;
                            }
                        }
                        // An entry whose id is missing or empty is dropped. As in the int
                        // overload, Add requires the remaining ids to be unique.
                        if(keyVal != string.Empty)
                        {
                            list.Add(keyVal, md5Val);
                        }
                    }
                }
            }
        }
    }

    ///
    /// 【新】
    /// JsonをJson用Dictionaryにする
    ///
    private void newJSonToData(Dictionary<int, string> list, JSONValue _value)
    {
        // The object-format parser for integer keys. It never clears the table, so the caller has
        // to empty it first, as LoadSource and WaitDataAndStart do.
        foreach(System.Collections.Generic.KeyValuePair<string, JSONValue> item in _value.Obj) 
        {
            // Only names that parse to a non-negative integer are stored. "5" is added, "-3" is
            // skipped, and "00" is also skipped because it parses to 0 but is not exactly "0". A
            // name that is not an integer at all makes int.Parse throw.
            if(int.Parse(item.Key) > 0 || item.Key == "0")
            {
                list.Add(int.Parse(item.Key), item.Value.Str);
            }
        }

        AS_Log.Log("Source value Length " + list.Count);
    }

    ///
    /// 【新】
    /// JsonをJson用Dictionaryにする
    ///
    private void newJSonToData(Dictionary<string, string> list, JSONValue _value)
    {
        // Every property name becomes a key and every value is read as a string. As with the int
        // overload, nothing is cleared here, so adding an id already in the table throws.
        foreach(System.Collections.Generic.KeyValuePair<string, JSONValue> item in _value.Obj) 
        {
            list.Add(item.Key, item.Value.Str);
        }

        AS_Log.Log("Source value Length " + list.Count);
    }

    //ローカルから読み込む事前情報
    private IEnumerator GetLocalJSONUpdate()
    {
        // GetLocalJSONUpdate mirrors GetJSONUpdate but reads the LOCAL manifest into the Local
        // tables and signals only through loadedLocal. It has no validity flag, so an unreadable
        // file simply leaves the Local tables empty.
        string url = Application.persistentDataPath;
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            url += LOCAL_FILEIOS;
        }
        else
        {
            url += LOCAL_FILENAME;
        }

        string dataText;

        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            yield return null;
            StreamReader sr = null;
            // 通常ロード
            try
            {
                sr = File.OpenText(url);
				
            }
            catch(System.Exception e)
            {
                AS_Log.Error("ERROR: Data parsing error. File:" + url);
                AS_Log.Error("Exception:" + e.ToString());
                // Failing to open the file still ends the load. WaitDataAndStart then sets loaded,
                // so a device with no local manifest starts with empty Local tables.
                loadedLocal = true;
                yield break;
            }

            dataText = sr.ReadToEnd();
            sr.Close();
            sr.Dispose();
        }
        else
        {
            url = "file://" + url;
            WWW www = new WWW(url);
            float elapsedTime = 0.0f;
            while(!www.isDone)
            {
                elapsedTime += Time.deltaTime;
                if(elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
                {
                    break;
                }
                yield return null;
            }

            if(!www.isDone || !string.IsNullOrEmpty(www.error))
            {
                AS_Log.Log("Error or time out : " + www.error);
                loadedLocal = true;
                yield break;
            }

            dataText = www.text;
        }

        // A parse failure is handled like a missing file, so the Local tables stay as ClearLocal
        // left them.
        JSONObject JObj = JSONObject.Parse(dataText);
        if(JObj == null)
        {
            AS_Log.Error("Invalid file: " + url);
            loadedLocal = true;
            yield break;
        }

        AS_Log.Log("Parse local table ---------------------------------------------");
        /////////////////////////////////////////////////////////////////////////
        JSONValue _value = JObj.GetValue("Version");
        // Save always writes Version 1.0, so a file it produced goes to the object-format branch.
        // The array branch handles only files with no Version or a Version of 0.
        if((_value == null) || (_value.Number ==0))
        {
            AS_Log.Log("Parse CharFull");
            _value = JObj.GetValue("CharFull");
            if(_value != null)
            {
                JSonToData(CharTableLocal, _value);
            }

            AS_Log.Log("Parse CutIn");
            _value = JObj.GetValue("CutIn");
            if(_value != null)
            {
                JSonToData(CharCutInTableLocal, _value);
            }

            AS_Log.Log("Parse BattleChar");
            _value = JObj.GetValue("BattleChar");
            if(_value != null)
            {
                JSonToData(BattleCharTableLocal, _value);
            }

            AS_Log.Log("Parse CharBox");
            _value = JObj.GetValue("CharBox");
            if(_value != null)
            {
                JSonToData(CharBoxTableLocal, _value);
            }

            AS_Log.Log("Parse GameData");
            _value = JObj.GetValue("GameData");
            if(_value != null)
            {
                JSonToData(GameDataTableLocal, _value);
            }

            AS_Log.Log("Parse BattleEffect");
            _value = JObj.GetValue("BattleEffect");
            if(_value != null)
            {
                JSonToData(BattleEffectTableLocal, _value);
            }

            AS_Log.Log("Parse QuestIcon");
            _value = JObj.GetValue("QuestIcon");
            if(_value != null)
            {
                // The same prefix handling as for the server manifest applies to QuestIcon ids in
                // an array-format local file.
                JSonToDataSp(QuestIconTableLocal, _value);  //注意処理必要
            }

            AS_Log.Log("Parse QuestLayer");
            _value = JObj.GetValue("QuestLayer");
            if(_value != null)
            {
                JSonToData(QuestLayerTableLocal, _value);
            }

            AS_Log.Log("Parse BGM");
            _value = JObj.GetValue("BGM");
            if(_value != null)
            {
                JSonToData(BGMTableLocal, _value);
            }

            AS_Log.Log("Parse ZoneMap");
            _value = JObj.GetValue("ZoneMap");
            if(_value != null)
            {
                JSonToData(ZoneMapTableLocal, _value);
            }

            AS_Log.Log("Parse BattleBG");
            _value = JObj.GetValue("BattleBG");
            if(_value != null)
            {
                JSonToData(BattleBGTableLocal, _value);
            }

            AS_Log.Log("Parse Event");
            _value = JObj.GetValue("Event");
            if(_value != null)
            {
                JSonToData(EventTableLocal, _value);
            }

            AS_Log.Log("Parse Other");
            _value = JObj.GetValue("Other");
            if(_value != null)
            {
                JSonToData(OtherTableLocal, _value);
            }

            AS_Log.Log("Parse Voice");
            _value = JObj.GetValue("Voice");
            if(_value != null)
            {
                JSonToData(VoiceTableLocal, _value);
            }
        }
        else
        {
            AS_Log.Log("Parse CharFull");
            _value = JObj.GetValue("CharFull");
            if(_value != null)
            {
                newJSonToData(CharTableLocal, _value);
            }

            AS_Log.Log("Parse CutIn");
            _value = JObj.GetValue("CutIn");
            if(_value != null)
            {
                newJSonToData(CharCutInTableLocal, _value);
            }

            AS_Log.Log("Parse BattleChar");
            _value = JObj.GetValue("BattleChar");
            if(_value != null)
            {
                newJSonToData(BattleCharTableLocal, _value);
            }

            AS_Log.Log("Parse CharBox");
            _value = JObj.GetValue("CharBox");
            if(_value != null)
            {
                newJSonToData(CharBoxTableLocal, _value);
            }

            AS_Log.Log("Parse GameData");
            _value = JObj.GetValue("GameData");
            if(_value != null)
            {
                newJSonToData(GameDataTableLocal, _value);
            }

            AS_Log.Log("Parse BattleEffect");
            _value = JObj.GetValue("BattleEffect");
            if(_value != null)
            {
                newJSonToData(BattleEffectTableLocal, _value);
            }

            AS_Log.Log("Parse QuestIcon");
            _value = JObj.GetValue("QuestIcon");
            if(_value != null)
            {
                newJSonToData(QuestIconTableLocal, _value);
            }

            AS_Log.Log("Parse QuestLayer");
            _value = JObj.GetValue("QuestLayer");
            if(_value != null)
            {
                newJSonToData(QuestLayerTableLocal, _value);
            }

            AS_Log.Log("Parse BGM");
            _value = JObj.GetValue("BGM");
            if(_value != null)
            {
                newJSonToData(BGMTableLocal, _value);
            }

            AS_Log.Log("Parse ZoneMap");
            _value = JObj.GetValue("ZoneMap");
            if(_value != null)
            {
                newJSonToData(ZoneMapTableLocal, _value);
            }

            AS_Log.Log("Parse BattleBG");
            _value = JObj.GetValue("BattleBG");
            if(_value != null)
            {
                newJSonToData(BattleBGTableLocal, _value);
            }

            AS_Log.Log("Parse Event");
            _value = JObj.GetValue("Event");
            if(_value != null)
            {
                newJSonToData(EventTableLocal, _value);
            }

            AS_Log.Log("Parse Other");
            _value = JObj.GetValue("Other");
            if(_value != null)
            {
                newJSonToData(OtherTableLocal, _value);
            }

            AS_Log.Log("Parse Voice");
            _value = JObj.GetValue("Voice");
            if(_value != null)
            {
                newJSonToData(VoiceTableLocal, _value);
            }

            AS_Log.Log("Parse Sound");
            _value = JObj.GetValue("Sound");
            if(_value != null)
            {
                newJSonToData(SoundTableLocal, _value);
            }

            AS_Log.Log("Parse Drama");
            _value = JObj.GetValue("Drama");
            if(_value != null)
            {
                newJSonToData(DramaTableLocal, _value);
            }
        }
        /////////////////////////////////////////////////////////////////////////
        AS_Log.Log("GetLocalJSONUpdate - end");
        // Setting loadedLocal on this last line is what releases the waiting loop in
        // WaitDataAndStart.
        loadedLocal = true;
    }

    //ローカル読み込み完了後に読み込む処理
    private IEnumerator WaitDataAndStart()
    {
        // The Local tables are cleared first because the object-format parser only adds entries,
        // and reloading onto filled tables would collide on every existing id.
        ClearLocal();
        StartCoroutine(GetLocalJSONUpdate());

        while(true)
        {
            // The loop polls the flag once per frame through the singleton. For the surviving
            // instance, Instance is this object, so it sees the flag that GetLocalJSONUpdate sets.
            if(Instance.loadedLocal)
            {
                break;
            }
            yield return null;
        }

        // loaded is the signal other code waits for; it is raised only after the Local tables are
        // complete, or known to be empty.
        loaded = true;
    }
    /// <summary>
    /// ローカルからの読み込みを開始
    /// </summary>
    public void LoadData()
    {
        // The flags are reset before the coroutine starts, so a caller polling loaded right after
        // LoadData never sees the result of an earlier load.
        loaded = false;
        loadedLocal = false;
        sourceValid = false;

        //ローカルからの読み込み処理開始
        StartCoroutine("WaitDataAndStart");
    }

    ///
    /// MD5情報を保存
    /// 
    public void Md5CharFull(int id, string md5)
    {
        // Each Md5 method records the hash of an asset that has just been stored on the device.
        // The change lives only in memory until Save writes the Local tables to disk.
        AddMd5(CharTableLocal, id, md5);
        AS_Log.Log("##### Add " + id + " + " + md5);
    }
    public void Md5CharCutIn(int id, string md5)
    {
        AddMd5(CharCutInTableLocal, id, md5);
        AS_Log.Log("##### Add cutIn" + id + " + " + md5);
    }
    public void Md5BattleChar(int id, string md5)
    {
        AddMd5(BattleCharTableLocal, id, md5);
        AS_Log.Log("##### Add BattleChar " + id + " + " + md5);
    }
    public void Md5CharBox(int id, string md5)
    {
        AddMd5(CharBoxTableLocal, id, md5);
        AS_Log.Log("##### Add CharBox " + id + " + " + md5);
    }
    public void Md5GameData(string id, string md5)
    {
        AddMd5(GameDataTableLocal, id, md5);
        AS_Log.Log("##### Add GameData " + id + " + " + md5);
    }
    public void Md5BattleEffect(string id, string md5)
    {
        AddMd5(BattleEffectTableLocal, id, md5);
        AS_Log.Log("##### Add BattleEffect " + id + " + " + md5);
    }
    public void Md5QuestIcon(int id, string md5)
    {
        AddMd5(QuestIconTableLocal, id, md5);
        AS_Log.Log("##### Add QuestIcon " + id + " + " + md5);
    }
    public void Md5QuestLayer(string id, string md5)
    {
        AddMd5(QuestLayerTableLocal, id, md5);
        AS_Log.Log("##### Add QuestLayer " + id + " + " + md5);
    }
    public void Md5BGM(string id, string md5)
    {
        AddMd5(BGMTableLocal, id, md5);
        AS_Log.Log("##### Add BGM " + id + " + " + md5);
    }
    public void Md5ZoneMap(string id, string md5)
    {
        AddMd5(ZoneMapTableLocal, id, md5);
        AS_Log.Log("##### Add Zone " + id + " + " + md5);
    }
    public void Md5BattleBG(string id, string md5)
    {
        AddMd5(BattleBGTableLocal, id, md5);
        AS_Log.Log("##### Add battle " + id + " + " + md5);
    }
    public void Md5Event(string id, string md5)
    {
        AddMd5(EventTableLocal, id, md5);
        AS_Log.Log("##### Add Event " + id + " + " + md5);
    }
    public void Md5Other(string id, string md5)
    {
        AddMd5(OtherTableLocal, id, md5);
        AS_Log.Log("##### Add Other " + id + " + " + md5);
    }
    public void Md5Voice(string id, string md5)
    {
        AddMd5(VoiceTableLocal, id, md5); 
        AS_Log.Log("##### Add Voice " + id + " + " + md5);
    }
    public void Md5Sound(string id, string md5)
    {
        AddMd5(SoundTableLocal, id, md5);
        AS_Log.Log("##### Add Sound " + id + " + " + md5);
    }
    public void Md5Drama(string id, string md5)
    {
        AddMd5(DramaTableLocal, id, md5);
        AS_Log.Log("##### Add Drama " + id + " + " + md5);
    }

    //MD5を追加していく
    public void AddMd5(Dictionary<int, string> List, int id, string md5)
    {
        // AddMd5 replaces any existing hash for the id, so calling it with (7,"aa") and then
        // (7,"bb") leaves 7 mapped to "bb".
        string val;
        if(List.TryGetValue(id, out val))
        {
            List.Remove(id);
        }
        List.Add(id, md5);
    }
    //MD5を追加していく
    public void AddMd5(Dictionary<string, string> List, string id, string md5)
    {
        // The same replace-or-insert rule for string ids. A null id makes TryGetValue throw before
        // anything changes.
        string val;
        if(List.TryGetValue(id, out val))
        {
            List.Remove(id);
        }
        List.Add(id, md5);
    }

    ///
    /// MD5比較用
    /// サーバーと端末内のMD5を比較する
    ///
    public bool CompareCharFull(int id)
    {
        // Every Compare method returns true when the asset needs no download, meaning the server
        // lists no hash for it or the two hashes match, and false when it should be fetched.
        return CompareMD5(id, CharTable, CharTableLocal);
    }
    public bool CompareCutIn(int id)
    {
        return CompareMD5(id, CharCutInTable, CharCutInTableLocal);
    }
    public bool CompareBattleChar(int id)
    {
        return CompareMD5(id, BattleCharTable, BattleCharTableLocal);
    }
    public bool CompareCharBox(int id)
    {
        return CompareMD5(id, CharBoxTable, CharBoxTableLocal);
    }
    public bool CompareGameData(string id)
    {
        return CompareMD5(id, GameDataTable, GameDataTableLocal);
    }
    public bool CompareBattleEffect(string id)
    {
        return CompareMD5(id, BattleEffectTable, BattleEffectTableLocal);
    }
    public bool CompareQuestIcon(int id)
    {
        return CompareMD5(id, QuestIconTable, QuestIconTableLocal);
    }
    public bool CompareQuestLayer(string id)
    {
        return CompareMD5(id, QuestLayerTable, QuestLayerTableLocal);
    }
    public bool CompareBGM(string id)
    {
        return CompareMD5(id, BGMTable, BGMTableLocal);
    }
    public bool CompareZoneMap(string id)
    {
        return CompareMD5(id, ZoneMapTable, ZoneMapTableLocal);
    }
    public bool CompareBattleBG(string id)
    {
        return CompareMD5(id, BattleBGTable, BattleBGTableLocal);
    }
    public bool CompareEvent(string id)
    {
        return CompareMD5(id, EventTable, EventTableLocal);
    }
    public bool CompareOther(string id)
    {
        return CompareMD5(id, OtherTable, OtherTableLocal);
    }
    public bool CompareVoice(string id)
    {
        return CompareMD5(id, VoiceTable, VoiceTableLocal);
    }
    public bool CompareSound(string id)
    {
        return CompareMD5(id, SoundTable, SoundTableLocal);
    }
    public bool CompareDrama(string id)
    {
        return CompareMD5(id, DramaTable, DramaTableLocal);
    }

    //サーバー側に見つからなかったらtrue、端末内に見つからなかったらfalse
    public bool CompareMD5(int id, Dictionary<int, string> ListSource, Dictionary<int, string> ListLocal)
    {
        // CompareMD5 works through three cases. If the id is absent from the server table the
        // result is true, since there is nothing to compare against. If it is on the server but
        // absent locally the result is false. Otherwise the two hashes are compared, so server
        // "ab" against local "ab" is true and "ab" against "cd" is false.
        string next;
        if(!ListSource.TryGetValue(id, out next))
        {
            return true;
        }
        
        string current;
        if(!ListLocal.TryGetValue(id, out current))
        {
            return false;
        }

        // string.Compare is case-sensitive here, so "AB" and "ab" count as different hashes and
        // would lead to a new download.
        return (string.Compare(next, current) == 0);
    }
    //MD5比較用
    public bool CompareMD5(string id, Dictionary<string, string> ListSource, Dictionary<string, string> ListLocal)
    {
        // The string-keyed overload follows the same three cases; a null id makes TryGetValue
        // throw.
        string next;
        if(!ListSource.TryGetValue(id, out next))
        {
            return true;
        }

        string current;
        if(!ListLocal.TryGetValue(id, out current))
        {
            return false;
        }

        return (string.Compare(next, current) == 0);
    }

    //ローカルファイルに保存していく
    public void Save()
    {
        // Save writes all sixteen Local tables as JSON objects keyed by id, overwriting the whole
        // local manifest. Server tables are never saved.
        JSONObject save = new JSONObject();

        // A nonzero Version makes the next GetLocalJSONUpdate parse this file with the
        // object-format readers.
        save["Version"]     = 1.0;
        save["CharFull"]    = DataToJSon(CharTableLocal);
        save["CutIn"]       = DataToJSon(CharCutInTableLocal);
        save["CharBox"]     = DataToJSon(CharBoxTableLocal);
        save["BattleChar"]  = DataToJSon(BattleCharTableLocal);
        save["GameData"]    = DataToJSon(GameDataTableLocal);
        save["BattleEffect"]= DataToJSon(BattleEffectTableLocal);
        save["QuestIcon"]   = DataToJSon(QuestIconTableLocal);
        save["QuestLayer"]  = DataToJSon(QuestLayerTableLocal);
        save["BGM"]         = DataToJSon(BGMTableLocal);
        save["ZoneMap"]     = DataToJSon(ZoneMapTableLocal);
        save["BattleBG"]    = DataToJSon(BattleBGTableLocal);
        save["Event"]       = DataToJSon(EventTableLocal);
        save["Other"]       = DataToJSon(OtherTableLocal);
        save["Voice"]       = DataToJSon(VoiceTableLocal);
        save["Sound"]       = DataToJSon(SoundTableLocal);
        save["Drama"]       = DataToJSon(DramaTableLocal);

        ////////////////////////////////////////////////////
        string filename = Application.persistentDataPath;
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            filename += LOCAL_FILEIOS;
        }
        else
        {
            filename += LOCAL_FILENAME;
        }

        // File.WriteAllText replaces the entire file, so any entry not in the Local tables at this
        // moment is lost from disk.
        File.WriteAllText(filename, save.ToTabString());
    }
    //DictionaryをJSONにする
    private JSONObject DataToJSon(Dictionary<int, string> List)
    {
        // Integer keys are written as their decimal text, for example 12 becomes "12", and
        // newJSonToData reads them back with int.Parse, so the round trip restores the same keys.
        JSONObject json = new JSONObject();
        foreach(System.Collections.Generic.KeyValuePair<int, string> it in List)
        {
            json[it.Key.ToString()] = it.Value;
        }

        return json;
    }
    //DictionaryをJSONにする
    private JSONObject DataToJSon(Dictionary<string, string> List)
    {
        JSONObject json = new JSONObject();
        foreach(System.Collections.Generic.KeyValuePair<string, string> it in List)
        {
            // String keys are written as they are, so reading the file back gives the same keys
            // and hashes.
            json[it.Key] = it.Value;
        }

        return json;
    }

    //特に使ってない
    public void ValiLocalMD5()
    {
    }

    //簡易的にファイルを修復するだけの処理
    public void FileRestore()
    {

        #region
        // 現在保持されているファイルバージョンをクリア
        FileVersion = string.Empty;
        // SaveFileVersion copies the now-empty FileVersion to LocalFileVersion and writes an empty
        // local version file. CompareFileVersion then returns false until a new server version is
        // loaded.
        SaveFileVersion();
        #endregion

        // An empty local manifest is written with the same category names and Version that Save
        // uses, so the next local load parses it as valid and yields empty tables.
        JSONObject save = new JSONObject();
        save["Version"]     = 1.0;
        save["CharFull"]    = new JSONObject();
        save["CutIn"]       = new JSONObject();       
        save["CharBox"]     = new JSONObject();      
        save["BattleChar"]  = new JSONObject();  
        save["GameData"]    = new JSONObject();    
        save["BattleEffect"]= new JSONObject();
        save["QuestIcon"]   = new JSONObject();   
        save["QuestLayer"]  = new JSONObject(); 
        save["BGM"]         = new JSONObject();        
        save["ZoneMap"]     = new JSONObject();    
        save["BattleBG"]    = new JSONObject();   
        save["Event"]       = new JSONObject();      
        save["Other"]       = new JSONObject();      
        save["Voice"]       = new JSONObject();      
        save["Sound"]       = new JSONObject();      
        save["Drama"]       = new JSONObject();      

        ////////////////////////////////////////////////////
        string filename = Application.persistentDataPath;
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            filename += LOCAL_FILEIOS;
        }
        else
        {
            filename += LOCAL_FILENAME;
        }

        // After the disk write, ClearLocal empties the memory copy as well, so every Compare call
        // reports a needed download wherever the server lists a hash.
        File.WriteAllText(filename, save.ToTabString());

        //メモリクリア
        ClearLocal();
    }

    #region 以下 検閲ファイルバージョン管理用の処理

    /// <summary>
    /// OTAからダウンロードされた画像ファイルのリストバージョン情報(ファイル単位)をローカルから読み込む処理の開始
    /// </summary>
    public void LoadLocalVersion()
    {
        // The flag is reset before the coroutine starts, so polling loadedVersionLocal right after
        // this call waits for the new read.
        loadedVersionLocal = false;
        StartCoroutine(coLoadFileVersion(true));
    }

    /// <summary>
    /// OTAからダウンロードされた画像ファイルのリストバージョン情報(ファイル単位)を取ってくる
    /// </summary>
    public void LoadSourceVersion()
    {
        loadedVersionSource = false;
        StartCoroutine(coLoadFileVersion(false));
    }

    /// <summary>
    /// バージョン情報読み込みコルーチン
    /// </summary>
    /// <param name="local">ローカルのバージョン情報を読み込むか</param>
    private IEnumerator coLoadFileVersion(bool local)
    {
        // coLoadFileVersion reads one version text file, chosen by local, into LocalFileVersion or
        // FileVersion. Both failure paths store an empty string and still raise the matching flag.
        string url = Application.persistentDataPath;
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            // When local is false the server version file is read, and when it is true the local
            // one is read; the iPhone rule matches the other loaders.
            url += (!local) ? FILEIOS_VERSION : LOCAL_FILEIOS_VERSION;
        }
        else
        {
            url += (!local) ? FILE_VERSION : LOCAL_FILE_VERSION;
        }

        if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            yield return null;
            StreamReader sr = null;
            // 通常ロード
            try
            {
                sr = File.OpenText(url);
    			
            }
            catch(System.Exception e)
            {
                AS_Log.Error("ERROR: Data parsing error. File:" + url);
                AS_Log.Error("Exception:" + e.ToString());
                // An unreadable file is recorded as an empty version, which CompareFileVersion
                // treats as "not the same" on the server side.
                if (local)
                {
                    LocalFileVersion = string.Empty;
                    loadedVersionLocal = true;
                }
                else
                {
                    FileVersion = string.Empty;
                    loadedVersionSource = true;
                }
                yield break;
            }

            if (local)
            {
                // The whole file text becomes the version, so a trailing line break in one file
                // but not the other makes the two versions differ.
                LocalFileVersion = sr.ReadToEnd();
            }
            else
            {
                FileVersion = sr.ReadToEnd();
            }
            sr.Close();
            sr.Dispose();
        }
        else
        {
            url = "file://" + url;
            WWW www = new WWW(url);
            float elapsedTime = 0.0f;
            while(!www.isDone)
            {
                elapsedTime += Time.deltaTime;
                if(elapsedTime > AS_Define.DEFAULT_READ_TIMEOUT)
                {
                    break;
                }
                yield return null;
            }

            if(!www.isDone || !string.IsNullOrEmpty(www.error))
            {
                AS_Log.Log("Error or time out : " + www.error);
                if (local)
                {
                    LocalFileVersion = string.Empty;
                    loadedVersionLocal = true;
                }
                else
                {
                    FileVersion = string.Empty;
                    loadedVersionSource = true;
                }
                yield break;
            }

            if (local)
            {
                LocalFileVersion = www.text;
            }
            else
            {
                FileVersion = www.text;
            }
        }

        // On success the flag is raised only after the version string has been stored, so a poller
        // that sees the flag can read the string at once.
        if (local)
        {
            loadedVersionLocal = true;
        }
        else
        {
            loadedVersionSource = true;
        }
    }

    /// <summary>
    /// OTAからダウンロードされたバージョンが同一か？を返す
    /// </summary>
    /// <returns>！同一→false　同一→true</returns>
    public bool CompareFileVersion()
    {
        // An empty or missing server version never counts as a match, even when LocalFileVersion
        // is also empty.
        if (string.IsNullOrEmpty(FileVersion)) return false;

        // The two strings are compared case-sensitively and in full, so "12" and "12\n" are not
        // the same version.
        return (string.Compare(LocalFileVersion, FileVersion) == 0);
    }

    /// <summary>
    /// ローカルのファイルバージョン情報を上書きセーブ
    /// </summary>
    public void SaveFileVersion()
    {
        // FileVersion should already hold the server version, usually after LoadSourceVersion has
        // finished, because that value becomes the saved local version.
        LocalFileVersion = FileVersion;

        string filename = Application.persistentDataPath;
        if(Application.platform == RuntimePlatform.IPhonePlayer || AS_GlobalData.Instance.isDebugIPhoneAssetBundle)
        {
            filename += LOCAL_FILEIOS_VERSION;
        }
        else
        {
            filename += LOCAL_FILE_VERSION;
        }
        // The server version text is written unchanged, so the next LoadLocalVersion reads back
        // exactly the string that CompareFileVersion compared.
        File.WriteAllText(filename, FileVersion);
    }

    #endregion

}
