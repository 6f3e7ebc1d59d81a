/*
 * Drives the character scenes end to end through Harness. Each test shows an installed target,
 * advances time with Wait or Until, and sends text commands such as click, tap, show and hide
 * through Run. It then checks animator triggers, which sounds play, where the character's root is
 * parented and placed, and what stays loaded.
 */
using System.Linq;
using NORTERIX;
using UnityEngine;
using Xunit;
using static Harness;

public class CharacterTests
{
    /// <summary>
    /// {0} appears twice, so "hero" gives ImageTarget/GameObject/hero_hero/body, the object whose
    /// animator triggers the tests read.
    /// </summary>
    const string Person = "ImageTarget/GameObject/{0}_{0}/body";

    [Fact]
    public void Directly_PlaysAfterTheWaitAndWalksTheCheckpoints()
    {
        using Harness h = new Harness();
        h.ShowInstalled("hero");
        Animator person = Animator(string.Format(Person, "hero"));
        // The sound is null before the 2.1-second wait and playing after it, which bounds when
        // hello may start.
        Assert.Null(Sound("hello"));
        h.Wait(2.1f);
        Assert.True(Sound("hello").isPlaying);
        // At this point the whole trigger list must be exactly these two; later steps check only
        // the last trigger: talk one second on, bow three seconds after that.
        Assert.Equal(new[] { "startAnimator", "wave" }, person.triggers);
        h.Wait(1);
        Assert.Equal("talk", person.triggers[^1]);
        h.Wait(3);
        Assert.Equal("bow", person.triggers[^1]);
    }

    [Fact]
    public void Menu_ShowsEntriesPlaysStartThenTheTappedSound()
    {
        using Harness h = new Harness();
        h.ShowInstalled("girl");
        Animator person = Animator(string.Format(Person, "girl"));
        Assert.Equal(new[] { "start", "Story", "Song" }, new[] { 0, 1, 2 }.Select(i => Find("Canvas/AudioMenuPanel/List").transform.GetChild(i).name));
        Assert.True(Sound("intro").isPlaying);
        h.Run("click Canvas/AudioMenuPanel/List/Story");
        Assert.True(Sound("story").isPlaying && !Sound("intro").isPlaying);
        Assert.Equal("Ani1", person.triggers[^1]);
        h.Run("click Canvas/AudioMenuPanel/List/Song");
        Assert.True(Sound("song").isPlaying && !Sound("story").isPlaying);
        Assert.Equal("Ani2", person.triggers[^1]);
    }

    [Fact]
    public void PlayAudio_UnknownButtonChangesNothing()
    {
        using Harness h = new Harness();
        h.ShowInstalled("girl");
        CharacterSystem girl = Sys<CharacterSystem>();
        // The checks that follow require the current audio, the playing intro and the girl's
        // triggers to stay as they were.
        girl.PlayAudio("Dance", 3);
        Assert.Equal("intro", girl.currentAudioName);
        Assert.True(Sound("intro").isPlaying);
        Assert.DoesNotContain("Ani3", Animator(string.Format(Person, "girl")).triggers);
    }

    [Fact]
    public void Tap_PlaysClickAnimationAndButtonSound()
    {
        using Harness h = new Harness();
        h.ShowInstalled("girl");
        h.Wait(0.1f);
        Assert.Equal("tapped person", h.Run("tap person"));
        Assert.Equal("click", Animator(string.Format(Person, "girl")).triggers[^1]);
        Assert.True(Sound("eButtonHit").isPlaying);
    }

    [Fact]
    public void Lost_AfterStart_GlidesToCameraAndBack_BeforeStart_Pauses()
    {
        using Harness h = new Harness();
        h.ShowInstalled("hero");
        CharacterSystem hero = Sys<CharacterSystem>();
        h.Run("hide");
        h.Wait(0.1f);
        // After a hide this soon after showing, the system must be inactive and its root parented
        // to the ResourceSystem object.
        Assert.False(hero.isSystemActive);
        Assert.Equal(Find("ResourceSystem"), hero.rootTransform.parent.gameObject);
        h.Run("show hero");
        h.Until(() => hero.isSystemActive, "the hero again");
        // Three seconds on, isFirst must be false; a hide from then on moves the root under
        // ARCamera/CameraPoint while hello keeps playing.
        h.Wait(3);
        Assert.False(hero.isFirst);
        h.Run("hide");
        h.Wait(1);
        Transform camera = Find("ARCamera/CameraPoint").transform;
        Assert.Equal(camera, hero.rootTransform.parent);
        // Assert.Equal goes through the stub Vector3's Equals, so it passes when the distance is
        // under 1e-5.
        Assert.Equal(new Vector3(0, -0.5f, 2), camera.position);
        Assert.InRange((hero.rootTransform.position - camera.position).magnitude, 0, 0.1f);
        Assert.True(Sound("hello").isPlaying && hero.isSystemActive);
        h.Run("show hero");
        h.Until(() => hero.rootTransform.parent.gameObject == Place, "the hero back on the picture");
        h.Wait(1);
        Assert.InRange((hero.rootTransform.position - Place.transform.position).magnitude, 0, 0.1f);
    }

    [Fact]
    public void TopBarClose_QuitsCharacterAndReleasesItsBundles_ScanAgainBringsItBack()
    {
        using Harness h = new Harness();
        h.ShowInstalled("girl");
        h.Wait(1.5f);
        // The top-bar close hides both panels, drops the system, releases the girl_audio bundle
        // and leaves cloud recognition enabled, so hiding and then showing the picture brings the
        // girl back.
        h.Run("click Canvas/TopPanel/TitleBar/closebutton");
        Assert.False(Find("Canvas/AudioMenuPanel").activeSelf);
        Assert.False(Find("Canvas/TopPanel").activeSelf);
        Assert.Null(SystemManager.Instance.GetSystemByPrefix("girl"));
        Assert.DoesNotContain("girl_audio", ResourceSystem.Instance.allAssetBundles.Keys);
        Assert.True(CloudRecoTrackableEventHandler.Instance.cloudRecoBehavior.enabled);
        h.Run("hide");
        h.Wait(0.1f);
        Assert.Null(Content("girl"));
        h.Run("show girl");
        h.Until(() => Content("girl") != null && Sound("intro").isPlaying, "the girl again");
    }

    [Fact]
    public void TopBarClose_CharacterInFrontOfCamera_Quits()
    {
        using Harness h = new Harness();
        h.ShowInstalled("girl");
        h.Wait(1.5f);
        h.Run("hide");
        h.Wait(0.5f);
        // The close comes while the girl is in front of the camera, and CameraPoint must end with
        // no children.
        h.Run("click Canvas/TopPanel/TitleBar/closebutton");
        h.Wait(0.1f);
        Assert.Equal(0, Find("ARCamera/CameraPoint").transform.childCount);
        Assert.Null(SystemManager.Instance.GetSystemByPrefix("girl"));
    }
}
