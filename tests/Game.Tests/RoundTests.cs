/*
 * Plays whole rounds in the scene. Each test logs in, may change the play data before the round,
 * starts it, and then drives it frame by frame. The tests tap and drag the screen and move
 * monsters or the character directly to make items, pets, jacks and friends act. Login sets the
 * manager `m`, which Hero and all checks read, so Login must run before anything touches `m`.
 * RunUntil advances frames until a condition holds and fails the test if it never does. Row, Hit,
 * Fired and Shown scan the scene for live objects of a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Item = AliceGameItemType;

// A round of play, from the ranking screen to the result screen, driven through the example host's scene with the stand-in services.
public class RoundTests : SceneTest
{
	/// <summary>
	/// The round's manager, found at the end of Login and null until then.
	/// </summary>
	InGameManager m;
	/// <summary>
	/// Read afresh from the player controller on every use rather than stored.
	/// </summary>
	Character Hero { get { return m.playerController.GetCurrentCharacterScript(); } }

	// Logs in, takes the cake pieces away unless asked to keep them, lets `prepare` change the play data and goes to the ranking screen.
	void Login(Action<AliceUserGamePlayData> prepare = null, bool facebook = false, bool cake = false)
	{
		// Set before LogIn, so the login takes the social path that friend and rival tests rely
		// on.
		if (facebook) LocalSaveData.GameFlow.CheckFacebookLogin(true);
		LogIn();
		GameScene.Tap("WelrelioMessageBox(Clone)", "FirstButtonClicked");
		// The play data is taken from the WelrelioServer object, so changes made here are in place
		// before the round starts.
		AliceUserGamePlayData data = ((WelrelioServer)Object.FindObjectOfType(typeof(WelrelioServer))).GamePlayData;
		// A new player starts with 25 cake pieces, and removing them keeps the cake bonus out of
		// rounds that don't test it.
		if (!cake) data.RemoveItem(Item.Cake, 25);
		if (prepare != null) prepare(data);
		m = (InGameManager)Object.FindObjectOfType(typeof(InGameManager));
	}

	void Play(Action<AliceUserGamePlayData> prepare = null, bool facebook = false, bool cake = false)
	{
		Login(prepare, facebook, cake);
		GameScene.Tap("RankingViewController", "StartGameClicked");
		// Waits up to 2 seconds, or 120 frames, for the round to begin.
		RunUntil(m.StartedGame, 2);
		// No items dropped on the way: only the test's own items act.
		m.monsterController.IncreaseMagnificationOfItemDrop(0);
	}

	static IEnumerable<T> All<T>() { return Object.FindObjectsOfType(typeof(T)).Cast<T>(); }

	static void RunUntil(Func<bool> done, float seconds = 30)
	{
		// Runs at most seconds × 60 frames, one at a time, and stops as soon as done is true. The
		// default 30 allows 1800 frames.
		for (int i = 0; i < seconds * 60 && !done(); i++) EngineHost.RunFrames(1);
		// Checks once more, so a condition still false after the last frame fails the test.
		Assert.True(done());
	}

	// The live monsters of a row, as soon as it comes (one may die at once, under a waiting jack).
	static List<Monster> Row(int line)
	{
		// Kept as a lambda so every call scans the scene afresh. Monsters are sorted by position
		// index, so list indexes follow the row's slots.
		Func<List<Monster>> row = () => All<Monster>().Where(x => x.Alive() && x.GetLineNumber() == line).OrderBy(x => x.GetPositionIndex()).ToList();
		RunUntil(() => row().Any());
		return row();
	}

	static WelrelioProgressBar HpBar(Monster monster) { return monster.transform.Find("hpBar").GetComponent<WelrelioProgressBar>(); }

	/// <summary>
	/// True when any SimpleEffect's current sprite id equals the id its own sprite looks up for
	/// that name.
	/// </summary>
	static bool Shown(string sprite) { return All<SimpleEffect>().Any(e => e.GetComponent<tk2dSprite>().spriteId == e.GetComponent<tk2dSprite>().GetSpriteIdByName(sprite)); }

	// The bullets still by their muzzle: fired in the last frame or two.
	List<BaseBullet> Fired() { return All<BaseBullet>().Where(b => b.GetDamage() > 0 && b.transform.position.y < Hero.transform.position.y + 100).ToList(); }

	// The highest live monster moved onto the character: they touch in the next frame, with the test screen's immortality off.
	// Unless `atOnce`, it waits until nothing guards the character (a water shield, invulnerability).
	void Hit(bool atOnce = false)
	{
		// Without atOnce this waits until the character is neither Immortal nor under a water
		// shield. It always waits for at least one live monster.
		RunUntil(() => All<Monster>().Any(x => x.Alive()) && (atOnce || !Hero.Immortal && !m.usedItemController.IsUsingItem(Item.WaterShield)));
		// The live monster with the largest local y is placed exactly on the character's local
		// position.
		All<Monster>().Where(x => x.Alive()).OrderBy(x => -x.transform.localPosition.y).First().transform.localPosition = Hero.transform.localPosition;
		// The test screen's immortality switch is off only for the one frame of contact and is
		// then restored, so a test keeps whatever it set.
		bool immortal = InGameInfo.characterImmotal;
		InGameInfo.characterImmotal = false;
		EngineHost.RunFrames(1);
		InGameInfo.characterImmotal = immortal;
	}

	/// <summary>
	/// Drags vertically from screen point (320, 480). A dy of 300 uses a special attack and -300 a
	/// time rabbit, as the carried items test shows.
	/// </summary>
	void Swipe(float dy) { GameScene.Drag(320, 480, 0, dy); }

	void Exit()
	{
		GameScene.Tap("GameViewController", "PauseButtonClicked");
		GameScene.Tap("PausedPopup(Clone)", "Exit");
		// Three seconds for the round to end and the result screen to appear.
		EngineHost.RunSeconds(3);
	}

	[Fact]
	public void RoundStartsFromRankingShopAndTestScreens()
	{
		// A fresh player's round from the shop, before any from the ranking screen, runs to its result.
		Login();
		// The first round of this test starts from the shop and is exited after three seconds.
		GameScene.Tap("RankingViewController", "GoToShop");
		EngineHost.RunSeconds(1);
		GameScene.Tap("ShopViewController", "StartGameClicked");
		EngineHost.RunSeconds(3);
		Exit();
		// Exiting ends the round on the result screen and stores a positive best score.
		Assert.Equal("GameResultViewController", GameScene.Current.name);
		int best = Kept.PlayRecord.BestTotalScore;
		Assert.True(best > 0);
		GameScene.Tap("GameResultViewController", "OKButtonClicked");
		EngineHost.RunSeconds(1);
		Assert.Contains(best.ToString(), GameScene.Show());
		// Gives back the 25 cake pieces for the second round, which starts from the ranking
		// screen.
		Data.AddItem(Item.Cake, 25);
		GameScene.Tap("RankingViewController", "StartGameClicked");
		RunUntil(m.StartedGame, 2);
		// The cake effect is drawn at scale 2, compared to three decimals.
		Assert.Equal(2, ((CakeEffect)Object.FindObjectOfType(typeof(CakeEffect))).GetComponent<tk2dSprite>().scale.x, 3);
		// Read from the server's stored data for the guest.
		Assert.Equal(1, Server.PlayData(GameServerStandIn.Guest).PlayRecord.TotalPlayCount);
		Assert.Equal("GameViewController", GameScene.Current.name);
		Assert.True(m.StartedGame());
		// The five cake pieces give one of the cake's bonuses, told once the cake has grown.
		ItemDataContainer texts = (ItemDataContainer)Object.FindObjectOfType(typeof(ItemDataContainer));
		// Each bonus's shown description is looked up through its local description id.
		var bonuses = new[] { Item.IncreaseCandyDrop, Item.AutoUseResurrection, Item.DreamingOne, Item.DoublePoint, Item.ScoreUp, Item.IncreaseCritical, Item.IncreaseLuckyShot, Item.IncreaseItemDrop, Item.Magnetic, Item.AutoUseSpecialAttack }
			.Select(b => { texts.TryGetItemLocalDescriptionID(b, out string id); return LocalStrings.GetText(id); });
		// The cake pieces are used up once the round starts.
		Assert.Equal(0, m.haveItemController.GetItemCount(Item.Cake));
		RunUntil(() => GameScene.Show().Intersect(bonuses).Any(), 4);
		Exit();
		GameScene.Tap("GameResultViewController", "ShopButtonClicked");
		EngineHost.RunSeconds(1);
		GameScene.Tap("ShopViewController", "StartGameClicked");
		// 0.6 seconds is enough for a round started from the shop to be running.
		EngineHost.RunSeconds(0.6f);
		Assert.True(m.StartedGame());
		Exit();
		GameScene.Tap("GameResultViewController", "OKButtonClicked");
		EngineHost.RunSeconds(1);
		GameScene.Tap("RankingViewController", "GoToTheTest");
		EngineHost.RunSeconds(1);
		// The weapon level is raised once on the test screen before this round starts.
		GameScene.Tap("TestViewController", "OnClickWeaponLvUp");
		GameScene.Tap("TestViewController", "StartGameClicked");
		RunUntil(() => Fired().Count > 0, 1);
		// With that level the first bullet deals 12.
		Assert.Equal(12, Fired()[0].GetDamage());
		// The stored count is still 1 after the later rounds, including the test screen's.
		Assert.Equal(1, Server.PlayData(GameServerStandIn.Guest).PlayRecord.TotalPlayCount);
	}

	[Fact]
	public void DragMovesAndTheHatterFiresFromAlternateSides()
	{
		// Gives the hat character and makes it current before the round starts.
		Play(d => { d.AddItem(Item.HatCharacter, 4); d.CurrentCharacterType = Item.HatCharacter; });
		Assert.IsType<HatCharacter>(Hero);
		GameScene.Drag(320, 200, 100, 0);
		// A drag of 100 from x 320 puts the character at local x 120, so a drag moves it 1.2 times
		// as far. Later drags divide by 1.2 for that reason.
		Assert.Equal(120, Hero.transform.localPosition.x, 3);
		var fired = new List<BaseBullet>();
		// Over 16 frames, each bullet is collected the first time it appears near the muzzle.
		for (int i = 0; i < 16; i++) {
			EngineHost.RunFrames(1);
			fired.AddRange(Fired().Except(fired));
		}
		int[] x = fired.Select(b => Mathf.RoundToInt(b.transform.position.x)).ToArray();
		// Bullets leave from exactly two x positions, 95 and 145, whose midpoint is 120.
		Assert.Equal(new[] { 95, 145 }, x.Distinct().OrderBy(i => i));
		// Each pair of consecutive bullets differs in x, so the sides take turns.
		Assert.All(x.Zip(x.Skip(1)), pair => Assert.NotEqual(pair.First, pair.Second));
		tk2dSprite sprite = fired[0].GetComponent<tk2dSprite>();
		Assert.Equal(sprite.GetSpriteIdByName("missile_hatter_04"), sprite.spriteId);
		Assert.All(fired, b => Assert.Equal(16, b.GetDamage()));
	}

	[Fact]
	public void RowsComeAtTheWaveIntervalAndSpeedUpEachWave()
	{
		Login();
		GameScene.Tap("RankingViewController", "GoToTheTest");
		EngineHost.RunSeconds(1);
		// Immortality is on and ShortWave is tapped twice before the test screen starts the round.
		GameScene.Tap("TestViewController", "ImmortalClicked");
		GameScene.Tap("TestViewController", "ShortWaveClicked");
		GameScene.Tap("TestViewController", "ShortWaveClicked");
		GameScene.Tap("TestViewController", "StartGameClicked");
		RunUntil(m.StartedGame, 1);
		var rows = new List<(float time, float wave, MonsterConfig.MonsterPattern pattern, float[] x, List<int> levels)>();
		// Records one entry per line as it appears, with time, wave, pattern, x positions and
		// levels, until wave 12 is reached.
		for (int line = 0; m.GetWaveStage() < 12; line++) {
			List<Monster> row = Row(line);
			rows.Add((Time.time, m.GetWaveStage(), m.monsterController.GetMonsterPattern(), row.Select(x => x.transform.localPosition.x).ToArray(), row.Select(x => x.GetLevel()).ToList()));
		}
		Assert.All(rows.Where(r => r.wave < 3), r => Assert.Equal(MonsterConfig.MonsterPattern.Horizontal, r.pattern));
		Assert.Contains(rows, r => r.pattern != MonsterConfig.MonsterPattern.Horizontal);
		// Drops rows with fewer than five live monsters, so the spacing and x checks use only full
		// rows.
		rows.RemoveAll(r => r.x.Length < 5);
		var first = rows.Where(r => r.wave == 0).ToList();
		// Two full rows of wave 0 come 1.7 seconds apart, to one decimal.
		Assert.Equal(1.7f, first[1].time - first[0].time, 1);
		// A full row has five columns 128 apart, centred on 0.
		Assert.Equal(new[] { -256f, -128, 0, 128, 256 }, first[0].x);
		var wave1 = rows.Where(r => r.wave == 1).Select(r => r.levels).ToList();
		// In wave 1 every row has four monsters at level 0 and one at level 1.
		Assert.All(wave1, levels => Assert.Equal(new[] { 0, 0, 0, 0, 1 }, levels.OrderBy(i => i)));
		// In some wave before 4, not every row has the same levels.
		Assert.Contains(rows.Where(r => r.wave < 4).GroupBy(r => r.wave), wave => wave.Select(r => string.Join(",", r.levels)).Distinct().Count() > 1);
		// Just after wave 13 has come: from wave 3 on, some rows come sooner (the interval divided by 1.5).
		RunUntil(() => m.GetWaveStage() == 13, 6);
		EngineHost.RunFrames(40);
		// The interval falls by 0.05 per wave: 1.7 - 0.05 × 13 = 1.05 seconds at wave 13.
		float interval = 1.7f - 0.05f * 13;
		// Both sides are rounded to four places, and either the plain interval or the one divided
		// by 1.5 passes.
		Assert.Contains(Math.Round(m.monsterController.GetSpawnIntavalTimeOfMonster(), 4), new[] { Math.Round(interval, 4), Math.Round(interval / 1.5f, 4) });
		// Monsters cover 960 pixels in one interval: 960 / 1.05 ≈ 914.29 per second, checked to
		// two places.
		Assert.Equal(960 / interval, m.monsterController.GetMonsterPixelSpeed(), 2);
		Transform[] map = { GameObject.Find("InfiniteScroller/Map1").transform, GameObject.Find("InfiniteScroller/Map2").transform };
		float[] y = map.Select(t => t.localPosition.y).ToArray();
		EngineHost.RunFrames(1);
		// Over one frame one of the two map pieces moves down by 4 + 0.5 × 13 = 10.5.
		Assert.Contains(4 + 0.5f * 13, map.Select((t, i) => (float)Math.Round(y[i] - t.localPosition.y, 3)));
	}

	[Fact]
	public void HitsKillsAndScores()
	{
		Play();
		MonsterController monsters = m.monsterController;
		// Critical chance is raised by 40 and lucky shot lowered, so hits come out critical but
		// not lucky.
		monsters.IncreaseCritical(40);
		monsters.IncreaseLuckyShot(-0.99f);
		List<Monster> row = Row(0);
		WelrelioProgressBar bar = HpBar(row[2]);
		RunUntil(() => bar.gameObject.activeSelf);
		// 1 - 2 × 10 / 30 leaves a third of the bar: one doubled hit of 10 on 30 hit points.
		Assert.Equal(1 - 2 * 10 / 30f, bar.Percentage, 4);
		Assert.True(Shown("ef_critical_2x"));
		RunUntil(() => !row[2].Alive(), 1);
		float score = m.GetMonsterScore();
		// A monster killed at local y 80 (480 - 400) is worth 10 × 3 = 30.
		row[0].transform.localPosition = new Vector3(-256, 480 - 400, 0);
		row[0].Die();
		Assert.Equal(score + 10 * 3, m.GetMonsterScore());
		// With lucky shot raised by 1e5, a single hit of 1 kills and shows the lucky effect.
		monsters.IncreaseLuckyShot(1e5f);
		row[1].Hitted(1);
		Assert.False(row[1].Alive());
		Assert.True(Shown("ef_lucky"));
		row[3].Die();
		score = m.GetMonsterScore();
		row[4].Die();
		// The row's last monster gives its 10 plus an all-clear bonus of 50 × 0.5 = 25.
		Assert.Equal(score + 10 + 50 * 0.5f, m.GetMonsterScore());
		Assert.True(Shown("ef_allclear"));
		Assert.Equal(5, m.GetKillMonsterCount());
		RunUntil(() => m.GetMeterToFlying() > 500, 15);
		Assert.True(Shown("ef_score_500m"));
		GameScene.Tap("GameViewController", "PauseButtonClicked");
		EngineHost.RunFrames(1);
		// The pause popup's second to fourth texts are the score as a whole number, the meters
		// with "M", and the gold.
		Assert.Equal(new[] { ((int)m.GetMonsterScore()).ToString(), (int)m.GetMeterToFlying() + "M", m.GetSumOfGold().ToString() }, GameScene.Show().Skip(1).Take(3));
		GameScene.Tap("PausedPopup(Clone)", "Exit");
		// The total is monster score plus meters plus friend bonus.
		Assert.Equal(m.GetMonsterScore() + m.GetMeterToFlying() + m.GetFriendBounsScore(), m.GetSumOfScore());
	}

	[Fact]
	public void DropsFlyToTheCharacterAndItemsTakeEffect()
	{
		Play(d => d.AddItem(Item.SpecialAttack, 1));
		InGameInfo.characterImmotal = true;
		// A magnet of range 250 pulls gold in, and when the first gold is counted none is left
		// lying on the field.
		Hero.EnableMagnetic(true, 250);
		RunUntil(() => m.GetSumOfGold() > 0);
		Assert.Empty(All<DroppedGold>());
		var items = new[] { Item.DoubleAttack, Item.WaterShield, Item.MagicPotion, Item.DoublePoint };
		// The drop rate is raised only until one of these items is picked up and in use. It is
		// then set back to 0 and all effects are left to run out, up to 25 seconds, so each item
		// below is tested alone.
		m.monsterController.IncreaseMagnificationOfItemDrop(50);
		RunUntil(() => All<DroppedItem>().Any());
		RunUntil(() => !All<DroppedItem>().Any() && items.Any(m.usedItemController.IsUsingItem), 3);
		m.monsterController.IncreaseMagnificationOfItemDrop(0);
		RunUntil(() => !items.Any(m.usedItemController.IsUsingItem), 25);

		// Adds an item as if picked up during the round, and it takes effect at once.
		Action<Item> take = item => m.haveItemController.AddItemFromInGame(m.haveItemController.GetItemDescriptionInfo(item));
		take(Item.DoubleAttack);
		float start = Time.time;
		var fired = new List<BaseBullet>();
		RunUntil(() => (fired = Fired()).Count == 2, 1);
		// Double attack fires two bullets 40 apart and lasts 10 seconds.
		Assert.Equal(40, Mathf.Abs(fired[0].transform.position.x - fired[1].transform.position.x), 3);
		RunUntil(() => !m.usedItemController.IsUsingItem(Item.DoubleAttack), 11);
		Assert.Equal(10, Time.time - start, 1);

		take(Item.DoublePoint);
		start = Time.time;
		// Double point doubles coin gold, so every gain is even, and it lasts 20 seconds.
		Assert.Equal(2, m.dropController.GetCoinGoldMagnification());
		int gold = m.GetSumOfGold();
		RunUntil(() => m.GetSumOfGold() > gold, 10);
		Assert.Equal(0, (m.GetSumOfGold() - gold) % 2);
		RunUntil(() => m.dropController.GetCoinGoldMagnification() == 1, 20);
		Assert.Equal(20, Time.time - start, 1);

		take(Item.MagicPotion);
		float y = Hero.transform.localPosition.y;
		EngineHost.RunSeconds(0.5f);
		// The potion lifts the character by 140 within half a second and makes it invulnerable, so
		// a monster moved onto it at once does not kill it.
		Assert.Equal(y + 140, Hero.transform.localPosition.y, 0);
		Assert.True(Hero.Immortal);
		Hit(true);
		Assert.True(Hero.Alive());
		RunUntil(() => !m.usedItemController.IsUsingItem(Item.MagicPotion), 3);
		EngineHost.RunFrames(1);
		// When the potion ends its explosion clears every live monster below 400, and the
		// character returns to its old y.
		Assert.DoesNotContain(All<Monster>(), x => x.Alive() && x.transform.localPosition.y < 400);
		Assert.NotNull(Object.FindObjectOfType(typeof(ExplosionMagicPotion)));
		Assert.Equal(y, Hero.transform.localPosition.y, 0);

		// Under a potion no dreaming starts, and the potion's end keeps a special attack's invulnerability.
		take(Item.MagicPotion);
		EngineHost.RunSeconds(1);
		// UseItem returns false, so no dreaming starts under a potion.
		Assert.False(m.usedItemController.UseItem(m.haveItemController.GetItemDescriptionInfo(Item.DreamingOne)));
		// The swipe uses the carried special attack while the potion is still on.
		Swipe(300);
		RunUntil(() => !m.usedItemController.IsUsingItem(Item.MagicPotion), 3);
		Assert.True(Hero.Immortal);
		RunUntil(() => !m.usedItemController.IsUsingItem(Item.SpecialAttack), 2);
		Assert.False(Hero.Immortal);

		take(Item.WaterShield);
		// The water shield takes one hit and ends, and the next hit, which waits until nothing
		// guards the character, kills it.
		Hit(true);
		Assert.True(Hero.Alive());
		Assert.False(m.usedItemController.IsUsingItem(Item.WaterShield));
		Hit();
		Assert.False(Hero.Alive());
	}

	[Fact]
	public void JacksWarnFallAndKillUnlessTheCharacterIsInvulnerable()
	{
		Play(d => d.AddItem(Item.SpecialAttack, 1));
		InGameInfo.characterImmotal = true;
		// Off the columns, so that a chasing jack is not taken for one of a group.
		GameScene.Drag(320, 200, 64 / 1.2f, 0);
		RunUntil(m.jackController.AppearedJackGroup, 60);
		var group = new HashSet<Jack>();
		// Over 150 frames this collects the jacks whose x is a multiple of 128, the column
		// positions. A group has 3 to 5 of them.
		for (int i = 0; i < 150; i++, EngineHost.RunFrames(1)) group.UnionWith(All<Jack>().Where(j => j.transform.localPosition.x % 128 == 0));
		Assert.InRange(group.Count, 3, 5);
		GameScene.Drag(320, 200, -64 / 1.2f, 0);

		Jack jack = null;
		// A chasing jack is the only hidden jack while no group is shown. The lambda also stores
		// it in `jack`.
		Func<Jack> chasing = () => !m.jackController.AppearedJackGroup() && All<Jack>().Count(j => !j.renderer.enabled) == 1 ? jack = All<Jack>().First(j => !j.renderer.enabled) : null;
		RunUntil(() => chasing() != null, 45);
		Assert.False(jack.renderer.enabled);
		// While hidden the jack shows its attack line.
		Assert.True(jack.transform.Find("AttackLine").renderer.enabled);
		GameScene.Drag(320, 200, 128 / 1.2f, 0);
		EngineHost.RunSeconds(1);
		// A second after the character moves one column over, the jack's x lies strictly between
		// the two columns, so it is following.
		Assert.InRange(jack.transform.localPosition.x, 1, 127);
		// Once it is visible again and has landed, its attack line is off and it kills a monster
		// moved onto it.
		RunUntil(() => jack.renderer.enabled && All<Monster>().Any(x => x.Alive()), 2);
		Assert.False(jack.transform.Find("AttackLine").renderer.enabled);
		Monster monster = All<Monster>().First(x => x.Alive());
		monster.transform.localPosition = jack.transform.localPosition;
		EngineHost.RunFrames(1);
		Assert.False(monster.Alive());

		InGameInfo.characterImmotal = false;
		// With the switch off, the special attack's invulnerability keeps the character alive
		// until this jack is gone.
		Swipe(300);
		Assert.True(Hero.Immortal);
		RunUntil(() => !jack.gameObject.activeSelf, 2);
		Assert.True(Hero.Alive());

		// Immortal (by the test screen's switch) until the next chasing jack is about to land.
		InGameInfo.characterImmotal = true;
		RunUntil(() => chasing() != null, 45);
		// The switch goes off only once the jack is within 150 above the character. The character
		// then dies within half a second, with the jack within 90 of it vertically.
		RunUntil(() => jack.transform.localPosition.y < Hero.transform.localPosition.y + 150, 4);
		InGameInfo.characterImmotal = false;
		RunUntil(() => !Hero.Alive(), 0.5f);
		Assert.InRange(jack.transform.localPosition.y - Hero.transform.localPosition.y, -90, 90);
	}

	[Fact]
	public void CarriedItemsAreUsedBySwipesButtonsAndHits()
	{
		Play(d => { d.AddItem(Item.SpecialAttack, 3); d.AddItem(Item.TimeRabbit, 2); d.AddItem(Item.Resurrection, 1); d.AddItem(Item.AutoUseResurrection, 1); d.AddItem(Item.DreamingTwo, 1); });
		HaveItemController have = m.haveItemController;
		InGameInfo.characterImmotal = true;
		// The shown item counts start as 3 and 1 and read 2 and 0 after the swipes below.
		Assert.Equal(new[] { "3", "1" }, GameScene.Show().Skip(4));
		Assert.NotNull(GameObject.Find("DreamingButton"));
		EngineHost.RunSeconds(4);
		GameScene.Tap("GameViewController", "DreamingButtonClicked");
		Assert.Null(GameObject.Find("DreamingButton"));
		Assert.True(m.usedItemController.IsUsingItem(Item.DreamingTwo));
		// Dreaming sets the map speed to 4 + 0.5 × 126 = 67.
		Assert.Equal(4 + 0.5f * 126, m.GetMapPixelSpeed());
		EngineHost.RunSeconds(5.5f);

		RunUntil(() => All<Monster>().Any(x => x.Alive()));
		int kills = m.GetKillMonsterCount();
		Swipe(300);
		Swipe(300);
		// Two swipes up spend only one special attack, because the second comes while the first is
		// running.
		Assert.Equal(2, have.GetItemCount(Item.SpecialAttack));
		Assert.True(Hero.Immortal);
		EngineHost.RunSeconds(0.5f);
		// Within half a second no live monster is left below 480.
		Assert.DoesNotContain(All<Monster>(), x => x.Alive() && x.transform.localPosition.y < 480);
		Assert.True(m.GetKillMonsterCount() > kills);

		RunUntil(() => m.GetWaveStage() == 1, 10);
		RunUntil(() => !m.usedItemController.IsUsingItem(Item.MagicPotion));
		// At wave 1 the speed is 4 + 0.5 × 1 = 4.5.
		Assert.Equal(4.5f, m.GetMapPixelSpeed());
		Swipe(-300);
		Swipe(-300);
		Assert.Equal(0, have.GetItemCount(Item.TimeRabbit));
		Assert.NotNull(Object.FindObjectOfType(typeof(TimeRabbitEffect)));
		// Two swipes down spend both time rabbits, and the speed falls back to 4.
		Assert.Equal(4, m.GetMapPixelSpeed());
		Assert.Equal(new[] { "2", "0" }, GameScene.Show().Skip(4));

		EngineHost.RunSeconds(3);
		Hit();
		// A hit with an auto-use resurrection stops time with the button disabled. About a second
		// later time runs again, the item is spent and the character is alive and invulnerable.
		Assert.Equal(0, Time.timeScale);
		Assert.False(GameObject.Find("ResurrectionButton").GetComponent<WelrelioAliceButton>().Button.enabled);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, have.GetItemCount(Item.AutoUseResurrection));
		Assert.True(Hero.Alive() && Hero.Immortal);

		EngineHost.RunSeconds(3.5f);
		Hit();
		EngineHost.RunSeconds(4);
		Assert.Equal(0, Time.timeScale);
		// With only a manual resurrection left, after 4 seconds time is still stopped and the
		// fader offers it, and tapping revives the character.
		Assert.NotNull(GameObject.Find("ResurrectionFader(Clone)"));
		GameScene.Tap("GameViewController", "ResurrectionButtonClicked");
		Assert.Null(GameObject.Find("ResurrectionFader(Clone)"));
		Assert.Equal(0, have.GetItemCount(Item.Resurrection));
		Assert.True(Hero.Alive() && Hero.Immortal);

		EngineHost.RunSeconds(3.5f);
		Hit();
		// With nothing left, a hit kills.
		Assert.False(Hero.Alive());
	}

	[Fact]
	public void PetsFollowFireAndRaiseWhatTheirSkillsName()
	{
		Play(d => {
			// Pet 1 is an Explosion pet with MoreGold 50 and pet 2 a Magnet pet with MoreCritical
			// 100. The slots hold Ids 1 and 2.
			d.PetInventory = new List<AliceGamePet> {
				new AliceGamePet { Id = 1, Grade = AliceGamePetGrade.Rare, Type = AliceGamePetType.Explosion, Species = AliceGamePetSpecies.Parrot, TotalPower = 30, Skills = new List<AliceGamePetSkill> { new AliceGamePetSkill { Type = AliceGamePetSkillType.MoreGold, CountOrValue = 50 } } },
				new AliceGamePet { Id = 2, Grade = AliceGamePetGrade.Unique, Type = AliceGamePetType.Magnet, Species = AliceGamePetSpecies.Pig, TotalPower = 20, Skills = new List<AliceGamePetSkill> { new AliceGamePetSkill { Type = AliceGamePetSkillType.MoreCritical, CountOrValue = 100 } } } };
			d.GetItem(Item.FirstPetSlot).CountOrValue = 1;
			d.AddItem(Item.SecondPetSlot, 2);
		});
		InGameInfo.characterImmotal = true;
		Pet left = All<PetExplosion>().Single(), right = All<PetMagnetic>().Single();
		// The left pet sits 120 to the left of the character and 70 below it.
		Assert.Equal(new Vector3(-120, -70), left.transform.localPosition - Hero.transform.localPosition);
		GameScene.Drag(320, 200, 100, 0);
		EngineHost.RunSeconds(0.5f);
		// With the character at x 120, the pets are at 0 and 240, 120 on either side.
		Assert.Equal(new[] { 0, 240 }, new[] { left, right }.Select(p => Mathf.RoundToInt(p.transform.localPosition.x)));
		Assert.True(Hero.EnabledMagnetic());
		Assert.Equal(280, Hero.GetMagneticRange());
		// The critical chance is 6, written as 3 × 2, with the MoreCritical skill, and the coin
		// magnification is 1 + 50 / 100 = 1.5 with MoreGold.
		Assert.Equal(3 * 2f, m.monsterController.GetMonsterCriticalProba());
		Assert.Equal(1.5f, m.dropController.GetCoinGoldMagnification());
		// The pets' bullets deal their TotalPower: 30 for the Explosion pet and 20 for the Magnet
		// pet.
		RunUntil(() => All<ExplosionPetBullet>().Any(b => b.GetDamage() == 30), 3);
		RunUntil(() => All<StraightPetBullet>().Any(b => b.GetDamage() == 20), 3);
		// The left pet shoots the middle column: its blasts reach the column beside it, which nothing else shoots.
		RunUntil(() => All<Monster>().Any(x => x.Alive() && x.GetPositionIndex() == 1 && HpBar(x).gameObject.activeSelf), 5);
	}

	[Fact]
	public void PassedFriendsShowTheirLineAndAreJailedInTheNextRow()
	{
		Play(facebook: true);
		InGameInfo.characterImmotal = true;
		RunUntil(() => All<FriendScoreLine>().Any());
		// A friend's line has appeared by the time the score is past 150.
		Assert.True(m.GetSumOfScore() > 150);
		Assert.Equal("Rank 4", All<FriendScoreLine>().Single().GetComponentInChildren<tk2dTextMesh>().text);
		Monster carrier = null;
		RunUntil(() => (carrier = All<Monster>().FirstOrDefault(x => x.Alive() && x.IsAttachedFriendObject)) != null, 3);
		// The jailed friend is a child of a live monster in a later row.
		Assert.Equal(carrier.transform, All<FriendInJail>().Single().transform.parent);
		// The pixel distance to the carrier is divided by 1.2 to give the drag that puts the
		// character under it.
		GameScene.Drag(320, 200, (carrier.transform.localPosition.x - Hero.transform.localPosition.x) / 1.2f, 0);
		RunUntil(() => !carrier.Alive(), 3);
		// Killing the carrier frees the friend for a bonus of 200 and removes the jail from its
		// parent.
		Assert.Equal(200, m.GetFriendBounsScore());
		Assert.Null(All<FriendInJail>().Single().transform.parent);
		// The player's own high score line is not there yet, and it appears with the score between
		// 1200 and 1300.
		Assert.Empty(All<MyHighScoreLine>());
		RunUntil(() => All<MyHighScoreLine>().Any());
		Assert.InRange(m.GetSumOfScore(), 1200, 1300);
	}

	[Fact]
	public void PauseStopsTheRoundUntilResumeOrExit()
	{
		Play(d => d.AddItem(Item.DreamingTwo, 1));
		Assert.NotNull(GameObject.Find("DreamingButton"));
		GameScene.Tap("GameViewController", "PauseButtonClicked");
		float meters = m.GetMeterToFlying();
		EngineHost.RunSeconds(6);
		// Six paused seconds add no meters, and the dreaming button stays.
		Assert.Equal(meters, m.GetMeterToFlying());
		Assert.NotNull(GameObject.Find("DreamingButton"));
		GameScene.Tap("PausedPopup(Clone)", "Resume");
		Assert.Null(GameObject.Find("PausedPopup(Clone)"));
		EngineHost.RunSeconds(5);
		// Five seconds after resuming add more than 200 meters, and the dreaming button is gone.
		Assert.True(m.GetMeterToFlying() > meters + 200);
		Assert.Null(GameObject.Find("DreamingButton"));
		GameScene.Tap("GameViewController", "PauseButtonClicked");
		GameScene.Tap("PausedPopup(Clone)", "Exit");
		// Exit stops the round at once, and the result screen follows within 2 seconds.
		Assert.False(m.StartedGame());
		EngineHost.RunSeconds(2);
		Assert.Equal("GameResultViewController", GameScene.Current.name);
	}

	[Fact]
	public void DeathEndsTheRoundWithResultsSavedAndShown()
	{
		string me = StandInServices.Graph.PlayerId;
		// Gives two rivals, one resurrection and one special attack.
		Play(d => { d.CurrentRivals = new List<string> { "100003", "100004" }; d.AddItem(Item.Resurrection, 1); d.AddItem(Item.SpecialAttack, 1); }, facebook: true);
		InGameInfo.characterImmotal = true;
		RunUntil(() => m.GetSumOfScore() > 1300);
		// The swipe spends the special attack before the hit.
		Swipe(300);
		EngineHost.RunSeconds(3.5f);
		Hit();
		EngineHost.RunSeconds(4.9f);
		// After the hit the character is still alive at 4.9 seconds and dead 0.2 seconds later,
		// with time running and the round over.
		Assert.True(Hero.Alive());
		EngineHost.RunSeconds(0.2f);
		Assert.False(Hero.Alive());
		Assert.Equal(1, Time.timeScale);
		Assert.False(m.StartedGame());
		int score = (int)m.GetSumOfScore(), gold = m.GetSumOfGold();
		// The rival score is 200.
		Assert.Equal(200, m.GetRivalScore());
		RunUntil(() => GameScene.Current.name == "GameResultViewController", 3);
		// The result screen's second to eighth texts: gold, meters with "M", monster score, friend
		// bonus, item bonus, then the total twice.
		Assert.Equal(new[] { gold.ToString(), m.GetMeterToFlying().ToString("0") + "M", m.GetMonsterScore().ToString("0"), m.GetFriendBounsScore().ToString("0"), m.GetAddedMonsterScoreByItem().ToString("0"), score.ToString(), score.ToString() }, GameScene.Show().Skip(1).Take(7));
		Assert.NotNull(GameObject.Find("HighScoreImage"));
		Assert.NotNull(GameObject.Find("RivalMark"));
		Assert.Equal(score, StandInServices.Graph.Score(me));
		AliceUserGamePlayData kept = Server.PlayData(me);
		// Stored afterwards: the best score is this score, gold is the starting 2000 plus the gold
		// won, the special attack is spent and the resurrection is still kept.
		Assert.Equal(new[] { score, 2000 + gold, 0, 1 }, new[] { kept.PlayRecord.BestTotalScore, kept.GetGold(), kept.GetItemCountOrValue(Item.SpecialAttack), kept.GetItemCountOrValue(Item.Resurrection) });
		Assert.Equal(new[] { "100002", "100003" }, kept.NextRivals);
		GameScene.Tap("GameResultViewController", "OKButtonClicked");
		EngineHost.RunSeconds(1);
		Assert.Equal("RankingViewController", GameScene.Current.name);
		Assert.Contains(score.ToString(), GameScene.Show());
	}
}
