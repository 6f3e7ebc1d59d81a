/*
 * Saves a screenshot in the phone's photo folder.
 */
using System;
using System.IO;
using UnityEngine;

public class DemoScript : MonoBehaviour
{
    public void OnSaveScreenshotPress()
    {
        string share = "/storage/emulated/0/DCIM/ARPhoto";
        Directory.CreateDirectory(share);
        ScreenCapture.CaptureScreenshot(share + "/AR_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
    }
}
