/*
 * When its TweenScale finishes, calls finishDelegate if one is set and then destroys its own game
 * object.
 */
using UnityEngine;

public class BuyPetExplosionEffect : MonoBehaviour {
	public ExplosionFinishDelegate finishDelegate;
	
	void Start() {
		TweenScale tween = GetComponent<TweenScale>();
		tween.onFinished = ScaleFinished;
	}
	
	void Update () {
	}
	
	void ScaleFinished(UITweener tween) {
		if (finishDelegate != null) {
			finishDelegate ();
		}
		
		DestroyObject(gameObject);
	}
}
