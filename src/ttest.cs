/*
 * At start, calls an int method named add on the current Android activity with 1 and 2, then
 * prints the result.
 */
using UnityEngine;

public class ttest : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        AndroidJavaClass jcls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jobj = jcls.GetStatic<AndroidJavaObject>("currentActivity");
        string str = jobj.Call<int>("add", 1, 2).ToString();
        print("----------test-------------:" + str);
    }
}
