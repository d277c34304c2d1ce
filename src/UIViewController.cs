/*
 * Base class for screens. It finds shared services on Initialize, is shown and hidden through
 * ViewWillAppear and ViewWillDisappear, and spawns Resources prefabs either under its own View
 * child or under the shared OverlayRoot. It tracks one waiting view, one toast and one fader, and
 * destroys them when hidden. Server calls show the waiting view until the response callback runs.
 * Services and the overlay root stay null until Initialize, which ViewWillAppear runs on the first
 * show.
 */
using UnityEngine;
using System.Collections;

public class UIViewController : MonoBehaviour
{
	protected WelrelioServer welrelioServer;
	protected Facebook facebook;
	protected SoundPlayer soundPlayer;
	private GameObject _view;
	
	/// <summary>
	/// True while shown; it makes the appear and disappear steps run once per transition.
	/// </summary>
	protected bool topController;
	
	private UIFlow flow;
	private Transform overlayRootTransform;
	private bool initialized;
	private GameObject waitingView;
	private GameObject currentToast;
	
	private GameObject fader;
	public void ReloadViewController()
	{
		flow.ReloadViewController();
	}
	
	public void ShowOptionPopup()
	{
		CreatePrefab("OptionPopup", 0, 0, -1, 1, 1, true);
	}
	
	public void ShowRoseConfirm()
	{
		GameObject popup = CreatePrefab("RoseConfirm", 0, 0, -1, 1, 1, true);

		SimpleClosePopup popupScript = popup.GetComponent<SimpleClosePopup>();
		popupScript.YesButtonHandler = () => {
			ShowRoseShop();
		};
	}
	
	public void ShowRoseShop()
	{
		CreatePrefab("RoseShop", 0, 0, -1, 1, 1, true);
	}
	
	public void ShowGoldShop()
	{
		CreatePrefab("GoldShop", 0, 0, -1, 1, 1, true);
	}
	
	/// <summary>
	/// On a shortage it plays the no-money sound and shows a message before returning false, so
	/// callers only need to stop.
	/// </summary>
	public bool HasEnoughGold(int price)
	{		
		if (!gameData.HasGold(price))
		{
			soundPlayer.PlayOneShotSound(SoundType.NoMoney);
			ShowLocalizedMessageBox("POPUP_NO_GOLD");
			return false;
		}
		return true;
	}
	
	public bool HasEnoughMoney(int price)
	{
		if (!gameData.HasMoney(price))
		{
			soundPlayer.PlayOneShotSound(SoundType.NoMoney);
			ShowLocalizedMessageBox("UI_LABEL_SHORT_ROSE_TITLE");
			return false;
		}
		return true;
	}
	
	protected AliceUserGamePlayData gameData
	{
		get { return welrelioServer.GamePlayData; }
	}
	
	public virtual void NeedToRefresh(string hint)
	{
	}
	
	/// <summary>
	/// A null request reports false without contacting the server. In the callback the waiting view
	/// is removed first; a null response is failure, and success plays the purchase sound before
	/// reporting true.
	/// </summary>
	public void BuyToServer(AliceItemBuyRequestResponse request, System.Action<bool> result)
	{
		if (request == null) 
		{
			result(false);
			return;
		}
		
		ShowWaiting();
		welrelioServer.BuyRequest(request, delegate(AliceItemBuyRequestResponse response)
		{
			HideWaiting();
			
			if (response == null) 
			{
				result(false);
				return;
			}
			
			soundPlayer.PlayOneShotSound(SoundType.SuccessBuyItemInShop);

			result(true);
			return;
		});		
	}
	
	/// <summary>
	/// Only a success flag reaches the caller; the returned server data is not passed on.
	/// </summary>
	public void SyncToServer(AliceUserGamePlayData requestGameData, System.Action<bool> result)
	{
		if (requestGameData == null) 
		{
			result(false);
			return;
		}
		
		ShowWaiting();
		welrelioServer.SyncRequest(requestGameData, delegate(AliceUserGamePlayData serverGameData)
		{
			HideWaiting();
			
			if (serverGameData == null) 
			{
				result(false);
				return;
			}

			result(true);
			return;
		});		
	}
	
	public void ShowSignboard()
	{
		flow.ShowSignboard();
	}
	
	public void HideSignboard()
	{
		flow.HideSignboard();
	}
	
	public void ShowViewController(string name, bool useFader = true)
	{
		flow.ShowViewController(name, useFader);
	}
	
	/// <summary>
	/// Activates the object, initializes on the first show, and moves it back to the origin from
	/// the x of 7777 set on disappear.
	/// </summary>
	public virtual void ViewWillAppear()
	{
		if (topController == false) 
		{
			topController = true;
			
			gameObject.SetActive(true);
			if (initialized == false) Initialize();
			
			transform.localPosition = Vector3.zero;
		}
	}
	
