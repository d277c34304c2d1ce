/*
 * Sets a text mesh to the localized string for LocalTextKey once at Start, then disables itself.
 * Later changes go through SetLocalTextKeyAndUpdateText.
 */
using UnityEngine;

public class WelrelioLocalText : MonoBehaviour
{
	public string LocalTextKey = null;
	
	private void Start()
	{
		this.UpdateLocalText();
		this.enabled = false;	// For Static Text
	}
	
	private void UpdateLocalText()
	{
		// A null, empty or unknown key leaves the existing text untouched. A mesh on this object
		// is preferred over one in a child.
		if (this.LocalTextKey != null && this.LocalTextKey.Length > 0 && LocalStrings.ContainsKey(this.LocalTextKey)) {
			tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
			if (textMesh == null) {
				textMesh = GetComponentInChildren<tk2dTextMesh>();
			}
			if (textMesh != null) {
				textMesh.text = LocalStrings.GetText(this.LocalTextKey);
				textMesh.Commit();
			}
		}
	}
	
	public void SetLocalTextKeyAndUpdateText(string key)
	{
		this.LocalTextKey = key;
		this.UpdateLocalText();
	}
}
