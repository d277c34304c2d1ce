/*
 * Moves one dropped gold or candy pickup across the screen each frame and pays out its gold when
 * the player character touches it. A dropper first calls InitializeForReuse to set launch
 * velocity, gravity, amount and sprite, and may then set IsPowerfulMagnetic. Update integrates the
 * motion, steers toward the character while a magnet is active, pushes the pickup back from the
 * side edges and hands it back to the drop controller once it leaves the play area. OnTriggerEnter
 * pays out and releases it the same way.
 */
using UnityEngine;

public class DroppedGold : MonoBehaviour {

	private InGameManager inGameMgr;
	private tk2dAnimatedSprite animatedSprite;
	
	private Vector3				velocity;
	private Vector3				acceleration;
	
	private float				fAmountOfGold;
	
	private bool 				needRotation;
	private bool 				paused;
	private int 				goldIndex;
	private float				fhalfOfWidth;
	private float				fChaseDegree;	
	private bool 				settedTarget = false;
	/// <summary>
	/// When true, the pickup chases the character whatever the character's magnet state or range;
	/// InitializeForReuse clears it, so it must be set after that call.
	/// </summary>
	private bool				isPowerfulMagnetic = false;
		
	public bool IsPowerfulMagnetic {
		get {
			return isPowerfulMagnetic;
		}
		set {
			isPowerfulMagnetic = value;
		}
	}
	
	private float GetAmountOfGold() {
		return fAmountOfGold;
	}
	
	
	// Use this for initialization
	void Start () {
		// Start runs once per component lifetime, so a reused object keeps this lookup and parent,
		// while per-drop state is reset in InitializeForReuse.
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
		
		GameObject cameraAnchor = GameObject.Find("Anchor");
		transform.parent = cameraAnchor.transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		// Pausing freezes motion only; OnTriggerEnter does not check this flag, so a paused pickup
		// can still be collected.
		if(paused == true) {
			return;
		}
		
		Character character = inGameMgr.playerController.GetCurrentCharacterScript();
		
		if (character != null) {
			if (character.EnabledMagnetic() == true || IsPowerfulMagnetic == true) {
				
				Vector3 dir = character.transform.position - this.transform.position;
				
				float magnitude = dir.magnitude;
				
				// Once settedTarget is true, the chase continues every frame even if the character
				// later moves out of magnetic range.
				if (magnitude < character.GetMagneticRange() || settedTarget == true || IsPowerfulMagnetic == true) {
				
					dir.Normalize();
					
					Vector3 old_dir = velocity;
	
					old_dir.Normalize();
				
					
					// First frame of a chase: a powerful magnet discards the launch velocity, and
					// the pull is 5000 upward only if the pickup is below the character and still
					// rising; otherwise it is 5000 downward.
					if (settedTarget == false) {
						
						if (IsPowerfulMagnetic == true) {
							velocity = Vector3.zero;
						}
						settedTarget = true;
						if (this.transform.position.y < character.transform.position.y && old_dir.y > 0) {
							acceleration = Vector3.up * 5000;
									
						}
						else {
							acceleration = Vector3.down * 5000;		
						}
						
					}
										
					// Signed turn angle from the current heading to the character: acos of the dot
					// product gives 0 to 180 degrees, and the sign of the cross product's z gives
					// the side. The clamp stops rounding results such as 1.0000001 from making
					// Acos return NaN.
					Vector3 cross = Vector3.Cross(old_dir,dir);
					float dot = Vector3.Dot(dir,old_dir); 
					
					dot = Mathf.Clamp(dot, -1, 1);
					float angle;
					
					angle = Mathf.Acos(dot)*Mathf.Rad2Deg;
			
			
					if (cross.z <0){
						angle = -angle;
				
					}
					
					// The allowed turn per frame grows on every chasing frame and grows faster
					// while the pickup is below the character. From the reset value of 1, three
					// frames below give 31 degrees.
					if (this.transform.position.y < character.transform.position.y) {
						fChaseDegree += 10; 
					}
					else {
						fChaseDegree += 1; 
					}
					
					// 상당히 가까울 때는 오차 없이 바로 쫒아감
					if (magnitude > 100) {
						angle = Mathf.Clamp(angle, -fChaseDegree, fChaseDegree);
					}
					
					// Velocity and acceleration turn together about the z axis, so the pull keeps
					// the same direction relative to the motion.
					Quaternion newquat = Quaternion.AngleAxis(angle, Vector3.forward);
					velocity = newquat * velocity;
					acceleration = newquat * acceleration;
				}
			}
			
			// This runs after the steering, so a dead character overrides any chase and the pickup
			// falls straight down.
			if (settedTarget == true && character.Alive() == false) {
			
				velocity = Vector3.down * 1000;		
				acceleration = Vector3.down * 1000;		
			}
			
		}

		// Constant-acceleration step: the position uses the velocity from before this frame's
		// update, so the velocity line must come second. With v = 300 up, a = 1000 down and dt =
		// 0.02, the pickup rises 6 - 0.2 = 5.8 units and v becomes 280.
		transform.localPosition 
		+= velocity*Time.deltaTime+0.5f*Time.deltaTime*Time.deltaTime*acceleration;  
		     velocity = velocity+acceleration*Time.deltaTime;   
		  
		if (needRotation == true) {
			transform.RotateAround(Vector3.forward, 1.5f * Time.deltaTime);
		}
		
		// Crossing a side bound adds 10 per frame toward the inside. The push builds up for as
		// long as the sprite's edge stays past the bound.
		if (transform.localPosition.x - fhalfOfWidth < InGameInfo.GetLeftLocalPositionX()) {
			velocity.x += 10;
		}
		else if (transform.localPosition.x + fhalfOfWidth > InGameInfo.GetRightLocalPositionX()) {
			velocity.x -= 10;
		}
		
		if (InGameInfo.IsOutsideSafeZone(transform.localPosition.x, transform.localPosition.y) == true
		|| transform.localPosition.y < InGameInfo.GetDownLocalPositionY()) {
			inGameMgr.dropController.DestroyGoldObject(this);	
		}
	}

