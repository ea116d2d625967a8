/*
 * Defines the abstract base for battle modifiers, the UInt64 bit flags for buff, debuff and
 * resistance states, and the code that builds concrete modifiers from JSON. Each state flag is one
 * bit, and the sprite and state-name tables are indexed by that bit's position, so a state name
 * converts straight to its flag. NewModifierFromJSONObject turns one JSON key and value into a
 * concrete subclass. The two Parse methods walk a JSON object, call it for each entry, and file
 * each result into the once, turn, section or always list of a support or ability definition,
 * chosen by the modifier's applyTime. Subclasses supply the effect itself through Apply.
 */
using System;
using System.Collections.Generic;

// バフ着火による一時的なバフ
[Serializable]
public abstract class  AS_Modifier
{
    /// <summary>
    /// The empty mask, and the starting value of stateType; the parse methods below also return 0
    /// when a name is not recognised.
    /// </summary>
    public static readonly UInt64 NONE                 = 0;          /// 効果なし
    /// <summary>
    /// Bit n of each flag lines up with index n of spriteName and buffStateName. For example,
    /// CRITICAL_UP is bit 0 and pairs with "bufficon_CrtUp" and "criticalUp". Adding a flag means
    /// taking the next free bit, appending entries at that same index in both tables, and raising
    /// MAX_STATE.
    /// </summary>
    public static readonly UInt64 CRITICAL_UP          = (1 << 0);   /// クリティカルあっぷ    		0x0000000000000001
    public static readonly UInt64 DEF_DOWN             = (1 << 1);   /// 防御力低下							0x0000000000000002
    public static readonly UInt64 DEF_UP               = (1 << 2);   /// 防御力アップ          		0x0000000000000004
    public static readonly UInt64 HP_UP                = (1 << 3);   /// HP増加         		                0x0000000000000008
    public static readonly UInt64 NO_MOVE              = (1 << 4);   /// 移動不可           		0x0000000000000010
    public static readonly UInt64 PARALYSIS            = (1 << 5);   /// まひ          				0x0000000000000020
    public static readonly UInt64 POISON               = (1 << 6);   /// 毒          				0x0000000000000040
    public static readonly UInt64 NO_SKILL             = (1 << 7);   /// スキル発動不可          	0x0000000000000080
    public static readonly UInt64 STR_DOWN             = (1 << 8 );  /// ちから低下			0x0000000000000100
    public static readonly UInt64 STR_UP               = (1 << 9 );  /// ちからアップ			0x0000000000000200
    /// <summary>
    /// STUN is bit 10, so it pairs with index 10 of the tables: "bufficon_stun" and "stun".
    /// </summary>
    public static readonly UInt64 STUN                 = (1 << 10);  /// 気絶							0x0000000000000400
    public static readonly UInt64 HP_REGEN             = (1 << 11);  /// HPリジェネ              	0x0000000000000800
    public static readonly UInt64 HEL_UP               = (1 << 12);  /// 回復量アップ          		0x0000000000001000
    public static readonly UInt64 HEL_DOWN             = (1 << 13);  /// 回復量ダウン          		0x0000000000002000
    public static readonly UInt64 SLEEP                = (1 << 14);  /// 睡眠          			0x0000000000004000
    public static readonly UInt64 CRITICAL_DOWN        = (1 << 15);  /// 発動率低下          		0x0000000000008000
    public static readonly UInt64 DAMAGE_UP            = (1 << 16);  /// 被ダメージアップ      		0x0000000000010000
    public static readonly UInt64 DAMAGE_DOWN          = (1 << 17);  /// 被ダメージダウン       		0x0000000000020000
    public static readonly UInt64 HP_LIMIT_UP          = (1 << 18);  /// HP上限アップ              0x0000000000040000
    public static readonly UInt64 HP_LIMIT_DOWN        = (1 << 19);  /// HP上限ダウン          	0x0000000000080000
    public static readonly UInt64 RESIST_STR_DOWN      = (1 << 20);  /// 攻撃力低下耐性  		0x0000000000100000
    public static readonly UInt64 RESIST_POISON        = (1 << 21);  /// 毒耐性  				0x0000000000200000
    public static readonly UInt64 RESIST_PARALYSIS     = (1 << 22);  /// 麻痺耐性  				0x0000000000400000
    public static readonly UInt64 RESIST_HEL_DOWN      = (1 << 23);  /// 回復不可耐性  			0x0000000000800000
    public static readonly UInt64 RESIST_DEF_DOWN      = (1 << 24);  /// 防御力低下  			0x0000000001000000
    public static readonly UInt64 BLEED                = (1 << 25);  /// 出血  					0x0000000002000000
    public static readonly UInt64 RESIST_BLEED         = (1 << 26);  /// 出血耐性  				0x0000000004000000
    public static readonly UInt64 RESIST_STUN          = (1 << 27);  /// 気絶耐性  				0x0000000008000000
    public static readonly UInt64 RESIST_SLEEP         = (1 << 28);  /// 睡眠耐性  				0x0000000010000000
    public static readonly UInt64 PRESSURE             = (1 << 29);  /// 威圧  					0x0000000020000000
    public static readonly UInt64 RESIST_NO_MOVE       = (1 << 30);  /// 移動不可耐性  			0x0000000040000000
    /// <summary>
    /// From bit 31 upward, the 1 is cast to UInt64 before shifting. On an Int32, a shift by 31
    /// gives a negative value, and a shift by 32 has its count masked to 0. That would make 1
    /// &lt;&lt; 32 equal 1, colliding with CRITICAL_UP.
    /// </summary>
    public static readonly UInt64 RESIST_NO_SKILL      = ((UInt64)1 << 31);  /// スキル発動不可耐性  	0x0000000080000000
    public static readonly UInt64 RESIST_PRESSURE      = ((UInt64)1 << 32);  /// 威圧耐性  				0x0000000100000000

