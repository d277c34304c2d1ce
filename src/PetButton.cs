using UnityEngine;

/// <summary>
/// A pet's button: the picture in Image, plus the type, two skill icons, the "+power" text and the
/// mark of an equipped pet, each found by child name on first use and cached.
/// </summary>
public class PetButton : WelrelioAliceButton
{
	public AliceGamePet Pet;

	private tk2dTextMesh firstLabel;
	private tk2dSprite firstSkillImage;
	private tk2dSprite secondSkillImage;
	private tk2dSprite labelsBaseImage;
	private tk2dSprite typeImage;
	private tk2dSprite usedImage;

	private T Find<T>(ref T cache, string childName) where T : Component
	{
		if (cache == null) {
			cache = UIHelper.SearchComponent<T>(this.gameObject, childName);
		}
		return cache;
	}

	public string FirstText {
		get {
			return Find(ref firstLabel, "FirstText").text;
		}
		set {
			Find(ref firstLabel, "FirstText").text = value;
			this.firstLabel.Commit();
		}
	}

	public tk2dSprite FirstSkillImage {
		get { return Find(ref firstSkillImage, "FirstSkillImage"); }
	}

	public tk2dSprite SecondSkillImage {
		get { return Find(ref secondSkillImage, "SecondSkillImage"); }
	}

	public tk2dSprite LabelsBaseImage {
		get { return Find(ref labelsBaseImage, "LabelsBaseImage"); }
	}

	public tk2dSprite TypeImage {
		get { return Find(ref typeImage, "TypeImage"); }
	}

	public tk2dSprite UsedImage {
		get { return Find(ref usedImage, "UsedImage"); }
	}

	public void SetFirstSkillImageByName(string name) {
		this.FirstSkillImage.spriteId = this.FirstSkillImage.GetSpriteIdByName(name);
	}

	public void SetSecondSkillImageByName(string name) {
		this.SecondSkillImage.spriteId = this.SecondSkillImage.GetSpriteIdByName(name);
	}

	public void SetTypeImageSpriteByName(string name) {
		this.TypeImage.spriteId = this.TypeImage.GetSpriteIdByName(name);
	}

	public void SetVisibleOfUsedPanel(bool visible) {
		this.UsedImage.gameObject.SetActive(visible);
	}
}
