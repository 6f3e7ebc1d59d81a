/*
 * Drives the menu panel through Harness commands and checks the scene objects, files on disk and
 * app state that result. Each test builds its own Harness, so it starts on a fresh data folder
 * that is deleted on dispose. The path constants are prefixes that get joined with child names to
 * reach UI objects. The file-manager tests share a setup that installs and shows two packages and
 * then opens the file list, so that list is expected to hold exactly those two rows.
 */
using System;
using System.IO;
using System.Linq;
using NORTERIX;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;
using static Harness;

public class MenuTests
{
    const string Menu = "Canvas/MenuPanel/";
    const string Files = Menu + "CheckResourcePanel/";
    const string Buttons = Menu + "MenuObj/Scroll View/Viewport/Content/";
    /// <summary>
    /// Item(i) is the i-th child under the list's content object, read as a Toggle. No test asserts
    /// the order of the children, so the listing test sorts labels instead of trusting an index.
    /// </summary>
    static Toggle Item(int i) => Find(Files + "Viewport/Content").transform.GetChild(i).GetComponent<Toggle>();
    static string Label(int i, string name) => Item(i).transform.Find(name).GetComponent<Text>().text;
    static bool Active(string path) => Find(path).activeInHierarchy;

    /// <summary>
    /// Installs and shows girl and then hero, each time waiting until its content is entered and
    /// its system is active, and then clicks the file button in the menu scroll list.
    /// </summary>
    static Harness TwoPackages()
    {
        Harness h = new Harness();
        h.ShowInstalled("girl");
        h.ShowInstalled("hero");
        h.Run("click " + Buttons + "file");
        return h;
    }

    [Fact]
    public void Files_ListsPackagesAndDeletesAfterConfirmation()
    {
        using Harness h = TwoPackages();
        // Joins the Label and Size of both rows and sorts them, so the check does not depend on
        // which package is listed first.
        Assert.Equal(new[] { "Storyteller 0.8MB", "Talking Hero 1.2MB" },
            new[] { 0, 1 }.Select(i => Label(i, "Label") + " " + Label(i, "Size")).OrderBy(s => s));
        // Selects the first row and presses Delete; the confirmation popup that opens turns cloud
        // recognition off.
        h.Run("click " + Files + "Viewport/Content/ResourceItem", "click " + Files + "Bottom/Delete");
        Assert.False(CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled);
        // Cancel must leave both package folders on disk.
        h.Run("click Canvas/Popup/WindowPop/background/TwoButton/Cancel");
        Assert.True(Directory.Exists(Path.Combine(h.Data, "Project_girl")) && Directory.Exists(Path.Combine(h.Data, "Project_hero")));
        // After confirming, the data folder has no subdirectories left, the list shows Tip and
        // hides Delete and SelectAll, and the hero system is unregistered.
        h.Run("click " + Files + "Bottom/SelectAll", "click " + Files + "Bottom/Delete");
        h.Run("click Canvas/Popup/WindowPop/background/TwoButton/Confirm");
        Assert.Empty(Directory.GetDirectories(h.Data));
        Assert.Equal("已删除", Text("Canvas/Popup/FloatPop/Text"));
        Assert.True(Active(Files + "Tip") && !Active(Files + "Bottom/Delete") && !Active(Files + "Bottom/SelectAll"));
        Assert.Null(SystemManager.Instance.GetSystemByPrefix("hero"));
        // Closing the title bar after the deletion must not print an exception to standard output,
        // which Printed captures.
        Assert.DoesNotContain("Exception", Printed(() => h.Run("click Canvas/TopPanel/TitleBar/closebutton")));
    }

    [Fact]
    public void Files_SelectOneThenAll_RulesOfCheckmarkAndDelete()
    {
        using Harness h = TwoPackages();
        GameObject checkmark = Find(Files + "Bottom/SelectAll/Background/Checkmark");
        Button delete = Find(Files + "Bottom/Delete").GetComponent<Button>();
        // The SelectAll label shows the row count, here 2. Delete starts out not interactable
        // because no row is selected.
        Assert.Equal("全选(2)", Text(Files + "Bottom/SelectAll/Label"));
        Assert.False(delete.interactable);
        // Rows are set through Toggle.isOn directly. One of two on leaves the checkmark off, both
        // on turn it on, and switching one off again clears it while Delete stays usable.
        Item(0).isOn = true;
        Assert.True(delete.interactable && !checkmark.activeSelf);
        Item(1).isOn = true;
        Assert.True(checkmark.activeSelf);
        Item(1).isOn = false;
        Assert.True(delete.interactable && !checkmark.activeSelf);
        // The first click switches every row on; a second click switches them all off and makes
        // Delete not interactable.
        h.Run("click " + Files + "Bottom/SelectAll");
        Assert.True(Item(0).isOn && Item(1).isOn && checkmark.activeSelf);
        h.Run("click " + Files + "Bottom/SelectAll");
        Assert.False(Item(0).isOn || Item(1).isOn || delete.interactable || checkmark.activeSelf);
    }

