/// <summary>
/// A change of the target's defence when this fighter attacks a given race (see
/// ForceDefZeroRace and ForceDefHalfRace).
/// </summary>
public class AS_AttributeOverride
{
}
