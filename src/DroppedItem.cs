/*
 * Flies one dropped game item toward the player and hands it to the item inventory when caught,
 * using the same launch, magnet chase and edge handling as the gold pickup. ItemDropper calls
 * InitializeForReuse with the catalog entry for the drawn item type, which also lets Update start
 * running. Each frame the item moves under gravity, steers while a magnet is on, and is released
 * to the drop controller when it leaves the play area. OnTriggerEnter shows effects and the item's
 * localized name, then passes the entry to HaveItemController.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour {
	
	
	private InGameManager inGameMgr;
	private ItemDescriptionInfo itemDescriptionInfo;
	private tk2dAnimatedSprite animatedSprite;
	/// <summary>
	/// Looked up once in Start and used on pickup to map the item type to its localized name ID.
	/// </summary>
	private ItemDataContainer	itemDataContainer;
	
	private Vector3				velocity;
	private Vector3				acceleration;

	private float				fhalfOfWidth;
	private float				fChaseDegree;	
	private bool 				settedTarget = false;
	private bool				isPowerfulMagnetic = false;
		
	public bool IsPowerfulMagnetic {
		get {
			return isPowerfulMagnetic;
		}
		set {
			isPowerfulMagnetic = value;
		}
	}
	
	// Use this for initialization
	void Start () {
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
		itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		GameObject cameraAnchor = GameObject.Find("Anchor");
		transform.parent = cameraAnchor.transform;
	
	}
	
	// Update is called once per frame
	void Update () {
		
		// The item stays still until InitializeForReuse supplies an entry; this class has no
		// separate pause flag.
		if (itemDescriptionInfo == null) {
			return;
		}
		
		

		Character character = inGameMgr.playerController.GetCurrentCharacterScript();
		
		if (character != null) {
			if (character.EnabledMagnetic() == true || IsPowerfulMagnetic == true) {
				
				Vector3 dir = character.transform.position - this.transform.position;
				
				float magnitude = dir.magnitude;
				
				// The item steers when it is within magnetic range, already locked on, or under a
				// powerful magnet, and the lock persists once set.
				if (magnitude < character.GetMagneticRange() || settedTarget == true || IsPowerfulMagnetic == true) {
				
					dir.Normalize();
					
					Vector3 old_dir = velocity;
	
					old_dir.Normalize();
				
					
					// Lock-on frame: a powerful magnet zeroes the launch velocity, and the 5000
					// pull points up only while the item is below the character and still rising.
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
										
					// Signed angle in degrees between the heading and the target direction. The
					// dot product is clamped to [-1, 1] so that rounding never pushes Acos out of
					// range.
					Vector3 cross = Vector3.Cross(old_dir,dir);
					float dot = Vector3.Dot(dir,old_dir); 
					
					dot = Mathf.Clamp(dot, -1, 1);
					float angle;
					
					angle = Mathf.Acos(dot)*Mathf.Rad2Deg;
			
			
					if (cross.z <0){
						angle = -angle;
				
					}
					
					// The turn limit widens by 10 per frame below the character and by 1 per frame
					// above it. It is reset to 1 on reuse, so after two frames above the character
					// it is 3 degrees.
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
					
					Quaternion newquat = Quaternion.AngleAxis(angle, Vector3.forward);
					velocity = newquat * velocity;
					acceleration = newquat * acceleration;
				}
			}
			
			// This runs after the steering, so a dead character always wins and the item falls
			// straight down.
			if (settedTarget == true && character.Alive() == false) {
			
				velocity = Vector3.down * 1000;		
				acceleration = Vector3.down * 1000;		
			}
			
		}

		// The position advances by v*dt + 0.5*a*dt*dt using the old velocity, then the velocity
		// gains a*dt; swapping the two lines would change the path.
		transform.localPosition 
		+= velocity*Time.deltaTime+0.5f*Time.deltaTime*Time.deltaTime*acceleration;  
		     velocity = velocity+acceleration*Time.deltaTime;   
		  
		if (itemDescriptionInfo.needRotation == true) {
			// Spins in the opposite direction to rotating gold pickups, and only for entries
			// flagged needRotation.
			transform.RotateAround(Vector3.forward,-1.5f * Time.deltaTime);
		}
		
		// Side-edge pushes of 10 per frame keep the sprite, measured by its half width, inside the
		// left and right bounds.
		if (transform.localPosition.x - fhalfOfWidth < InGameInfo.GetLeftLocalPositionX()) {
			velocity.x += 10;
		}
		else if (transform.localPosition.x + fhalfOfWidth > InGameInfo.GetRightLocalPositionX()) {
			velocity.x -= 10;
		}
		
		if (InGameInfo.IsOutsideSafeZone(transform.localPosition.x, transform.localPosition.y) == true
		|| transform.localPosition.y < InGameInfo.GetDownLocalPositionY()) {
			inGameMgr.dropController.DestroyDropItemObject(this);
					
		}
	}
	
	void OnTriggerEnter(Collider other) {
		
		if (other.tag == "Character") {
			string useString = string.Empty;
			// The looked-up name ID is turned into the floating text shown at the pickup point.
			itemDataContainer.TryGetItemLocalNameID(itemDescriptionInfo.kindItemindex, out useString);
			inGameMgr.soundController.PlayOneShotSound(SoundType.CatchItem);
			inGameMgr.effectController.UseIndependentGeneralEffect(GeneralEffectType.eff_CatchItem, this.transform.localPosition);			
			inGameMgr.effectController.UseIndependentTextEffect(LocalStrings .GetText(useString), this.transform.localPosition, 1.5f, 1.4f, TextAnchor.LowerLeft);
			
			// The gift effect appears 20 units left of and 20 units above the pickup point.
			Vector3 SimplePos = transform.localPosition;
			SimplePos.x -= 20;
			SimplePos.y += 20;
			inGameMgr.effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_Item_Gift, SimplePos ,1.5f);
			
			// HaveItemController uses Instant items at once and counts the others. The object is
			// released afterward in either case.
			inGameMgr.haveItemController.AddItemFromInGame(itemDescriptionInfo);
 			inGameMgr.dropController.DestroyDropItemObject(this);
	
		}
		
	}
	
	/// <summary>
	/// Same launch as gold: stolen drops start at speed 1000 with a sideways ratio of at most 0.13,
	/// others at 300 with at most 0.27, under 1000 downward gravity. Chase state and the powerful
	/// magnet are cleared for reuse, and the caller sets the real position afterward.
	/// </summary>
	public void InitializeForReuse(ItemDescriptionInfo itemInfo, bool stolenItem) {
		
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
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
				
		fChaseDegree = 1;
		settedTarget = false;
		
		isPowerfulMagnetic = false;
		
		if (animatedSprite == null) {
			animatedSprite = this.GetComponent<tk2dAnimatedSprite>();
		}
		
		animatedSprite.Play(itemInfo.name);	
		// Assigning the entry is what lets Update start running.
		itemDescriptionInfo = itemInfo;

		Bounds bound = animatedSprite.GetBounds();
		
		fhalfOfWidth = bound.size.x / 2;		
	}
}
