/*
 * Runs the screen flow. Awake indexes every active view controller by GameObject name, hides them
 * all, picks the letterbox bars for the screen and hides the signboard. Start then shows a root
 * controller, chosen from the terms-of-use flag when none is assigned. A screen switch calls
 * ViewWillDisappear on the old controller and then ViewWillAppear and ViewDidLoad on the new one,
 * optionally inside 0.25-second fades. currentViewController is the one active screen, and it is
 * replaced only within that switch sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIFlow : MonoBehaviour
{
    private Dictionary<string, UIViewController> allViewController;
    public UIViewController RootViewController;
    public UIViewController CurrentViewController
    {
        get
        {
            return this.currentViewController;
        }
    }

    WelrelioSignboard signBoard;
    bool signBoardOn;

    void TurnOffAllViewController()
    {
        foreach (var controller in allViewController.Values)
        {
            controller.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// FindObjectsOfType returns only active objects, so every controller must be active when Awake
    /// runs. When two share a name, the first one found is kept and the later ones are logged and
    /// skipped.
    /// </summary>
    void FindAllViewController()
    {
        allViewController = new Dictionary<string, UIViewController>();
        var allControllerObjects = FindObjectsOfType(typeof(UIViewController));
        foreach (UIViewController viewController in allControllerObjects)
        {
            if (allViewController.ContainsKey(viewController.name) == true)
            {
                Logger.WriteLine("{0} Controller exists more than one.", viewController.name);
                continue;
            }

            allViewController.Add(viewController.name, viewController);
        }
    }

    UIViewController ControllerByName(string name)
    {
		bool bContain   = allViewController.ContainsKey(name);        

		if( bContain )
		{
			return allViewController[name];
		}

        Logger.WriteLine("Con not find viewController by name = " + name);
        
        return null;
    }

    /// <summary>
    /// signBoardOn makes repeated show and hide calls harmless, and TimeToChangeText runs only when
    /// the board is actually shown.
    /// </summary>
    public void ShowSignboard()
    {
        if (signBoardOn == false)
        {
            signBoard.gameObject.SetActive(true);
            signBoard.TimeToChangeText();
            signBoardOn = true;
        }
    }

    public void HideSignboard()
    {
        if (signBoardOn == true)
        {
            signBoard.gameObject.SetActive(false);
            signBoardOn = false;
        }
    }

    void AdjustLetterBox()
    {
        // Keeps the pair of bars that matches the screen: on a 640 by 1136 iPhone the standard
        // bars are hidden, and otherwise the iPhone 5 bars are. GameObject.Find sees only active
        // objects, so all four must be active at Awake.
        if (UIHelper.IsIPhone5 == true)
        {
            GameObject.Find("LetterBox/BottomLetterBox").SetActive(false);
            GameObject.Find("LetterBox/TopLetterBox").SetActive(false);
        }
        else
        {
            GameObject.Find("LetterBox/BottomLetterBoxForIPhone5").SetActive(false);
            GameObject.Find("LetterBox/TopLetterBoxForIPhone5").SetActive(false);
        }
    }

    void Awake()
    {
        Application.targetFrameRate = 60;
        FindAllViewController();
        TurnOffAllViewController();
        AdjustLetterBox();
        signBoard = FindObjectOfType(typeof(WelrelioSignboard)) as WelrelioSignboard;
        signBoard.gameObject.SetActive(false);
    }

    void Start()
    {
        // 초기 화면이 설정되지 않으면 이용약관 동의 여부에 따라 약관 or 로그인 화면으로 넘어감
        if (RootViewController == null)
        {
            if (LocalSaveData.GameFlow.TermsOfUseChecked == false)
            {
                RootViewController = ControllerByName("PrivacyViewController");
            }
            else
            {
                RootViewController = ControllerByName("LoginViewController");
            }
        }

        // RootViewController 보여줌
        ShowViewController(RootViewController, false);
    }

    UIViewController currentViewController;
    public void ShowViewController(UIViewController newController, bool useFader)
    {
        // Asking for the screen already shown, or for an unknown name that ControllerByName turned
        // into null, does nothing.
        if (newController == null || currentViewController == newController)
            return;

        if (currentViewController != null)
        {
            // Without a fader, every lifecycle call runs synchronously inside this call.
            if (useFader == false)
            {
                currentViewController.ViewWillDisappear();
                currentViewController = newController;

                newController.ViewWillAppear();
                newController.ViewDidLoad();
            }
            else
            {
                Action endAction = () =>
                {
                    Action restAction = () =>
                    {
                        newController.ViewDidLoad();
                    };
                    newController.BeginFadein(restAction, 0.25f);
                };

                // The swap happens in the fade-out callback, so currentViewController still refers
                // to the old screen until that fade ends. ViewDidLoad waits until the fade-in
                // finishes.
                currentViewController.BeginFadeout(() =>
                {
                    currentViewController.ViewWillDisappear();
                    currentViewController = newController;

                    newController.ViewWillAppear();
                    endAction();
                }, 0.25f);
            }
        }
        else
        {
            // The first screen is shown directly, and useFader is ignored.
            currentViewController = newController;
            newController.ViewWillAppear();
            newController.ViewDidLoad();
        }
    }

    public void ShowViewController(string name, bool useFader)
    {
        UIViewController newViewController = ControllerByName(name);
        this.ShowViewController(newViewController, useFader);
    }

    /// <summary>
    /// Re-runs the lifecycle on the current screen without switching: fade out, disappear and
    /// appear, fade in, then ViewDidLoad.
    /// </summary>
    public void ReloadViewController()
    {
        currentViewController.BeginFadeout(() =>
        {
            currentViewController.ViewWillDisappear();
            currentViewController.ViewWillAppear();
            currentViewController.BeginFadein(() =>
             {
                 currentViewController.ViewDidLoad();
             }, 0.25f);
        }, 0.25f);
    }
}
