using UnityEngine;

/// <summary>
/// Shows one pet, its kind, grade, power, type and extra skills, on text children found by name.
/// </summary>
public class PetInfomation : MonoBehaviour
{
	public void SetSelectedPet(AliceGamePet pet)
	{
		if (pet == null) return;

		PetData petData = ((ItemDataContainer)FindObjectOfType(typeof(ItemDataContainer))).petData;
		SetText("PetNameLabel", LocalStrings.GetText(petData.GetPetLocalNameID(pet.Species)));
		SetText("PetGradeLabel", pet.Grade.ToString());
		SetText("PetPowerLabel", pet.TotalPower.ToString());
		SetText("PetTypeLabel", LocalStrings.GetText(petData.GetPetLocalDescriptionID(pet.Type)));

		// MorePower is already in the power figure; the other skills fill the two skill labels in
		// order, each text formatted with the skill's value.
		string[] skillTexts = { string.Empty, string.Empty };
		int count = 0;
		if (pet.Skills != null) {
			foreach (AliceGamePetSkill skill in pet.Skills) {
				string localID = petData.GetPetSkillLoaclDescriptionID(skill.Type);
				if (skill.Type == AliceGamePetSkillType.MorePower || localID == null || count == 2) continue;
				skillTexts[count++] = string.Format(LocalStrings.GetText(localID), skill.CountOrValue);
			}
		}
		SetText("FirstSkillLabel", skillTexts[0]);
		SetText("SecondSkillLabel", skillTexts[1]);
	}

	private void SetText(string childName, string text)
	{
		tk2dTextMesh textMesh = UIHelper.SearchComponent<tk2dTextMesh>(gameObject, childName);
		if (textMesh == null) return;
		textMesh.text = text;
		textMesh.Commit();
	}
}
