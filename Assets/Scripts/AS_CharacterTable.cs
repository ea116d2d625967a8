/*
 * Loads character definitions from a JSON data file into one table that lives for the whole
 * process, and answers lookups by character ID. A single AS_CharacterTable component is found or
 * created on first access and kept across scene loads. Its Start calls LoadData, which clears both
 * maps, sets loaded to false and passes ParseCharacterTable to AS_DataFile.Read as a callback.
 * ParseCharacterTable turns each row object into an AS_CharacterDefine through
 * ParseCharacterJSONObject, which also records fullPicAlias entries along the way; it then sets
 * loaded and asks AS_GlobalData to update its heart list. The maps are filled only when that
 * callback runs, so callers should check loaded first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

/// <summary>
/// Holds a character's voice entries for four situations, each a list of strings filled from the
/// row's "voice" object; a situation absent from the row keeps an empty list.
/// </summary>
public class AS_CharacterVoiceDefine
{
    public List<string> Appear = new List<string>();
    public List<string> Attack = new List<string>();
    public List<string> Skill = new List<string>();
    public List<string> Win = new List<string>();

    public AS_CharacterVoiceDefine()
    {
    }

    /// <summary>
    /// Empties the four lists in place, keeping the same list objects, which is what
    /// AS_CharacterDefine.Reset relies on.
    /// </summary>
    public void Clear()
    {
        Appear.Clear();
        Attack.Clear();
        Skill.Clear();
        Win.Clear();
    }
}

/// <summary>
/// One character row. ParseCharacterJSONObject sets fields one key at a time, so a key missing from
/// a row keeps the field initializer's value, e.g. AlbumFlag stays true and maxSyncBase stays
/// AS_Define.DEFAULT_MAX_SYNC_RATE.
/// </summary>
public class AS_CharacterDefine
{
    /// <summary>
    /// Slot 0 defaults to a prefab name and the other slots are empty. Indexes must be in
    /// 0..MAX_EFFECT_FILE-1, or the array access throws.
    /// </summary>
    private string[] effectFile = { "Effect01Prefab", string.Empty, string.Empty };
	/// <summary>
	/// This must equal effectFile's length; the parser writes only slots 1 and 2, so slot 0 keeps
	/// its initial value.
	/// </summary>
	public static readonly int MAX_EFFECT_FILE = 3;
    public AS_CharacterDefine()
	{
	}

    public string GetEffectFile(int i)
    {
        return effectFile[i];
    }

    public void SetEffectFile(int i, string file)
    {
        effectFile[i] = file;
    }
    
	/// <summary>
	/// Numbers and offsets return to zero, name becomes an empty string, and type1 and element1
	/// become fixed enum members; effectFile is not touched by Reset.
	/// </summary>
	public void Reset() {

		ID = 0;
		rare = 0;
		name = String.Empty;
		sex = 0;
		type1 = AS_UnitType.NONE;
		race = 0;
		race2 = 0;
		element1 = AS_Element.ELE_FIRE;
		size = 0;
		cost = 0;
		maxLevel = 0;
		// This restores the same default of 70 as the field initializer, and Reset must keep the
		// two in step.
		maxSyncBase = AS_Define.DEFAULT_MAX_SYNC_RATE;
		leaderSkill = 0;
		skill = 0;
		skillUpGroup = 0;
		SP = 0;
		maxSkillLevel = 0;
		expTableID = 0;
		terrainSkillPool = 0;
		fixedPrice = 0;
		fixedExp = 0;
		UltraFlag = false;
        // AlbumFlag resets to true, matching its initializer, while the other flags reset to
        // false.
        AlbumFlag = true;
		cutInOffsetX = 0f;
		barrierOffsetX = 0f;
		barrierOffsetY = 0f;

        // Voice and abilityList are cleared in place rather than replaced, so anyone holding a
        // reference sees them emptied.
        Voice.Clear();
        abilityList.Clear();
        
        syncGroup = 0;
        keepFoodAdd = 0;
        foodHpAdd = 0;
        foodAtkAdd = 0;
        foodDefAdd = 0;
        foodHelAdd = 0;

        downType = 0;

        spCard       = 0;
        recyclePoint = 0;
	}

    public int ID;
	public int rare;
	public string name;
    public int sex;
    public AS_UnitType type1;
	public int race;
	public int race2;
    public AS_Element element1;
    public int size;
	public int cost;
	public int maxLevel;
	/// <summary>
	/// A row's "maxSyncBase" key overrides this starting value.
	/// </summary>
	public int maxSyncBase = AS_Define.DEFAULT_MAX_SYNC_RATE;
	public int leaderSkill;
	public int skill;
	public int skillUpGroup;
	public int SP;
	public int maxSkillLevel;
	public int expTableID;
	public int terrainSkillPool;
	public int fixedPrice;
	public int fixedExp;
	public bool UltraFlag;
    public bool AlbumFlag = true;
	public float cutInOffsetX;
	public float barrierOffsetX;
	public float barrierOffsetY;
    /// <summary>
    /// Voice and abilityList are created along with the define, and the parser only adds to them,
    /// never replaces them.
    /// </summary>
    public AS_CharacterVoiceDefine Voice = new AS_CharacterVoiceDefine();

    public List<int> abilityList = new List<int>();
    
    public int syncGroup;
    public int keepFoodAdd;
    public int foodHpAdd;
    public int foodAtkAdd;
    public int foodDefAdd;
    public int foodHelAdd;
    public int downType;
    public int spCard;
    public int recyclePoint;
}

/// <summary>
/// Singleton table of character definitions keyed by character ID. The action, body-effect, enemy
/// and level tables wait for loaded before they read it.
/// </summary>
public class AS_CharacterTable : MonoBehaviour
{
    /// <summary>
    /// Set by Awake or by the first read of Instance, whichever comes first.
    /// </summary>
    private static AS_CharacterTable instance;

    /// <summary>
    /// Used both as the data file name passed to AS_DataFile.Read and as the label in error logs.
    /// </summary>
    private readonly string NAME = "AS_CharacterDefine";

    /// <summary>
    /// Holds only rows with a positive ID; GetCharacterTable hands out this same dictionary.
    /// </summary>
    private Dictionary<int, AS_CharacterDefine> charMap = new Dictionary<int, AS_CharacterDefine>();

    // key: character ID, value: the character whose full picture it shows ("fullPicAlias").
    private Dictionary<int, int> fullPicAlias = new Dictionary<int, int>();

    /// <summary>
    /// False from LoadData until ParseCharacterTable ends, whether or not parsing succeeded.
    /// </summary>
    public bool loaded = false;

    /// <summary>
    /// Looks for an existing component in the loaded scenes first, then creates a GameObject named
    /// "CharacterTable" with one; Awake runs during AddComponent, sees instance still null and
    /// registers the new component.
    /// </summary>
    public static AS_CharacterTable Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (AS_CharacterTable) FindObjectOfType(typeof(AS_CharacterTable));
                if (instance == null)
                {
                    GameObject go = new GameObject();
                    go.name = "CharacterTable";
                    instance = (AS_CharacterTable) go.AddComponent(typeof(AS_CharacterTable));
                }
            }

            return instance;
        }
    }

    void Awake()
    {
        // A later duplicate destroys its whole GameObject, along with any other components on it,
        // so the first table survives.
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
        // Loads once per component; call LoadData again to reload.
        LoadData();
    }

    public void LoadData()
    {
        // Because the maps are cleared before the read starts, GetCharDefine returns null and
        // GetCharacterTable is empty until the callback finishes.
        loaded = false;
        charMap.Clear();
        fullPicAlias.Clear();
        // The coroutine runs on this component, so it stops if this GameObject is destroyed or
        // deactivated before the read ends.
        StartCoroutine(AS_DataFile.Read(NAME, ParseCharacterTable));
    }

    /// <summary>
    /// Every top-level array is read as rows, whatever its key; rows with an id of 0 or less are
    /// dropped and a repeated id keeps the first row. loaded is set even when the file failed.
    /// </summary>
    void ParseCharacterTable(string dataText)
    {
        try
        {
            JSONObject jsonObject = JSONObject.Parse(dataText);
            if (jsonObject == null)
            {
                AS_Log.Error("ERROR: Fail to parse JSON file:" + NAME);
            }
            else
            {
                foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
                {
                    // Top-level values that are not arrays are skipped, which is why the array's
                    // key name does not matter.
                    if (pair.Value.Type != JSONValueType.Array) continue;

                    foreach (JSONValue item in pair.Value.Array)
                    {
                        if (item.Type != JSONValueType.Object) continue;

                        // The fullPicAlias entry is written inside this call, before the ID and
                        // duplicate checks, so a duplicate row that gets dropped still overwrites
                        // the alias of the first row.
                        AS_CharacterDefine def = ParseCharacterJSONObject(item.Obj);
                        // A row with no "id" key keeps ID 0 and is dropped here.
                        if (def.ID <= 0) continue;

                        if (charMap.ContainsKey(def.ID))
                        {
                            AS_Log.Log("AS_CharacterTable : ID=" + def.ID + " already exists");
                            continue;
                        }
                        charMap.Add(def.ID, def);
                    }
                }
            }
        }
        catch (Exception e)
        {
            AS_Log.Error("ERROR: Data parsing error. File:" + NAME);
            AS_Log.Error("Exception:" + e.ToString());
        }

        // This runs after the try, so rows added before an exception stay in charMap and loaded
        // still becomes true.
        loaded = true;
        // The hearts read before the table have their sync groups now.
        AS_GlobalData.Instance.UpdateCharHeartList();
    }

    /// <summary>
    /// Keys are the define's field names, matched ignoring case; "type" is the AS_UnitType number,
    /// "element" the element name read by AS_Define.ParseElement, flags are 0/1 numbers.
    /// </summary>
    AS_CharacterDefine ParseCharacterJSONObject(JSONObject jsonObject)
    {
        // A new define for each row lets the field initializers supply defaults for absent keys.
        AS_CharacterDefine def = new AS_CharacterDefine();
        int alias = 0;

        foreach (KeyValuePair<string, JSONValue> pair in jsonObject)
        {
            string key = pair.Key;
            // Computed for every key and truncated toward zero by the cast, e.g. 3.9 becomes 3 and
            // -1.5 becomes -1.
            int number = (int)pair.Value.Number;

            // Each string.Compare ignores case, so "ID" and "Id" both match; every key is compared
            // whole, so "skill" never matches "skillUpGroup", and keys no branch knows are
            // ignored.
            if (string.Compare(key, "id", true) == 0)
            {
                def.ID = number;
            }
            else if (string.Compare(key, "rare", true) == 0)
            {
                def.rare = number;
            }
            else if (string.Compare(key, "name", true) == 0)
            {
                def.name = pair.Value.Str;
            }
            else if (string.Compare(key, "sex", true) == 0)
            {
                def.sex = number;
            }
            else if (string.Compare(key, "type", true) == 0)
            {
                // The number is cast to the enum without a range check, so any integer is stored.
                def.type1 = (AS_UnitType)number;
            }
            else if (string.Compare(key, "race", true) == 0)
            {
                def.race = number;
            }
            else if (string.Compare(key, "race2", true) == 0)
            {
                def.race2 = number;
            }
            else if (string.Compare(key, "element", true) == 0)
            {
                def.element1 = AS_Define.ParseElement(pair.Value.Str);
            }
            else if (string.Compare(key, "size", true) == 0)
            {
                def.size = number;
            }
            else if (string.Compare(key, "cost", true) == 0)
            {
                def.cost = number;
            }
            else if (string.Compare(key, "maxLevel", true) == 0)
            {
                def.maxLevel = number;
            }
            else if (string.Compare(key, "maxSyncBase", true) == 0)
            {
                def.maxSyncBase = number;
            }
            else if (string.Compare(key, "leaderSkill", true) == 0)
            {
                def.leaderSkill = number;
            }
            else if (string.Compare(key, "skill", true) == 0)
            {
                def.skill = number;
            }
            else if (string.Compare(key, "skillUpGroup", true) == 0)
            {
                def.skillUpGroup = number;
            }
            else if (string.Compare(key, "SP", true) == 0)
            {
                def.SP = number;
            }
            else if (string.Compare(key, "maxSkillLevel", true) == 0)
            {
                def.maxSkillLevel = number;
            }
            else if (string.Compare(key, "expTableID", true) == 0)
            {
                def.expTableID = number;
            }
            else if (string.Compare(key, "terrainSkillPool", true) == 0)
            {
                def.terrainSkillPool = number;
            }
            else if (string.Compare(key, "fixedPrice", true) == 0)
            {
                def.fixedPrice = number;
            }
            else if (string.Compare(key, "fixedExp", true) == 0)
            {
                def.fixedExp = number;
            }
            else if (string.Compare(key, "ultra", true) == 0)
            {
                // Any non-zero number counts as true, e.g. 2 or -1, while 0.5 truncates to 0 and
                // gives false.
                def.UltraFlag = number != 0;
            }
            else if (string.Compare(key, "album", true) == 0)
            {
                def.AlbumFlag = number != 0;
            }
            else if (string.Compare(key, "cutInOffsetX", true) == 0)
            {
                // The offsets read Number directly and keep fractions, e.g. 12.5 stays 12.5,
                // unlike the int fields.
                def.cutInOffsetX = (float)pair.Value.Number;
            }
            else if (string.Compare(key, "barrierOffsetX", true) == 0)
            {
                def.barrierOffsetX = (float)pair.Value.Number;
            }
            else if (string.Compare(key, "barrierOffsetY", true) == 0)
            {
                def.barrierOffsetY = (float)pair.Value.Number;
            }
            else if (string.Compare(key, "syncGroup", true) == 0)
            {
                def.syncGroup = number;
            }
            else if (string.Compare(key, "keepFoodAdd", true) == 0)
            {
                def.keepFoodAdd = number;
            }
            else if (string.Compare(key, "foodHpAdd", true) == 0)
            {
                def.foodHpAdd = number;
            }
            else if (string.Compare(key, "foodAtkAdd", true) == 0)
            {
                def.foodAtkAdd = number;
            }
            else if (string.Compare(key, "foodDefAdd", true) == 0)
            {
                def.foodDefAdd = number;
            }
            else if (string.Compare(key, "foodHelAdd", true) == 0)
            {
                def.foodHelAdd = number;
            }
            else if (string.Compare(key, "downType", true) == 0)
            {
                def.downType = number;
            }
            else if (string.Compare(key, "spCard", true) == 0)
            {
                def.spCard = number;
            }
            else if (string.Compare(key, "recyclePoint", true) == 0)
            {
                def.recyclePoint = number;
            }
            else if (string.Compare(key, "effectFile1", true) == 0)
            {
                // "effectFile1" goes to slot 1 and "effectFile2" to slot 2; no key writes slot 0.
                def.SetEffectFile(1, pair.Value.Str);
            }
            else if (string.Compare(key, "effectFile2", true) == 0)
            {
                def.SetEffectFile(2, pair.Value.Str);
            }
            else if (string.Compare(key, "fullPicAlias", true) == 0)
            {
                // The alias is held in a local until the loop ends because "id" may come after
                // "fullPicAlias" in the object.
                alias = number;
            }
            else if (string.Compare(key, "ability", true) == 0 && pair.Value.Type == JSONValueType.Array)
            {
                // Each element is truncated to int and appended in order, and duplicates are kept;
                // a non-array "ability" is skipped.
                foreach (JSONValue v in pair.Value.Array) def.abilityList.Add((int)v.Number);
            }
            else if (string.Compare(key, "voice", true) == 0 && pair.Value.Type == JSONValueType.Object)
            {
                // Sub-keys match case-insensitively; an unknown sub-key leaves list null, and that
                // entry is skipped.
                foreach (KeyValuePair<string, JSONValue> voice in pair.Value.Obj)
                {
                    List<string> list = null;
                    if (string.Compare(voice.Key, "appear", true) == 0)
                    {
                        list = def.Voice.Appear;
                    }
                    else if (string.Compare(voice.Key, "attack", true) == 0)
                    {
                        list = def.Voice.Attack;
                    }
                    else if (string.Compare(voice.Key, "skill", true) == 0)
                    {
                        list = def.Voice.Skill;
                    }
                    else if (string.Compare(voice.Key, "win", true) == 0)
                    {
                        list = def.Voice.Win;
                    }

                    if (list != null && voice.Value.Type == JSONValueType.Array)
                    {
                        // Each entry's Str is added exactly as it is.
                        foreach (JSONValue v in voice.Value.Array) list.Add(v.Str);
                    }
                }
            }
        }

        // The alias is stored only when both values are positive, e.g. id 1002 with fullPicAlias
        // 1001 maps 1002 to 1001, while an alias of 0 records nothing.
        if (alias > 0 && def.ID > 0)
        {
            fullPicAlias[def.ID] = alias;
        }
        return def;
    }

    public Dictionary<int, AS_CharacterDefine> GetCharacterTable()
    {
        // This is the live dictionary, so any change a caller makes to it changes the table.
        return charMap;
    }

    /// <summary>
    /// Null for an unknown ID; callers check for it.
    /// </summary>
    public AS_CharacterDefine GetCharDefine(int charID)
    {
        AS_CharacterDefine result = null;
        // On a miss, TryGetValue leaves result null.
        charMap.TryGetValue(charID, out result);
        return result;
    }

    /// <summary>
    /// The character ID whose full picture the given character shows: its own, unless its row names
    /// another in "fullPicAlias".
    /// </summary>
    public int ResolveCharFullPicAlias(AS_CharacterDefine def)
    {
        // def must not be null. Only one step is followed: if 1002 maps to 1001, the result is
        // 1001 even when 1001 has an alias of its own, and 1003 with no entry gives 1003.
        int picID;
        if (fullPicAlias.TryGetValue(def.ID, out picID))
        {
            return picID;
        }
        return def.ID;
    }
}
