using UnityEngine;
using System.Collections;

/// <summary>
/// An effect on a character box overlay (the party mark): the sprite's alpha pulses from 1 down
/// to MinAlpha and back once per Cycle seconds.
/// </summary>
public class UIEffectA : MonoBehaviour {

	public float Cycle = 1.5f;
	public float MinAlpha = 0.3f;

	private float time = 0f;

	/// <summary>
	/// Restarts the effect; called each time the box is set up.
	/// </summary>
	public void Reset()
	{
		time = 0f;
		Apply();
	}

	void Update()
	{
		time += Time.deltaTime;
		if (time >= Cycle)
			time -= Cycle;
		Apply();
	}

	void Apply()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite == null)
			return;
		// 0 at the start and end of a cycle, 1 half way: the alpha dips in the middle.
		float t = (Cycle > 0f) ? 1f - System.Math.Abs(2f * time / Cycle - 1f) : 0f;
		Color c = sprite.color;
		c.a = 1f - (1f - MinAlpha) * t;
		sprite.color = c;
	}
}
