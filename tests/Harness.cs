// One run of the example's app on a data folder of its own, with the content server stand-in
// behind the proxy setting, frames stepped as fast as the test asks.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using NORTERIX;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Harness : IDisposable
{
    public static readonly string Root = FindRoot();
    public static readonly string Packages = Path.Combine(Root, "stubs", "content", "ArContent", "Android");
    static readonly ContentServer fast = Serve(0), slow = Serve(2048);
    public readonly string Data = Directory.CreateTempSubdirectory("ar").FullName;
    public App App;

    public Harness(bool slowServer = false)
    {
        WebProxy proxy = new WebProxy("http://127.0.0.1:" + (slowServer ? slow : fast).Port);
        HttpClient.DefaultProxy = proxy;
        WebRequest.DefaultWebProxy = proxy;
        Restart();
    }

    static string FindRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "ArGuide.slnx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        return dir;
    }

    static ContentServer Serve(int rate)
    {
        ContentServer server = new ContentServer(Path.Combine(Root, "stubs", "content"), 0, rate);
        server.Start();
        return server;
    }

    /// <summary>Starts the app again on the same data folder, as a new process would.</summary>
    public void Restart()
    {
        ((IDictionary)typeof(ResourceSystem).GetField("createdGameObject", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        App = new App(Root, Data, false);
        App.Frame();
    }

    public string Run(params string[] commands) => string.Join("\n", commands.Select(App.Run));
    public void Wait(float seconds) => App.Wait(seconds);

    public void Until(Func<bool> done, string what)
    {
        for (DateTime end = DateTime.Now.AddSeconds(20); !done(); Thread.Sleep(2))
        {
            Assert.True(DateTime.Now < end, "timed out waiting for " + what);
            App.Frame();
        }
    }

    public static GameObject Find(string path) => EngineHost.FindAny(path);
    public static string Screen => EngineHost.Screen();
    public static GameObject Place => Find("ImageTarget/GameObject");
    public static GameObject Content(string prefix) => Place.transform.Find(prefix + "_" + prefix)?.gameObject;
    public static T Sys<T>() where T : BaseSystem => (T)SystemManager.Instance.GetCurrentSys();
    public static Animator Animator(string path) => Find(path).GetComponent<Animator>();
    public static AudioSource Sound(string name) => Find("AudioSystem/" + name)?.GetComponent<AudioSource>();
    public static string Text(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;

    /// <summary>What the action prints on standard output.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { action(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>Puts a package's files on the device, as a finished download leaves them.</summary>
    public string Install(string prefix)
    {
        string dir = Directory.CreateDirectory(Path.Combine(Data, "Project_" + prefix)).FullName;
        foreach (string file in Directory.GetFiles(Packages, prefix + "_*")) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        PlayerPrefs.SetInt("download_" + prefix, 1);
        return dir;
    }

    /// <summary>Shows a target whose package is on the device and waits until its content is entered.</summary>
    public void ShowInstalled(string prefix)
    {
        Install(prefix);
        Run("show " + prefix);
        Until(() => Content(prefix) != null && SystemManager.Instance.GetCurrentSys()?.isSystemActive == true, prefix + "'s content");
    }

    public void Dispose() => Directory.Delete(Data, true);
}
