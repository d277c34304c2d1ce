/*
 * Drives one row of the mailbox list: the sender's name, how long ago the mail arrived, either a
 * default picture or a downloaded one, and a cake button. The button's click is forwarded to a
 * handler set by the owner. Child objects are looked up by name on first access and cached in the
 * fields.
 */
using UnityEngine;
using System;

public class MailCell : MonoBehaviour
{
	string id;
	
	tk2dTextMesh timeLabel;
	tk2dTextMesh nameLabel;
	
	GameObject defaultPicture;
	tk2dSprite pictureSprite;
	GameObject picture;
	
	/// <summary>
	/// Set by the list that owns the cell; it receives the clicked cell itself.
	/// </summary>
	public System.Action<MailCell> CakeButtonHandler;
	
	GameObject cakeButton;
	
	public string Id
	{
		get {
			return id;
		}
		set {
			id = value;
		}
	}
	
	tk2dTextMesh TimeLabel
	{
		get {
			if (timeLabel == null) {
				timeLabel = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, "TimeLabel");
			}
			
			return timeLabel;
		}
	}
	
	tk2dTextMesh NameLabel
	{
		get {
			if (nameLabel == null) {
				nameLabel = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, "NameLabel");
			}
			
			return nameLabel;
		}
	}
	
	public string UserName
	{
		get {
			return NameLabel.text;
		}
		set {
			NameLabel.text = value;
			NameLabel.Commit();
		}
	}
	
	public DateTime ReceivedDate
	{
		set {
			// Picks the largest whole unit. For example, 1 h 30 min shows the hour text with 1,
			// while 2 min 50 s has Minutes of 2 and so shows the moment text.
			TimeSpan timespan = DateTime.Now - value;
			
			if (timespan.Days > 0) {
				string text = LocalStrings.GetText("UI_LABEL_TIMESAGO_DAY");
				TimeLabel.text = string.Format(text, timespan.Days);
			}
			else if (timespan.Hours > 0) {
				string text = LocalStrings.GetText("UI_LABEL_TIMESAGO_HOUR");
				TimeLabel.text = string.Format(text, timespan.Hours);
			}
			else if (timespan.Minutes > 2) {
				string text = LocalStrings.GetText("UI_LABEL_TIMESAGO_MIN");
				TimeLabel.text = string.Format(text, timespan.Minutes);
			}
			else {
				TimeLabel.text = LocalStrings.GetText("UI_LABEL_TIMESAGO_MOMENT");
			}

			TimeLabel.Commit();
		}
	}
	
	public GameObject DefaultPicture
	{
		get {
			if (defaultPicture == null) {
				defaultPicture = UIHelper.SearchChildGameObject(gameObject, "DefaultPicture");
			}
			
			return defaultPicture;
		}
	}
	
	public tk2dSprite PictureSprite
	{
		get {
			if (pictureSprite == null) {
				pictureSprite = Picture.GetComponent<tk2dSprite>();
			}
			
			return pictureSprite;
		}
	}
	
	public GameObject Picture
	{
		get {
			if (picture == null) {
				picture = UIHelper.SearchChildGameObject(gameObject, "Picture");
			}
			
			return picture;
		}
	}
	
	public void MakeNoPicture()
	{
		DefaultPicture.SetActive(true);
		Picture.SetActive(false);
	}
	
	public void MakePicture(tk2dSpriteCollectionData spriteCollectionData)
	{
		DefaultPicture.SetActive(false);
		Picture.SetActive(true);
		
		// Shows sprite 0 of the given collection, enlarged 1.8 times.
		PictureSprite.SwitchCollectionAndSprite(spriteCollectionData, 0);
		PictureSprite.scale = new Vector3(1.8f, 1.8f, 1.0f);
	}
	
	public bool HasPicture
	{
		get {
			// Reports whether the downloaded picture is showing; activeInHierarchy is also false
			// when the cell itself is inactive.
			return Picture.activeInHierarchy;
		}
	}
	
	public void CakeButtonClicked()
	{
		// Without a handler the click does nothing.
		if (CakeButtonHandler != null) {
			CakeButtonHandler(this);
		}
	}
	
	public GameObject CakeButton
	{
		get {
			if (cakeButton == null) {
				cakeButton = UIHelper.SearchChildGameObject(gameObject, "CakeButton");
			}
			
			return cakeButton;
		}
	}
}
