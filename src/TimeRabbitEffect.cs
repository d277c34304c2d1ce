/*
 * Plays a short clock animation on its hour and minute hands, found in Awake, and destroys its own
 * object once 1.5 s have passed.
 */
using UnityEngine;

public class TimeRabbitEffect : MonoBehaviour
{
	private Transform clockHourTrans;
	private Transform clockMinuteTrans;
	
	private float fElapseTimeSinceStart;
	
	void Awake()
	{
		GameObject hourClockGameObject = UIHelper.SearchChildGameObject(gameObject, "TimeRabbitHour");
		GameObject minuteClockGameObject = UIHelper.SearchChildGameObject(gameObject, "TimeRabbitMinute");
		clockHourTrans = hourClockGameObject.transform;
		clockMinuteTrans = minuteClockGameObject.transform;
	}
	
	void Start ()
	{
		fElapseTimeSinceStart = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		fElapseTimeSinceStart += Time.deltaTime;
		if(fElapseTimeSinceStart > 1.5f){
			Destroy(gameObject);
		}
		
		// The hour hand turns by π radians per second and the minute hand by 2π, which is one full
		// turn per second.
		clockHourTrans.RotateAround(Vector3.forward, Mathf.PI * Time.deltaTime);
		clockMinuteTrans.RotateAround(Vector3.forward, Mathf.PI * 2 * Time.deltaTime);
	}
}
