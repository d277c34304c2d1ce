/*
 * Scrolls a rotating list of sign-board titles across a label, and on click opens a message box
 * with the detail of the shown entry. The list is taken once, on first use, from the server login
 * response for the current locale, or is empty when not logged in. Each TimeToChangeText call
 * moves to the next entry, wrapping to the start, and restarts the position tween with a distance
 * picked by title length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WelrelioSignboard : MonoBehaviour
{
	private List<AliceSignBoard> textList;
	private List<AliceSignBoard> TextList {
		get {
			// The list is cached even when empty, so a later login does not fill it.
			if (this.textList == null) {
				WelrelioServer server = (WelrelioServer)FindObjectOfType(typeof(WelrelioServer));
				if (server.Logined() == true) {
					string currentLocale = LocalStrings.GetLocaleName();
					this.textList = server.LoginResponse.signBoard[currentLocale]; 
				}
				else {
					this.textList = new List<AliceSignBoard>();
				}
			}
			
			return this.textList;
		}
	}
	
	/// <summary>
	/// -1 so the first call shows entry 0.
	/// </summary>
	private int currentTextIndex = -1;

	private TweenPosition tween;
	private TweenPosition Tween {
		get {
			if (this.tween == null) {
				this.tween = gameObject.GetComponentInChildren<TweenPosition>();
			}
			return this.tween;
		}
	}
	
	private tk2dTextMesh textLabel;
	private tk2dTextMesh TextLabel {
		get {
			if (this.textLabel == null) {
				this.textLabel = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "TextLabel");
			}
			return this.textLabel;
		}
	}

	private AliceSignBoard currentSignboard = null;
	public void TimeToChangeText()
	{	
		if (this.TextList.Count == 0) {
			return;
		}
		
		++this.currentTextIndex;
		if (this.currentTextIndex >= this.TextList.Count) {
			this.currentTextIndex = 0;
		}
		
		this.currentSignboard = this.TextList[this.currentTextIndex];
		string text = this.currentSignboard.title;
		
		this.TextLabel.text = text;
		this.TextLabel.Commit();
		
		Tween.Reset();
		
		// Longer titles slide farther left. A 45-character title targets x -600, and a
		// 75-character title targets -1000.
		if (text.Length < 40) {
			Tween.to = new Vector3(480F * -1F, 0, 0);
		}
		else if (text.Length < 50) {
			Tween.to = new Vector3(600F * -1F, 0, 0);
		}
		else if (text.Length < 60) {
			Tween.to = new Vector3(720F * -1F, 0, 0);
		}
		else if (text.Length < 70) {
			Tween.to = new Vector3(840F * -1F, 0, 0);
		}
		else {
			Tween.to = new Vector3(1000F * -1F, 0, 0);
		}
		
		Tween.Play(true);
	}

	private UIFlow flow;
	private UIFlow Flow {
		get {
			if (this.flow == null) {
				this.flow = (UIFlow)FindObjectOfType(typeof(UIFlow));
			}
			return this.flow;
		}
	}
	
	private UIViewController CurrentViewController {
		get {
			return this.Flow.CurrentViewController;
		}
	}
	
	public void Clicked()
	{
		// A click does nothing before the first text change, because currentSignboard is still
		// null, or when the entry has no detail text.
		if (this.currentSignboard != null && this.currentSignboard.detail != null && this.currentSignboard.detail.Length > 0) {
			this.CurrentViewController.ShowMessageBox(this.currentSignboard.detail, this.currentSignboard.link);
		}
	}
}
