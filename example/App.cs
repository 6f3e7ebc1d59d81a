/*
 * The start, doing Unity's part and no more: builds the scene objects the app finds by name or type
 * and sets their inspector fields, runs frames and carries out the typed commands:
 *   show TARGET | hide | tap OBJECT | click UI-PATH | drag OBJECT DX | wait SECONDS | screen | add SCRIPT [field=value ...] | quit
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NORTERIX;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public class App
{
    public const float FrameTime = 1f / 30;
    readonly bool realTime;
    readonly Stopwatch clock = Stopwatch.StartNew();

    /// <summary>A new run of the app on the data folder; real time paces the frames as a phone does.</summary>
    public App(string root, string dataFolder, bool realTime)
    {
        this.realTime = realTime;
        EngineHost.Reset();
        VuforiaHost.Reset();
        EngineHost.Setup(dataFolder, Path.Combine(root, "src", "Resources"), Path.Combine(root, "stubs", "content", "app.apk"));
        VuforiaHost.CloudDatabaseFolder = Path.Combine(root, "stubs", "content", "targets");
        BuildScene();
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    static void BuildScene()
    {
        Make("SystemManager").AddComponent<SystemManager>();
        GameObject camera = Make("ARCamera");
        Make("AttachToARCamera", camera).AddComponent<VuforiaCamera>();
        GameObject cameraPoint = Make("CameraPoint", camera);
        GameObject resources = Make("ResourceSystem");
        resources.transform.position = new Vector3(0, -100, 0);
        resources.AddComponent<ResourceSystem>().cameraPoint = cameraPoint;
        Make("MsgSystem").AddComponent<MsgSystem>();
        GameObject audio = Make("AudioSystem");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<NORTERIX.AudioSystem>();
        GameObject canvas = Make("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<UISystem>();
        canvas.AddComponent<DemoScript>();
        GameObject scanLine = Make("ScanLine", canvas);
        GameObject line = Make("line", scanLine);
        line.AddComponent<Image>();
        scanLine.AddComponent<ScanLine>().scan = line;
        Make("RecoManager").AddComponent<RecoManager>();
        GameObject recognition = Make("CloudRecognition");
        CloudRecoBehaviour cloudReco = recognition.AddComponent<CloudRecoBehaviour>();
        recognition.AddComponent<CloudRecoEventHandler>();
        GameObject target = Make("ImageTarget");
        target.transform.position = new Vector3(0, -1, 5);
        target.AddComponent<ImageTargetBehaviour>();
        CloudRecoContentManager content = target.AddComponent<CloudRecoContentManager>();
        content.place = Make("GameObject", target);
        CloudRecoTrackableEventHandler handler = target.AddComponent<CloudRecoTrackableEventHandler>();
        handler.m_ScanLine = scanLine.GetComponent<ScanLine>();
        handler.m_CloudRecoContentManager = content;
        handler.cloudRecoBehavior = cloudReco;
    }

    /// <summary>One frame; in real time it waits for the frame's time first.</summary>
    public void Frame()
    {
        float dt = FrameTime;
        if (realTime)
        {
            Thread.Sleep(Math.Max(0, (int)(FrameTime * 1000 - clock.ElapsedMilliseconds)));
            dt = clock.ElapsedMilliseconds / 1000f;
            clock.Restart();
        }
        EngineHost.Step(dt);
    }

    public void Wait(float seconds)
    {
        for (float t = Time.time + seconds; Time.time < t;) Frame();
    }

    /// <summary>Carries out one command and returns what it prints; null for quit.</summary>
    public string Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = words.Length > 1 ? words[1] : "";
        switch (words.FirstOrDefault())
        {
            case null: return "";
            case "show":
                VuforiaHost.CameraTarget = arg;
                return "the camera sees " + arg;
            case "hide":
                VuforiaHost.CameraTarget = null;
                return "the camera sees no picture";
            case "tap":
                GameObject target = GameObject.Find(arg);
                Renderer shown = target == null ? null : target.GetComponent<Renderer>();
                if (target == null || (shown != null && !shown.enabled)) return arg + " is not on screen";
                GameObject hit = EngineHost.Tap(target);
                return hit == null ? "nothing to tap at " + arg : "tapped " + arg;
            case "click":
            case "drag":
                string[] parts = arg.Split(' ');
                string path = words[0] == "drag" ? string.Join(" ", parts.SkipLast(1)) : arg;
                GameObject ui = EngineHost.FindAny(path);
                if (ui == null) return "no " + path;
                string note = ui.activeInHierarchy ? "" : " (hidden on screen)";
                if (words[0] == "click") EngineHost.Click(ui);
                else EngineHost.Drag(ui, float.Parse(parts.Last(), System.Globalization.CultureInfo.InvariantCulture));
                return words[0] + "ed " + path + note;
            case "wait":
                Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture));
                return "";
            case "screen":
                return EngineHost.Screen().TrimEnd();
            case "add":
                string[] fields = arg.Split(' ');
                EngineHost.AddScript(fields[0], fields.Skip(1));
                return "added " + fields[0];
            case "quit":
                return null;
            default:
                return "commands: show TARGET, hide, tap OBJECT, click UI-PATH, drag OBJECT DX, wait SECONDS, screen, add SCRIPT [field=value ...], quit";
        }
    }
}
