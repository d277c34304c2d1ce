/*
 * Drives the pet screen and the profile by tapping buttons in the scene, then checks both the
 * texts on screen and the play data read through Kept and Data. Each scene test starts from Open,
 * which logs in, opens the pet screen and buys pets. Press advances engine time after every tap,
 * so server answers arrive before the next step. Texts and Shows read what is on screen. The last
 * test leaves the scene and checks pet creation over 3000 new pets.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The pet screen, its popups and the profile, driven through the example host's scene after a login.
public class PetTests : SceneTest
{
	/// <summary>
	/// Path prefix of the pet screen's view, joined to child names for GameObject.Find, as in
	/// Screen + "BuyPetButton".
	/// </summary>
	const string Screen = "PetViewController/View/";

	// The pet screen after a login, with `pets` pets bought there.
	static void Open(int pets)
	{
		LogIn();
		GameScene.Tap("RankingViewController", "GoToPet");
		EngineHost.RunSeconds(1);
		// Each pet costs 3500 gold, so this covers exactly `pets` purchases and leaves the
		// starting 2000 afterwards. With 0 pets nothing is added.
		Data.AddItem(AliceGameItemType.Gold, pets * 3500);
		for (int i = 0; i < pets; i++) {
			Press(Screen + "BuyPetButton");
			// The confirm waits three seconds instead of one. The first test shows the result
			// popup is still absent after two, so the third second is needed before its OK can be
			// pressed.
			Press("BuyPetPopup(Clone)/OkButton", 3);
			Press("BuyPetResultPopup(Clone)/OkButton");
		}
	}

	// A tap on the button, then a second of the game (time for the server's answer).
	static void Press(string path, float seconds = 1) { GameObject.Find(path).GetComponent<tk2dButton>().Tap(); EngineHost.RunSeconds(seconds); }
	/// <summary>
	/// Texts of every tk2dTextMesh under the object, in the order GetComponentsInChildren gives
	/// them. Tests pick texts by index or Skip, so that order matters.
	/// </summary>
	static string[] Texts(string path) { return GameObject.Find(path).GetComponentsInChildren<tk2dTextMesh>().Select(t => t.text).ToArray(); }
	/// <summary>
	/// True only when some shown text equals `text` exactly.
	/// </summary>
	static bool Shows(string text) { return GameScene.Show().Contains(text); }

	[Fact]
	public void PetIsBoughtForGoldShownAndListed()
	{
		Open(0);
		Press(Screen + "BuyPetButton");
		Assert.Equal("3500", Texts("BuyPetPopup(Clone)")[0]);
		Press("BuyPetPopup(Clone)/OkButton");
		// With only the starting 2000 gold the purchase is refused, so no pet is added and the
		// gold stays 2000.
		Assert.True(Shows(LocalStrings.GetText("POPUP_NO_GOLD")));
		Assert.Equal(new[] { 0, 2000 }, new[] { Kept.PetCount(), Kept.GetGold() });
		// 2000 more makes 4000, enough for one pet, and 4000 - 3500 leaves the 500 checked below.
		Data.AddItem(AliceGameItemType.Gold, 2000);
		Press("BuyPetPopup(Clone)/OkButton", 2);
		Assert.Null(GameObject.Find("BuyPetResultPopup(Clone)"));
		EngineHost.RunSeconds(1);
		AliceGamePet pet = Kept.PetAtIndex(0);
		Assert.Equal(500, Kept.GetGold());
		// The result popup's second and third texts are the new pet's grade and total power.
		Assert.Equal(new[] { pet.Grade.ToString(), pet.TotalPower.ToString() }, Texts("BuyPetResultPopup(Clone)").Skip(1).Take(2));
		// Each list entry is named "Pet" followed by the pet's Id.
		Assert.NotNull(GameObject.Find(Screen + "PetList/Pet" + pet.Id));
	}

	[Fact]
	public void SecondSlotIsBoughtForRosesOnce()
	{
		Open(0);
		// 10 starting roses plus 50 makes 60, and the slot's price of 30 leaves 30.
		Data.AddItem(AliceGameItemType.Money, 50);
		Press(Screen + "BuyPetSlotButton");
		Assert.Equal("30", Texts("BuyPetSlotPopup(Clone)")[0]);
		Press("BuyPetSlotPopup(Clone)/OkButton");
		Assert.True(Shows(LocalStrings.GetText("POPUP_BUY_COMPLATE")));
		Assert.True(Kept.HasSecondPetSlot());
		Assert.Equal(30, Kept.GetMoney());
		// A second purchase is refused with a message and charges nothing.
		Press(Screen + "BuyPetSlotButton");
		Press("BuyPetSlotPopup(Clone)/OkButton");
		Assert.True(Shows("you aleady have."));
		Assert.Equal(30, Kept.GetMoney());
	}

	[Fact]
	public void EquipPutsPetsInTheSlotsForTheNextRound()
	{
		Open(2);
		// Gives the second slot with a value of 0, meaning it is empty.
		Data.AddItem(AliceGameItemType.SecondPetSlot, 0);
		Press(Screen + "PetList/Pet1/BackgroundButton");
		Press("EquipPetPopup(Clone)/LeftPetButton/BackgroundButton");
		Press("EquipPetPopup(Clone)/OkEquipButton");
		Press(Screen + "PetList/Pet2/BackgroundButton");
		Press("EquipPetPopup(Clone)/RightPetButton/BackgroundButton");
		// A slot's CountOrValue holds the Id of the pet in it, so pet 1 is on the left and pet 2
		// on the right.
		Assert.Equal(new[] { 1, 2 }, new[] { Kept.FirstPetSlot().CountOrValue, Kept.SecondPetSlot().CountOrValue });
		// Putting pet 2, already on the right, into the left slot moves it there: left becomes 2
		// and right empties to 0.
		Press("EquipPetPopup(Clone)/LeftPetButton/BackgroundButton");
		Assert.Equal(new[] { 2, 0 }, new[] { Kept.FirstPetSlot().CountOrValue, Kept.SecondPetSlot().CountOrValue });
		// Only the equipped pet's entry shows its UsedImage.
		Assert.Equal(new[] { false, true }, new[] { "Pet1", "Pet2" }.Select(p => GameObject.Find(Screen + "PetList/" + p).transform.Find("UsedImage").gameObject.activeSelf));
		ServerWrapper round = (ServerWrapper)Object.FindObjectOfType(typeof(ServerWrapper));
		// A round started now reads the slots: pet 2 on the left, and null for the empty right
		// slot.
		round.StartGame();
		Assert.Equal(2, round.GetEquippedPet(PetEquippedSide.Left).Id);
		Assert.Null(round.GetEquippedPet(PetEquippedSide.Right));
	}

	[Fact]
	public void SoldPetLeavesListAndSlot()
	{
		Open(2);
		Press(Screen + "PetList/Pet2/BackgroundButton");
		Press("EquipPetPopup(Clone)/LeftPetButton/BackgroundButton");
		Press("EquipPetPopup(Clone)/SellPetButton");
		// The sell price is 350, a tenth of the 3500 paid.
		Assert.Equal("350", Texts("SellPetPopup(Clone)")[0]);
		Press("SellPetPopup(Clone)/NoButton");
		Assert.Equal(2, Kept.PetCount());
		Press("EquipPetPopup(Clone)/SellPetButton");
		Press("SellPetPopup(Clone)/SellPetButton");
		// After the sale pet 1 is first in the inventory and the left slot that held pet 2 reads
		// 0. Gold is the 2000 left after buying plus 350, making 2350.
		Assert.Equal(new[] { 1, 0, 2350 }, new[] { Kept.PetAtIndex(0).Id, Kept.FirstPetSlot().CountOrValue, Kept.GetGold() });
		Assert.Null(GameObject.Find(Screen + "PetList/Pet2"));
		Assert.Null(GameObject.Find("EquipPetPopup(Clone)"));
	}

	[Fact]
	public void ProfileShowsRecordsAndPets()
	{
		// Set before the login, so the profile shows the graph's player id checked below.
		LocalSaveData.GameFlow.CheckFacebookLogin(true);
		Open(1);
		// Puts pet 1 in the first slot, so the profile's left pet button has a pet to show.
		Data.FirstPetSlot().CountOrValue = 1;
		// 3725 seconds is 1 h 2 min 5 s, shown below as "1H 2M" with the seconds dropped.
		Data.PlayRecord = new AliceGamePlayRecord { BestTotalScore = 1200, TotalPlayCount = 3, TotalPlaySeconds = 3725 };
		Press(Screen + "BackButton");
		GameScene.Tap("RankingViewController", "GoToProfile");
		EngineHost.RunSeconds(1);
		string[] shown = Texts("ProfileViewController/View");
		// The profile's third to sixth texts are the name, the level in two digits, the player id
		// and the best score.
		Assert.Equal(new[] { "Alice", "Lv. 01", StandInServices.Graph.PlayerId, "1200" }, shown.Skip(2).Take(4));
		Assert.Equal(new[] { "3 GAMES", "1H 2M" }, shown.Skip(11).Take(2));
		Press("ProfileViewController/View/LeftPetButton/BackgroundButton");
		// The info popup's third text is the pet's total power.
		Assert.Equal(Data.PetAtIndex(0).TotalPower.ToString(), Texts("BackgroundPanel/PetInfomationPopup(Clone)")[2]);
	}

	[Fact]
	public void NewPetsFollowTheGradeOddsAndRanges()
	{
		EngineHost.Reset(7);
		PetData petData = new PetData();
		var pets = Enumerable.Range(0, 3000).Select(i => new AliceUserGamePlayData().CreateNewPet(petData)).ToList();
		// Each share is a whole percentage: the grade's count out of 3000 is divided by 30 in
		// integer division, so 2100 pets give 70.
		int[] share = new[] { AliceGamePetGrade.Normal, AliceGamePetGrade.Rare, AliceGamePetGrade.Unique }.Select(g => pets.Count(p => p.Grade == g) / 30).ToArray();
		Assert.InRange(share[0], 67, 73);
		Assert.InRange(share[1], 24, 30);
		Assert.InRange(share[2], 1, 5);
		foreach (AliceGamePet pet in pets) {
			// A pet has one more distinct skill type than its grade's integer value.
			Assert.Equal(1 + (int)pet.Grade, pet.Skills.Select(s => s.Type).Distinct().Count());
			// The first skill is the extra damage in percent, drawn within its grade's range.
			int more = pet.Skills[0].CountOrValue;
			Assert.InRange(more, petData.GetAddDamageRange(pet.Grade).minNumber, petData.GetAddDamageRange(pet.Grade).maxNumber);
			// Total power is the default damage raised by that percentage and then truncated. A
			// default of 20 with 50 gives (int)(20 * 1.5) = 30.
			Assert.Equal((int)(petData.GetDefaultDamage(pet.Type, pet.Grade) * (1 + more / 100f)), pet.TotalPower);
			// Every skill after the first has a value from 5 to 15.
			Assert.All(pet.Skills.Skip(1), s => Assert.InRange(s.CountOrValue, 5, 15));
		}
	}
}
