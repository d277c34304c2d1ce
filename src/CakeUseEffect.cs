/*
 * Modal that plays a cake-use effect: the cake image's tween runs for three tween durations, then
 * the image is hidden and the item's localized description appears as a toast. Two seconds later
 * finishedDelegate receives the item type and the modal destroys itself. The item type comes from
 * SetSelectedCakeItemType and drives both the toast and the AffectText binding.
 */
using UnityEngine;

public class CakeUseEffect : ModalViewController {
	ItemDataContainer itemDataContainer;
	
	GameObject textParent;
	GameObject cakeObjectImage;
	
	TweenScale tweenScale;
	float fCakeScaleEffectTime;
	
	float fEffectTotalTime;
	float fElapsedTimeSinceStart;
	
	AliceGameItemType selectedCakeItemType;
	
	bool displayedAffectText;

	public CakeUseFinishedDelegate finishedDelegate;

	protected override void Initialize() {
        base.Initialize();
		
        itemDataContainer = (ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer));
		textParent = UIHelper.SearchChildGameObject(gameObject, "TextParent");
		
		tweenScale = UIHelper.SearchComponent<TweenScale>(gameObject, "CakeImage");
		textParent.SetActive(false);
		
		cakeObjectImage = UIHelper.SearchChildGameObject(gameObject, "CakeImage");
	}
	
	protected override void ViewDidLoad () {
		base.ViewDidLoad ();
		
		UIHelper.BindDataItems(transform, BindDataText, null);
		
		// Example: a tween duration of 0.5 s shows the toast at 1.5 s and finishes at 3.5 s.
		fCakeScaleEffectTime = tweenScale.duration * 3;
		fEffectTotalTime = fCakeScaleEffectTime + 2.0f;
		fElapsedTimeSinceStart = 0;
	}
	
	void Update() {
		fElapsedTimeSinceStart += Time.deltaTime;
		
		// displayedAffectText keeps this block to a single run while Update continues.
		if (!displayedAffectText && fElapsedTimeSinceStart >= fCakeScaleEffectTime) {
			cakeObjectImage.SetActive(false);
			
			string descriptionID = string.Empty;
			
			// Without a description ID for the type, no toast appears, but the flag is still set.
			if (itemDataContainer.TryGetItemLocalDescriptionID(selectedCakeItemType, out descriptionID)) {
				ShowLocalizedToast(descriptionID, 0, -100f);
			}
			
			displayedAffectText = true;
		}
		
		if (fElapsedTimeSinceStart >= fEffectTotalTime) {
			if (finishedDelegate != null) {
				finishedDelegate (selectedCakeItemType);
			}
			
			Object.Destroy(this.gameObject);
		}
	}
	
	void BindDataText(GameObject target, string key)
    {
        if (itemDataContainer == null) return;

        string dataValue = string.Empty;
        tk2dTextMesh text = target.GetComponent<tk2dTextMesh>();

        if (key == "AffectText")
        {
			string descriptionID = string.Empty;
			// The bound text depends on selectedCakeItemType as it is when ViewDidLoad runs.
			if (itemDataContainer.TryGetItemLocalDescriptionID(selectedCakeItemType, out descriptionID)) {
	            dataValue = LocalStrings.GetText(descriptionID);
			}
		}

        if (dataValue != string.Empty)
        {
            text.text = dataValue;
            text.Commit();
        }
	}
	
	public void SetSelectedCakeItemType(AliceGameItemType itemType)
	{
		this.selectedCakeItemType = itemType;
	}

}
