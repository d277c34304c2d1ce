/*
 * Moves the object along its local x axis toward a target's local position plus a fixed offset, at
 * up to 960 units per second, and stops exactly on that spot. Update does nothing until SetTarget
 * has supplied a target; only x changes.
 */
using UnityEngine;

public class ChaseMoveType : MonoBehaviour 
{
    private Transform targetTransform;
    private Vector3 distanceWithTarget;

    // Use this for initialization
    void Start () 
    {
    }

    // Update is called once per frame
    void Update () 
    {
        if( targetTransform == null)
        {
            return;
        }

        Vector3 targetPosition = targetTransform.localPosition;
        targetPosition += distanceWithTarget;

        float fSign = 0.0f;
        if( targetPosition.x < transform.localPosition.x )
        {
            fSign = -1.0f; 
        }
        else
        {
            fSign = 1.0f;
        }

        float fDueDistanceWithCharacter = Mathf.Abs(targetPosition.x - transform.localPosition.x);

		float	fMoveValue = 960.0f * Time.deltaTime;
		// Clamping to the remaining gap keeps a large frame step from overshooting. At 60 fps the
		// step is 16 units, so with a 10-unit gap the object moves 10 and lands on the target.
		fMoveValue = Mathf.Clamp(fMoveValue, 0, fDueDistanceWithCharacter);
	    transform.Translate(Vector3.right * (fSign * fMoveValue));
    }

    public void SetTarget(Transform targetTrans, Vector3 distanceWithTargetPosition)
    {
        targetTransform = targetTrans;
        distanceWithTarget = distanceWithTargetPosition;
    }
}
