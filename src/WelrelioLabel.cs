/*
 * Caches the first tk2dTextMesh on this object or its children, and commits new text only when it
 * differs, so callers can set Text every frame.
 */
using UnityEngine;

public class WelrelioLabel : MonoBehaviour
{
	private tk2dTextMesh textMesh;
	public tk2dTextMesh TextLabel {
		get {
			if (this.textMesh == null) {
				this.textMesh = GetComponentInChildren<tk2dTextMesh>();
			}
			return this.textMesh;
		}
	}
				
	public string Text {
		get {
			return this.TextLabel.text;
		}
		set {
			if (this.TextLabel.text != value) {
				this.TextLabel.text = value;
				this.TextLabel.Commit();
			}
		}
	}
}
