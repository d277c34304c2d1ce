/*
 * Scrolls a high-score marker downward at 1.5 times the current monster speed. Once its world y
 * reaches 0, it asks the record notice controller to destroy it. It reports contact with any
 * collider tagged "Character" to the same controller.
 */
using UnityEngine;

public class MyHighScoreLine : MonoBehaviour
{
	private InGameManager	inGameMgr;

	void	Start()
	{
		inGameMgr = (InGameManager)FindObjectOfType(typeof(InGameManager));
	}

	void	Update()
	{
		transform.Translate(Vector3.down * ((inGameMgr.monsterController.GetMonsterPixelSpeed() * 1.5f) * Time.deltaTime));

		if( transform.position.y <= 0 )
		{
			inGameMgr.recordNoticeController.DestroyHighscoreLine(this);
		}
	}

	void	OnTriggerEnter(Collider other)
	{
		if( other.tag == "Character" )
		{
			inGameMgr.recordNoticeController.CollisionWithCharacter();
		}
	}
}
