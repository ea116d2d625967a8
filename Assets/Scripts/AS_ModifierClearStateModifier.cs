/// <summary>
/// Run-once modifiers that remove abnormal states from the target. Every one sets applyTime to ONCE
/// and leaves stateType unset. The stat-down, poison and bleed variants call ClearAbnormalState
/// directly. The paralysis, stun and sleep variants first check with HaveAbnormalState; after
/// clearing they also reset the wait state and refresh the player's action button for that slot.
/// The no-move, no-skill and pressure variants check and clear but do nothing further.
/// </summary>
public class AS_ClearAllNegative : AS_Modifier
{
    public AS_ClearAllNegative()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Passes the combined ALL_NEGATIVE_STATE constant instead of one state, so a single call
        // covers whatever that value includes.
        battleChar.ClearAbnormalState(AS_Modifier.ALL_NEGATIVE_STATE);
    }
}

public class AS_ClearAttackDown : AS_Modifier
{
    public AS_ClearAttackDown()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Clears without checking first, so it runs the same way whether or not the target has
        // STR_DOWN.
        battleChar.ClearAbnormalState(AS_Modifier.STR_DOWN);
    }
}

public class AS_ClearDefenceDown : AS_Modifier
{
    public AS_ClearDefenceDown()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ClearAbnormalState(AS_Modifier.DEF_DOWN);
    }
}

public class AS_ClearHealDown : AS_Modifier
{
    public AS_ClearHealDown()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ClearAbnormalState(AS_Modifier.HEL_DOWN);
    }
}


public class AS_ClearPoison : AS_Modifier
{
    public AS_ClearPoison()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Clears poison state only. poisonDamageFactor is not touched here.
        battleChar.ClearAbnormalState(AS_Modifier.POISON);
    }
}

public class AS_ClearBleed : AS_Modifier
{
    public AS_ClearBleed()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        battleChar.ClearAbnormalState(AS_Modifier.BLEED);
    }
}

public class AS_ClearParalysis : AS_Modifier
{
    public AS_ClearParalysis()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // This guard ensures the wait-state reset and the button refresh below run only when the
        // character actually had paralysis.
        if (battleChar.HaveAbnormalState(AS_Modifier.PARALYSIS))
        {
            battleChar.ClearAbnormalState(AS_Modifier.PARALYSIS);
            // Called only after the clear, so that the state is already gone when the wait state
            // is rebuilt.
            battleChar.ResetWaitState();

            // Updates the UI only for a player-side character, and only when
            // battleMain.CheckSide(PLAYER_SIDE) is true. Enemy slots and other phases are skipped.
            if (battleChar.selfSide == AS_Side.PLAYER_SIDE &&
                battleChar.battleMain.CheckSide(AS_Side.PLAYER_SIDE))
            {
                // Uses CanInputAction as the enable flag. If another state still blocks input, the
                // button stays disabled even though paralysis was removed.
                battleChar.battleMain.EnablePlayerButton(battleChar.selfSlotID, battleChar.CanInputAction());
            }
        }
    }
}

public class AS_ClearStun : AS_Modifier
{
    public AS_ClearStun()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        if (battleChar.HaveAbnormalState(AS_Modifier.STUN))
        {
            battleChar.ClearAbnormalState(AS_Modifier.STUN);
            // Same order as the paralysis clear: remove the state, reset waiting, then refresh the
            // button.
            battleChar.ResetWaitState();

            if (battleChar.selfSide == AS_Side.PLAYER_SIDE &&
                battleChar.battleMain.CheckSide(AS_Side.PLAYER_SIDE))
            {
                battleChar.battleMain.EnablePlayerButton(battleChar.selfSlotID, battleChar.CanInputAction());
            }
        }
    }
}

public class AS_ClearSleep : AS_Modifier
{
    public AS_ClearSleep()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        if (battleChar.HaveAbnormalState(AS_Modifier.SLEEP))
        {
            battleChar.ClearAbnormalState(AS_Modifier.SLEEP);
            // Sleep removal follows the same three steps as paralysis and stun.
            battleChar.ResetWaitState();

            if (battleChar.selfSide == AS_Side.PLAYER_SIDE &&
                battleChar.battleMain.CheckSide(AS_Side.PLAYER_SIDE))
            {
                battleChar.battleMain.EnablePlayerButton(battleChar.selfSlotID, battleChar.CanInputAction());
            }
        }
    }
}

public class AS_ClearNoMove : AS_Modifier
{
    public AS_ClearNoMove()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        // Unlike the paralysis, stun and sleep clears, this neither resets the wait state nor
        // touches the player button.
        if (battleChar.HaveAbnormalState(AS_Modifier.NO_MOVE))
        {
            battleChar.ClearAbnormalState(AS_Modifier.NO_MOVE);
        }
    }
}

public class AS_ClearNoSkill : AS_Modifier
{
    public AS_ClearNoSkill()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        if (battleChar.HaveAbnormalState(AS_Modifier.NO_SKILL))
        {
            // Clears only the flag. No UI refresh follows.
            battleChar.ClearAbnormalState(AS_Modifier.NO_SKILL);
        }
    }
}

public class AS_ClearPressure : AS_Modifier
{
    public AS_ClearPressure()
    {
        applyTime = AS_ModifierApplyTime.ONCE;
    }

    public override void Apply(AS_BattleCharacterBaseClass sourceChar, AS_BattleCharacterBaseClass battleChar, float addPower)
    {
        if (battleChar.HaveAbnormalState(AS_Modifier.PRESSURE))
        {
            // Clears the state flag only. It does not subtract the MaxSP that AS_PressureModifier
            // added.
            battleChar.ClearAbnormalState(AS_Modifier.PRESSURE);
        }
    }
}
