/*
 * Shows a short message. The background widens from 90 to 500 over transitionTime, the text shows
 * for ShowTime seconds and then clears, the background shrinks back, and the object destroys
 * itself. Text and ShowTime must be set before the appear phase ends.
 */
using UnityEngine;

public class WelrelioToast : MonoBehaviour
{
	private enum ToastStatus {
		appear,
		show,
		hide,
		
	}
	
	private ToastStatus status;
	
	private float transitionTime = 0.3F;
	
	private Vector2 dimension = new Vector2(90, 130);
	
	private tk2dSlicedSprite background;
	private tk2dTextMesh textLabel;

	private float showTime;
		
	public float ShowTime {
		get {
			return this.showTime;
		}
		set {
			this.showTime = value;
		}
	}
	
	private string text;
	public string Text {
		get {
			return this.text;
		}
		set {
			this.text = value;
		}
	}
	
	private float timeElapsed = 0;
	
	private void ChangeStatus(ToastStatus s) {
		// Resetting timeElapsed makes each phase run its own lerp from zero.
		this.status = s;
		this.timeElapsed = 0;
	}
	
	private void Start ()
	{
		this.background = UIHelper.SearchComponent<tk2dSlicedSprite>(this.gameObject, "Background");
		this.background.dimensions = this.dimension;
		
		this.textLabel = UIHelper.SearchComponent<tk2dTextMesh>(this.gameObject, "TextLabel");
		
		this.ChangeStatus(ToastStatus.appear);
	}
	
	private void Update()
	{
		this.timeElapsed += Time.deltaTime;
		
		if (this.status == ToastStatus.appear) {
			// Lerp clamps its t to 1, so an overshoot on the last frame still lands at 500. At
			// 0.15 seconds the width is 295.
			this.dimension.x = Mathf.Lerp(90, 500, timeElapsed/transitionTime);
			this.background.dimensions = this.dimension;
			
			if (this.timeElapsed >= transitionTime) {
				this.ChangeStatus(ToastStatus.show);
				
				this.textLabel.text  = this.text;
				this.textLabel.Commit();
			}
		}
		else if (this.status == ToastStatus.show) {
			// showTime counts down in place, so during this phase ShowTime reads the time
			// remaining.
			this.showTime -= Time.deltaTime;
			if (this.showTime <= 0) {
				this.ChangeStatus(ToastStatus.hide);
								
				this.textLabel.text = string.Empty;
				this.textLabel.Commit();
			}
		}
		else if (this.status == ToastStatus.hide) {
			this.dimension.x = Mathf.Lerp(500, 90, timeElapsed/transitionTime);
			this.background.dimensions = this.dimension;
			
			if (this.timeElapsed >= transitionTime) {
				Destroy(this.gameObject);
			}
		}
	}
}
