using UnityEngine;

/// <summary>
/// The concrete fighter on the battle grid: the battle screen's character component, on which the
/// modifiers, conditions and support instances act through AS_BattleCharacterBaseClass.
/// </summary>
public class AS_BattleCharacterClass : AS_BattleCharacterBaseClass
{
    public override void AddHP(int val)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void RegenAddHP(int val)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void SubHP(int val)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void AbnormalSubHP(int val, ulong abnormalState)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void SetHPPercentage(float percentage)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void AddSP(int val)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void FillSP()
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void Revive(bool isFullHP)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool HaveOverkillDrop()
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool HaveAbnormalState(ulong _state)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ClearAbnormalState(ulong stateRemoved)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ResistAbnormalState(ulong toResist)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ResistTerrainState(ulong toResist)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool IsUsingItem(int itemID)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool IsHavingSingleSkill(int singleID)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool IsResistSkill(AS_SupportInstance skill)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool IsResistTerrainState(AS_SupportInstance skill)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool IsLimitBuffState(AS_SupportInstance skill)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void AddLimitBuffStateCount(AS_SupportInstance skill)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ResetWaitState()
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ChangeNormalAction(int _actionID)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ChangeNormalSkill(int _skill)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ChangeMode(int _mode)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void AddCommonBodyEffectID(int _mode)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void SetBarrier(int _barrier)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void SetBarrierEffect(int _effect)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ForceDefZeroRace(int _race)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void ForceDefHalfRace(int _race)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void Shake(float amount, float time)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void SetBodyEffectObject(int mode)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void SetBarrierEffectObject(int mode)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void RemoveCommonBodyEffectObject(int mode)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void AddCommonBodyEffectObject(int mode)
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override bool CanInputAction()
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override AS_ActionDefine GetCurAction()
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }

    public override void EnterBattlefield()
    {
        throw new System.NotImplementedException(); // TODO(shell)
    }
}
