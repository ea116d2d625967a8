/// <summary>
/// One body effect of a character in one mode: what to show (effect file or particle) and where.
/// </summary>
public class AS_BattleBodyEffect
{
    public int mode;
    public AS_EffectType effectType;
    public int effectFileID;
    public string particleName = string.Empty;
    public int effect;
    public float posX;
    public float posY;
    public float posZ;
}
