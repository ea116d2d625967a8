using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the colour of a text mesh, or of a renderer's material, over time: the colour goes from
/// ColorStart to ColorEnd while the alpha goes from one value to another.
/// </summary>
public class UIEffectColor : MonoBehaviour {

	public Color ColorStart = new Color(1f, 1f, 1f, 1f);
	public Color ColorEnd = new Color(1f, 1f, 1f, 1f);

	private bool running = false;
	private float duration;
	private float elapsed;
	private float alphaFrom;
	private float alphaTo;

	public void StartAlpha(float time, float from, float to)
	{
		duration = time;
		elapsed = 0f;
		alphaFrom = from;
		alphaTo = to;
		running = true;
		Apply(0f);
	}

	void Update()
	{
		if (!running)
			return;

		elapsed += Time.deltaTime;
		float t = (duration <= 0f || elapsed >= duration) ? 1f : elapsed / duration;
		Apply(t);
		if (t >= 1f)
			running = false;
	}

	void Apply(float t)
	{
		Color c = new Color(
			ColorStart.r + (ColorEnd.r - ColorStart.r) * t,
			ColorStart.g + (ColorEnd.g - ColorStart.g) * t,
			ColorStart.b + (ColorEnd.b - ColorStart.b) * t,
			alphaFrom + (alphaTo - alphaFrom) * t);

		tk2dTextMesh tk2dText = GetComponent<tk2dTextMesh>();
		if (tk2dText != null)
		{
			tk2dText.color = c;
			return;
		}
		TextMesh text = GetComponent<TextMesh>();
		if (text != null)
		{
			text.color = c;
			return;
		}
		Renderer rend = GetComponent<Renderer>();
		if (rend != null)
		{
			rend.material.color = c;
		}
	}
}
