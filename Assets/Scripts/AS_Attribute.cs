/// <summary>
/// A fighter's base status, and the defaults of its per-battle factors: the factors that
/// modifiers multiply start at 1, the ones they add to start at 0.
/// </summary>
public class AS_Attribute
{
    public int MaxHP;
    public int MaxSP;
    public int Atk;
    public int Def;
    public int Hel;

    public static readonly float DamageFactor = 1.0f;
    public static readonly float AttackDamageFactor = 1.0f;
    public static readonly float criticalRate = 0.0f;
    public static readonly float damageReflection = 0.0f;
    // no caller changes these three yet; 1 (no change) until the damage formula says otherwise.
    public static readonly float criticalPower = 1.0f;
    public static readonly float chargePower = 1.0f;
    public static readonly float chargeDefenceFactor = 1.0f;
    public static readonly float poisonDamageFactor = 1.0f;
    public static readonly float bleedDamageFactor = 1.0f;
}