	private void HideFader()
	{
		if (fader != null)
		{
			Destroy(fader);
			fader = null;
		}
	}
	
	public virtual void ViewDidLoad()
	{		
		HideFader();
	}
	
	/// <summary>
	/// Toast, waiting view and fader are parented under the shared OverlayRoot, not this object, so
	/// deactivating this object alone would leave them on screen; they are destroyed first.
	/// </summary>
	public virtual void ViewWillDisappear()
	{
		if (topController == false) return;

		HideToast();
		HideWaiting();
		HideFader();
		
		transform.localPosition = new Vector3(7777, 0, 0);
		
		topController = false;
		gameObject.SetActive(false);
	}
	
	protected GameObject view
	{
        get 
		{
			// Looked up on the first read and cached afterwards.
			if (_view == null) 
			{
				_view = transform.FindChild("View").gameObject;
				if (_view == null) Logger.WriteLine("ViewController has no View in" + gameObject.name);
			}
			return _view; 
		}
    }
	
	public bool TopController
	{
		get {return topController; }
	}
	
	public virtual void Initialize()
	{
		// Each lookup takes the first object of that type found; a GameObject named OverlayRoot
		// must exist.
		flow = (UIFlow) FindObjectOfType(typeof(UIFlow));
		welrelioServer = (WelrelioServer) FindObjectOfType(typeof(WelrelioServer));
		facebook = (Facebook) FindObjectOfType(typeof(Facebook));
		soundPlayer = (SoundPlayer) FindObjectOfType(typeof(SoundPlayer));
		overlayRootTransform = GameObject.Find("OverlayRoot").transform;
		
		initialized = true;
	}
	
	public void ShowWaiting()
	{
		// At most one waiting view; repeat calls while it is shown do nothing.
		if (waitingView == null)
		{
			waitingView = CreatePrefab("WelrelioWaitingView", 0, 0, -5, 640, 960, true);
			
			// When logged in, the character sprite follows the current character type; other types
			// keep the prefab's sprite.
			if (welrelioServer.Logined() == true) {
				tk2dSprite characterSprite = UIHelper.SearchComponent<tk2dSprite>(waitingView, "Character");
				
				if (gameData.CurrentCharacterType == AliceGameItemType.AliceCharacter) {
					characterSprite.spriteId = characterSprite.GetSpriteIdByName("result_alice");
				} else if (gameData.CurrentCharacterType == AliceGameItemType.HatCharacter) {
					characterSprite.spriteId = characterSprite.GetSpriteIdByName("result_hatter");
				}
			}
		}
	}
	
	public void HideWaiting()
	{
		if (waitingView != null)
		{
			Destroy(waitingView);
			waitingView = null;
		}
	}
	
	public void ShowLocalizedToast(string localStringKey, float x = 0, float y = 300, float showTime = 2.5f)
	{
		string text = LocalStrings.GetText(localStringKey);
		ShowToast(text, x, y ,showTime);
	}
	
	private void HideToast()
	{
		if (currentToast != null)
		{
			Destroy(currentToast);
			currentToast = null;
		}
	}
	
	public void ShowToast(string text, float x = 0, float y = 300, float showTime = 2.5f)
	{
		// A new toast replaces any current one.
		HideToast();
		
		currentToast = CreatePrefab("WelrelioToast", x, y, -3, 90, 130, true);
		WelrelioToast toast = currentToast.GetComponent<WelrelioToast>();
		toast.Text = text;
		toast.ShowTime = showTime;
		
		PlayPopupSound();
	}
	
	public void ShowLocalizedMessageBox(string localStringKey, string link = null)
	{
		string text = LocalStrings.GetText(localStringKey);
		ShowMessageBox(text, link);
	}
	
	public void ShowLocalizedMessageBox(string key, System.Action OKButtonClicked)
	{
		string text = LocalStrings.GetText(key);
		ShowMessageBox(text, OKButtonClicked);
	}
	
	public void ShowMessageBox(string msg, System.Action OKButtonClicked)
	{
		GameObject newView = CreatePrefab("WelrelioMessageBox", 0, 0, -5, 1, 1, true);
		WelrelioMessageBox messageBox = newView.GetComponent<WelrelioMessageBox>();
		messageBox.Text = msg;
		messageBox.MakeOKButton();
		messageBox.FirstButtonHandler = OKButtonClicked;
	}
	
	public void ShowMessageBox(string msg, string link = null)
	{
		GameObject newView = CreatePrefab("WelrelioMessageBox", 0, 0, -5, 1, 1, true);
		WelrelioMessageBox messageBox = newView.GetComponent<WelrelioMessageBox>();
		messageBox.Text = msg;
		
		// A link shows a link button instead of the OK button.
		if (link != null)
		{
			messageBox.MakeLinkButton(link);
		}
		else
		{
			messageBox.MakeOKButton();
		}
	}
	
