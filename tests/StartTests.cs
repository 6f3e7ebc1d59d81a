/*
 * Checks the app's state right after start: common sounds loaded, menu and scanning line shown,
 * and the quit command answering null.
 */
using NORTERIX;
using Xunit;
using static Harness;

public class StartTests
{
    [Fact]
    public void Start_LoadsCommonSoundsAndShowsMenuAndScanning()
    {
        using Harness h = new Harness();
        Assert.NotNull(AudioSystem.Instance.soundDic["common"]["eButtonHit"].clip);
        Assert.True(Find("Canvas/MenuPanel/RecoPanel").activeInHierarchy);
        Assert.True(Find("Canvas/MenuPanel/Notice").activeInHierarchy);
        Assert.True(Find("Canvas/ScanLine/line").activeInHierarchy);
        Assert.Null(h.App.Run("quit"));
    }
}
