/// <summary>
/// Modifiers that protect a character from abnormal states. All of them set processOrder to
/// PRE_PROCESS. Because ApplyAlways runs only modifiers whose processOrder matches the requested
/// pass, these take effect only in the pre-process pass. Each Apply passes the state being resisted
/// to ResistAbnormalState. Each stateType is a separate RESIST_ tag and differs from that state.
/// The terrain variant calls ResistTerrainState and sets no stateType.
/// </summary>
public class AS_ResistAllNegativeModifier : AS_Modifier
{
    public AS_ResistAllNegativeModifier()
    {
        // This tag differs from the ALL_NEGATIVE_STATE value passed in Apply. One marks the resist
        // buff; the other names the states that are blocked.
        stateType = AS_Modifier.ALL_RESIST_NEGATIVE_STATE;
        // PRE_PROCESS places the resist in the early pass, separate from modifiers that keep the
        // default order.
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks every state in ALL_NEGATIVE_STATE with one call.
        battleChar.ResistAbnormalState(AS_Modifier.ALL_NEGATIVE_STATE);
    }
}

public class AS_ResistAllNegativeTerrainModifier : AS_Modifier
{
    public AS_ResistAllNegativeTerrainModifier()
    {
        // No stateType is set, so this modifier adds nothing to a terrain state's buffStateType
        // when it is OR-ed in.
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Calls ResistTerrainState, not ResistAbnormalState. This keeps its effect apart from the
        // character-level resists in this file.
        battleChar.ResistTerrainState(AS_Modifier.ALL_NEGATIVE_STATE);
    }
}

public class AS_ResistAttackDownModifier : AS_Modifier
{
    public AS_ResistAttackDownModifier()
    {
        // RESIST_STR_DOWN is the tag for the buff, while STR_DOWN in Apply is the state being
        // blocked.
        stateType = AS_Modifier.RESIST_STR_DOWN;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks the state that AS_AttackDownModifier tags itself with.
        battleChar.ResistAbnormalState(AS_Modifier.STR_DOWN);
    }
}

public class AS_ResistDefenceDownModifier : AS_Modifier
{
    public AS_ResistDefenceDownModifier()
    {
        stateType = AS_Modifier.RESIST_DEF_DOWN;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks DEF_DOWN, the tag used by AS_DefenceDownModifier.
        battleChar.ResistAbnormalState(AS_Modifier.DEF_DOWN);
    }
}

public class AS_ResistHealDownModifier : AS_Modifier
{
    public AS_ResistHealDownModifier()
    {
        stateType = AS_Modifier.RESIST_HEL_DOWN;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks HEL_DOWN, the tag used by AS_HealDownModifier.
        battleChar.ResistAbnormalState(AS_Modifier.HEL_DOWN);
    }
}

public class AS_ResistPoisonModifier : AS_Modifier
{
    public AS_ResistPoisonModifier()
    {
        stateType = AS_Modifier.RESIST_POISON;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks POISON, the tag used by the three poison damage modifiers.
        battleChar.ResistAbnormalState(AS_Modifier.POISON);
    }
}

public class AS_ResistBleedModifier : AS_Modifier
{
    public AS_ResistBleedModifier()
    {
        stateType = AS_Modifier.RESIST_BLEED;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks BLEED, the tag used by the three bleed damage modifiers.
        battleChar.ResistAbnormalState(AS_Modifier.BLEED);
    }
}

public class AS_ResistParalysisModifier : AS_Modifier
{
    public AS_ResistParalysisModifier()
    {
        stateType = AS_Modifier.RESIST_PARALYSIS;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks the PARALYSIS tag that AS_ParalysisModifier carries.
        battleChar.ResistAbnormalState(AS_Modifier.PARALYSIS);
    }
}

public class AS_ResistStunModifier : AS_Modifier
{
    public AS_ResistStunModifier()
    {
        stateType = AS_Modifier.RESIST_STUN;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks the STUN tag that AS_StunModifier carries.
        battleChar.ResistAbnormalState(AS_Modifier.STUN);
    }
}

public class AS_ResistSleepModifier : AS_Modifier
{
    public AS_ResistSleepModifier()
    {
        stateType = AS_Modifier.RESIST_SLEEP;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks the SLEEP tag that AS_SleepModifier carries.
        battleChar.ResistAbnormalState(AS_Modifier.SLEEP);
    }
}

public class AS_ResistNoMoveModifier : AS_Modifier
{
    public AS_ResistNoMoveModifier()
    {
        stateType = AS_Modifier.RESIST_NO_MOVE;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks the NO_MOVE tag that AS_NoMoveModifier carries.
        battleChar.ResistAbnormalState(AS_Modifier.NO_MOVE);
    }
}

public class AS_ResistNoSkillModifier : AS_Modifier
{
    public AS_ResistNoSkillModifier()
    {
        stateType = AS_Modifier.RESIST_NO_SKILL;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks the NO_SKILL tag that AS_NoSkillModifier carries.
        battleChar.ResistAbnormalState(AS_Modifier.NO_SKILL);
    }
}

public class AS_ResistPressureModifier : AS_Modifier
{
    public AS_ResistPressureModifier()
    {
        stateType = AS_Modifier.RESIST_PRESSURE;
        processOrder = AS_ModifierProcessOrder.PRE_PROCESS;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Blocks PRESSURE, the tag whose modifier raises MaxSP.
        battleChar.ResistAbnormalState(AS_Modifier.PRESSURE);
    }
}