    /// <summary>
    /// Icon sprite names indexed by flag bit position, with 33 entries for bits 0 to 32. The icon
    /// for a single flag is the entry at that flag's bit index, so the order must stay in step with
    /// the flag list above.
    /// </summary>
    public static readonly String[] spriteName = new String[] 
    {
        "bufficon_CrtUp",
        "bufficon_DefDown",
        "bufficon_DefUp",
        "bufficon_HpUp-0",
        "bufficon_Move",
        "bufficon_Paralysis",
        "bufficon_Poison",
        "bufficon_Skill",
        "bufficon_StrDown",
        "bufficon_StrUp",
        "bufficon_stun",
        "bufficon_Hpregen",
        "bufficon_hel-up",
        "bufficon_hel-down",
        "bufficon_sleep",
        "bufficon_Crtdown",
        "bufficon_damageup",
        "bufficon_damagedown",
        "bufficon_hplimit_up",
        "bufficon_hplimit_down",
        "bufficon_resist_strdown",
        "bufficon_resist_poison",
        "bufficon_resist_paralysis",
        "bufficon_resist_heldown",
        "bufficon_resist_defdown",
        "bufficon_bleed",
        "bufficon_resist_bleed",
        "bufficon_resist_stun",
        "bufficon_resist_sleep",
        "bufficon_Pressure",
        "bufficon_resist_move",
        "bufficon_resist_skill",
        "bufficon_resist_pressure"
    };
    /// <summary>
    /// Text names for each state, indexed by bit position like spriteName. ParseBuffStateName turns
    /// a name's index directly into its flag, so reordering this array changes which flag each name
    /// yields.
    /// </summary>
    public static readonly String[] buffStateName = new String[]
    {
        "criticalUp",
        "defenceDown",
        "defenceUp",
        "hpUp",
        "noMove",
        "paralysis",
        "poison",
        "noSkill",
        "attackDown",
        "attackUp",
        "stun",
        "regen",
        "healUp",
        "healDown",
        "sleep",
        "criticalDown",
        "damageUp",
        "damageDown",
        "hpLimitUp",
        "hpLimitDown",
        "resistStrDown",
        "resistPoison",
        "resistParalysis",
        "resistHealDown",
        "resistDefenceDown",
        "bleed",
        "resistBleed",
        "resistStun",
        "resistSleep",
        "pressure",
        "resistNoMove",
        "resistNoSkill",
        "resistPressure"
    };
    /// <summary>
    /// Converts a state name to its single-bit flag with a case-insensitive linear search. For
    /// example, "Sleep" matches index 14 and returns 1 &lt;&lt; 14 = 0x4000, which is SLEEP. An
    /// unknown name, or null (which String.Compare orders before any string, so it never matches),
    /// returns 0.
    /// </summary>
    public static UInt64 ParseBuffStateName(String stateName)
    {
        // The search stops at the first match. The names are distinct, so each name maps to
        // exactly one bit.
        for (int i = 0; i < buffStateName.Length; ++i)
        {
            if (String.Compare(stateName, buffStateName[i], true) == 0)
            {
                // The 1 is widened to UInt64 before shifting, for the same reason as the flag
                // fields: indices 31 and 32 would otherwise not yield their bits.
                return ((UInt64)1 << i);
            }
        }

        // No match gives NONE, which callers can OR into a mask without changing it.
        return 0;
    }

