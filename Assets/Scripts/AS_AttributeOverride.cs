/// <summary>
/// A change of the target's defence when this fighter attacks a given race (see
/// ForceDefZeroRace and ForceDefHalfRace).
/// </summary>
public class AS_AttributeOverride
{
    public int race;
    public float defFactor;     // 0: defence counts as zero, 0.5: as half

    public AS_AttributeOverride(int _race, float _defFactor)
    {
        race = _race;
        defFactor = _defFactor;
    }
}
