/*
 * Spins the object two degrees about its local Z axis every frame.
 */
using UnityEngine;

public class LoadingRotate : MonoBehaviour {
    private void Update()
    {
        transform.Rotate(Vector3.forward, 2f);
    }
}
