/*
 * Shows a logo screen for one and a half seconds, then moves on to WelrelioLogoViewController.
 */
using UnityEngine;
using System.Collections;

public class KakaoLogoViewController : UIViewController
{
	public override void ViewDidLoad()
	{
		base.ViewDidLoad();

		StartCoroutine(DoingFlow());
	}

	IEnumerator DoingFlow()
	{
		yield return new WaitForSeconds(1.5f);
		ShowViewController("WelrelioLogoViewController");
	}
}