    /// <summary>
    /// Converts a name to a flag like ParseBuffStateName, but accepts only eight negative states.
    /// These are defenceDown, paralysis, poison, attackDown, stun, sleep, damageUp and bleed,
    /// compared case-insensitively. Other names return 0, including negative states such as noMove,
    /// noSkill, healDown and pressure. The limitStateApply parsing below uses this to build its
    /// state mask.
    /// </summary>
    public static UInt64 ParseLimitNegativeBuffStateName(String stateName)
    {
        if (String.Compare(stateName, "defenceDown", true) == 0)
            return DEF_DOWN;
        else if (String.Compare(stateName, "paralysis", true) == 0)
            return PARALYSIS;
        else if (String.Compare(stateName, "poison", true) == 0)
            return POISON;
        else if (String.Compare(stateName, "attackDown", true) == 0)
            return STR_DOWN;
        else if (String.Compare(stateName, "stun", true) == 0)
            return STUN;
        else if (String.Compare(stateName, "sleep", true) == 0)
            return SLEEP;
        else if (String.Compare(stateName, "damageUp", true) == 0)
            return DAMAGE_UP;
        else if (String.Compare(stateName, "bleed", true) == 0)
            return BLEED;

        return 0;
    }

    /// <summary>
    /// Equals the length of spriteName and buffStateName, and is one more than the highest flag bit
    /// (32).
    /// </summary>
    public static readonly Int32 MAX_STATE = 33;
    /// <summary>
    /// The 14 debuff bits. Static readonly fields are initialised in declaration order, so these
    /// unions must stay below the flags they combine; placed above them, they would read those
    /// flags as 0. The eight states that ParseLimitNegativeBuffStateName accepts are all in this
    /// mask.
    /// </summary>
    public static readonly UInt64 ALL_NEGATIVE_STATE = DEF_DOWN | NO_MOVE | PARALYSIS | POISON | NO_SKILL | STR_DOWN | STUN | HEL_DOWN | SLEEP | CRITICAL_DOWN | DAMAGE_UP | HP_LIMIT_DOWN | BLEED | PRESSURE;

    /// <summary>
    /// The union of all 11 RESIST_ bits (20–24, 26–28, 30–32), each matching a debuff flag in
    /// ALL_NEGATIVE_STATE above.
    /// </summary>
    public static readonly UInt64 ALL_RESIST_NEGATIVE_STATE = RESIST_STR_DOWN | RESIST_POISON | RESIST_PARALYSIS | RESIST_HEL_DOWN | RESIST_DEF_DOWN
                                                            | RESIST_BLEED | RESIST_STUN | RESIST_SLEEP | RESIST_NO_MOVE | RESIST_NO_SKILL | RESIST_PRESSURE;

    /// <summary>
    /// Flag mask for this modifier instance; it starts at NONE, and nothing in this file sets it.
    /// </summary>
    public UInt64 stateType = NONE;
	/// <summary>
	/// The number read from JSON for most keys is passed to the subclass constructor; GetDesc
	/// prints this field.
	/// </summary>
	public Single modifyValue;
	/// <summary>
	/// Subclasses can change this value. ParseModifierJSONObject and ParseAbilityModifierJSONObject
	/// read it to pick the list a new modifier goes into. Left at ALWAYS, the modifier lands in
	/// alwaysModifierList.
	/// </summary>
	protected AS_ModifierApplyTime applyTime = AS_ModifierApplyTime.ALWAYS;
	public AS_ModifierProcessOrder processOrder = AS_ModifierProcessOrder.NORMAL;

    public Boolean isSectionExpired = false;

