/*
 * Static helpers that set sprites on buttons and tk2d sprites and lay out pet buttons. Each
 * returns false when a required argument is null or unusable and true once the change is applied.
 * Weapon sprites are set by name and then shrunk by ReduceWeaponSpriteScale to fit a box. Pet
 * buttons are cleared through ClearPetButton before they are filled, so nothing from an earlier
 * pet stays visible.
 */
using UnityEngine;
// UIChangeHelper assistant class that change UI

public static class UIChangeHelper
{
    /// <summary>
    /// collectionData is not read; the sprite is picked by the item's name alone.
    /// </summary>
    public static bool ChangeAliceButtonImage(ItemData itemData, WelrelioAliceButton button, tk2dSpriteCollectionData collectionData)
    {
        if (itemData == null)
            return false;

        if (button == null) 
            return false;

        button.SetImageSpriteByName(itemData.name);

        return true;
    }

    /// <summary>
    /// Runs the same steps as ChangeWeaponSprite. collectionData is not read, so SetSprite looks
    /// the name up in the sprite's current collection.
    /// </summary>
    public static bool ChangeWeaponSpriteAndCollection(string weaponSpriteName, tk2dSprite sprite, tk2dSpriteCollectionData collectionData, float fMaxWidth, float fMaxHeight)
    {
        if (sprite == null) return false;
        if (weaponSpriteName == null) return false;

        if (sprite.boxCollider != null)
            sprite.boxCollider.enabled = false;

        sprite.SetSprite(weaponSpriteName);

        ReduceWeaponSpriteScale(sprite, fMaxWidth, fMaxHeight);      
        
        return true;
    }

    public static bool ChangeWeaponSprite(string weaponSpriteName, tk2dSprite sprite, float fMaxWidth, float fMaxHeight)
    {
        if (sprite == null) return false;
        if (weaponSpriteName == null) return false;

        if (sprite.boxCollider != null)
            sprite.boxCollider.enabled = false;

        sprite.SetSprite(weaponSpriteName);

        ReduceWeaponSpriteScale(sprite, fMaxWidth, fMaxHeight);

        return true;
    }
    
    /// <summary>
    /// Shrinks the sprite to fit within fWidth by fHeight and never enlarges it. Each axis scale is
    /// computed separately and capped at 1, so the aspect ratio can change. For example, bounds of
    /// 230 by 55 in a 115 by 110 box give a scale of (0.5, 1, 1). The local scale is overwritten,
    /// not multiplied.
    /// </summary>
    public static bool ReduceWeaponSpriteScale(tk2dSprite scaleSprite, float fWidth, float fHeight)
    {
        if (scaleSprite == null) 
            return false;

        Bounds bound = scaleSprite.GetBounds();
        float x = bound.size.x;
        float y = bound.size.y;
        // Zero-sized bounds return false here, before the division by x and y.
        if (x == 0 || y == 0)
            return false;

        float fRateX = fWidth / x;
        float fRateY = fHeight / y;

        if (fRateX > 1)
        {
            fRateX = 1;
        }
        if (fRateY > 1)
        {
            fRateY = 1;
        }

        scaleSprite.gameObject.transform.localScale = new Vector3(fRateX, fRateY, 1);        

        return true;
    }

    /// <summary>
    /// With no pet, the button becomes an empty cage image and stays disabled from ClearPetButton.
    /// A missing petData returns false and leaves the button cleared. Pet is assigned only after a
    /// full setup, so both early returns leave it unchanged.
    /// </summary>
    public static bool SettingPetButton(PetButton petButton, AliceGamePet gamePet, PetData petData, bool isEquippedPet)
    {
        if (petButton == null) 
            return false;

        ClearPetButton(petButton);

        if (gamePet == null)
        {            
            // turn on cage
            petButton.Image.gameObject.SetActive(true);
            petButton.SetImageSpriteByName("pet_buy_cage");
            return true;            
        }

        if (petData == null)
        {            
            return false;
        }

        petButton.Image.gameObject.SetActive(true);
        petButton.TypeImage.gameObject.SetActive(true);
        petButton.LabelsBaseImage.gameObject.SetActive(true);

        petButton.EnableButton(true);
        // Sprite names are built from the data names: "pet_{species}/0" for the pet image and
        // "pet_type_{type}" for its type icon.
        string spriteName = string.Format("pet_{0}/0", petData.GetPetSpeciesName(gamePet.Species));
        petButton.SetImageSpriteByName(spriteName);

        string typeSpriteName = string.Format("pet_type_{0}", petData.GetPetTypeName(gamePet.Type));
        petButton.SetTypeImageSpriteByName(typeSpriteName);

        petButton.SetVisibleOfUsedPanel(isEquippedPet);

        if (gamePet.Skills != null)
        {
            AliceGamePetSkill skill;
            bool firstSkill = true;
            for (int i = 0; i < gamePet.Skills.Count; i++)
            {
                skill = gamePet.Skills[i];
                // The power skill appears as "+value" text. Of the other skills, the first
                // goes in the first image and every later one in the second, so with three or more
                // skills only the last one stays visible.
                if (skill.Type == AliceGamePetSkillType.MorePower)
                {
                    petButton.FirstText = string.Format("+{0}", skill.CountOrValue);
                }
                else
                {
                    if (firstSkill)
                    {
                        petButton.FirstSkillImage.gameObject.SetActive(true);
                        petButton.SetFirstSkillImageByName(string.Format("pet_{0}", petData.GetSkillName(skill.Type)));
                        firstSkill = false;
                    }
                    else
                    {
                        petButton.SecondSkillImage.gameObject.SetActive(true);
                        petButton.SetSecondSkillImageByName(string.Format("pet_{0}", petData.GetSkillName(skill.Type)));
                    }
                }
            }
        }

        petButton.Pet = gamePet;
        return true;
    }

    /// <summary>
    /// Hides every image, clears the power text and disables the button; the Pet field itself is
    /// not reset.
    /// </summary>
    public static void ClearPetButton(PetButton petButton)
    {
        if (petButton == null)
            return;

        petButton.Image.gameObject.SetActive(false);
        petButton.FirstSkillImage.gameObject.SetActive(false);
        petButton.SecondSkillImage.gameObject.SetActive(false);
        petButton.FirstText = string.Empty;
        petButton.UsedImage.gameObject.SetActive(false);
        petButton.TypeImage.gameObject.SetActive(false);
        petButton.LabelsBaseImage.gameObject.SetActive(false);
        petButton.EnableButton(false);
    }
}
