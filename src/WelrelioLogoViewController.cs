/*
 * Shows the logo by scaling the view from 10x down to normal size with a one-second bounce, then
 * waits half a second and opens LoginViewController.
 */
using UnityEngine;
using System.Collections;

public class WelrelioLogoViewController : UIViewController
{
	private IEnumerator DoingFlow()
	{
		yield return new WaitForSeconds(0.5f);
		
		this.ShowViewController("LoginViewController", true);
	}
	
	public override void ViewDidLoad ()
	{
		base.ViewDidLoad ();
	
		TweenScale ts = view.AddComponent<TweenScale>();
		ts.from = new Vector3(10F, 10F, 10F);
		ts.to = new Vector3(1F, 1F, 1F);
		ts.method = UITweener.Method.BounceIn;
		ts.duration = 1F;
		// The wait starts only when the tween finishes, so the logo stays up about 1.5 seconds in
		// all.
		ts.onFinished = delegate(UITweener dummy) {
			StartCoroutine(DoingFlow());
		};
	}
}
