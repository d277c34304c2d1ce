/*
 * A test screen that toggles character immortality, shortens the wave timer and raises the test
 * bullet level, with three labels redrawn after each change. The in-game manager is found in
 * Initialize and the server wrapper in ViewDidLoad, and Show and ShowLevel depend on that order.
 * Starting the game from here notifies the server wrapper before switching to the game view.
 */
using UnityEngine;

public class TestViewController : UIViewController {

    WelrelioLabel immortalLabel;
    WelrelioLabel shortWaveLabel;
    WelrelioLabel weaponLevelLabel;

    ServerWrapper serverWrapper;
    InGameManager inGameManager;

    public override void Initialize()
    {
        base.Initialize();
        immortalLabel = FindLabel("ImmortalLabel");
        shortWaveLabel = FindLabel("ShortWaveLabel");
        weaponLevelLabel = FindLabel("WeaponLevel");
        inGameManager = FindObjectOfType(typeof(InGameManager)) as InGameManager;
    }
    
    
    public override void ViewDidLoad()
    {
        base.ViewDidLoad();
        // Show needs only inGameManager from Initialize. ShowLevel has to wait until serverWrapper
        // is found on the next line.
        Show();
        serverWrapper = FindObjectOfType(typeof(ServerWrapper)) as ServerWrapper;
        ShowLevel();
    }

    public override void ViewWillDisappear()
    {
        base.ViewWillDisappear();
    }

    public void Back()
    {
        ShowViewController("RankingViewController", true);
    }

    public void StartGameClicked()
    {
        serverWrapper.SettingStartFromTestView();
        ShowViewController("GameViewController", true);
    }

    public void ImmortalClicked()
    {
        InGameInfo.ToggleCharacterImmortal();
        Show();
    }

    public void ShortWaveClicked()
    {
        inGameManager.DoWaveShort();
        Show();
    }

    void Show()
    {
        if (InGameInfo.characterImmotal == true)
        {
            immortalLabel.Text = "True";
        }
        else
        {
            immortalLabel.Text = "False";
        }
        shortWaveLabel.Text = string.Format("{0} Sec", (int)inGameManager.GetTimePerWaveStage());
    }

    public void OnClickWeaponLvUp()
    {
        serverWrapper.UpgradeBullet();
        ShowLevel();
    }
    void ShowLevel()
    {
        // Below level 35 the label previews the next step, such as "7 -> 8"; at 35 or above it
        // shows the level after MAX.
        int level = serverWrapper.GetTestBulletLevel();
        if (level < 35)
            weaponLevelLabel.Text = string.Format("{0} -> {1}", level, level + 1);
        else
            weaponLevelLabel.Text = string.Format("MAX : {0}", level);
    }
}