    /// <summary>
    /// Each concrete modifier applies its effect here, given the character that caused it, the
    /// character it acts on, and an extra power value.
    /// </summary>
    public abstract void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, Single addPower);

    /// <summary>
    /// Builds a short debug text from the runtime type name, not the declared type. For example, an
    /// AS_AttackUpModifier with modifyValue 1.5 gives "AS_AttackUpModifier value: 1.5".
    /// </summary>
    public virtual String GetDesc()
    {
        return GetType().Name + " value: " + modifyValue;
    }

    /// <summary>
    /// Maps one JSON key to a new concrete modifier. Keys are tried in this fixed order with
    /// case-insensitive, whole-string comparison, so "HealFixed" never matches the "Heal" branch.
    /// Most branches read jsonValue.Number and cast it to Single or Int32, depending on what the
    /// constructor takes. Keys that carry no amount ignore jsonValue entirely. A key that matches
    /// no branch, or an object-valued key that fails its own check, returns null.
    /// </summary>
    public static AS_Modifier NewModifierFromJSONObject(String key, Boomlagoon.JSON.JSONValue jsonValue)
    {
        AS_Modifier newModifier = null;
        
        // The first branch; each later else-if is reached only when all earlier keys failed to
        // match.
        if (String.Compare(key, "AttackUP", true) == 0)
        {
            // Number is cast to Single here, so fractional amounts such as 0.25 are kept.
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_AttackUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "DefenceUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_DefenceUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "HealUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HealUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "HPUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_MaxHPUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "DamageDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_DamageDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "DamageUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_DamageUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "SparkDropSStoneRateUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new SparkDropSStoneRateUp(jsonNumber);
        }
        else if (String.Compare(key, "SparkDropRStoneRateUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new SparkDropRStoneRateUp(jsonNumber);
        }
        else if (String.Compare(key, "SparkDropMoneyRateUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new SparkDropMoneyRateUp(jsonNumber);
        }
        else if (String.Compare(key, "SparkDropSoulRateUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new SparkDropSoulRateUp(jsonNumber);
        }
        else if (String.Compare(key, "HitDropSStoneRateUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new HitDropSStoneRateUp(jsonNumber);
        }
        else if (String.Compare(key, "HitDropRStoneRateUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new HitDropRStoneRateUp(jsonNumber);
        }
        else if (String.Compare(key, "RStoneEffect", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new RStoneEffect(jsonNumber);
        }
        else if (String.Compare(key, "Heal", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HealModifier(jsonNumber);
        }
        else if (String.Compare(key, "HealFixed", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HealFixedModifier(jsonNumber);
        }
        else if (String.Compare(key, "HealPercent", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HealPercentModifier(jsonNumber);
        }
        else if (String.Compare(key, "HealDamagePercent", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HealDamagePercentModifier(jsonNumber);
        }
        else if (String.Compare(key, "HPReducePercent", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HPReducePercentModifier(jsonNumber);
        }
        else if (String.Compare(key, "Regen", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_RegenModifier(jsonNumber);
        }
        else if (String.Compare(key, "RegenFixed", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_RegenFixedModifier(jsonNumber);
        }
        else if (String.Compare(key, "RegenPercent", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_RegenPercentModifier(jsonNumber);
        }
        else if (String.Compare(key, "SPRegen", true) == 0 || String.Compare(key, "SPRegenFixed", true) == 0)
        {
            // Both "SPRegen" and "SPRegenFixed" build the same fixed SP regen modifier, so the two
            // keys behave alike.
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_SPRegenFixedModifier(jsonNumber);
        }
        else if (String.Compare(key, "Revive", true) == 0)
        {
            // Revive takes no amount; whatever value the key carries is not read.
            newModifier = new AS_ReviveModifier();
        }
        else if (String.Compare(key, "SPFull", true) == 0)
        {
            newModifier = new AS_SPFullModifier();
        }
        else if (String.Compare(key, "AddSP", true) == 0)
        {
             // The cast to Int32 truncates toward zero, so 2.9 in the JSON becomes 2 and -1.5
             // becomes -1.
             Int32 jsonNumber = (Int32)jsonValue.Number;
           newModifier = new AS_AddSPModifier(jsonNumber);
        }
        else if (String.Compare(key, "CriticalUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_CriticalFactorModifier(jsonNumber);
        }
        else if (String.Compare(key, "AttackDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_AttackDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "DefenceDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_DefenceDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "HealDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_HealDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "HPDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_MaxHPDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "Poison", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_PoisonModifier(jsonNumber);
        }
        else if (String.Compare(key, "PoisonByBaseAttack", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_PoisonByBaseAttackModifier(jsonNumber);
        }
        else if (String.Compare(key, "PoisonFixed", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_PoisonFixedModifier(jsonNumber);
        }
        else if (String.Compare(key, "Bleed", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BleedModifier(jsonNumber);
        }
        else if (String.Compare(key, "BleedByBaseAttack", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BleedByBaseAttackModifier(jsonNumber);
        }
        else if (String.Compare(key, "BleedFixed", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_BleedFixedModifier(jsonNumber);
        }
        else if (String.Compare(key, "Paralysis", true) == 0)
        {
            // Paralysis, Stun and Sleep take no amount; only the presence of the key matters.
            newModifier = new AS_ParalysisModifier();
        }
        else if (String.Compare(key, "Stun", true) == 0)
        {
            newModifier = new AS_StunModifier();
        }
        else if (String.Compare(key, "Sleep", true) == 0)
        {
            newModifier = new AS_SleepModifier();
        }
        else if (String.Compare(key, "ClearAllNegative", true) == 0)
        {
            // The Clear and Resist keys from here on take no value either; the key alone selects
            // the modifier.
            newModifier = new AS_ClearAllNegative();
        } 
        else if (String.Compare(key, "ClearAttackDown", true) == 0)
        {
            newModifier = new AS_ClearAttackDown();
        }
        else if (String.Compare(key, "ClearDefenceDown", true) == 0)
        {
            newModifier = new AS_ClearDefenceDown();
        }
        else if (String.Compare(key, "ClearHealDown", true) == 0)
        {
            newModifier = new AS_ClearHealDown();
        }
        else if (String.Compare(key, "ClearPoison", true) == 0)
        {
            newModifier = new AS_ClearPoison();
        }
        else if (String.Compare(key, "ClearBleed", true) == 0)
        {
            newModifier = new AS_ClearBleed();
        }
        else if (String.Compare(key, "ClearParalysis", true) == 0)
        {
            newModifier = new AS_ClearParalysis();
        }
        else if (String.Compare(key, "ClearStun", true) == 0)
        {
            newModifier = new AS_ClearStun();
        }
        else if (String.Compare(key, "ClearSleep", true) == 0)
        {
            newModifier = new AS_ClearSleep();
        }
        else if (String.Compare(key, "ClearNoMove", true) == 0)
        {
            newModifier = new AS_ClearNoMove();
        }
        else if (String.Compare(key, "ClearNoSkill", true) == 0)
        {
            newModifier = new AS_ClearNoSkill();
        }
        else if (String.Compare(key, "ClearPressure", true) == 0)
        {
            newModifier = new AS_ClearPressure();
        }
        else if (String.Compare(key, "ResistAllNegative", true) == 0)
        {
            newModifier = new AS_ResistAllNegativeModifier();
        }
        else if (String.Compare(key, "ResistAllNegativeTerrain", true) == 0)
        {
            newModifier = new AS_ResistAllNegativeTerrainModifier();
        }
        else if (String.Compare(key, "ResistAttackDown", true) == 0)
        {
            newModifier = new AS_ResistAttackDownModifier();
        }
        else if (String.Compare(key, "ResistDefenceDown", true) == 0)
        {
            newModifier = new AS_ResistDefenceDownModifier();
        }
        else if (String.Compare(key, "ResistHealDown", true) == 0)
        {
            newModifier = new AS_ResistHealDownModifier();
        }
        else if (String.Compare(key, "ResistPoison", true) == 0)
        {
            newModifier = new AS_ResistPoisonModifier();
        }
        else if (String.Compare(key, "ResistBleed", true) == 0)
        {
            newModifier = new AS_ResistBleedModifier();
        }
        else if (String.Compare(key, "ResistParalysis", true) == 0)
        {
            newModifier = new AS_ResistParalysisModifier();
        }
        else if (String.Compare(key, "ResistStun", true) == 0)
        {
            newModifier = new AS_ResistStunModifier();
        }
        else if (String.Compare(key, "ResistSleep", true) == 0)
        {
            newModifier = new AS_ResistSleepModifier();
        }
        else if (String.Compare(key, "ResistNoMove", true) == 0)
        {
            newModifier = new AS_ResistNoMoveModifier();
        }
        else if (String.Compare(key, "ResistNoSkill", true) == 0)
        {
            newModifier = new AS_ResistNoSkillModifier();
        }
        else if (String.Compare(key, "ResistPressure", true) == 0)
        {
            newModifier = new AS_ResistPressureModifier();
        }
        else if (String.Compare(key, "BaseAttackUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseAttackUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseDefenceUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseDefenceUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseHealUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseHealUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseHPUP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseMaxHPUpModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseAttackDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseAttackDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseDefenceDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseDefenceDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseHealDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseHealDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseHPDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseMaxHPDownModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseAttackUpByHeal", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseAttackUpByHealModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseDefenceUpByHeal", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseDefenceUpByHealModifier(jsonNumber);
        }
        else if (String.Compare(key, "BaseHPUpByHeal", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BaseMaxHPUpByHealModifier(jsonNumber);
        }
        else if (String.Compare(key, "NoMove", true) == 0)
        {
            newModifier = new AS_NoMoveModifier();
        }
        else if (String.Compare(key, "NoSkill", true) == 0)
        {
            newModifier = new AS_NoSkillModifier();
        }
        else if (String.Compare(key, "pressure", true) == 0)
        {
            // The key is spelled in lower case, but the comparison ignores case, so "Pressure" in
            // data matches too.
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_PressureModifier(jsonNumber);
        }
        else if (String.Compare(key, "ChangeNormalAction", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_ChangeNormalAction(jsonNumber);
        }
        else if (String.Compare(key, "ChangeNormalSkill", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_ChangeNormalSkill(jsonNumber);
        }
        else if (String.Compare(key, "ChangeMode", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_ChangeMode(jsonNumber);
        }
        else if (String.Compare(key, "CommonBodyEffect", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_CommonBodyEffect(jsonNumber);
        }
        else if (String.Compare(key, "Barrier", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BarrierModifier(jsonNumber);
        }
        else if (String.Compare(key, "BarrierEffect", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_BarrierEffectModifier(jsonNumber);
        }
        else if (String.Compare(key, "SectionAddHP", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_SectionAddHPModifier(jsonNumber);
        }
        else if (String.Compare(key, "SectionAddFixedSP", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_SectionAddFixedSPModifier(jsonNumber);
        }
        else if (String.Compare(key, "TurnAddFixedSP", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_TurnAddFixedSPModifier(jsonNumber);
        }
        else if (String.Compare(key, "ForceDefZeroRace", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_ForceDefZeroRaceModifier(jsonNumber);
        }
        else if (String.Compare(key, "ForceDefHalfRace", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_ForceDefHalfRaceModifier(jsonNumber);
        }
        else if (String.Compare(key, "HPLossExchange", true) == 0)
        { 
            // HPLossExchange must be a JSON object. Any other value type skips this branch and
            // returns null without the unknown-key warning.
            if (jsonValue.Type == Boomlagoon.JSON.JSONValueType.Object)
            {
                // Sub-keys left out of the object keep 0. Sub-keys other than HPLoss, Attack,
                // Defence and Heal are ignored, and each value is truncated to Int32.
                Int32 lossValue = 0, attackValue = 0, defenceValue = 0, healValue = 0;

                foreach (KeyValuePair<String, Boomlagoon.JSON.JSONValue> jsonObjectItem in jsonValue.Obj)
                {
                    if (String.Compare(jsonObjectItem.Key, "HPLoss", true) == 0)
                    {
                        lossValue = (Int32)jsonObjectItem.Value.Number;
                    }
                    else if (String.Compare(jsonObjectItem.Key, "Attack", true) == 0)
                    {
                        attackValue = (Int32)jsonObjectItem.Value.Number;
                    }
                    else if (String.Compare(jsonObjectItem.Key, "Defence", true) == 0)
                    {
                        defenceValue = (Int32)jsonObjectItem.Value.Number;
                    }
                    else if (String.Compare(jsonObjectItem.Key, "Heal", true) == 0)
                    {
                        healValue = (Int32)jsonObjectItem.Value.Number;
                    }
                }

                // A modifier is built only when HPLoss is positive. For example,
                // {"HPLoss":10,"Attack":5} builds one with loss 10, attack 5, defence 0 and heal
                // 0, while {"Attack":5} alone returns null.
                if (lossValue > 0)
                    newModifier = new AS_HPLossExchangeModifier(lossValue, attackValue, defenceValue, healValue);
            }
        }
        else if (String.Compare(key, "DamageReflection", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_DamageReflectionModifier(jsonNumber);
        }
        else if (String.Compare(key, "EndAllOppositeSkill", true) == 0)
        {
            newModifier = new AS_EndAllOppositeSkillModifier();
        }
        else if (String.Compare(key, "ClearTerrain", true) == 0)
        {
            newModifier = new AS_ClearTerrainModifier();
        }
        else if (String.Compare(key, "ClearAllTerrain", true) == 0)
        {
            newModifier = new AS_ClearAllTerrainModifier();
        }
        else if (String.Compare(key, "ClearAllNegativeTerrain", true) == 0)
        {
            newModifier = new AS_ClearAllNegativeTerrainModifier();
        }
        else if (String.Compare(key, "PoisonDamageUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_PoisonDamageFactorModifier(jsonNumber);
        }
        else if (String.Compare(key, "BleedDamageUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_BleedDamageFactorModifier(jsonNumber);
        }
        else if (String.Compare(key, "limitStateApply", true) == 0)
        {
            // limitStateApply must also be an object. It takes a "state" array of names and a
            // "count", matched case-insensitively like the other keys.
            if (jsonValue.Type == Boomlagoon.JSON.JSONValueType.Object)
            {
                // The state mask starts empty, and the count starts at 0 so that a missing "count"
                // blocks creation below.
                UInt64 state = 0;
                Int32 applyNum = 0;

                foreach (KeyValuePair<String, Boomlagoon.JSON.JSONValue> jsonObjectItem in jsonValue.Obj)
                {
                    if (String.Compare(jsonObjectItem.Key, "state", true) == 0)
                    {
                        // A "state" value that is not an array is skipped, leaving the mask at 0.
                        if (jsonObjectItem.Value.Type == Boomlagoon.JSON.JSONValueType.Array)
                        {
                            IEnumerator<Boomlagoon.JSON.JSONValue> jsonValueEnumerator = jsonObjectItem.Value.Array.GetEnumerator();
                            while (jsonValueEnumerator.MoveNext())
                            {
                                // Array entries that are not strings are skipped.
                                if (jsonValueEnumerator.Current.Type == Boomlagoon.JSON.JSONValueType.String)
                                {
                                    // Each name is ORed into the mask. For example,
                                    // ["poison","STUN"] gives 0x40 | 0x400 = 0x440. Names outside
                                    // the eight accepted states contribute 0, and repeated names
                                    // set the same bit again with no extra effect.
                                    state |= ParseLimitNegativeBuffStateName(jsonValueEnumerator.Current.Str);
                                }
                            }
                        }
                    }
                    else if (String.Compare(jsonObjectItem.Key, "count", true) == 0)
                    {
                        applyNum = (Int32)jsonObjectItem.Value.Number;
                    }
                }

                // Only a positive count creates the modifier. An empty or fully unrecognised state
                // list still does, with a mask of 0.
                if (applyNum > 0)
                    newModifier = new AS_LimitStateApplyModifier(state, applyNum);
            }
        }
        else if (String.Compare(key, "AttackDamageUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            // The keys from here to the end build ability-function subclasses, but they are still
            // returned as AS_Modifier and filed like the rest.
            newModifier = new AS_AttackDamageUpAbilityFunction(jsonNumber);
        }
        else if (String.Compare(key, "AttackDamageUpEffect", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_AttackDamageUpEffectAbilityFunction(jsonNumber);
        }
        else if (String.Compare(key, "DefenceDamageDown", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_DefenceDamageDownAbilityFunction(jsonNumber);
        }
        else if (String.Compare(key, "AttackCriticalUp", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_CriticalRateUpAbilityFunction(jsonNumber);
        }
        else if (String.Compare(key, "AttackCriticalPowerAdd", true) == 0)
        {
            Single jsonNumber = (Single)jsonValue.Number;
            newModifier = new AS_AttackCriticalPowerAddAbilityFunction(jsonNumber);
        }
        else if (String.Compare(key, "AttackDestroyBarrier", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            // The number is truncated first and then tested against zero. So 1 or 2 gives true,
            // while 0 or 0.5 (truncated to 0) gives false.
            newModifier = new AS_AttackDestroyBarrierAbilityFunction(jsonNumber != 0);
        }
        else if (String.Compare(key, "Tough", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            // Same truncate-then-nonzero rule: any value whose integer part is nonzero enables the
            // flag.
            newModifier = new AS_ToughAbilityFunction(jsonNumber != 0);
        }
        else if (String.Compare(key, "EnableHPPercentageDamageLimit", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_EnableHPPercentageDamageLimitFunction(jsonNumber != 0);
        }
        else if (String.Compare(key, "AttackHitAddSP", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_AttackHitAddSPAbilityFunction(jsonNumber);
        }
        else if (String.Compare(key, "DefenceHitAddSP", true) == 0)
        {
            Int32 jsonNumber = (Int32)jsonValue.Number;
            newModifier = new AS_DefenceHitAddSPAbilityFunction(jsonNumber);
        }
        else
        {
            // Unknown keys are logged and skipped. newModifier stays null, so the callers below
            // add nothing for them.
            AS_Log.Warning("ParseModifierJSONObject : not handled tag: " + key);
        }

        // Returns null on every path that did not build a modifier; callers must check for it.
        return newModifier;
    }
    
    /// <summary>
    /// Builds modifiers from every key of jsonObject and sorts them into supportDefine's four lists
    /// by applyTime. All four lists must already exist. Within each list, modifiers keep the order
    /// in which the JSON object yields its keys. A key appearing twice with the same meaning would
    /// add two modifiers if the object yields both.
    /// </summary>
    public static void ParseModifierJSONObject(AS_SupportDefine supportDefine, Boomlagoon.JSON.JSONObject jsonObject)
	{
		// 各種修正効果込み込み生成
		foreach (KeyValuePair<String, Boomlagoon.JSON.JSONValue> jsonObjectItem in jsonObject)
		{
            AS_Modifier newModifier = NewModifierFromJSONObject(jsonObjectItem.Key, jsonObjectItem.Value);

            // Unknown or rejected keys produce null and are dropped here, so one bad entry does
            // not stop the rest of the object from being parsed.
            if (newModifier != null)
            {
                // ONCE, TURN and SECTION each have their own list, tested in that order.
                if (newModifier.applyTime == AS_ModifierApplyTime.ONCE)
                {
                    supportDefine.onceModifierList.Add(newModifier);
                }
                else if (newModifier.applyTime == AS_ModifierApplyTime.TURN)
                {
                    supportDefine.turnModifierList.Add(newModifier);
                }
                else if (newModifier.applyTime == AS_ModifierApplyTime.SECTION)
                {
                    supportDefine.sectionModifierList.Add(newModifier);
                }
                else
                {
                    // Any applyTime other than ONCE, TURN or SECTION falls through to the always
                    // list. This includes the ALWAYS default as well as any other enum value.
                    supportDefine.alwaysModifierList.Add(newModifier);
                }
            }
		}
	}

	/// <summary>
	/// Does the same as ParseModifierJSONObject but fills the four lists of an AS_AbilityDefine.
	/// The routing rules match, so a change to how modifiers are sorted needs to be made in both
	/// methods.
	/// </summary>
	public static void ParseAbilityModifierJSONObject(AS_AbilityDefine abilityDefine, Boomlagoon.JSON.JSONObject jsonObject)
	{
		// 各種修正効果込み込み生成
		foreach (KeyValuePair<String, Boomlagoon.JSON.JSONValue> jsonObjectItem in jsonObject)
		{
            AS_Modifier newModifier = NewModifierFromJSONObject(jsonObjectItem.Key, jsonObjectItem.Value);

            // Null results from unknown or rejected keys are skipped, just as in the support
            // version.
            if (newModifier != null)
            {
                if (newModifier.applyTime == AS_ModifierApplyTime.ONCE)
                {
                    abilityDefine.onceModifierList.Add(newModifier);
                }
                else if (newModifier.applyTime == AS_ModifierApplyTime.TURN)
                {
                    abilityDefine.turnModifierList.Add(newModifier);
                }
                else if (newModifier.applyTime == AS_ModifierApplyTime.SECTION)
                {
                    abilityDefine.sectionModifierList.Add(newModifier);
                }
                else
                {
                    // The always list receives every modifier whose applyTime is not ONCE, TURN or
                    // SECTION.
                    abilityDefine.alwaysModifierList.Add(newModifier);
                }
            }
		}
	}
}
