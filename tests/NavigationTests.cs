/*
 * Walks the wulumuqi guide package through its city, food and animation parts with tap, drag and
 * close commands. It checks the panels, audio sources, animator triggers and the system registry.
 * Guide installs and shows the package, then waits one second before the test starts. Enter taps a
 * main-menu button, waits 1.5 seconds for the switch, and then requires the part to be active and
 * main to be hidden. The fixed Wait values are set against what each following assertion expects,
 * and the last test uses the message system directly without showing any content.
 */
using System.IO;
using NORTERIX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class NavigationTests
{
    /// <summary>
    /// Each press steps back one level, as the TopBarClose tests trace.
    /// </summary>
    const string Close = "click Canvas/TopPanel/TitleBar/closebutton";

    static Harness Guide()
    {
        Harness h = new Harness();
        h.ShowInstalled("wulumuqi");
        h.Wait(1);
        return h;
    }

    static void Enter(Harness h, string button, string part)
    {
        // The tap reply must name the button, which confirms that the tap reached it before the
        // part is checked.
        Assert.Equal("tapped " + button, h.Run("tap " + button));
        h.Wait(1.5f);
        Assert.True(Content("wulumuqi").transform.Find(part).gameObject.activeInHierarchy);
        // The part is checked with activeInHierarchy, while main is checked only on its own
        // activeSelf flag.
        Assert.False(Content("wulumuqi").transform.Find("main").gameObject.activeSelf);
    }

    [Fact]
    public void City_InfoPanelShowsTextPictureAndAudio()
    {
        using Harness h = Guide();
        Enter(h, "CITY", "city");
        // Tapping museum fills the City panel's title and text. After 1.2 s the picture is loaded,
        // the audio is playing, and the seek bar follows player.time divided by a 12-second
        // length, to two decimals.
        h.Run("tap museum");
        Assert.Equal("Xinjiang Museum", Text("Canvas/City/Title"));
        Assert.Equal("Silk Road history in one building.", Text("Canvas/City/Info"));
        AudioSource player = Find("Canvas/City/Systemplayer").GetComponent<AudioSource>();
        h.Wait(1.2f);
        Assert.Equal("museum", Find("Canvas/City/Thumbnail/Panel/Image").GetComponent<Image>().sprite.name);
        Assert.True(player.isPlaying);
        Assert.Equal(player.time / 12, Find("Canvas/City/SeekBar").GetComponent<Slider>().value, 2);
        // Dragging the seek bar to 0.5 is expected to put playback between 6.5 and 7.5 seconds
        // without stopping it.
        h.Run("drag Canvas/City/SeekBar 0.5");
        Assert.InRange(player.time, 6.5f, 7.5f);
        Assert.True(player.isPlaying);
        // The downloaded picture lands at a fixed absolute path outside the data folder. It is
        // deleted first so that File.Exists reports only this run's download.
        string photo = "/storage/emulated/0/DCIM/ARPhoto/museum.jpg";
        if (File.Exists(photo)) File.Delete(photo);
        h.Run("click Canvas/City/Thumbnail/Button", "click Canvas/City/Thumbnail/Panel/Download");
        // Pressing Download keeps the thumbnail panel open; the file arrives later, hence the
        // Until.
        Assert.True(Find("Canvas/City/Thumbnail/Panel").activeInHierarchy);
        h.Until(() => File.Exists(photo), "the downloaded picture");
        // Tapping another place replaces both the title and the player's clip.
        h.Run("tap bazaar");
        Assert.Equal("Grand Bazaar", Text("Canvas/City/Title"));
        Assert.Equal("bazaar", player.clip.name);
    }

    [Fact]
    public void InfoAudio_AtItsEnd_StopsAndRewinds()
    {
        using Harness h = Guide();
        Enter(h, "CITY", "city");
        h.Run("tap bazaar");
        // 9.7 s is expected to run past the end of the bazaar clip. At the end the player stops,
        // rewinds to 0 and switches the Play toggle off.
        h.Wait(9.7f);
        AudioSource player = Find("Canvas/City/Systemplayer").GetComponent<AudioSource>();
        Assert.False(player.isPlaying);
        Assert.Equal(0, player.time);
        Assert.False(Find("Canvas/City/Play").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void Food_SlidingMenuSwitchesFoodAndShowsInfo()
    {
        using Harness h = Guide();
        Enter(h, "FOOD", "food");
        // food_all holds one child per dish, and only the current one is active; noodles is the
        // current dish at entry.
        Transform foods = Content("wulumuqi").transform.Find("food/food_all");
        Assert.True(foods.Find("noodles").gameObject.activeSelf);
        Assert.False(foods.Find("kebab").gameObject.activeSelf);
        Assert.Equal("Lamb kebab", Text("Canvas/Food/ScrollFlow/kebab/Text"));
        // The -280 drag is expected to advance the ScrollFlow one item to kebab. That activates
        // the kebab model and brings its item to full alpha.
        h.Run("drag Canvas/Food/ScrollFlow -280");
        Assert.True(foods.Find("kebab").gameObject.activeSelf);
        Assert.False(foods.Find("noodles").gameObject.activeSelf);
        Assert.Equal(1, Find("Canvas/Food/ScrollFlow/kebab").GetComponent<Image>().color.a);
        // FOOD_INFO reuses the City panel with the food title and the foodinfo clip.
        h.Run("tap FOOD_INFO");
        Assert.Equal("Urumqi food", Text("Canvas/City/Title"));
        Assert.Equal("foodinfo", Find("Canvas/City/Systemplayer").GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void Animation_MusicPersonReplaySecondLevel_CityMusicPage()
    {
        using Harness h = Guide();
        // Entering the animation part starts bgm. The dancer's Animator keeps its fired triggers,
        // and triggers[^1] is the latest one.
        Assert.DoesNotContain("Exception", Printed(() => Enter(h, "AUTO_ANIMATION", "animation")));
        Assert.True(Sound("bgm").isPlaying);
        Animator dancer = Animator("ImageTarget/GameObject/wulumuqi_wulumuqi/animation/dancer");
        // PERSON fires click, and cheer is playing half a second later.
        h.Run("tap PERSON");
        Assert.Equal("click", dancer.triggers[^1]);
        h.Wait(0.5f);
        Assert.True(Sound("cheer").isPlaying);
        // REPLAY fires startAnimator, rewinds bgm to 0 and keeps it playing, and stops cheer.
        h.Run("tap REPLAY");
        Assert.Equal("startAnimator", dancer.triggers[^1]);
        Assert.True(Sound("bgm").isPlaying && Sound("bgm").time == 0 && !Sound("cheer").isPlaying);
        // Each slot fires its trigger, plays its track and stops whatever played before it, bgm
        // included.
        h.Run("tap SLOT0");
        Assert.Contains("zeroButton", dancer.triggers);
        Assert.True(Sound("music0").isPlaying && !Sound("bgm").isPlaying);
        h.Run("tap SLOT1");
        Assert.Contains("oneButton", dancer.triggers);
        Assert.True(Sound("music1").isPlaying && !Sound("music0").isPlaying);
        // Moving to the city part and tapping MUSICPAGE must stop music1, which was started in the
        // other part, and play music2 along with the scene's music2 trigger.
        h.Run(Close);
        h.Wait(1.5f);
        Enter(h, "CITY", "city");
        h.Run("tap MUSICPAGE");
        Assert.Equal("music2", Animator("ImageTarget/GameObject/wulumuqi_wulumuqi/city/scene").triggers[^1]);
        Assert.True(Sound("music2").isPlaying && !Sound("music1").isPlaying);
        h.Run(Close);
        h.Wait(1.5f);
        Enter(h, "AUTO_ANIMATION", "animation");
        // Losing the target stops bgm within a short wait.
        h.Run("hide");
        h.Wait(0.1f);
        Assert.False(Sound("bgm").isPlaying);
    }

    [Fact]
    public void TopBarClose_StepsBackPanelPartContent()
    {
        using Harness h = Guide();
        // With museum's info open, the first close hides only the City panel. The second close
        // waits 1.5 s and then brings main back. The third close leaves the content, restores
        // scanning and unregisters the system.
        Enter(h, "CITY", "city");
        h.Run("tap museum");
        h.Run(Close);
        Assert.False(Find("Canvas/City").activeSelf);
        Assert.True(Content("wulumuqi").transform.Find("city").gameObject.activeSelf);
        h.Run(Close);
        h.Wait(1.5f);
        Assert.False(Content("wulumuqi").transform.Find("city").gameObject.activeSelf);
        Assert.True(Content("wulumuqi").transform.Find("main").gameObject.activeSelf);
        h.Run(Close);
        Assert.False(Find("Canvas/TopPanel").activeSelf);
        Assert.True(Find("Canvas/ScanLine/line").activeInHierarchy);
        Assert.Null(SystemManager.Instance.GetSystemByPrefix("wulumuqi"));
        // The content object is removed a moment after the system is unregistered, hence the short
        // wait.
        h.Wait(0.1f);
        Assert.Null(Content("wulumuqi"));
    }

    [Fact]
    public void TopBarClose_WhileLost_HidesShowingPanelThenDropsHiddenOnesAndQuits()
    {
        using Harness h = Guide();
        Enter(h, "FOOD", "food");
        // FOOD_INFO opens the City panel, then hide loses the target; TopPanel stays shown and the
        // Food panel is hidden.
        h.Run("tap FOOD_INFO", "hide");
        h.Wait(0.1f);
        Assert.True(Find("Canvas/TopPanel").activeSelf);
        Assert.False(Find("Canvas/Food").activeSelf);
        // While the target is lost, the first close hides the City panel that is showing and keeps
        // the system. The second close unregisters the system and hides TopPanel.
        h.Run(Close);
        Assert.False(Find("Canvas/City").activeSelf);
        Assert.NotNull(SystemManager.Instance.GetSystemByPrefix("wulumuqi"));
        h.Run(Close);
        Assert.Null(SystemManager.Instance.GetSystemByPrefix("wulumuqi"));
        Assert.False(Find("Canvas/TopPanel").activeSelf);
    }

    [Fact]
    public void Messages_ListenOncePerPrefixRemoveAndIgnoreUnknownPrefix()
    {
        using Harness h = new Harness();
        // The same delegate is added twice for one prefix and event, yet one post gives a single
        // call. Posts to another prefix or another event do not reach it, and after RemoveListener
        // nothing does.
        int calls = 0;
        MsgArg1 count = x => calls++;
        MsgSystem.Instance.AddListener("p", EVENT_TYPE.EVENT_CITY, count);
        MsgSystem.Instance.AddListener("p", EVENT_TYPE.EVENT_CITY, count);
        MsgSystem.Instance.PostMessage("p", EVENT_TYPE.EVENT_CITY, null);
        MsgSystem.Instance.PostMessage("q", EVENT_TYPE.EVENT_CITY, null);
        MsgSystem.Instance.PostMessage("p", EVENT_TYPE.EVENT_FOOD, null);
        Assert.Equal(1, calls);
        MsgSystem.Instance.RemoveListener("p", EVENT_TYPE.EVENT_CITY, count);
        MsgSystem.Instance.PostMessage("p", EVENT_TYPE.EVENT_CITY, null);
        Assert.Equal(1, calls);
    }
}
