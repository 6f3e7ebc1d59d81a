/*
 * Turns this object every frame to face the target transform.
 */
using UnityEngine;

public class tttest : MonoBehaviour
{
    public Transform target;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.LookAt(target);
    }
}
