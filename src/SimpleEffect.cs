/*
 * Runs a pooled sprite effect. InitializeForReuse sets the sprite, starts scale and color tweens
 * that last applyTime, and resets rotation. Update optionally spins the effect around z and
 * releases it to the effect controller once applyTime has passed. Until the first
 * InitializeForReuse, config is null and Update does nothing.
 */
using UnityEngine;

public class SimpleEffect : MonoBehaviour {
	
	private SimpleEffectConfig config;
	
	private tk2dSprite sprite;				
	private InGameManager inGameMgr;
	private TweenScale tweenScale;
	private TweenColor tweenColor;
	
	private float fApplyTime;									// for effect
	private float fElapsedTimeSinceStart;
	
	void Awake()
	{
		sprite = GetComponent<tk2dSprite>();
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
		
		tweenScale = GetComponent<TweenScale>();
		tweenColor = GetComponent<TweenColor>();
	}
	
	void Update()
	{
        if (config == null)
        {
            return;
        }
		
		fElapsedTimeSinceStart += Time.deltaTime;
		
		if(fElapsedTimeSinceStart >= fApplyTime){
			inGameMgr.effectController.DestroySimpleEffect(this);
		}
		
		// A config rate of 0 leaves the effect unrotated; otherwise it turns by the rate times the
		// frame time each frame.
		if(config.fRotationRadianAxisZ != 0){
			transform.RotateAround(Vector3.forward, config.fRotationRadianAxisZ * Time.deltaTime);
		}
	}
	
	public void InitializeForReuse(SimpleEffectConfig effectConfig, float applyTime)
	{
		// A null config leaves the previous state unchanged.
		if(effectConfig == null){
			return ;
		}
		
		config = effectConfig;
		fApplyTime = 0;
		fElapsedTimeSinceStart = 0;
		
		sprite.SetSprite(effectConfig.name);
		tweenScale.Reset();
		tweenScale.duration = applyTime;
		// Scale tweening is optional per config, while the color tween always plays over the same
		// duration.
		if(effectConfig.tweenScaling){
			tweenScale.enabled = true;
			tweenScale.Play(true);
		}
		else{
			tweenScale.enabled = false;
		}
		
		tweenColor.Reset();
		tweenColor.duration = applyTime;
		tweenColor.Play(true);
		
		transform.localRotation = Quaternion.identity;
		
		SetApplyTime(applyTime);
	}
	
	void SetApplyTime(float fTime)
	{
		fApplyTime = fTime;	
	}	
}
