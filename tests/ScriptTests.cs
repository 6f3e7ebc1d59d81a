using UnityEngine;
using Xunit;
using static Harness;

public class ScriptTests
{
    [Fact]
    public void Scripts_AssetListPhoneAddFacingLogAndSpinner()
    {
        using Harness h = new Harness();
        string printed = Printed(() => h.Run("add test", "add ttest", "wait 0.04"));
        Assert.Contains("-----cc------:eButtonHit", printed);
        Assert.Contains("-----cc------:wulumuqi_wulumuqi", printed);
        Assert.Contains("----------test-------------:3", printed);
        h.Run("add tttest target=ImageTarget", "add OutlogOwn Log=true", "add LoadingRotate", "wait 0.1");
        Debug.Log("logged on screen");
        h.Run("wait 0.04");
        Assert.Equal(11.3, Find("tttest").transform.eulerAngles.x, 1);
        Assert.Contains("logged on screen", Screen);
        float turned = Find("LoadingRotate").transform.eulerAngles.z;
        h.App.Frame();
        Assert.Equal(turned + 2, Find("LoadingRotate").transform.eulerAngles.z, 1);
    }
}
