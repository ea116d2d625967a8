/// <summary>
/// Running totals of a fighter's passive abilities (AS_BattleAbilityFunction): the factors are
/// multiplied and start at 1, the sums start at 0 and the flags at false.
/// </summary>
public class AS_AbilityFactor
{
    public float AttackDamageFactor = 1.0f;
    public bool AttackDamageEffectEnabled = false;
    public float DefenceDamageFactor = 1.0f;
    public float CriticalRateUp = 0.0f;
    public float CriticalPowerAdd = 0.0f;
    public bool DestroyBarrier = false;
    public bool isTough = false;
    public bool isDefenceWithHPPercentageDamageLimit = false;
    public int attackHitAddSP = 0;
    public int defenceHitAddSP = 0;

    /// <summary>
    /// Back to the defaults; the fighter calls it before each recompute's passes, as the functions compound.
    /// </summary>
    public void Reset()
    {
        AttackDamageFactor = 1.0f;
        AttackDamageEffectEnabled = false;
        DefenceDamageFactor = 1.0f;
        CriticalRateUp = 0.0f;
        CriticalPowerAdd = 0.0f;
        DestroyBarrier = false;
        isTough = false;
        isDefenceWithHPPercentageDamageLimit = false;
        attackHitAddSP = 0;
        defenceHitAddSP = 0;
    }
}
