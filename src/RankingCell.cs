/*
 * Holds one row of a ranking list. Child objects and components are looked up by name on first
 * access and cached in fields. The Rank setter shows a medal sprite for small ranks and a numeric
 * label otherwise, and the rank getters parse that label back. BindUser picks the background and
 * whether the invite or cake button is shown for the user in this row. Cake button clicks are
 * forwarded to CakeButtonHandler.
 */
using UnityEngine;
using System;

public class RankingCell : MonoBehaviour
{
	private string id;
	
	private GameObject medalImage;
	private tk2dSprite medalSprite;
	private tk2dTextMesh scoreLabel;
	private tk2dTextMesh nameLabel;	
	private tk2dTextMesh rankLabel;
	private GameObject defaultPicture;
	private tk2dSprite pictureSprite;
	private GameObject picture;
	private tk2dSlicedSprite background;	
	/// <summary>
	/// Starting at -1 makes the first Score assignment of any other value, 0 included, update the
	/// label.
	/// </summary>
	private int score = -1;
	
	public Action<RankingCell> CakeButtonHandler;
	private GameObject inviteButton;
	private tk2dSprite cakeButtonImage;
	private tk2dSprite inviteButtonImage;
	private GameObject cakeButton;
	private GameObject rivalMark;
	
	private bool canSend = false;
	private bool installed = false;
	
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}
	
	/// <summary>
	/// Because of Unity's overloaded null comparison, a cached object that was destroyed reads as
	/// null and is searched for again.
	/// </summary>
	private GameObject MedalImage
	{
		get
		{
			if (medalImage == null) {
				medalImage = UIHelper.SearchChildGameObject(gameObject, "MedalImage");
			}
			
			return medalImage;
		}
	}
	
	private tk2dSprite MedalSprite
	{
		get
		{
			if (medalSprite == null) {
				// This searches for the same "MedalImage" child as MedalImage, so both refer to
				// one object.
				medalSprite = UIHelper.SearchComponent<tk2dSprite>(gameObject, "MedalImage");
			}
			
			return medalSprite;
		}
	}
	
	private tk2dTextMesh ScoreLabel 
	{
		get {
			if (scoreLabel == null)
			{
				scoreLabel = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, "ScoreLabel");
			}
			
			return scoreLabel;
		}
	}
	
	private tk2dTextMesh NameLabel
	{
		get
		{
			if (nameLabel == null)
			{
				nameLabel = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, "NameLabel");
			}
			
			return nameLabel;
		}
	}
	
	private tk2dTextMesh RankLabel
	{
		get
		{
			if (rankLabel == null)
			{
				rankLabel = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, "RankLabel");
			}
			
			return rankLabel;
		}
	}
	
	/// <summary>
	/// Both rank views parse the label text, so they only reflect what the Rank setter last wrote.
	/// For example, setting ZeroBaseRank to 4 writes "5".
	/// </summary>
	public int OneBaseRank
	{
		get
		{
			return int.Parse(Rank);
		}
		set
		{
			Rank = value.ToString();
		}
	}
	
	public int ZeroBaseRank
	{
		get
		{
			return int.Parse(Rank) - 1;
		}
		
		set
		{
			Rank = (value + 1).ToString();
		}
	}
	
	public string Rank
	{		
		get
		{
			return RankLabel.text;
		}
		
		set
		{
			int rank = int.Parse(value);
			// Any rank below 4 clears the label and shows the medal; values other than 1 and 2,
			// including 0 or negatives, get the third-place sprite. For example, rank 12 hides the
			// medal and shows "12".
			if (rank < 4){ 	
				RankLabel.text = string.Empty;
				RankLabel.Commit();
				MedalImage.SetActive(true);
				
				if (rank == 1)
				{
					MedalSprite.spriteId = MedalSprite.GetSpriteIdByName("ui_ranking_1st");
				}
				else if (rank == 2)
				{
					MedalSprite.spriteId = MedalSprite.GetSpriteIdByName("ui_ranking_2nd");
				}
				else
				{
					MedalSprite.spriteId = MedalSprite.GetSpriteIdByName("ui_ranking_3rd");
				}
			} else {
				MedalImage.SetActive(false);
				RankLabel.text = value;
				RankLabel.Commit();
			}
		}
	}
	
	public string UserName
	{
		get
		{
			return NameLabel.text;
		}
		set
		{
			NameLabel.text = value;
			NameLabel.Commit();
		}
	}
	
	public int Score
	{
		get
		{
			return score;
		}
		set
		{
			// Assigning the same value again skips the label update.
			if (score != value) {
				score = value;
				ScoreString = score.ToString();
			}
		}
	}
	
	public string ScoreString
	{
		get
		{
			return ScoreLabel.text;
		}
		set
		{
			// A score of "0" is displayed as "NO SCORE", so the getter then returns that text, not
			// "0".
			if (value == "0") {
				ScoreLabel.text = "NO SCORE";
				ScoreLabel.Commit();
			} else {
				ScoreLabel.text = value;
				ScoreLabel.Commit();
			}
		}
	}
	
	public GameObject DefaultPicture
	{
		get
		{
			if (defaultPicture == null) {
				defaultPicture = UIHelper.SearchChildGameObject(gameObject, "DefaultPicture");
			}
			
			return defaultPicture;
		}
	}
	
	public tk2dSprite PictureSprite
	{
		get
		{
			if (pictureSprite == null) {
				// Reading this also resolves and caches Picture.
				pictureSprite = Picture.GetComponent<tk2dSprite>();
			}
			
			return pictureSprite;
		}
	}
	
	public GameObject Picture
	{
		get
		{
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
	
	/// <summary>
	/// The placeholder is hidden and the loaded picture is shown, using the first sprite of the
	/// collection.
	/// </summary>
	public void MakePicture(tk2dSpriteCollectionData spriteCollectionData)
	{
		DefaultPicture.SetActive(false);
		Picture.SetActive(true);
		
		PictureSprite.SwitchCollectionAndSprite(spriteCollectionData, 0);
		PictureSprite.scale = new Vector3(1.8f, 1.8f, 1);
	}
	
	public bool HasPicture
	{
		get
		{
			// activeInHierarchy is false while the cell or any parent is inactive, even after
			// MakePicture.
			return Picture.activeInHierarchy;
		}
	}
	
	private tk2dSlicedSprite Background
	{
		get
		{
			if (background == null) {
				background = UIHelper.SearchComponent<tk2dSlicedSprite>(gameObject, "Background");
			}
			
			return background;
		}
	}
	
	public void CakeButtonClicked()
	{
		if (CakeButtonHandler != null) {
			CakeButtonHandler(this);
		}
	}
	
	public GameObject InviteButton
	{
		get
		{
			if (inviteButton == null) {
				inviteButton = UIHelper.SearchChildGameObject(gameObject, "InviteButton");
			}
			
			return inviteButton;
		}
	}
	
	public tk2dSprite CakeButtonImage
	{
		get
		{
			if (cakeButtonImage == null) {
				cakeButtonImage = UIHelper.SearchComponent<tk2dSprite>(gameObject, "CakeButton");
			}
			
			return cakeButtonImage;
		}
	}
	
	public tk2dSprite InviteButtonImage
	{
		get
		{
			if (inviteButtonImage == null) {
				inviteButtonImage = UIHelper.SearchComponent<tk2dSprite>(gameObject, "InviteButton");
			}
			
			return inviteButtonImage;
		}
	}
		
	public GameObject CakeButton
	{
		get
		{
			if (cakeButton == null) {
				cakeButton = UIHelper.SearchChildGameObject(gameObject, "CakeButton");
			}
			
			return cakeButton;
		}
	}
	
	public GameObject RivalMark 
	{
		get
		{
			if (rivalMark == null) {
				rivalMark = UIHelper.SearchChildGameObject(gameObject, "RivalMark");
			}
			
			return rivalMark;
		}
	}
	
	public bool CanSend
	{
		get
		{
			return canSend;
		}
		
		// Setting the value to true only stores the flag and does not restore the active sprite.
		// Setting it to false greys whichever button is visible, and falls to the cake branch
		// whenever the invite button is not active in the hierarchy.
		set
		{
			canSend = value;
			
			if (!value) {
				if (InviteButton.activeInHierarchy) {
					InviteButtonImage.spriteId = InviteButtonImage.GetSpriteIdByName("ui_ranking_button_invite2");
				} else {
					CakeButtonImage.spriteId = CakeButtonImage.GetSpriteIdByName("ui_ranking_button_cake2");
				}
			}
		}
	}
	
	public bool Installed
	{
		get
		{
			return installed;
		}
	}
	
	/// <summary>
	/// The row for the player wins over the installed flag and hides both buttons. An installed
	/// friend gets the cake button, and anyone else gets the invite button. canSend picks the
	/// active or greyed sprite. For example, me false, installed true and canSend false give base1
	/// with the greyed cake button. The rival mark is set on its own.
	/// </summary>
	public void BindUser(bool me, bool rival, bool installed, bool canSend)
	{
		this.installed = installed;
		this.canSend = canSend;
		
		RivalMark.SetActive(rival);
		
		if (me) {
			Background.spriteId = Background.GetSpriteIdByName("ui_ranking_base2");
			InviteButton.SetActive(false);
			CakeButton.SetActive(false);
		} else if (installed) {
			Background.spriteId = Background.GetSpriteIdByName("ui_ranking_base1");
			InviteButton.SetActive(false);
			CakeButton.SetActive(true);
			
			if (canSend) {
				CakeButtonImage.spriteId = CakeButtonImage.GetSpriteIdByName("ui_ranking_button_cake1");
			} else {
				CakeButtonImage.spriteId = CakeButtonImage.GetSpriteIdByName("ui_ranking_button_cake2");
			}
		} else {
			Background.spriteId = Background.GetSpriteIdByName("ui_ranking_base3");
			InviteButton.SetActive(true);
			CakeButton.SetActive(false);
			
			if (canSend) {
				InviteButtonImage.spriteId = InviteButtonImage.GetSpriteIdByName("ui_ranking_button_invite1");
			} else {
				InviteButtonImage.spriteId = InviteButtonImage.GetSpriteIdByName("ui_ranking_button_invite2");
			}
		}
	}
}
