/// <summary>
/// Plain public fields with no validation; callers keep counts consistent.
/// </summary>
public class AS_AchievementState
{
    public int id;        // 成就Id
    public int type;      // 成就类型AchievementType
    public int version;
    public int curCount;  // 当前次数
    public bool gain;     // 是否获取过
}
