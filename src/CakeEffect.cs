/*
 * Animates a cake sprite in two half-second coroutine phases: it grows from 0.4 to full scale,
 * then grows to double scale while fading to transparent, and finally calls the supplied callback.
 * Reset restores the small, opaque start state for reuse.
 */
using UnityEngine;
using System.Collections;

public class CakeEffect : MonoBehaviour {
    private tk2dSprite cakeSprite = null;
    private Vector3 scaleFrom = new Vector3(0.4f, 0.4f, 1f);
    private Vector3 scaleTo = new Vector3(1f, 1f, 1f);
    private Vector3 scaleTo2 = new Vector3(2f, 2f, 1f);
    private Color colorFrom = Color.white;
    private Color colorTo = new Color(1f, 1f, 1f, 0f);
	
	private tk2dSprite CakeSprite {
		get {
			if (cakeSprite == null) {
				cakeSprite = GetComponent<tk2dSprite>();
			}
			return cakeSprite;
		}
	}
	
	public void Reset() {
		CakeSprite.color = colorFrom;
		CakeSprite.scale = scaleFrom;
	}
	
	public void StartEffect(System.Action EndEffect) {
		StartCoroutine(CoStartEffect(EndEffect));
	}
	
	private IEnumerator CoStartEffect(System.Action EndEffect) {
	  float beginTime = Time.time;
	  float elapsedTime = 0;
		while (elapsedTime < 0.5f) {
			yield return new WaitForFixedUpdate();
			elapsedTime = Time.time - beginTime;
			// Lerp clamps t to 1, so a late frame past 0.5 s still lands exactly on the end value;
			// at 0.25 s, t is 0.5 and the scale is 0.7.
			CakeSprite.scale = Vector3.Lerp(scaleFrom, scaleTo, elapsedTime / 0.5f);
		}
		
		beginTime = Time.time;
		elapsedTime = 0;
		
		while (elapsedTime < 0.5f) {
			yield return new WaitForFixedUpdate();
			elapsedTime = Time.time - beginTime;
			CakeSprite.scale = Vector3.Lerp(scaleTo, scaleTo2, elapsedTime / 0.5f);
			CakeSprite.color = Color.Lerp(colorFrom, colorTo, elapsedTime / 0.5f);
		}

		if (EndEffect != null) {
			EndEffect();
		}
	}
}
