/*
 * A dialog with a message and one or two buttons. The Make methods set localized labels and
 * layout. Each click runs that button's handler, if one is set, and then destroys the dialog.
 * Child objects are found by name on first access and cached.
 */
using UnityEngine;

public class WelrelioMessageBox : MonoBehaviour {
	public System.Action FirstButtonHandler = null;
	public System.Action SecondButtonHandler = null;
	
	private tk2dTextMesh firstButtonText;
	private tk2dTextMesh secondButtonText;
	private GameObject firstButton;
	private GameObject secondButton;

	private tk2dTextMesh FirstButtonText {
		get {
			if (this.firstButtonText == null) {
				this.firstButtonText = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "FirstButtonText");
			}
			return this.firstButtonText;
		}
	}

	private tk2dTextMesh SecondButtonText {
		get {
			if (this.secondButtonText == null) {
				this.secondButtonText = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "SecondButtonText");
			}
			return this.secondButtonText;
		}
	}

	private GameObject FirstButton {
		get {
			if (this.firstButton == null) {
				this.firstButton = UIHelper.SearchChildGameObject(this.gameObject, "FirstButton");
			}
			return this.firstButton;
		}
	}

	private GameObject SecondButton {
		get {
			if (this.secondButton == null) {
				this.secondButton = UIHelper.SearchChildGameObject(this.gameObject, "SecondButton");
			}
			return this.secondButton;
		}
	}

	/// <summary>
	/// Becomes a single OK button: the second button is hidden and the first is moved.
	/// FirstButtonHandler stays as the caller set it.
	/// </summary>
	public void MakeOKButton() {
		this.SecondButton.SetActive(false);
		this.FirstButton.transform.localPosition = new Vector3(0F, -150F, -1F);
		this.FirstButtonText.text = LocalStrings.GetText("UI_BUTTON_OK");
		this.FirstButtonText.Commit();
	}
	
	/// <summary>
	/// The second button opens the link. Calling this replaces any SecondButtonHandler that was
	/// already set.
	/// </summary>
	public void MakeLinkButton(string link) {
		this.FirstButtonText.text = LocalStrings.GetText("UI_BUTTON_OK");
		this.FirstButtonText.Commit();
		this.SecondButtonText.text = LocalStrings.GetText("UI_BUTTON_MORE");
		this.SecondButtonText.Commit();
		this.SecondButtonHandler = delegate() {
			Application.OpenURL(link);
		};
	}

	public void MakeYesNoButton() {
		this.FirstButtonText.text = LocalStrings.GetText("UI_BUTTON_YES");
		this.FirstButtonText.Commit();
		this.SecondButtonText.text = LocalStrings.GetText("UI_BUTTON_NO");
		this.SecondButtonText.Commit();
	}
	
	/// <summary>
	/// The handler runs before Destroy. Destroy takes effect at the end of the frame, so the
	/// handler can still use this dialog.
	/// </summary>
	public void FirstButtonClicked() {
		if (this.FirstButtonHandler != null) {
			this.FirstButtonHandler();
		}
		Destroy(gameObject);
	}
	
	public void SecondButtonClicked() {
		if (this.SecondButtonHandler != null) {
			this.SecondButtonHandler();
		}
		Destroy(gameObject);
	}
	
	private tk2dTextMesh textLabel;
	public tk2dTextMesh TextLabel {
		get {
			if (this.textLabel == null) {
				this.textLabel = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "TextArea");
			}
			return this.textLabel;
		}
	}
	public string Text {
		get {
			return this.TextLabel.text;
		}
		set {
			this.TextLabel.text = value;
			this.TextLabel.Commit();
		}
	}
		
	/// <summary>
	/// Closes without running either handler.
	/// </summary>
	public void Cancel() {
		Destroy(gameObject);
	}
}
