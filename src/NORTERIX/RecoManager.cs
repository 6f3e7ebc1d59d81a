/*
 * Scene singleton that keeps the Android current activity and calls into it from static methods,
 * releasing the Vuforia camera around the call. It also shows received string messages as a UI
 * popup. Awake destroys a duplicate's game object and fetches the activity only on Android.
 */
using Vuforia;
using UnityEngine;

namespace NORTERIX
{
public class RecoManager : MonoBehaviour
{
    private static RecoManager instance = null;
    public static RecoManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<RecoManager>().GetComponent<RecoManager>();
            }
            return instance;
        }
    }


    private void Awake()
    {
        if (instance != null && instance != this)
        {
            GameObject.Destroy(this.gameObject);
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            obj = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            jo = obj.GetStatic<AndroidJavaObject>("currentActivity");

        }
    }

    public void OpenLight(bool v)
    {

    }

    static AndroidJavaClass obj;
    static AndroidJavaObject jo;
    public static void StartRecord()
    {

        // The Vuforia camera is released before the Java call and reinitialised with the default
        // direction after it; jo is set only in Awake on Android, so these static calls depend on
        // that having run.
        CameraDevice.Instance.Deinit();
        jo.Call("startRecord");
        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_DEFAULT);
    }

    public static void StopRecord()
    {
        jo.Call("startRecord");

    }

    public void OnMsgReceived(string msg)
    {
        UISystem.Instance.ShowPopup(msg, true);
    }
}
}
