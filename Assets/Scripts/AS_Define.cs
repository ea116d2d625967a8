using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Shared constants and helpers for versions, limits, sort kinds, tutorial ids, element resource
/// keys, board slots and MD5 strings.
/// </summary>
public class AS_Define
{
    public const string CLIENT_NAME = "AS Project";

    /// <summary>
    /// The dotted string form sits beside this compact form, so "3.22" and "3.2.2" must change
    /// together.
    /// </summary>
    public static readonly string CLIENT_VERSION = "3.22";
    public static readonly string CLIENT_VERSION_STR = "3.2.2";
    /// <summary>
    /// The JP pair follows the same rule: "1.23" and "1.2.3" must stay in step.
    /// </summary>
    public static readonly string CLIENT_VERSION_JP = "1.23";
    public static readonly string CLIENT_VERSION_STR_JP = "1.2.3";

    public static readonly bool NEED_CLOSE_BETA_CODE = false;
    public static readonly bool DEBUG_CB_ACCOUNT = false;

    public static readonly int BATTLE_SPRITE_LAYER = 10;

    public static readonly int MAX_PARTY = 5;               // パーティ総数
    public static readonly int MAX_PARTY_DEFAULT = 5;       // 初期持ちパーティ総数
    public static readonly int MAX_PARTY_MEMBER = 5;        // パーティメンバー数
    public static readonly int MAX_PARTY_SLOT = 9;          // パーティビューのスロット数
    public static readonly int MAX_BATTLE_MEMBER = 6;       // 最大戦闘キャラ数(助太刀含む)
    public static readonly int MAX_SELECT = 5;              // キャラクタ選択ＵＩのメンバー数
    public static readonly int MAX_SELL_CHAR = 10;          // 一括売却の最大数
    public static readonly int MAX_EDITOR_CHARACTER_DEFINE = 10000;     // エディタモード用データ最大数
    public static readonly int MAX_ITEM_LIST = 100;         // 足切りさせるため、取れるチケットの最大量
    public static readonly int MAX_FRIEND_LIST = 100;       // フレンド最大数
    public static readonly int MAX_ASSIST_LIST = 20;        // 助太刀利用可能数
    public static readonly int MAX_BATTLE_ITEM_LIST = 5;        // 戦闘アイテム最大所持数(スタミナチケット/魔石可/パワージェル/エナジー/強化ゼリー)
    public static readonly int MAX_LEVEL = 99;              // レベルの最大値

    public static readonly int MAX_PLAYER_RANK = 999;       // プレイヤーレベルの最大値
    /// <summary>
    /// One entry per rank from 0 to MAX_PLAYER_RANK, so 999 gives a table of 1000.
    /// </summary>
    public static readonly int PLAYER_RANK_TABLE_SIZE = MAX_PLAYER_RANK + 1;     // プレイヤーランクのテーブルサイズ

    public static readonly int INIT_CHAR_DATA_LIMIT = 30;   // キャラの初期所持上限
    public static readonly int MAX_QUEST_FLAG = 99999;      // "マガツ鋼が必要です"のフラグ最大数

    public static readonly int DEFAULT_MAX_SYNC_RATE = 70;  // 初期の最大シンクロ率
    public static readonly float AI_TIME = 0.5f;            // AIが動作する時間間隔

    public static readonly int DEFAULT_FRIEND_GACHA_POINT = 200;    // 初期ガチャポイント

    public static readonly int UI_HIMTS_CHAR = 1;           // キャラクターに対して表示しているＵＩのヒント情報

    /// <summary>
    /// Sort kinds run from 0 to 11, and SORT_DEFAULT is 0.
    /// </summary>
    public static readonly int SORT_DEFAULT = 0;        // ソートの種類


    public static readonly int SORT_ID = 1;
    public static readonly int SORT_RARE = 2;
    public static readonly int SORT_COST = 3;
    public static readonly int SORT_LV = 4;
    public static readonly int SORT_ELE = 5;
    public static readonly int SORT_HP = 6;
    public static readonly int SORT_ATK = 7;
    public static readonly int SORT_DEF = 8;
    public static readonly int SORT_HEL = 9;
    public static readonly int SORT_TYPE = 10;
    public static readonly int SORT_RACE = 11;

    public static readonly int ALL_SYNC_GROUP = 999999;      // 全体のシンクログループ

    public const int GAME_MODE_NORMAL = 0;
    public const int GAME_MODE_TIME_ATTACK = 1;
    public const int GAME_MODE_TIME_VS = 2;

    /// <summary>
    /// Element key string for calling resource file.<br/>
    /// File name after game prefix.
    /// </summary>
    public static readonly string[] ElementKey = 
    {
        "BoxF_Light" ,   // ELE_LIGHT                     // 光
        "BoxF_Fire",    // ELE_FIRE                                 // 火
        "BoxF_Water" ,  // ELE_WATER                             // 水
        "BoxF_Wind" ,   // ELE_WOOD                               // 風
        "BoxF_Light",   // ELE_LIGHT                     // 光
        "BoxF_Dark" ,   // ELE_DARK                       // 闇
    };

    // time out limit
    public static readonly float DEFAULT_READ_TIMEOUT = 10.0f;

