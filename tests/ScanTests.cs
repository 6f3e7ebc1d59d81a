/*
 * Covers recognizing a target whose package is absent, half downloaded, damaged or on the device.
 * It also covers the download itself and swapping between contents. LoadingText is null until the
 * loading object exists under the placed target, so each poll checks for null first. The download
 * tests use the slow server so progress can be seen mid-transfer, and HttpDownLoad is also driven
 * directly to test stopping and resuming.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using NORTERIX;
using UnityEngine;
using Vuforia;
using Xunit;
using static Harness;

public class ScanTests
{
    static TextMesh LoadingText => Find("ImageTarget/GameObject/loading/text")?.GetComponent<TextMesh>();

    [Fact]
    public void Scan_PackageNotOnDevice_ShowsLoadingWithSize()
    {
        using Harness h = new Harness();
        h.Run("show wulumuqi");
        h.Until(() => LoadingText != null && LoadingText.GetComponent<Renderer>().enabled, "the loading object");
        // The loading text reports the package size from the server's data. The project's display
        // name is stored in PlayerPrefs under Project_ plus the prefix.
        Assert.Equal("资源包大小：2.50M", LoadingText.text);
        Assert.Equal("Urumqi City Guide", PlayerPrefs.GetString("Project_wulumuqi"));
    }

    [Fact]
    public void Download_ProgressGoesOnWhileHidden_ThenContentLoads()
    {
        using Harness h = new Harness(slowServer: true);
        h.Run("show wulumuqi");
        h.Until(() => LoadingText != null, "the loading object");
        h.Wait(0.1f);
        // The tap is wrapped in Printed so that any exception printed while the download starts
        // can be checked at the end.
        string tapped = Printed(() => Assert.Equal("tapped download", h.Run("tap download")));
        h.Until(() => LoadingText.text.StartsWith("下载进度：") && ResourceSystem.Instance.IsDownloading(), "progress");
        // Hiding mid-download moves the loading object under ResourceSystem and shows the 2D
        // download view with a size text, while the transfer goes on.
        h.Run("hide");
        h.Until(() => Find("Canvas/MenuPanel/Download").activeInHierarchy && Text("Canvas/MenuPanel/Download/Size") != "", "the 2D download view");
        Assert.Equal(Find("ResourceSystem"), Find("ResourceSystem/loading").transform.parent.gameObject);
        // Showing the target again brings back the 3D loading object. Once the download ends the
        // content loads, every file must match the package byte for byte, and the download_ flag
        // is 1.
        h.Run("show wulumuqi");
        h.Until(() => LoadingText != null && LoadingText.GetComponent<Renderer>().enabled, "the loading object again");
        h.Until(() => Content("wulumuqi") != null, "the content");
        foreach (string file in Directory.GetFiles(Packages, "wulumuqi_*"))
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(Path.Combine(h.Data, "Project_wulumuqi", Path.GetFileName(file))));
        Assert.Equal(1, PlayerPrefs.GetInt("download_wulumuqi"));
        Assert.DoesNotContain("Exception", tapped);
    }

    [Fact]
    public void Download_StopWithTheLastFileWhole_IsNoSuccess_ThenResumesFromTheBytesOnDisk()
    {
        using Harness h = new Harness(slowServer: true);
        // wulumuqi_wulumuqi starts with its first 1000 bytes on disk, and wulumuqi_image is
        // already whole.
        string dir = Directory.CreateDirectory(Path.Combine(h.Data, "part")).FullName;
        byte[] whole = File.ReadAllBytes(Path.Combine(Packages, "wulumuqi_wulumuqi"));
        File.WriteAllBytes(Path.Combine(dir, "wulumuqi_wulumuqi"), whole.Take(1000).ToArray());
        File.Copy(Path.Combine(Packages, "wulumuqi_image"), Path.Combine(dir, "wulumuqi_image"));
        Dictionary<string, string> files = new[] { "wulumuqi_wulumuqi", "wulumuqi_image" }.ToDictionary(f => f, f => "http://files.example/ArContent/Android/" + f);
        HttpDownLoad http = new HttpDownLoad();
        long fetched = 0;
        bool finished = false;
        // The first callback runs on completion; the second receives byte counts, which are added
        // to fetched.
        http.DownLoad(files, dir, () => finished = true, n => fetched += n);
        h.Until(() => fetched > 0, "the first bytes");
        // Close stops the transfer. The file growing past 1000 bytes shows that the fetched bytes
        // were kept, and the half-second pause then shows that no late completion arrives.
        http.Close();
        h.Until(() => new FileInfo(Path.Combine(dir, "wulumuqi_wulumuqi")).Length > 1000, "the stopped file closed");
        Thread.Sleep(500);
        Assert.False(finished || http.isDone);
        // The second call resumes from the bytes already on disk. So both runs together fetch
        // exactly the file length minus 1000, for example 4000 for a 5000-byte file, and the whole
        // image adds nothing.
        http.DownLoad(files, dir, () => finished = true, n => fetched += n);
        h.Until(() => finished, "the download");
        Assert.Equal(whole.Length - 1000, fetched);
        Assert.Equal(whole, File.ReadAllBytes(Path.Combine(dir, "wulumuqi_wulumuqi")));
        Assert.True(http.isDone);
    }

    [Fact]
    public void Scan_HalfDownloadedPackage_OffersToDownloadAgain()
    {
        using Harness h = new Harness();
        // The package folder has files but no download_ flag, and its audio file is replaced, so
        // it counts as an unfinished download. Confirming the popup deletes the folder and starts
        // a fresh download.
        string dir = h.Install("wulumuqi");
        PlayerPrefs.DeleteKey("download_wulumuqi");
        File.WriteAllText(Path.Combine(dir, "wulumuqi_audio"), "--- ");
        h.Run("show wulumuqi");
        h.Until(() => Find("Canvas/Popup/WindowPop").activeInHierarchy, "the popup");
        Assert.Equal("资源下载出现错误，是否重新下载？", Text("Canvas/Popup/WindowPop/background/Message"));
        h.Run("click Canvas/Popup/WindowPop/background/TwoButton/Confirm");
        Assert.False(Directory.Exists(dir));
        h.Until(() => LoadingText != null && LoadingText.GetComponent<Renderer>().enabled, "the loading object of a fresh download");
    }

    [Fact]
    public void Cancel_HidesLoadingAndRestartsScanning()
    {
        using Harness h = new Harness();
        h.Run("show wulumuqi");
        h.Until(() => LoadingText != null && LoadingText.GetComponent<Renderer>().enabled, "the loading object");
        h.Wait(0.1f);
        // Recognition is turned off by hand, so the check after cancel shows that cancel turns it
        // back on.
        CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled = false;
        Assert.DoesNotContain("Exception", Printed(() => Assert.Equal("tapped cancel", h.Run("tap cancel"))));
        Assert.False(Find("ResourceSystem/loading/text").GetComponent<Renderer>().enabled);
        Assert.True(CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled);
        Assert.True(Find("Canvas/ScanLine/line").activeInHierarchy);
        Assert.False(CloudRecoTrackableEventHandler.Instance.focusOn);
    }

    [Fact]
    public void Content_OnDevice_LoadsPlacedByMetadata_AlsoAfterRestart()
    {
        using Harness h = new Harness();
        h.ShowInstalled("wulumuqi");
        Transform content = Content("wulumuqi").transform;
        // The package's metadata sets this placement: scale 0.5, 0.2 up, and 90 degrees around y.
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), content.localScale);
        Assert.Equal(new Vector3(0, 0.2f, 0), content.localPosition);
        Assert.Equal(new Vector3(0, 90, 0), content.localEulerAngles);
        Assert.True(Find("Canvas/TopPanel").activeInHierarchy);
        Assert.IsType<NavigationSystem>(SystemManager.Instance.GetCurrentSys());
        // Restart builds a new App on the same data folder, so the package is found on disk and is
        // not downloaded again.
        h.Restart();
        h.Run("show wulumuqi");
        h.Until(() => Content("wulumuqi") != null && Find("Canvas/TopPanel").activeInHierarchy, "the content after a restart");
    }

    [Fact]
    public void Content_BundleMissing_OffersToDownloadAgain()
    {
        using Harness h = new Harness();
        string dir = h.Install("hero");
        // One bundle is removed while the download_ flag stays 1, which brings a different message
        // from the unfinished-download case. Confirming deletes the folder and resets the flag to
        // 0.
        File.Delete(Path.Combine(dir, "hero_audioanimator"));
        h.Run("show hero");
        h.Until(() => Find("Canvas/Popup/WindowPop").activeInHierarchy, "the popup");
        Assert.Equal("资源出现错误，是否重新下载？", Text("Canvas/Popup/WindowPop/background/Message"));
        h.Run("click Canvas/Popup/WindowPop/background/TwoButton/Confirm");
        Assert.False(Directory.Exists(dir));
        Assert.Equal(0, PlayerPrefs.GetInt("download_hero"));
    }

    [Fact]
    public void LoseAndFind_PausesAndResumes_SecondPictureSwapsContent()
    {
        using Harness h = new Harness();
        h.ShowInstalled("wulumuqi");
        NavigationSystem guide = Sys<NavigationSystem>();
        h.Wait(1);
        // Losing the target pauses the guide and moves its root under ResourceSystem. Finding the
        // target again moves the root back under the placed object and fires restart on main's
        // animator.
        h.Run("hide");
        h.Wait(0.1f);
        Assert.False(guide.isSystemActive);
        Assert.Equal(Find("ResourceSystem"), guide.rootTransform.parent.gameObject);
        h.Run("show wulumuqi");
        h.Until(() => guide.isSystemActive, "the guide again");
        Assert.Equal(Place, guide.rootTransform.parent.gameObject);
        Assert.Contains("restart", guide.rootTransform.Find("main").GetComponent<Animator>().triggers);
        // Showing a second target whose package is installed replaces the guide, which is paused
        // and moved under ResourceSystem again.
        h.Install("girl");
        h.Run("show girl");
        h.Until(() => Content("girl") != null, "the second picture's content");
        Assert.False(guide.isSystemActive);
        Assert.Equal(Find("ResourceSystem"), guide.rootTransform.parent.gameObject);
    }
}
