/*
 * Every 0.2 seconds, recolors the child tk2dSprites found in Awake in alternating pink and sky
 * colors, swapping which color leads on each tick.
 */
using UnityEngine;

public class BlindEffect : MonoBehaviour {
    private tk2dSprite[] sprites;
    private float lastTime;
    private bool pinkTime;
    private Color pink = new Color(1f, 0.627451f, 0.7019608f, 1f);
    private Color sky = new Color(0.49411765f, 1f, 0.9490196f, 1f);
    
	void Awake () {
        sprites = gameObject.GetComponentsInChildren<tk2dSprite>();
    }
    
    void FixedUpdate()
    {
        float cur = Time.time;
        float delta = cur - lastTime;
        if(delta > 0.2f)
        {
            lastTime = cur;
            // Example with three sprites and pinkTime false: sky, pink, sky; the next tick gives
            // pink, sky, pink.
            bool startedPink = pinkTime;
            foreach(tk2dSprite sprite in sprites){
                if(pinkTime) sprite.color = pink;
                else sprite.color = sky;
                pinkTime = !pinkTime;
            }pinkTime = !startedPink;
        }
    }
}
