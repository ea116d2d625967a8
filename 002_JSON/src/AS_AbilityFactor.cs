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
}
