/*
 * Spins its object about its local forward axis every frame, scaled by frame time.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    void Update()
    {
        transform.RotateAroundLocal(Vector3.forward, Time.deltaTime * -3);
    }
}
