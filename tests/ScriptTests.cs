/*
 * Runs three small scripts in the app: ttest printing a sum, the hero package's head-tracking
 * script, and OutlogOwn's on-screen log.
 */
using UnityEngine;
using Xunit;
using static Harness;

public class ScriptTests
{
    [Fact]
    public void Ttest_PrintsThePhoneSideSum()
    {
        using Harness h = new Harness();
        // The add command attaches ttest, and the 0.04 s wait lets it run; its printed line must
        // carry the sum 3.
        Assert.Contains("----------test-------------:3", Printed(() => h.Run("add ttest", "wait 0.04")));
    }

    [Fact]
    public void Tttest_HeadInThePackageFacesTheBirdAsItFlies()
    {
        using Harness h = new Harness();
        h.ShowInstalled("hero");
        Transform head = Find("hero_hero/body/person/head").transform, bird = Find("hero_hero/flight/bird").transform;
        // On each of two frames, the head's forward vector scaled to the bird's distance must land
        // within 0.01 of the bird.
        for (int frame = 0; frame < 2; frame++)
        {
            h.App.Frame();
            Vector3 facing = head.rotation * Vector3.forward, toBird = bird.position - head.position;
            Assert.True((facing * toBird.magnitude - toBird).magnitude < 0.01f, "the head looks away from the bird");
        }
    }

    [Fact]
    public void OutlogOwn_ShowsTheLinesLoggedSinceItWasEnabled()
    {
        using Harness h = new Harness();
        // Only lines logged after OutlogOwn is added with Log=true may appear on screen.
        Debug.Log("logged before");
        h.Run("add OutlogOwn Log=true");
        Debug.Log("logged on screen");
        h.Run("wait 0.04");
        Assert.Contains("GUI: logged on screen", Screen);
        Assert.DoesNotContain("logged before", Screen);
    }
}