    public const int TUTORIAL_QUEST_ENTRY = 1000;
    public const int TUTORIAL_EVOLVE = 1001;
    public const int TUTORIAL_UPGRADE = 1002;
    public const int TUTORIAL_GACHA = 1003;
    public const int TUTORIAL_SHOP = 1004;
    public const int TUTORIAL_ENTERTAIN = 1005;
    public const int TUTORIAL_QUEST_2 = 10112;
    public const int TUTORIAL_QUEST_3 = 10113;

    /// <summary>
    /// These masks are read and written inside the assembly only; they are static fields, not
    /// constants, so they can change at run time.
    /// </summary>
    internal static uint U_MASK_2 = 845849343u;
    internal static int MASK_3 = 78430499;
    internal static float F_MASK_4 = 1.2543049e+08f;

    //------------------------------------------------------------------------
    // Function.

    /// <summary>
    /// Find the opposite side.
    /// </summary>
    /// <param name="side">Current side.</param>
    /// <returns>Opposite side for current side.</returns>
    public static AS_Side GetOppositeSide(AS_Side side)
    {
        // Any value other than PLAYER_SIDE maps to PLAYER_SIDE, not only ENEMY_SIDE.
        return (side == AS_Side.PLAYER_SIDE) ? AS_Side.ENEMY_SIDE : AS_Side.PLAYER_SIDE;
    }

    /// <summary>
    /// Folder of the localized assets, named after the project's localization (for example
    /// "eLang_Japanese"); callers append paths such as "/UI/...".
    /// </summary>
    public static string GetLocalizationPath()
    {
        return AS_ProjectSetting.Instance.localization.ToString();
    }

    /// <summary>
    /// 攻撃距離に対する基準距離
    /// アニメによって詰める距離を決定する
    /// </summary>
    public static float BATTLE_MOVE_REF_DIST = 0;

    /// <summary>
    /// 指定番号の列の行数を取得する
    /// </summary>
    /// <param name="slot"> 番号:(0〜9) </param>
    /// <returns> 行数 </returns>
    public static int FindRowBySlot(int slot)
    {
        // A negative slot gives a negative row, because C# % keeps the sign of the left operand.
        return slot % 3;
    }

    /// <summary>
    /// 指定番号の行の列数を取得する
    /// </summary>
    /// <param name="slot"> 番号:(0〜9) </param>
    /// <returns> 列数 </returns>
    public static int FindColBySlot(int slot)
    {
        return slot / 3;
    }

    /// <summary>
    /// 文字列から属性IDを取得する
    /// </summary>
    /// <param name="str"> 属性文字列 "fire","water","wood","light","dark" </param>
    public static AS_Element ParseElement(string str)
    {
        // The match ignores case, so "FIRE" and "Fire" also return ELE_FIRE.
        if (String.Compare(str, "fire", true) == 0)
        {
            return AS_Element.ELE_FIRE;
        }
        else if (String.Compare(str, "water", true) == 0)
        {
            return AS_Element.ELE_WATER;
        }
        else if (String.Compare(str, "wood", true) == 0)
        {
            return AS_Element.ELE_WOOD;
        }
        else if (String.Compare(str, "light", true) == 0)
        {
            return AS_Element.ELE_LIGHT;
        }
        else if (String.Compare(str, "dark", true) == 0)
        {
            return AS_Element.ELE_DARK;
        }

        // Null, empty or unknown strings are logged and fall back to ELE_FIRE instead of throwing.
        AS_Log.Error("ERROR: ParseElement: invalid string:" + str);
        return AS_Element.ELE_FIRE;
    }

    /// <summary>
    /// A sp of 1 adds "_Sp", a sp of 2 adds "_Sp2", and any other value returns the plain key.
    /// </summary>
    public static string ParseElement(AS_Element element, int sp)
    {
        if (sp == 1)
        {
            // The element's integer value is used as an index into ElementKey, so an out-of-range
            // value throws IndexOutOfRangeException.
            return ElementKey[(int)element] + "_Sp";
        }

        if (sp == 2)
        {
            return ElementKey[(int)element] + "_Sp2";
        }

        return ElementKey[(int)element];
    }

    public static string ParseElement(AS_Element element)
    {
        return ElementKey[(int)element];
    }

    /// <summary>
    /// Calculate MD5 hash and return a MD5 hash string.
    /// </summary>
    /// <param name="strToEncrypt">String to calculate MD5 hash.</param>
    /// <returns>MD5 hash string.</returns>
    public static string CalculateMD5(string strToEncrypt)
    {
        // The string is hashed as UTF-8, so a peer must hash the same encoding to get a matching
        // digest.
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        return CalculateMD5(bytes);
    }

    /// <summary>
    /// Calucute MD5 hash and return a MD5 hash string.
    /// </summary>
    /// <param name="bytes">Bytes to calculate MD5 hash.</param>
    /// <returns>MD5 hash strings.</returns>
    public static string CalculateMD5(byte[] bytes)
    {
        // The result is lowercase hex with two characters per byte, which is 32 characters for
        // MD5's 16 bytes.
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string retVal = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // PadLeft keeps a leading zero, so byte 0x0a gives "0a" rather than "a".
            retVal += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
        // The loop already yields 32 characters, so this padding changes nothing in practice.
        return retVal.PadLeft(32, '0');
    }
} // class AS_Define
