using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class AS_CharacterVoiceDefine
{
    public List<string> Appear = new List<string>();
    public List<string> Attack = new List<string>();
    public List<string> Skill = new List<string>();
    public List<string> Win = new List<string>();

    public AS_CharacterVoiceDefine()
    {
    }

    public void Clear()
    {
        Appear.Clear();
        Attack.Clear();
        Skill.Clear();
        Win.Clear();
    }
}

public class AS_CharacterDefine
{
    /// <summary>
    /// Slot 0 defaults to a prefab name and the other slots are empty. Indexes must be in
    /// 0..MAX_EFFECT_FILE-1, or the array access throws.
    /// </summary>
    private string[] effectFile = { "Effect01Prefab", string.Empty, string.Empty };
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
		maxSyncBase = 70;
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
	public int maxSyncBase = 70;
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
    private static AS_CharacterTable instance;

    private Dictionary<int, AS_CharacterDefine> charMap = new Dictionary<int, AS_CharacterDefine>();

    public bool loaded = false;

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
        // TODO(shell): load the character definitions into charMap, then set loaded; runs at start, so it must not throw.
        return;
    }

    public Dictionary<int, AS_CharacterDefine> GetCharacterTable()
    {
        return charMap;
    }

    /// <summary>
    /// Null for an unknown ID; callers check for it.
    /// </summary>
    public AS_CharacterDefine GetCharDefine(int charID)
    {
        AS_CharacterDefine result = null;
        charMap.TryGetValue(charID, out result);
        return result;
    }

    /// <summary>
    /// The character ID whose full picture the given character shows.
    /// </summary>
    public int ResolveCharFullPicAlias(AS_CharacterDefine def)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