	public void ShowGameBackground()
	{
		GameController gameController = (GameController) FindObjectOfType(typeof(GameController));
		if (gameController != null) {
			gameController.ShowBackground();
		}
	}
	
	public void HideGameBackground()
	{
		GameController gameController = (GameController) FindObjectOfType(typeof(GameController));
		if (gameController != null) {
			gameController.HideBackground();
		}
	}
	
	public void PlayPopupSound()
	{
		if (soundPlayer != null)
		{
			soundPlayer.PlayOneShotSound(SoundType.Popup);
		}
	}
	
	/// <summary>
	/// Keeps the prefab's own size.
	/// </summary>
	public GameObject CreatePrefab(string prefabName, float x, float y, float z)
	{
		// A negative width tells the overload below to leave sprite dimensions alone; without
		// overlay the object goes under the view.
		return CreatePrefab(prefabName, x, y, z, -1, -1);
	}

	public GameObject CreatePrefab(string prefabName, float x, float y, float z, float width, float height, bool overlay = false)
	{
		// Loads by name from Resources; on failure it logs and returns null.
		Object prefab = Resources.Load(prefabName);
		if (prefab == null)
		{
			Logger.WriteLine("Can not find prefab = " + prefabName);
			return null;
		}
		
		GameObject obj = (GameObject) Instantiate(prefab);
		if (obj == null)
		{
			Logger.WriteLine("Can not create prefab = " + prefabName);
			return null;
		}
		
		if (!overlay)
		{
			obj.transform.parent = this.view.transform;
			UIHelper.ChangeLayerRecursively(obj.transform, 8);
		}
		else
		{
			obj.transform.parent = overlayRootTransform;
			UIHelper.ChangeLayerRecursively(obj.transform, 10);
		}
		obj.transform.localPosition = new Vector3(x, y, z);

		tk2dSlicedSprite sprite = obj.GetComponent<tk2dSlicedSprite>();
		// Size is applied only when the root has a tk2dSlicedSprite and width is not negative;
		// height is used as given.
		if (sprite != null && width >= 0)
		{
			sprite.dimensions = new Vector2(width, height);
		}
		
		return obj;
	}

	/// <summary>
	/// Blends the color by elapsed time, one step per frame: with duration 0.25, at 0.1 s t is 0.4,
	/// so a fade-in's alpha is 0.6. The final color is set exactly after the loop, and a duration
	/// of 0 skips the loop entirely. The fader stays until HideFader runs, on ViewDidLoad, on
	/// disappear or at the next fade.
	/// </summary>
	IEnumerator coFade(Color colorFrom, Color colorTo, float duration, System.Action callback)
	{
		// A new fade first removes the fader an earlier fade left.
		HideFader();
		fader = CreatePrefab("WelrelioFader", 0, 0, -9, 660, 980, true);
        tk2dSlicedSprite sprite = fader.GetComponent<tk2dSlicedSprite>();
        sprite.color = colorFrom;

        float t0 = Time.time;
        float s;
        while((s=Time.time-t0)<duration)
        {
            float t = Mathf.Clamp01(s / duration);
            sprite.color = Color.Lerp(colorFrom, colorTo, t);
            yield return 0;
        }
        sprite.color = colorTo;
		
		if (callback != null) callback();
    }

	public void BeginFadein(System.Action callback, float duration = 0.25f)
	{
		Color fadeInColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		Color fadeOutColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

		StartCoroutine(coFade(fadeInColor, fadeOutColor, duration, callback));
	}
	
	/// <summary>
	/// Ends with an opaque black fader that stays covering the screen.
	/// </summary>
	public void BeginFadeout(System.Action callback, float duration = 0.25f)
	{
		Color fadeInColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		Color fadeOutColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);

		StartCoroutine(coFade(fadeInColor, fadeOutColor, duration, callback));
	}
	
	public WelrelioLabel FindLabel(string childName)
	{
		return UIHelper.SearchComponent<WelrelioLabel>(view, childName);
	}

	public WelrelioAliceButton FindAliceButton(string childName)
	{
		return UIHelper.SearchComponent<WelrelioAliceButton>(view, childName);
	}
	
	public WelrelioTextPanel FindTextPanel(string childName)
	{
		return UIHelper.SearchComponent<WelrelioTextPanel>(view, childName);
	}
	
	IEnumerator CoWaitMoment(float seconds, System.Action callback)
	{
		// WaitForSeconds uses scaled time, and the coroutine stops if this object is deactivated,
		// as ViewWillDisappear does.
		yield return new WaitForSeconds(seconds);
		callback();
	}
	
	public void WaitMoment(float seconds, System.Action callback)
	{
		StartCoroutine(CoWaitMoment(seconds, callback));	
	}
}
