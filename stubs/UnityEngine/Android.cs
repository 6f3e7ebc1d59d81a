/*
 * Stand-in for Unity's bridge to the Android side (AndroidJavaClass, AndroidJavaObject) and for the
 * phone-side activity behind com.unity3d.player.UnityPlayer.currentActivity: startRecord starts a
 * screen recording and, called again, stops it, saves a blank placeholder video in the photo
 * folder and tells the app through UnitySendMessage, as the phone side does; add sums two numbers.
 */
using System;
using System.IO;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal object target;

        public void Call(string methodName, params object[] args) => Call<object>(methodName, args);
        public T Call<T>(string methodName, params object[] args) => (T)target.GetType().GetMethod(methodName).Invoke(target, args);
        public T GetStatic<T>(string fieldName) => (T)target.GetType().GetField(fieldName).GetValue(target);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            if (className != "com.unity3d.player.UnityPlayer") throw new ArgumentException("no Java class " + className);
            target = new UnityPlayer();
        }
    }

    internal class UnityPlayer
    {
        public AndroidJavaObject currentActivity = new AndroidJavaObject { target = new PhoneActivity() };

        public static void UnitySendMessage(string gameObject, string methodName, string message) =>
            GameObject.Find(gameObject)?.SendMessage(methodName, message);
    }

    public class PhoneActivity
    {
        public const string VideoFolder = "/storage/emulated/0/DCIM/ARPhoto";
        public static bool recording;

        public void startRecord()
        {
            recording = !recording;
            Console.WriteLine(recording ? "[phone] recording started" : "[phone] recording stopped");
            if (recording) return;
            Directory.CreateDirectory(VideoFolder);
            string file = Path.Combine(VideoFolder, "VID_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".mp4");
            File.WriteAllBytes(file, new byte[0]);
            UnityPlayer.UnitySendMessage("RecoManager", "OnMsgReceived", "Video saved: " + file);
        }

        public int add(int a, int b) => a + b;
    }
}
