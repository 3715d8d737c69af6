/*
 * Drives the sample scene through Play and Host commands and checks the brain atlas. The tests
 * cover how the slider spreads the four regions under AtlasBRAIN, that the x, y and z view toggles
 * each restore their own pose, and that a region's list toggle shows the region, sets its emission
 * red and opens a labelled panel, with the reverse happening on a second click.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// spread, views, region list
public class AtlasTests
{
    /// <summary>
    /// Takes the first four children of AtlasBRAIN in sibling order, so Regions()[1] in the third
    /// test is the second child, Precentral_R.
    /// </summary>
    static Transform[] Regions() => Enumerable.Range(0, 4).Select(Play.Find("AtlasBRAIN").transform.GetChild).ToArray();

    static string Pose() => string.Join(" ", Regions().Select(r => r.position + " " + r.rotation));

    [Fact]
    public void TheSliderSpreadsTheRegionsFromTheCentre()
    {
        Play.Sample("click ChengeView");
        var before = Regions().Select(r => r.position).ToArray();
        Host.Command("slide Slider 0.5");
        // A slider value of 0.5 must double every region's position, measured from the world
        // origin. For example, a region at (1, 0, 2) moves to (2, 0, 4). Sliding back to 0 must
        // restore the recorded positions.
        Assert.All(Enumerable.Range(0, 4), i => Play.Near(before[i] * 2, Regions()[i].position));
        Host.Command("slide Slider 0");
        Assert.All(Enumerable.Range(0, 4), i => Play.Near(before[i], Regions()[i].position));
    }

    [Fact]
    public void EachViewBringsBackItsOwnPose()
    {
        Play.Sample();
        var x = Pose();
        Host.Command("click y");
        var y = Pose();
        Host.Command("click z");
        var z = Pose();
        Host.Command("click x");
        Assert.Equal(x, Pose());
        // Three distinct strings prove that the views really differ. The y toggle being off after
        // x is clicked shows that choosing one view turns the previous one off.
        Assert.Equal(3, new[] { x, y, z }.Distinct().Count());
        Assert.False(Play.Get<Toggle>("y").isOn);
    }

    [Fact]
    public void ARegionsToggleShowsItAndItsPanel()
    {
        Play.Sample();
        var labels = new[] { "Precentral_L", "Precentral_R", "Frontal_Sup_2_L", "Frontal_Sup_2_R" };
        Assert.Equal(labels, Play.Find("ScrollContent").GetComponentsInChildren<Text>().Select(t => t.text));
        Assert.Equal(labels, Play.Find("Sub").GetComponentsInChildren<Text>().Select(t => t.text));
        var region = Regions()[1].gameObject;
        var emission = region.transform.GetChild(0).GetComponent<MeshRenderer>().material.colors;
        Assert.False(region.activeSelf);

        // The second generated list entry belongs to Precentral_R, as the panel label asserted
        // below confirms.
        Host.Command("click ScrollContent/genb(Clone)#2");
        Host.Command("wait 1");
        Assert.True(region.activeSelf);
        Assert.Equal(new Color(1, 0, 0), emission["_EmissionColor"]);
        Assert.Equal("Precentral_R", Play.Find("Canvas/Contents(Clone)/Button").GetComponentInChildren<Text>().text);

        Host.Command("click ScrollContent/genb(Clone)#2");
        Host.Command("wait 1");
        Assert.False(region.activeSelf);
        Assert.Equal(new Color(0, 0, 0), emission["_EmissionColor"]);
        Assert.Null(Play.Find("Canvas/Contents(Clone)"));

        Host.Command("click ChengeView");
        // Switching to the spread view shows every region again, including the one the second
        // click just hid.
        Assert.All(Regions(), r => Assert.True(r.gameObject.activeSelf));
        Assert.Empty(Engine.errors);
    }
}