    [Fact]
    public void More_OpensTheSite_HelpNoticeAboutOpenAndClose()
    {
        using Harness h = new Harness();
        h.Run("click " + Menu + "MenuObj/MenuOption/MenuButton");
        Assert.True(Active(Buttons + "more"));
        // Opening the site is observed through the line tagged [OpenURL] that is printed to
        // standard output.
        Assert.Contains("[OpenURL] http://ar-guide.example/AR-Picture/index.html", Printed(() => h.Run("click " + Buttons + "more")));
        // Each entry is written as button:panel and split on the colon. Every panel must open from
        // its button and close from its own Close child.
        foreach (string[] panel in new[] { "help:HelpPanel", "notice:NoticePanel", "about:AboutPanel" }.Select(p => p.Split(':')))
        {
            h.Run("click " + Buttons + panel[0]);
            Assert.True(Active(Menu + panel[1]));
            h.Run("click " + Menu + panel[1] + "/Close");
            Assert.False(Active(Menu + panel[1]));
        }
    }

    [Fact]
    public void Screenshot_SavesAPictureInThePhotoFolder()
    {
        using Harness h = new Harness();
        // The photo folder is a fixed absolute path outside the data folder and keeps files
        // between runs. So the test counts AR_*.png before the click and expects exactly one more
        // after it.
        string folder = "/storage/emulated/0/DCIM/ARPhoto";
        int before = Directory.Exists(folder) ? Directory.GetFiles(folder, "AR_*.png").Length : 0;
        h.Run("click " + Menu + "RecoPanel/Camera");
        Assert.Equal(before + 1, Directory.GetFiles(folder, "AR_*.png").Length);
    }

    [Fact]
    public void Video_CountsTimeDisablesCameraAndRecordsUntilOff()
    {
        using Harness h = new Harness();
        // The first click starts recording, disables the Camera button and shows the elapsed time
        // as mm:ss. After 1.05 s it reads 00:01, and one second later 00:02.
        h.Run("click " + Menu + "RecoPanel/Video");
        Assert.True(PhoneActivity.recording);
        Assert.False(Find(Menu + "RecoPanel/Camera").GetComponent<Button>().enabled);
        h.Wait(1.05f);
        Assert.Equal("00:01", Text(Menu + "RecoPanel/Text"));
        h.Wait(1);
        Assert.Equal("00:02", Text(Menu + "RecoPanel/Text"));
        // The second click stops recording, enables Camera again, hides the timer, shows a float
        // popup and turns recognition and the scan line back on.
        h.Run("click " + Menu + "RecoPanel/Video");
        Assert.False(PhoneActivity.recording);
        Assert.True(Find(Menu + "RecoPanel/Camera").GetComponent<Button>().enabled);
        Assert.False(Active(Menu + "RecoPanel/Text"));
        Assert.StartsWith("Video saved: ", Text("Canvas/Popup/FloatPop/Text"));
        Assert.True(CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled && Active("Canvas/ScanLine/line"));
        // About two seconds after the save message, the float popup is expected to be hidden
        // again.
        h.Wait(2.1f);
        Assert.False(Active("Canvas/Popup/FloatPop"));
    }

    [Fact]
    public void Flashlight_TorchFollowsTheToggle()
    {
        using Harness h = new Harness();
        // Light starts inactive; each click flips the Vuforia flash torch.
        Assert.False(Find(Menu + "Notice/Light").activeSelf);
        h.Run("click " + Menu + "Notice/Light");
        Assert.True(CameraDevice.Instance.FlashTorchOn);
        h.Run("click " + Menu + "Notice/Light");
        Assert.False(CameraDevice.Instance.FlashTorchOn);
    }

    [Fact]
    public void Popups_OneAndTwoButtonWindowsRunTheirCallbacksAndClose()
    {
        using Harness h = new Harness();
        // called records the callbacks in the order they run. The first popup has no cancel
        // callback, and the second popup's confirm must never run. So the final text shows that
        // only the pressed button's callback fired, and that closing each window turned
        // recognition back on.
        string called = "";
        UISystem.Instance.ShowPopup("one", false, true, null, () => called += "confirm;");
        Assert.False(CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled);
        h.Run("click Canvas/Popup/WindowPop/background/OneButton/Confirm");
        Assert.False(Active("Canvas/Popup/WindowPop"));
        Assert.True(CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled);
        UISystem.Instance.ShowPopup("two", false, false, () => called += "cancel;", () => called += "never;");
        Assert.Equal("two", Text("Canvas/Popup/WindowPop/background/Message"));
        h.Run("click Canvas/Popup/WindowPop/background/TwoButton/Cancel");
        Assert.False(Active("Canvas/Popup/WindowPop"));
        Assert.Equal("confirm;cancel;", called);
    }
}
