using UnityEngine;

/// <summary>
/// Action count rule. Its defaults are a count of 1 and an HP window of 0 to 100.
/// </summary>
public class AS_ActionCount
{
	public int count;
	public float triggerHPAbove;
	public float triggerHPUnder;
	public float triggerRate;
	
	/// <summary>
	/// Initializes a new instance of the <see cref="AS_ActionCount"/> class.
	/// </summary>
	public AS_ActionCount()
	{
		count = 1;
		triggerHPAbove = 0.0f;
		triggerHPUnder = 100.0f;
		triggerRate = 0.0f;
	}
	
	/// <summary>
	/// Shared default instance, visible to every reader that uses it.
	/// </summary>
	public static AS_ActionCount defaultCount = new AS_ActionCount();
}
