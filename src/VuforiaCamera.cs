/*
 * Video recording of the AR camera's view, done by the phone side through RecoManager.
 */
using NORTERIX;
using UnityEngine;

public class VuforiaCamera : MonoBehaviour
{
    public void Begin()
    {
        RecoManager.StartRecord();
    }

    public void End()
    {
        RecoManager.StopRecord();
    }
}
