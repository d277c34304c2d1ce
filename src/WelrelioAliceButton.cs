/*
 * Wraps a composite button. Its labels, image and background tk2dButton are found by child name on
 * first use and cached. Text setters commit the mesh at once. Handlers attach to the button's up
 * event, and enabling toggles only the tk2dButton component.
 */
using UnityEngine;

public class WelrelioAliceButton : MonoBehaviour
{
	private tk2dTextMesh bottomLabel;

	private tk2dTextMesh BottomLabel {
		get {
			// The lookup is retried on every access while the child has not been found.
			if (this.bottomLabel == null) {
				this.bottomLabel = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "LocalBottomLabel");
			}
			return this.bottomLabel;
		}
	}
	public string BottomText {
		get {
			return this.BottomLabel.text;
		}
		set {
			this.BottomLabel.text = value;			
			this.BottomLabel.Commit();
		}
	}

	private tk2dTextMesh upperLabel;
	private tk2dTextMesh UpperLabel {
		get {
			if (this.upperLabel == null) {
				this.upperLabel = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "LocalUpperLabel");
			}
			return this.upperLabel;
		}
	}
	public string UpperText {
		get {
			return this.UpperLabel.text;
		}
		set {
			this.UpperLabel.text = value;			
			this.UpperLabel.Commit();
		}
	}

	private tk2dSprite image;
	public tk2dSprite Image {
		get {
			if (this.image == null) {
				this.image = UIHelper.SearchComponent<tk2dSprite>(this.gameObject, "Image");
			}
			return this.image;
		}
	}
	public void SetImageSpriteId(int id) {
		this.Image.spriteId = id;
	}
	public void SetImageSpriteByName(string name) {
		this.Image.spriteId = this.Image.GetSpriteIdByName(name);
	}
	public void SetImageCollectionAndSprite(tk2dSpriteCollectionData collectionData, string name) {
		this.Image.SwitchCollectionAndSprite(collectionData, name);
	}

	private tk2dButton button;
	public tk2dButton Button {
		get {
			if (this.button == null) {
				this.button = UIHelper.SearchComponent<tk2dButton>(this.gameObject, "BackgroundButton");
			}
			return this.button;
		}
	}
	public void AddEventHandler(System.Action handler) {
		// Each call adds another subscription. The source button argument is dropped, and the
		// handler is called with no arguments.
		this.Button.ButtonUpEvent += delegate(tk2dButton source) {
			handler();
		};
	}

	public void EnableBottonText(bool enable) {
		this.BottomLabel.gameObject.SetActive(enable);
	}
	
	public void EnableButton(bool enable) {
		// Only the tk2dButton component is switched, so the object stays visible while disabled.
		this.Button.enabled = enable;
	}
}
