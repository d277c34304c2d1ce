using UnityEngine;

public class TemporaryLoadSprite : MonoBehaviour {

  float fElapsedTimeSinceStartted;

	// Use this for initialization
	void Start () {
    fElapsedTimeSinceStartted = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
    fElapsedTimeSinceStartted += Time.deltaTime;
    // The object destroys itself about one second after Start, counted in scaled game time.
    if (fElapsedTimeSinceStartted >= 1.0f) {
      DestroyObject(gameObject);
    }
	}
}
