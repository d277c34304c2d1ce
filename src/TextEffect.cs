/*
 * Runs a pooled floating text. InitializeForReuse clears the timer and scale, SettingText sets the
 * message and starts the color tween and lifetime, and the scale and anchor setters adjust its
 * look. Update releases it to the effect controller once the lifetime has passed.
 */
using UnityEngine;

public class TextEffect : MonoBehaviour {
	
	private InGameManager inGameMgr;
	
	private tk2dTextMesh tkTextMesh;
	private float fApplyTime;
	private float fElapsedTimeSinceStart;
	private TweenColor tweenColor;
	
	void Awake()
	{
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
		
		tkTextMesh = GetComponent<tk2dTextMesh>();
		tweenColor = GetComponent<TweenColor>();
	}
		
	void Update()
	{
		fElapsedTimeSinceStart += Time.deltaTime;
		
		if(fElapsedTimeSinceStart >= fApplyTime){
			inGameMgr.effectController.DestroyTextEffect(this);
		}
	}
	
	public void InitializeForReuse()
	{
		fElapsedTimeSinceStart = 0;
		// Until SettingText sets the lifetime, it is 0, so any Update before then releases the
		// text.
		fApplyTime = 0;
		// Resetting the scale makes SettingScale multiply from 1 on each reuse: 1.3 gives 1.3, not
		// a compounded value.
		tkTextMesh.scale = new Vector3(1.0f, 1.0f, 1.0f);
		tweenColor.Reset();
	}
	
	public void SettingText(string message, float applyTime)
	{
		fApplyTime = applyTime;
		tkTextMesh.text = message;
		tkTextMesh.Commit();
		tweenColor.duration = applyTime;
		tweenColor.Play(true);
	}
	
	public void SettingScale(float scaleMaginification)
	{
		tkTextMesh.scale = tkTextMesh.scale * scaleMaginification;
	}
	
	public void SettingTextAnchor(TextAnchor textAnchor)
	{
		tkTextMesh.anchor = textAnchor;
	}
}
