using UnityEngine;

class PlayInfomation
{

	public float	fElapsedTimeAfterStart;				// 플레이 시간
	public float	fElapsedTimeAfterWaveUgrage;		// 웨이브 업될때 확률에서 프레임간 dt를 계산할때 필요한 변수
	public float	fWaveStage;							// 각종 조정 수치가 여기에 의존한다
	public float	fWaveStageForSpeedControll;
	public float	fCurrMapScrollSpeed;
	public float	fSumOfScore;
	public float	fMeterToFlying;
	public float	fSumOfGold;
	public float	fRivalSocre;
	public float	fAddWavestageOfUsedItem;
};
