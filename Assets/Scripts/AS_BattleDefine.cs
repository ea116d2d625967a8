/// <summary>
/// Battle constants.
/// </summary>
public class AS_BattleDefine
{
	/// <summary>
	/// Slots of the 3x3 battle grid (0-8); a party holds one character UID a slot, and the
	/// friend's slot is 8.
	/// </summary>
	public const int MAX_BATTLE_SLOT = 9;
}
