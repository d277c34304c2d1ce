/// <summary>
/// Holds shared game state: a screen rectangle in local coordinates, a probability object and a
/// character immortality flag. Initialize must run before the getters or IsOutsideSafeZone are
/// used, because it is the only place screenConfig is filled. The screen edges are derived from a
/// fixed size and top-left corner, and a safe zone pushes each edge outward by 500 units.
/// </summary>
public static class InGameInfo
{
	static ScreenConfig screenConfig;
	
	public static Proba proba;	
	public static bool characterImmotal = false;

	public static float GetScreenHeight(){
		return screenConfig.fHeight;
	}
		
	public static float GetScreenWidth(){
		return screenConfig.fWidth;
	}
	
	public static float GetLeftLocalPositionX(){
		return screenConfig.fLeftLocalPositionX;
	}
	
	public static float GetUpLocalPositionY(){
		return screenConfig.fUpLocalPositionY;
	}
	
	public static float GetRightLocalPositionX(){
		return screenConfig.fRightLocalPositionX;
	}
	
	public static float GetDownLocalPositionY(){
		return screenConfig.fDownLocalPositionY;
	}
	
	/// <summary>
	/// Returns true when the point lies strictly past any safe-zone edge, so points exactly on a
	/// boundary count as inside; for example y = -981 is below -980 and returns true.
	/// </summary>
	public static bool IsOutsideSafeZone(float fLocalPositionX, float fLocalPositionY){
		
		if(fLocalPositionY < screenConfig.fSafeDownLocalPositionY 
			|| fLocalPositionY > screenConfig.fSafeUpLocalPositionY
			|| fLocalPositionX < screenConfig.fSafeLeftLocalPositionX
			|| fLocalPositionX > screenConfig.fSafeRightLocalPositionX){
			
			return true;
		}
		return false;
	}
	
	public static void Initialize(){
		
		proba = new Proba(0.1f);
		
		screenConfig.fHeight = 960;
		screenConfig.fWidth = 640;
		
		screenConfig.fLeftLocalPositionX = -320;
		screenConfig.fUpLocalPositionY = 480;
		
		// Right edge is -320 + 640 = 320 and down edge is 480 - 960 = -480, so x = 0 is the
		// horizontal center.
		screenConfig.fRightLocalPositionX = screenConfig.fLeftLocalPositionX + screenConfig.fWidth;
		screenConfig.fDownLocalPositionY = screenConfig.fUpLocalPositionY - screenConfig.fHeight;
		
		// These give safe bounds of left -820, up 980, right 820 and down -980.
		screenConfig.fSafeLeftLocalPositionX = screenConfig.fLeftLocalPositionX - 500;
		screenConfig.fSafeUpLocalPositionY = screenConfig.fUpLocalPositionY + 500;
		screenConfig.fSafeRightLocalPositionX = screenConfig.fRightLocalPositionX + 500;
		screenConfig.fSafeDownLocalPositionY = screenConfig.fDownLocalPositionY - 500;
	}
	
	public static void ToggleCharacterImmortal(){
		// Each call flips the flag, so two calls restore its previous value.
		characterImmotal = !characterImmotal;
	}

	
}
