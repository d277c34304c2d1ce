// Stand-in for NGUI tweens: UITweener and its position, scale and colour tweens, run in game time while enabled.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	/// <summary>
	/// Only two curves here; NGUI's Method also offers ease-in, ease-out and bounce-out styles.
	/// </summary>
	public enum Method { Linear, BounceIn }
	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public float duration = 1f;
	public OnFinished onFinished;

	float factor;
	bool forward = true;

	void Update()
	{
		float step = duration > 0 ? Time.deltaTime / duration : 1f;
		factor += forward ? step : -step;
		if (forward ? factor < 1 - 1e-4f : factor > 1e-4f) { Sample(); return; }
		factor = forward ? 1 : 0;
		Sample();
		enabled = false;
		if (onFinished != null) onFinished(this);
	}

	public void Play(bool forward)
	{
		this.forward = forward;
		enabled = true;
	}

	public void Reset()
	{
		factor = forward ? 0 : 1;
		Sample();
	}

	void Sample()
	{
		float v = factor;
		if (method == Method.BounceIn && v > 0 && v < 1) {
			if (v < 0.363636f) v = 7.5685f * v * v;
			else if (v < 0.727272f) { v -= 0.545454f; v = 7.5625f * v * v + 0.75f; }
			else if (v < 0.909090f) { v -= 0.818181f; v = 7.5625f * v * v + 0.9375f; }
			else { v -= 0.9545454f; v = 7.5625f * v * v + 0.984375f; }
		}
		OnUpdate(v);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from, to;
	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }
}

// Tints the object's tk2d sprite or text mesh.
public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	protected override void OnUpdate(float f)
	{
		Color c = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f, from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null) sprite.color = c;
		tk2dTextMesh text = GetComponent<tk2dTextMesh>();
		if (text != null) text.color = c;
	}
}
