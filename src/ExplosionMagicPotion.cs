using UnityEngine;

public class ExplosionMagicPotion : MonoBehaviour {

  // Use this for initialization
  void Start() {
    TweenScale tween = GetComponent<TweenScale>();
    // Requires a TweenScale on the same object, or Start throws.
    tween.onFinished = ScaleFinished;
  }

  // Update is called once per frame
  void Update() {
  }

  void ScaleFinished(UITweener tween) {
    DestroyObject(gameObject);
  }

}
