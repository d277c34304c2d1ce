using UnityEngine;

/// <summary>
/// Scrolls the map without end: its child sprites move down at the current speed, in pixels per
/// 1/60 s as InGameManager counts it, and a sprite that has left the bottom of the screen goes back
/// above the others. A new speed is reached step by step over the given number of frames.
/// </summary>
public class InfiniteScroller : MonoBehaviour
{
	private MapConfig mapConfig = MapConfig.Default;
	private float fCurrSpeed;
	private float fTargetSpeed;
	private float fSpeedStepPerFrame;

	public float GetDefaultMapScrollPixelSpeed()
	{
		return mapConfig.fScrollPixelSpeed;
	}

	public float GetMapIncreaseScrollPixelPerWave()
	{
		return mapConfig.fIncreaseSpeedPerWave;
	}

	public void ChangeSpeed(float fSpeed, float fFrames)
	{
		fTargetSpeed = fSpeed;
		fSpeedStepPerFrame = Mathf.Abs(fSpeed - fCurrSpeed) / (fFrames < 1f ? 1f : fFrames);
	}

	void Awake()
	{
		fCurrSpeed = fTargetSpeed = GetDefaultMapScrollPixelSpeed();
	}

	void Update()
	{
		float fFrames = 60f * Time.deltaTime;
		float fDiff = fTargetSpeed - fCurrSpeed;
		if (Mathf.Abs(fDiff) <= fSpeedStepPerFrame * fFrames) {
			fCurrSpeed = fTargetSpeed;
		} else {
			fCurrSpeed += Mathf.Sign(fDiff) * fSpeedStepPerFrame * fFrames;
		}

		// The sprites are stacked without gaps, so the stack's height is the sum of theirs.
		float fTotalHeight = 0f;
		for (int i = 0; i < transform.childCount; i++) {
			fTotalHeight += HeightOf(transform.GetChild(i));
		}

		float fBottom = -Screen.height * 0.5f;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			Vector3 pos = child.localPosition;
			pos.y -= fCurrSpeed * fFrames;
			if (pos.y + HeightOf(child) * 0.5f < fBottom) {
				pos.y += fTotalHeight;
			}
			child.localPosition = pos;
		}
	}

	float HeightOf(Transform child)
	{
		tk2dSprite sprite = child.GetComponent<tk2dSprite>();
		return sprite != null ? sprite.GetBounds().size.y : Screen.height;
	}
}
