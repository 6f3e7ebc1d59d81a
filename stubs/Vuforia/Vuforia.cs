/*
 * Stand-in for the Vuforia AR SDK: cloud recognition (CloudRecoBehaviour, its handlers, TargetFinder),
 * the image target's tracking (ImageTargetBehaviour, DefaultTrackableEventHandler) and the camera
 * device. The cloud database is a folder of targets (NAME.json holds that target's metadata), and
 * the host sets what the camera sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    /// <summary>The host's side: the picture in front of the camera (null for none) and the cloud database.</summary>
    public static class VuforiaHost
    {
        public static string CameraTarget;
        public static string CloudDatabaseFolder;

        public static void Reset()
        {
            CameraTarget = null;
            TrackerManager.Instance = new TrackerManager();
            CameraDevice.Instance = new CameraDevice();
        }
    }

    public interface ICloudRecoEventHandler
    {
        void OnStateChanged(bool scanning);
        void OnNewSearchResult(TargetFinder.TargetSearchResult targetSearchResult);
    }

    /// <summary>
    /// Scans while enabled: a known target that is not tracked yet, in view for the time a cloud
    /// query takes, is a new search result.
    /// </summary>
    public class CloudRecoBehaviour : MonoBehaviour
    {
        const float QueryTime = 0.5f;
        readonly List<ICloudRecoEventHandler> handlers = new List<ICloudRecoEventHandler>();
        float seenSince = -1;
        static TargetFinder Finder => TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder;

        public void RegisterEventHandler(ICloudRecoEventHandler handler) => handlers.Add(handler);

        void OnEnable()
        {
            Finder.StartRecognition();
            handlers.ToList().ForEach(h => h.OnStateChanged(true));
        }

        void OnDisable()
        {
            Finder.Stop();
            handlers.ToList().ForEach(h => h.OnStateChanged(false));
        }

        void LateUpdate()
        {
            string seen = VuforiaHost.CameraTarget;
            string file = Path.Combine(VuforiaHost.CloudDatabaseFolder ?? "", seen + ".json");
            if (!Finder.requesting || seen == null || seen == Finder.tracked || !File.Exists(file)) { seenSince = -1; return; }
            if (seenSince < 0) seenSince = Time.time;
            if (Time.time - seenSince < QueryTime) return;
            seenSince = -1;
            TargetFinder.TargetSearchResult result = new TargetFinder.TargetSearchResult { TargetName = seen, MetaData = File.ReadAllText(file) };
            handlers.ToList().ForEach(h => h.OnNewSearchResult(result));
        }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; internal set; } = new TrackerManager();
        readonly ObjectTracker tracker = new ObjectTracker();
        public T GetTracker<T>() where T : class => tracker as T;
    }

    public class ObjectTracker
    {
        public TargetFinder TargetFinder { get; } = new TargetFinder();
    }

    public class TargetFinder
    {
        public class TargetSearchResult
        {
            public string TargetName;
            public string MetaData;
        }

        internal bool requesting;
        internal string tracked;
        internal ImageTargetBehaviour trackedBehaviour;

        public bool StartRecognition() => requesting = true;
        public bool Stop() => requesting = false;
        public void ClearTrackables(bool destroyGameObjects = true) => tracked = null;

        public ImageTargetBehaviour EnableTracking(TargetSearchResult result, GameObject gameObject)
        {
            tracked = result.TargetName;
            return trackedBehaviour = gameObject.GetComponent<ImageTargetBehaviour>();
        }
    }

    /// <summary>The image target: found while its tracked target is in the camera's view.</summary>
    public class ImageTargetBehaviour : MonoBehaviour
    {
        internal readonly List<DefaultTrackableEventHandler> handlers = new List<DefaultTrackableEventHandler>();
        bool found;

        void Update()
        {
            TargetFinder finder = TrackerManager.Instance.GetTracker<ObjectTracker>().TargetFinder;
            bool seen = finder.tracked != null && finder.trackedBehaviour == this && VuforiaHost.CameraTarget == finder.tracked;
            if (seen == found) return;
            found = seen;
            handlers.ToList().ForEach(h => h.TrackingChanged(seen));
        }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public static CameraDevice Instance { get; internal set; } = new CameraDevice();
        public bool FlashTorchOn { get; private set; }

        public bool Init(CameraDirection direction)
        {
            Console.WriteLine("[camera] started");
            return true;
        }

        public bool Deinit()
        {
            Console.WriteLine("[camera] stopped");
            return true;
        }

        public bool SetFlashTorchMode(bool on)
        {
            FlashTorchOn = on;
            Console.WriteLine("[camera] torch " + (on ? "on" : "off"));
            return true;
        }
    }
}

/// <summary>The SDK's sample handler, in the global namespace as the SDK ships it.</summary>
public class DefaultTrackableEventHandler : MonoBehaviour
{
    protected virtual void Start() => GetComponent<Vuforia.ImageTargetBehaviour>().handlers.Add(this);
    protected virtual void OnTrackingFound() { }
    protected virtual void OnTrackingLost() { }
    internal void TrackingChanged(bool found)
    {
        if (found) OnTrackingFound();
        else OnTrackingLost();
    }
}
