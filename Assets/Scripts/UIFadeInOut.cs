using UnityEngine;
using System.Collections;

/// <summary>
/// Moves a UI layer along x (or y) and scales it in or out over frames; the Is*End methods tell
/// callers when the effect has finished.
/// </summary>
public class UIFadeInOut : MonoBehaviour {

	// Move speed in units per second.
	public static float DefSpeed = 4000f;
	// Scale speed in scale units per second.
	public static float DefScaleSpeed = 5f;

	private bool moving = false;
	private bool moveV = false;
	private float moveTo;
	private float moveSpeed;

	private bool scaling = false;
	private bool hideAfterScale = false;
	private float scaleTo;
	private float scaleSpeed;

	private bool paused = false;

	public void MoveEffect(float from, float to, float speed, bool b = false)
	{
		StartMove(false, from, to, speed);
	}

	public void MoveEffectV(float from, float to, float speed)
	{
		StartMove(true, from, to, speed);
	}

	void StartMove(bool vertical, float from, float to, float speed)
	{
		moveV = vertical;
		moveTo = to;
		moveSpeed = speed;
		moving = true;
		SetPos(from);
	}

	public bool IsMoveEnd()
	{
		return !moving;
	}

	/// <summary>
	/// Grows the layer from the given scale to full size.
	/// </summary>
	public void ScaleEffect(float from, bool b)
	{
		ScaleEffect(from, 1f, DefScaleSpeed, b);
	}

	public void ScaleEffect(float from, float to, float speed, bool b)
	{
		scaleTo = to;
		scaleSpeed = speed;
		hideAfterScale = false;
		scaling = true;
		SetScale(from);
	}

	/// <summary>
	/// Shrinks the layer to nothing, then deactivates its GameObject.
	/// </summary>
	public void ScaleHideEffect(bool b)
	{
		ScaleHideEffect(DefScaleSpeed, b);
	}

	public void ScaleHideEffect(float speed, bool b)
	{
		scaleTo = 0f;
		scaleSpeed = speed;
		hideAfterScale = true;
		scaling = true;
	}

	public bool IsScaleEnd()
	{
		return !scaling;
	}

	public bool IsScaleState()
	{
		return scaling;
	}

	public void Pause(bool pause)
	{
		paused = pause;
	}

	void Update()
	{
		if (paused)
			return;

		if (moving)
		{
			Vector3 pos = transform.localPosition;
			float cur = Step(moveV ? pos.y : pos.x, moveTo, moveSpeed * Time.deltaTime);
			SetPos(cur);
			if (cur == moveTo)
				moving = false;
		}

		if (scaling)
		{
			float cur = Step(transform.localScale.x, scaleTo, scaleSpeed * Time.deltaTime);
			SetScale(cur);
			if (cur == scaleTo)
			{
				scaling = false;
				if (hideAfterScale)
				{
					hideAfterScale = false;
					gameObject.SetActive(false);
				}
			}
		}
	}

	static float Step(float cur, float to, float delta)
	{
		if (Mathf.Abs(to - cur) <= delta)
			return to;
		return (to > cur) ? cur + delta : cur - delta;
	}

	void SetPos(float v)
	{
		Vector3 pos = transform.localPosition;
		if (moveV)
			pos.y = v;
		else
			pos.x = v;
		transform.localPosition = pos;
	}

	void SetScale(float s)
	{
		Vector3 scale = transform.localScale;
		scale.x = s;
		scale.y = s;
		transform.localScale = scale;
	}
}
