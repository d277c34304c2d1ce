using UnityEngine;

/// <summary>
/// Tracks the first touch each frame and turns its per-frame movement into drag-up and drag-down
/// flags. Initialize must run once before Update. It finds the uniform scale that fits a 640 by 960
/// layout into the screen, stores factors that convert pixel movement back to that layout, and
/// scales the drag thresholds with them. Update runs once per frame and records the touch state,
/// the compensated movement since the previous frame and the drag flags, which the getters and
/// public fields expose.
/// </summary>
public static class GeneralInput
{
	public 	static float fWidthDragRange = 25;
	public 	static float fHeightDragRange = 40;

	static 	Vector2		previousPos;
	static 	Vector2		deltaPos;
	public static 	bool 		DidDragToUp;
	public static 	bool		DidDragToDown;
	static int			touchedFingerId;
	static int			touchFingerId;
	static bool			isTouched;
	static bool			wasTouchdown;
	static float		fWidthMoveCompensation;
	static float		fHeightMoveCompensation;

	//읽기 전용
	public static bool IsTouched()
	{
		return isTouched;
	}

	public static bool WasTouchDown()
	{
		return wasTouchdown;
	}

	public static float GetDeltaX()
	{
		return deltaPos.x;
	}

	public static float GetDetalY()
	{
		return deltaPos.y;
	}

	public static void Initialize()
	{

		// 모바일이나 타겟마다 스크린 비율과 다르기에 조정할 값을 구한다
		float		fTempScaleFactorWidth	= (float)Screen.width / 640f;
		float		fTempScaleFactorHeight	= (float)Screen.height / 960f;
		float		fTempScaleFactor		= Mathf.Min(fTempScaleFactorWidth, fTempScaleFactorHeight);
		float		fTempRealRenderingWidth	= 640f * fTempScaleFactor;
		float		fTempRealRenderingHeight	= 960f * fTempScaleFactor;
		
		// Example: on a 1280 by 1920 screen the scale is 2, so both factors are 0.5 and a 50-pixel
		// move counts as 25.
		fWidthMoveCompensation		= 640 / fTempRealRenderingWidth;
		fHeightMoveCompensation		= 960 / fTempRealRenderingHeight;

		// The thresholds are scaled in place, so calling Initialize again multiplies them a second
		// time.
		fWidthDragRange			*= fWidthMoveCompensation;
		fHeightDragRange			*= fHeightMoveCompensation;
		
	}

	public static void Update()
	{


		deltaPos = Vector2.zero;

		if (Input.touchCount > 0)
		{
			var touchInfo = Input.touches[0];
			touchFingerId = touchInfo.fingerId;

			if (touchInfo.phase == TouchPhase.Ended || touchInfo.phase == TouchPhase.Canceled)
			{
				isTouched = false;
			}
			else
			{
				isTouched = true;
			}
			if (touchInfo.phase == TouchPhase.Began)
			{
				wasTouchdown = true;
			}
			else
			{
				wasTouchdown = false;
			}
			// Move는 터치해서 이동할 경우이고 Stationary는 이동은 없지만 터치가 계속될 경우이다
			if (touchInfo.phase == TouchPhase.Moved)
			{

				deltaPos = touchInfo.position - previousPos;			// deltaPosition clone

				deltaPos.x *= fWidthMoveCompensation;
				deltaPos.y *= fHeightMoveCompensation;
			}
			previousPos = touchInfo.position;
		}

		// 옆자리에 찍으면 끌면 위로 길게 삭을 지우기에 필터링
		if ( deltaPos.x >= -fWidthDragRange && deltaPos.x <= fWidthDragRange
			 && touchedFingerId == touchFingerId )
		{
			// 위로 드래그할 경우 발사가 되기에 필터처리
			if (deltaPos.y >= fHeightDragRange && IsTouched())
			{
				DidDragToUp = true;
			}
			else
			{
				DidDragToUp = false;
			}

		
			if (deltaPos.y <= -fHeightDragRange && IsTouched())
			{
				DidDragToDown = true;
			}
			else
			{
				DidDragToDown = false;
			}
		}
		else
		{
			// Too much sideways movement, or a finger id that differs from the previous frame's,
			// clears both flags.
			DidDragToUp = false;
			DidDragToDown = false;
		}
		touchedFingerId = touchFingerId;
	}
}
