/*
 * Passes a click on the popup base to noneAreaClickedDelegate when one is set; otherwise the click
 * does nothing.
 */
using UnityEngine;

public class WelrelioPopup : MonoBehaviour
{
	public NoneAreaClickedDelegate noneAreaClickedDelegate = null;
	
	public void PopupBaseClicked() {
		if (this.noneAreaClickedDelegate != null) {
			this.noneAreaClickedDelegate();
		}
	}
}
