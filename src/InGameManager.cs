/*
 * Runs one play session. Awake builds the shared controllers and finds scene objects, StartGame
 * resets the per-game state, and Update advances time, distance, wave stage and score each frame
 * while a game is running. The wave stage rises by one every fTimePerWaveStage seconds; each rise
 * recomputes the scroll speed, passes the new stage to every controller and asks GameController to
 * change map speed. Items shift a separate speed-control stage or an added stage, leaving the real
 * wave stage alone. A resurrection wait freezes time, and Update makes no progress until an item
 * is used or the wait times out.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameManager : MonoBehaviour
{

    private GameConfig gameConfig;
    private ServerWrapper serverWrapper = null;
    private Facebook facebook = null;
    private FacebookUser myFaceBookUserInfo = null;

    private GameController gameController = null;
    private InfiniteScroller infiniteScroller = null;
    private GameViewController gameViewController = null;
    private RuntimeTextureLoader textureLoader = null;

    /// <summary>
    /// Per-game counters; StartGame zeroes them and Update advances them.
    /// </summary>
    private PlayInfomation playInfomation;

    /// <summary>
    /// The order of Add in InitializeAllController is the order in which start, end, update and
    /// wave-stage calls reach the controllers.
    /// </summary>
    private List<Controller> controllerList;
    public PlayerController playerController;
    public MonsterController monsterController;
    public DropController dropController;
    public JackController jackController;
    public HaveItemController haveItemController;
    public UsedItemController usedItemController;
    public RecordNoticeController recordNoticeController;
    public SoundController soundController;
    public EffectController effectController;
    public PetController petController;

    /// <summary>
    /// Set by the Facebook callback and cleared once the score passes this ranker, so each ranker
    /// is handled once.
    /// </summary>
    FacebookUser nextRanker = null;
    bool isPlayingGame = false;
    bool displayedHighScoreLine = false;
    /// <summary>
    /// When true, a next-ranker request goes out after a 2 second delay. It is set at start and
    /// whenever no friend picture remains in use.
    /// </summary>
    bool readyToRequestRanking = false;
    bool paused = false;
    /// <summary>
    /// While true, Update only reads input and runs the resurrection timer.
    /// </summary>
    bool waitUseResurrection = false;
    bool waitAutoUseResurrection = false;
    float fTimeSinceRequestRanking = 0.0f;
    /// <summary>
    /// Taken from realtimeSinceStartup because timeScale is 0 during the wait, so scaled time would
    /// not advance.
    /// </summary>
    float fTimeWhenStartWaitResurrection = 0.0f;
    /// <summary>
    /// Friend pictures currently shown; ranking requests resume only when this drops to zero.
    /// </summary>
    int friendPictureReferenceCount = 0;
    bool shownDreamingTwoButton = true;
    int nextMeterToDisplay = 500;
    /// <summary>
    /// Zero means no known high score, and the high-score line is then never shown.
    /// </summary>
    int myHighSocre = 0;
    GameObject temporaryLoadSpritePrefab;
    GameObject td2dCameraAnchor;

    public int GetKillMonsterCount()
    {
        return monsterController.GetKillMonsterCount();
    }

    public float GetElapsedTimeAfterStart()
    {
        return playInfomation.fElapsedTimeAfterStart;
    }

    public int GetSumOfGold()
    {
        // Gold is stored as a float and truncated here.
        return (int)playInfomation.fSumOfGold;
    }

    public float GetSumOfScore()
    {
        return playInfomation.fSumOfScore;
    }

    public float GetMeterToFlying()
    {
        return playInfomation.fMeterToFlying;
    }

    public float GetMonsterScore()
    {
        return monsterController.GetTotalMonsterScore();
    }

    public float GetAddedMonsterScoreByItem()
    {
        return monsterController.GetAddedMonsterScoreByItem();
    }

    public float GetFriendBounsScore()
    {
        return monsterController.GetFriendMonsterScore();
    }

    public float GetRivalScore()
    {
        return playInfomation.fRivalSocre;
    }

    public List<AliceGameItem> GetUsedItemListForSaveToServer()
    {
        List<AliceGameItem> resultList = null;
        haveItemController.TryGetUsedItemList(out resultList);
        return resultList;
    }

    public List<AliceGameItem> GetAddedItemListForSaveToServer()
    {
        List<AliceGameItem> resultList = null;
        haveItemController.TryGetAddedItemList(out resultList);
        return resultList;
    }

    public float GetMapPixelSpeed()
    {
        return playInfomation.fCurrMapScrollSpeed;
    }

    public float GetWaveStage()
    {
        return playInfomation.fWaveStage;
    }

    public float GetAddWaveStageOfUsedItem()
    {
        return playInfomation.fAddWavestageOfUsedItem;
    }

    /// <summary>
    /// Time Rabbit subtracts 7 from this stage, so it can go negative. Clamping keeps the scroll
    /// speed from falling below the default.
    /// </summary>
    public float GetWaveStageForSpeedControll()
    {
        if (playInfomation.fWaveStageForSpeedControll < 0f)
        {
            return 0f;
        }

        return playInfomation.fWaveStageForSpeedControll;
    }

    public bool StartedGame()
    {
        return isPlayingGame;
    }

    public float GetTimePerWaveStage()
    {
        return gameConfig.fTimePerWaveStage;
    }

    public float GetLimitWaveOfIncreaseSpeed()
    {
        return gameConfig.fLimitWaveOfIncreaseSpeed;
    }

    public void AddGold(float fGold)
    {
        playInfomation.fSumOfGold += fGold;
    }

    /// <summary>
    /// ConfigInitialize runs before anything reads gameConfig, and the controllers exist before any
    /// scene object can call into them.
    /// </summary>
    void Awake()
    {
        GeneralInput.Initialize();
        InGameInfo.Initialize();

        ConfigInitialize();

        InitializeAllController();

        gameController = (GameController)FindObjectOfType(typeof(GameController));
        StaticFunction.LogIfNullObject(gameController, "GameController");

        facebook = (Facebook)FindObjectOfType(typeof(Facebook));
        StaticFunction.LogIfNullObject(facebook, "facebook");

        infiniteScroller = GetComponentInChildren<InfiniteScroller>();
        StaticFunction.LogIfNullObject(infiniteScroller, "infiniteScroller");

        gameViewController = (GameViewController)FindObjectOfType(typeof(GameViewController));
        StaticFunction.LogIfNullObject(gameViewController, "gameViewController");

        textureLoader = (RuntimeTextureLoader)FindObjectOfType(typeof(RuntimeTextureLoader));
        StaticFunction.LogIfNullObject(textureLoader, "RuntimeTextureLoader");

        serverWrapper = GetComponentInChildren<ServerWrapper>();

        playInfomation = new PlayInfomation();

        paused = false;

        // The anchor becomes the parent of the temporary load sprite in DisplayTemporaryLoadPref.
        td2dCameraAnchor = GameObject.Find("Anchor");
        temporaryLoadSpritePrefab = (GameObject)Resources.Load("GamePrefabs/TemporaryLoadSpritePref");
    }

    void Update()
    {
        // Input is updated before any early return, so its state stays current while paused or
        // waiting.
        GeneralInput.Update();

        // This runs before the pause check because PauseGame broadcasts EnablePause(true) to this
        // component too. The resurrection timeout must still fire while paused.
        CheckWaitResurrection();
        if (waitUseResurrection == true)
        {
            return;
        }
        if (paused == true)
        {
            return;
        }

        if (isPlayingGame == true)
        {
            playInfomation.fElapsedTimeAfterStart += Time.deltaTime;
            playInfomation.fElapsedTimeAfterWaveUgrage += Time.deltaTime;
            // Distance rises by the scroll speed × 60 × deltaTime ÷ 5. Example: a speed of 5 for
            // one second gives 5 × 60 × 1 ÷ 5 = 60 meters.
            playInfomation.fMeterToFlying += ((playInfomation.fCurrMapScrollSpeed * 60f * Time.deltaTime) / 5f);

            if (playInfomation.fElapsedTimeAfterWaveUgrage >= GetTimePerWaveStage())
            {
                // Resetting to 0 drops any overshoot past the period. With a 10 second period,
                // stage 1 starts at about 10 seconds.
                playInfomation.fElapsedTimeAfterWaveUgrage = 0f;
                playInfomation.fWaveStage += 1f;
                playInfomation.fWaveStageForSpeedControll += 1f;
                // The speed is recomputed before GetMapPixelSpeed is read, so GameController
                // receives the new speed.
                SettingPlayConfig();
                NotifyUpdateWaveStageToController();
                if (gameController != null)
                {
                    gameController.UpdateMapSpeed(GetMapPixelSpeed(), 30f);
                }
            }

            // Score is monster score plus distance plus friend-monster score. Gold is not part of
            // it.
            playInfomation.fSumOfScore = monsterController.GetTotalMonsterScore() + playInfomation.fMeterToFlying + monsterController.GetFriendMonsterScore();
            CheckDisplayHiScoreLine();
            CheckReadyToRequest();
            CheckDisplayMeterToFly();

            // The DreamingTwo button is offered only during the first 5 seconds of play.
            if (shownDreamingTwoButton == true && playInfomation.fElapsedTimeAfterStart >= 5.0f)
            {
                HideDreamingTwoButton();
            }

            CheckDispayFiendPicture();
            CheckItemUse();

            UpdateController();
        }
    }

    void SettingPlayConfig()
    {
        monsterController.SettingMonsterControllData();

        if (infiniteScroller != null)
        {
            // Example: a default speed of 4, an increase of 0.5 per wave, speed stage 3 and no
            // item stage give 4 + 0.5 × 3 = 5.5. With Magic Potion's 90, the speed is 4 + 0.5 ×
            // 93.
            playInfomation.fCurrMapScrollSpeed = infiniteScroller.GetDefaultMapScrollPixelSpeed() +
                                               infiniteScroller.GetMapIncreaseScrollPixelPerWave() *
                                               (GetWaveStageForSpeedControll() + playInfomation.fAddWavestageOfUsedItem);
        }

        jackController.SettingJackControllData();
    }

    /// <summary>
    /// Callback for the ranker request. On a null ranker, readyToRequestRanking is already false,
    /// so polling stops until EndUseFriendPicture or StartGame sets it again.
    /// </summary>
    void OnNextRanker(FacebookUser ranker)
    {
        fTimeSinceRequestRanking = 0f;

        if (ranker == null || textureLoader == null)
        {
            return;
        }

        nextRanker = ranker;
    }

    void CheckReadyToRequest()
    {
        if (readyToRequestRanking == true)
        {
            fTimeSinceRequestRanking += Time.deltaTime;

            // Uses scaled time, so the delay does not count down while timeScale is 0.
            if (fTimeSinceRequestRanking >= 2.0f)
            {
                readyToRequestRanking = false;
                fTimeSinceRequestRanking = 0f;

                if (facebook != null)
                {
                    facebook.BeginNextRankerRequest((int)GetSumOfScore(), OnNextRanker);
                }
            }
        }
    }

    void CheckDisplayHiScoreLine()
    {
        if (displayedHighScoreLine == false)
        {
            // Shown at most once per game, when the score reaches a nonzero stored high score.
            if (myHighSocre != 0 &&
               myHighSocre <= playInfomation.fSumOfScore)
            {
                recordNoticeController.DisplayHighScoreLine();

                displayedHighScoreLine = true;

                soundController.PlayOneShotSound(SoundType.HighScoreInGame);
            }
        }
    }

    void CheckDisplayMeterToFly()
    {
        // Only one milestone fires per frame; if distance skips several, the rest follow on later
        // frames. Example: at 501 meters the 500M effect plays and the next milestone becomes
        // 1000. No case matches 400000, so no effect follows 30000.
        if (GetMeterToFlying() > nextMeterToDisplay)
        {
            switch (nextMeterToDisplay)
            {
                case 500:
                    nextMeterToDisplay = 1000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_500M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 1000:
                    nextMeterToDisplay = 3000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_1000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 3000:
                    nextMeterToDisplay = 5000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_3000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 5000:
                    nextMeterToDisplay = 10000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_5000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 10000:
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_10000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    nextMeterToDisplay = 15000;
                    break;
                case 15000:
                    nextMeterToDisplay = 20000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_15000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 20000:
                    nextMeterToDisplay = 25000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_20000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 25000:
                    nextMeterToDisplay = 30000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_25000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                case 30000:
                    nextMeterToDisplay = 400000;
                    effectController.UseIndependentSimpleEffect(SimpleEffectType.eff_30000M, new Vector3(0.0f, 0.0f, -2.0f), 1.0f);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// When the score passes the next ranker: if it is the player, a new request is queued.
    /// Otherwise the friend line and the jail entry are offered, and each accepted one holds a
    /// picture reference. If neither is accepted, a request is queued at once.
    /// </summary>
    void CheckDispayFiendPicture()
    {
        if (nextRanker == null)
        {
            return;
        }

        float fSumOfScore = GetSumOfScore();
        if (nextRanker.score < fSumOfScore)
        {
            // Returns without clearing nextRanker, so this check repeats every frame.
            if (myFaceBookUserInfo == null)
            {
                return;
            }

            if (myFaceBookUserInfo.id == nextRanker.id)
            {
                readyToRequestRanking = true;
            }
            else
            {
                // textureLoader is non-null here because OnNextRanker keeps a ranker only when a
                // loader exists.
                if (recordNoticeController.DisplayFriendLine(nextRanker,
                                                     textureLoader.GetCollectionData(nextRanker.id),
                                                     serverWrapper.IsRival(nextRanker.id)))
                {
                    friendPictureReferenceCount++;
                }

                if (monsterController.AddFriendInJailWaitingList(nextRanker,
                                                                textureLoader.GetCollectionData(nextRanker.id),
                                                                serverWrapper.IsRival(nextRanker.id)))
                {
                    friendPictureReferenceCount++;
                }

                if (friendPictureReferenceCount <= 0)
                {
                    readyToRequestRanking = true;
                }
            }

            nextRanker = null;
        }
    }

    void CheckWaitResurrection()
    {
        if (waitUseResurrection == true)
        {
            if (waitAutoUseResurrection == true)
            {
                // The auto path uses the item after 1 real second. The manual path kills the
                // character after 5 seconds with no choice.
                if ((Time.realtimeSinceStartup - fTimeWhenStartWaitResurrection) >= 1.0f)
                {
                    AutoUseResurrectionCharacter();
                }
            }
            else
            {
                if ((Time.realtimeSinceStartup - fTimeWhenStartWaitResurrection) >= 5.0f)
                {
                    // Time is unpaused and restored before CharacterDie, so the death runs at
                    // normal speed.
                    gameObject.BroadcastMessage("EnablePause", false, SendMessageOptions.DontRequireReceiver);

                    Time.timeScale = 1f;

                    playerController.CharacterDie();
                    waitUseResurrection = false;
                    if (gameViewController != null)
                    {
                        gameViewController.HideItemUseButton(AliceGameItemType.Resurrection);
                        gameViewController.HideResurrectionFader();
                    }
                }
            }
        }
    }

    void ShowItemButtonForClickUseWhenStart()
    {
        if (haveItemController.UseableItem(AliceGameItemType.DreamingTwo, 1) == true)
        {
            shownDreamingTwoButton = true;
            if (gameViewController != null)
            {
                gameViewController.ShowItemUseButton(AliceGameItemType.DreamingTwo);
            }
        }
    }

    /// <summary>
    /// Each user of a friend picture calls this when done. At zero, polling for the next ranker
    /// resumes.
    /// </summary>
    public void EndUseFriendPicture()
    {
        friendPictureReferenceCount--;

        if (friendPictureReferenceCount <= 0)
        {
            readyToRequestRanking = true;
        }
    }

    public void StartGame()
    {
        if (facebook != null)
        {
            myFaceBookUserInfo = facebook.Me;
        }

        DisplayTemporaryLoadPref();

        // The server and every controller start before the counters are reset.
        serverWrapper.StartGame();
        NotifyStartGameToController();

        playInfomation.fElapsedTimeAfterStart = 0f;
        playInfomation.fElapsedTimeAfterWaveUgrage = 0f;
        playInfomation.fWaveStage = 0f;
        playInfomation.fWaveStageForSpeedControll = 0f;

        if (infiniteScroller != null)
        {
            playInfomation.fCurrMapScrollSpeed = infiniteScroller.GetDefaultMapScrollPixelSpeed();
        }

        playInfomation.fSumOfScore = 0f;
        playInfomation.fMeterToFlying = 0f;
        playInfomation.fSumOfGold = 0f;
        playInfomation.fRivalSocre = 0f;
        playInfomation.fAddWavestageOfUsedItem = 0f;

        nextRanker = null;
        isPlayingGame = true;
        // The first ranker request goes out 2 seconds into play.
        readyToRequestRanking = true;
        paused = false;
        displayedHighScoreLine = false;
        fTimeSinceRequestRanking = 0f;
        friendPictureReferenceCount = 0;
        waitUseResurrection = false;
        waitAutoUseResurrection = false;
        fTimeWhenStartWaitResurrection = 0f;
        // Set back to true by ShowItemButtonForClickUseWhenStart when a DreamingTwo item is
        // usable.
        shownDreamingTwoButton = false;
        nextMeterToDisplay = 500;
        myHighSocre = 0;

        Time.timeScale = 1f;

        if (gameViewController != null)
        {
            gameViewController.HideItemUseButton(AliceGameItemType.Resurrection);
            gameViewController.HideItemUseButton(AliceGameItemType.DreamingTwo);
            gameViewController.EnableButton(true, AliceGameItemType.Resurrection);
        }

        // Items are loaded from server data before the cake check, so UseHaveItem sees this game's
        // counts.
        haveItemController.ItemSettingFromServerData(serverWrapper.GetAliceGameItemList());

        // If the cake is used, the DreamingTwo button is left for CakeUseEffectFinished. Otherwise
        // it is offered now.
        if (haveItemController.UseHaveItem(AliceGameItemType.Cake, AliceGameValues.CakePieces) == true)
        {
            soundController.PlayOneShotSound(SoundType.CakeUse);
        }
        else
        {
            ShowItemButtonForClickUseWhenStart();
        }

        RefreshItemCount();

        SettingMyHighScore();
    }

    public void EndGame()
    {
        NotifyEndGameToController();

        // The final score is recomputed here because Update may not have run this frame.
        playInfomation.fSumOfScore = monsterController.GetTotalMonsterScore() + playInfomation.fMeterToFlying + monsterController.GetFriendMonsterScore();
        int winningRivalCount = 0;
        serverWrapper.TryGetWinningRivalCount((int)playInfomation.fSumOfScore, out winningRivalCount);
        // 100 per rival beaten, added to both rival score and gold. Example: 3 rivals gives 300
        // extra gold.
        playInfomation.fRivalSocre = 100 * winningRivalCount;
        playInfomation.fSumOfGold += playInfomation.fRivalSocre;

        // Clearing this stops all per-frame progress in Update.
        isPlayingGame = false;
        serverWrapper.EndGame();
    }

    public void CallEndGameOfGameController()
    {
        if (gameController != null)
        {
            petController.DestroyPet();
            gameController.EndGame();
        }
    }

    public void FastScrollToAddedWave(float addWaveStage)
    {
        // This value is replaced, not added. Overlapping Magic Potion and Dreaming effects do not
        // stack, and ending either one resets it to 0.
        playInfomation.fAddWavestageOfUsedItem = addWaveStage;
        SettingPlayConfig();

        if (gameController != null)
        {
            gameController.UpdateMapSpeed(GetMapPixelSpeed(), 12f);
        }
    }

    public void SlowScrollToCurrentWave()
    {
        playInfomation.fAddWavestageOfUsedItem = 0;
        SettingPlayConfig();

        if (gameController != null)
        {
            gameController.UpdateMapSpeed(GetMapPixelSpeed(), 30f);
        }
    }

    public void EnableTimeRabbit(bool enable)
    {
        if (enable == true)
        {
            soundController.PlayOneShotSound(SoundType.TimeRabbitUse);
            effectController.UseTimeRabbitEffect();
            // Only the speed-control stage drops, not the real wave stage. Example: stage 3
            // becomes −4, which reads as 0 for speed until five more stage rises reach 1. Passing
            // false does nothing.
            playInfomation.fWaveStageForSpeedControll = playInfomation.fWaveStageForSpeedControll - 7f;
            SettingPlayConfig();

            if (gameController != null)
            {
                gameController.UpdateMapSpeed(GetMapPixelSpeed(), 10f);
            }
        }
    }

    public void EnableMagicPotion(bool enable)
    {
        if (enable == true)
        {
            FastScrollToAddedWave(90f);
        }
        else
        {
            SlowScrollToCurrentWave();
        }
    }

    public void EnableDreamingTwo(bool enable)
    {
        monsterController.EnableDreamingTwo(enable);

        if (enable == true)
        {
            FastScrollToAddedWave(126f);
        }
        else
        {
            SlowScrollToCurrentWave();
        }
    }

    public void EnableDreamingOne(bool enable)
    {
        monsterController.EnableDreamingOne(enable);

        if (enable == true)
        {
            FastScrollToAddedWave(126f);
        }
        else
        {
            SlowScrollToCurrentWave();
        }
    }

    /// <summary>
    /// Reached directly and through the EnablePause broadcasts in PauseGame, ResumeGame and the
    /// resurrection timeout.
    /// </summary>
    public void EnablePause(bool enable)
    {
        paused = enable;
    }

    public void WaitUseResurrectionClick()
    {
        WaitResurrection();
        if (gameViewController != null)
        {
            gameViewController.ShowItemUseButton(AliceGameItemType.Resurrection);
        }
    }

    void WaitResurrection()
    {
        waitUseResurrection = true;
        // Recorded before PauseGame, whose timeScale of 0 would stall scaled time.
        fTimeWhenStartWaitResurrection = Time.realtimeSinceStartup;
        if (gameViewController != null)
        {
            gameViewController.ShowResurrectionFader();
        }
        PauseGame();
    }

    void ResumeWaitResurrection()
    {
        if (gameViewController != null)
        {
            gameViewController.HideResurrectionFader();
        }
        ResumeGame();
        waitUseResurrection = false;
    }

    public void PauseGame()
    {
        // A timeScale of 0 stops scaled deltaTime. The broadcast also reaches this component,
        // setting paused.
        Time.timeScale = 0f;
        gameObject.BroadcastMessage("EnablePause", true, SendMessageOptions.DontRequireReceiver);
    }

    public void ResumeGame()
    {
        gameObject.BroadcastMessage("EnablePause", false, SendMessageOptions.DontRequireReceiver);
        Time.timeScale = 1f;
    }

    public void ResurrectionCharacter()
    {
        ResumeWaitResurrection();

        // The manual path consumes one Resurrection item.
        haveItemController.UseHaveItem(AliceGameItemType.Resurrection, 1);
        if (gameViewController != null)
        {
            gameViewController.HideItemUseButton(AliceGameItemType.DreamingTwo);
        }
    }

    public void WaitAutoUseResurrection()
    {
        WaitResurrection();
        // Set after WaitResurrection so CheckWaitResurrection takes the 1 second auto path. The
        // button is shown but disabled.
        waitAutoUseResurrection = true;
        if (gameViewController != null)
        {
            gameViewController.ShowItemUseButton(AliceGameItemType.Resurrection);
            gameViewController.EnableButton(false, AliceGameItemType.Resurrection);
        }
    }

    public void AutoUseResurrectionCharacter()
    {
        ResumeWaitResurrection();
        haveItemController.UseHaveItem(AliceGameItemType.AutoUseResurrection, 1);
        waitAutoUseResurrection = false;
        if (gameViewController != null)
        {
            gameViewController.HideItemUseButton(AliceGameItemType.Resurrection);
            // Restores the Resurrection button hidden during the auto wait.
            gameViewController.EnableButton(true, AliceGameItemType.Resurrection);
        }
    }

    public void UseDreamingItem()
    {
        haveItemController.UseHaveItem(AliceGameItemType.DreamingTwo, 1);
        HideDreamingTwoButton();
    }

    public void HideDreamingTwoButton()
    {
        shownDreamingTwoButton = false;
        if (gameViewController != null)
        {
            gameViewController.HideItemUseButton(AliceGameItemType.DreamingTwo);
        }
    }

    public void ForceGameOver()
    {
        playerController.CharacterDie();
    }

    public void ExitGame()
    {
        // Resuming first restores timeScale and clears paused before the character dies.
        ResumeGame();
        ForceGameOver();
    }

    public void ChangeControllSpeed()
    {
        playerController.SetControllSpeed(LocalSaveData.GameOption.InputSpeed);
    }

    void ConfigInitialize()
    {
        gameConfig.fTimePerWaveStage = 10f;
        gameConfig.fLimitWaveOfIncreaseSpeed = 17f;
    }

    public void DoWaveShort()
    {
        // Cycles the period 10 → 15 → 5 → 10 seconds. Any other value is left unchanged.
        if (gameConfig.fTimePerWaveStage == 15f)
        {
            gameConfig.fTimePerWaveStage = 5f;
        }
        else if (gameConfig.fTimePerWaveStage == 10f)
        {
            gameConfig.fTimePerWaveStage = 15f;
        }
        else if (gameConfig.fTimePerWaveStage == 5f)
        {
            gameConfig.fTimePerWaveStage = 10f;
        }
    }

    void InitializeAllController()
    {
        controllerList = new List<Controller>();

        playerController = new PlayerController();
        controllerList.Add(playerController);

        monsterController = new MonsterController();
        controllerList.Add(monsterController);

        jackController = new JackController();
        controllerList.Add(jackController);

        haveItemController = new HaveItemController();
        controllerList.Add(haveItemController);

        usedItemController = new UsedItemController();
        controllerList.Add(usedItemController);

        dropController = new DropController();
        controllerList.Add(dropController);

        soundController = new SoundController();
        controllerList.Add(soundController);

        effectController = new EffectController();
        controllerList.Add(effectController);

        petController = new PetController();
        controllerList.Add(petController);

        recordNoticeController = new RecordNoticeController();
        controllerList.Add(recordNoticeController);
    }

    void NotifyStartGameToController()
    {
        for (int i = 0; i < controllerList.Count; i++)
        {
            controllerList[i].StartGame();
        }
    }

    void NotifyEndGameToController()
    {
        for (int i = 0; i < controllerList.Count; i++)
        {
            controllerList[i].EndGame();
        }
    }

    void UpdateController()
    {
        for (int i = 0; i < controllerList.Count; i++)
        {
            controllerList[i].Update();
        }
    }

    void NotifyUpdateWaveStageToController()
    {
        for (int i = 0; i < controllerList.Count; i++)
        {
            controllerList[i].UpdateWaveStage(GetWaveStage());
        }
    }

    void DisplayTemporaryLoadPref()
    {
        if (temporaryLoadSpritePrefab != null)
        {
            TemporaryLoadSprite td2dSprite = (TemporaryLoadSprite)TemporaryLoadSprite.Instantiate(temporaryLoadSpritePrefab.GetComponent<TemporaryLoadSprite>());
            Vector3 posSetting = td2dSprite.transform.localPosition;
            // Setting transform.parent keeps the world position, so the prefab's local position is
            // saved and reapplied relative to the anchor.
            td2dSprite.transform.parent = td2dCameraAnchor.transform;
            td2dSprite.transform.localPosition = posSetting;
        }
    }

    void CheckItemUse()
    {
        // Swiping up uses SpecialAttack and swiping down uses TimeRabbit, at most one per frame.
        // Counts refresh only when the item was actually used.
        if (GeneralInput.DidDragToUp)
        {
            if (haveItemController.UseHaveItem(AliceGameItemType.SpecialAttack, 1))
            {
                RefreshItemCount();
            }
        }
        else if (GeneralInput.DidDragToDown)
        {
            if (haveItemController.UseHaveItem(AliceGameItemType.TimeRabbit, 1))
            {
                RefreshItemCount();
            }
        }
    }

    public void RefreshItemCount()
    {
        if (gameViewController == null)
        {
            return;
        }

        gameViewController.UpdateItemCount(AliceGameItemType.SpecialAttack, haveItemController.GetItemCount(AliceGameItemType.SpecialAttack));
        gameViewController.UpdateItemCount(AliceGameItemType.TimeRabbit, haveItemController.GetItemCount(AliceGameItemType.TimeRabbit));
    }

    public void PlayOneShotSound(SoundType soundType)
    {
        soundController.PlayOneShotSound(soundType);
    }

    void SettingMyHighScore()
    {
        myHighSocre = 0;

        // Uses the Facebook high score when logged in, otherwise the server's.
        if (facebook != null && facebook.Logined == true)
        {
            myHighSocre = facebook.HighScore;
        }
        else
        {
            myHighSocre = serverWrapper.GetMyHighScore();
        }
    }

    public void CakeUsed(AliceGameItemType selectedItemType)
    {
        // Stops progress through the paused flag only; timeScale is not changed.
        paused = true;

        if (gameViewController != null)
        {
            gameViewController.CakeUsed(selectedItemType);
        }
    }

    public void CakeUseEffectFinished(AliceGameItemType selectedItemType)
    {
        paused = false;
        usedItemController.UseCakeItem();

        // After the cake effect, the DreamingTwo button is offered unless DreamingOne was the
        // chosen item.
        if (selectedItemType != AliceGameItemType.DreamingOne)
        {
            ShowItemButtonForClickUseWhenStart();
        }
    }
}
