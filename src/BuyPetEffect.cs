/*
 * Modal shown after a pet purchase: two seconds after it starts, it spawns a BuyPetExplosionEffect
 * under itself and plays its sound. When that explosion reports completion, the pet view is told
 * the purchase succeeded and this modal destroys itself.
 */
using UnityEngine;

public class BuyPetEffect : ModalViewController {
	private PetViewController petViewController;
	private SoundPlayer soundPlayer;
	public BuyPetExplosionEffect potionEffectPrefab;
	private float fElapsedTimeSinceStarted;
	private bool displayedExplosionEffect;

    protected override void Initialize() {
        base.Initialize();
		
		UIFlow uiFlow = (UIFlow)FindObjectOfType(typeof(UIFlow));
		soundPlayer = (SoundPlayer)FindObjectOfType(typeof(SoundPlayer));
		// Assumes the current view controller is a PetViewController; the cast throws
		// InvalidCastException otherwise.
		this.petViewController = (PetViewController)uiFlow.CurrentViewController;
		
		fElapsedTimeSinceStarted = 0f;
		displayedExplosionEffect = false;
    }
	
	void Update() {
		fElapsedTimeSinceStarted += Time.deltaTime;
		
		// displayedExplosionEffect makes the explosion spawn only once, even though Update keeps
		// running.
		if (!displayedExplosionEffect && fElapsedTimeSinceStarted >= 2f) {
			displayedExplosionEffect = true;
			
			var effect = petViewController.CreatePrefab("BuyPetExplosionEffect", 0f, 0f, 0f, 640f, 960f);
			// If creation or the component lookup fails, the flag is already set, so there is no
			// retry and this code never destroys the modal.
			if (effect == null) return;
			
			BuyPetExplosionEffect buyPetExplosionEffect = effect.GetComponent<BuyPetExplosionEffect>();
			if (buyPetExplosionEffect == null) return;
			
			buyPetExplosionEffect.finishDelegate += CallBackExplosionFinish;
			buyPetExplosionEffect.transform.parent = this.transform;
            buyPetExplosionEffect.transform.localPosition = new Vector3(0, 0, -1);
			
			if(soundPlayer != null) soundPlayer.PlayOneShotSound(SoundType.BuyPetEffect);
		}
	}
	
    public void CallBackExplosionFinish() {
		petViewController.CallBackBuyPetSuccess();
		
		DestroyObject(this.gameObject);		
	}
}
