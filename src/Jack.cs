/*
 * Runs one pooled falling hazard in two phases: a warning phase that shows an attack line and a
 * card and may slide sideways toward the player, then an attack phase that reveals the body and
 * falls until it leaves the screen. InitializeForReuse resets the state and the renderers, and it
 * must run before the first LateUpdate because it looks up the child transforms that LateUpdate
 * uses. JackController supplies the wait time, fall speed and chase speed. Die hands the object
 * back to JackController for pooling.
 */
using UnityEngine;

public class Jack : MonoBehaviour {
	
	private InGameManager inGameMgr;
	
	private Transform jackAttackLineTransform;
	private Transform jackCardTransform;
	private Transform jackFireTransform;
	private Transform jackSmokeTransform;
	
	private Vector3 attackLineOriginLocalPos;
	
	/// <summary>
	/// Reset to 0 on reuse and compared each frame with the jack wait time (1.5 s in
	/// JackController's config) to decide when the warning phase ends.
	/// </summary>
	private float fElapsedSinceSpawn;
	private bool needChasing;
	private bool needPlayJackAttackAudio;
	private bool isJackDisplayedInScene;
	
	
	private void Start()
	{
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
	}

	private void LateUpdate()
	{
		fElapsedSinceSpawn += Time.deltaTime;	
		
		// Once the wait time has passed, the jack is in its attack phase and falls every frame;
		// before that, only the optional chase runs.
		if(fElapsedSinceSpawn >= inGameMgr.jackController.GetJackWaitTime()){
			
			if(needPlayJackAttackAudio){
				inGameMgr.soundController.PlayOneShotSound(SoundType.JackAttack);
				needPlayJackAttackAudio = false;
			}
			
			// Runs once per spawn: it plays the card burst at the card's position and swaps the
			// warning visuals for the body, fire and smoke, undoing the renderer setup in
			// InitializeForReuse.
			if(isJackDisplayedInScene == false){
				isJackDisplayedInScene = true;
				Vector3 effectPosition = transform.localPosition + jackCardTransform.localPosition;
				inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_JackCardExplosion, effectPosition, new Color(0.98f, 0.86f, 0.94f));
				renderer.enabled = true;
				jackAttackLineTransform.renderer.enabled = false;
				jackCardTransform.renderer.enabled = false;
				jackFireTransform.renderer.enabled = true;
				jackSmokeTransform.renderer.enabled = true;
			}
				
			// The fall speed is JackController's cached value, which is the monster speed times
			// 1.5 when it was last computed.
			transform.Translate(Vector3.down * (inGameMgr.jackController.GetJackPixelSpeed() * Time.deltaTime));
			if(transform.localPosition.y < InGameInfo.GetDownLocalPositionY()){
				Die();
			}
		}
		else{
			// The step toward the character's x is clamped to the chase speed times the frame
			// time. For example, at 80 per second and a 0.02 s frame, a gap of 10 gives a move of
			// 1.6.
			if(needChasing){
				Character character = inGameMgr.playerController.GetCurrentCharacterScript();
				if(character == null){
					return ;
				}
				
				float diff = character.transform.position.x - transform.position.x;				
				float speed = inGameMgr.jackController.GetJackChasingSpeed() * Time.deltaTime;
				diff = Mathf.Clamp(diff, -speed, speed);
				transform.Translate(Vector3.right * diff);
			}
		}
		
		
		
	}

	private void OnTriggerEnter(Collider other)
	{
		// Touching the character only destroys the jack when the character is Immortal; otherwise
		// nothing happens here.
		if(other.tag == "Character") {
			Character character = inGameMgr.playerController.GetCurrentCharacterScript();
			if(character == null){
				return;
			}
			
			if(character.Immortal){
				Die();
			}
			
		}	
	}
	
	public void InitializeForReuse(bool needChasingCharater)
	{
		fElapsedSinceSpawn = 0;
		needChasing = needChasingCharater;
		needPlayJackAttackAudio = true;
		isJackDisplayedInScene = false;
		
		// Child lookups are cached after the first spawn, so a reused instance does not search
		// again.
		if(jackAttackLineTransform == null){
			jackAttackLineTransform = transform.Find("AttackLine");
		}
		
		if(jackCardTransform == null){
			jackCardTransform = transform.Find("JackCard");
		}
		
		if(jackFireTransform == null){
			jackFireTransform = transform.Find("JackFire");
		}
		
		if(jackSmokeTransform == null){
			jackSmokeTransform = transform.Find("JackSmoke");
		}
		
		renderer.enabled = false;		
		jackAttackLineTransform.renderer.enabled = true;		
		jackCardTransform.renderer.enabled = true;
		jackFireTransform.renderer.enabled = false;
		jackSmokeTransform.renderer.enabled = false;
	}
	
	/// <summary>
	/// JackController releases this instance to its pool and lowers its live-jack count, which can
	/// end a jack group.
	/// </summary>
	public void Die()
	{
		inGameMgr.jackController.DestroyJack(this);
	}
	
}