	void OnTriggerEnter(Collider other) {
		
		if (other.tag == "Character") {	
			// Index 0 uses the gold effect, the gold sound and the coin multiplier. Any other
			// index uses the candy effect, the candy sound and the ring multiplier. For example,
			// an amount of 10 with a multiplier of 2 adds 20.
			if(goldIndex == 0) {
				inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_CatchGold, this.transform.localPosition);
				inGameMgr.soundController.PlayOneShotSound(SoundType.CatchGold);
				inGameMgr.AddGold(fAmountOfGold * inGameMgr.dropController.GetCoinGoldMagnification());
			}
			else {
				inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_CatchCandy, this.transform.localPosition);
				inGameMgr.soundController.PlayOneShotSound(SoundType.CatchCandy);
				inGameMgr.AddGold(fAmountOfGold * inGameMgr.dropController.GetRingGoldMagnification());
			}
			inGameMgr.dropController.DestroyGoldObject(this);
		}
	}
	
	/// <summary>
	/// Resets every per-drop field because the same component is reused across drops, and expects a
	/// non-null dropInfo. A stolen drop launches faster and closer to straight up. With x = 0.27,
	/// the vector (0.27, 1) normalizes to about (0.261, 0.965), so at speed 300 it starts near (78,
	/// 290).
	/// </summary>
	public void InitializeForReuse(GoldDropInfo dropInfo, bool stolenItem) {
		float speed = 0;
		float dir_constraint = 0;
		
		if(stolenItem == true)
		{
			speed = 1000f;
			dir_constraint = 0.13f;
		}
		else
		{
			speed = 300f;
			dir_constraint = 0.27f;
		}
		
		
		velocity = UnityEngine.Vector3.up;
		velocity.x = Random.Range(-dir_constraint, dir_constraint);
		velocity.Normalize();
		velocity *= speed;
		
		
		
		acceleration = Vector3.down * 1000;
		// The position is zeroed here; the caller sets the drop point afterward.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		
		fAmountOfGold = dropInfo.fAmount;
		fChaseDegree = 1f;
		settedTarget = false;
		isPowerfulMagnetic = false;
		
		if (animatedSprite == null) {
			animatedSprite = this.GetComponent<tk2dAnimatedSprite>();
		}
		
		animatedSprite.Play(dropInfo.name);	
		
		if (dropInfo.index == 0) {
			needRotation = false;
		}
		else {
			needRotation = true;
		}	
		
		goldIndex = dropInfo.index;
		
		// The half width is read after Play so it matches this drop's sprite; Update uses it for
		// the side-edge checks.
		Bounds bound = animatedSprite.GetBounds();
		
		fhalfOfWidth = bound.size.x / 2;		
	}
	
	public void EnablePause(bool enable) {
		paused = enable;
	}
}
