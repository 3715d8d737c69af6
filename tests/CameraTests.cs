/*
 * Feeds mouse, key and scroll commands to the host and checks the camera through its distance to
 * the target centre and its facing. The camera orbits at a fixed distance, zooms with Q, W and the
 * wheel, and ignores the wheel while the pointer is over the scroll view. A press of button 2
 * returns it to its start, and a clicked region becomes the yellow target. Escape quits the host.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// camera, focusing a region, quitting
public class CameraTests
{
    static Transform Camera() => Play.Find("Main Camera").transform;

    static void AssertLooksAt(Vector3 centre, float distance)
    {
        // Distance is compared to three decimal places, and the forward vector must point at the
        // centre. A passing check therefore means the camera is both at the right range and aimed
        // at the target.
        Assert.Equal(distance, Vector3.Distance(centre, Camera().position), 3);
        Play.Near((centre - Camera().position).normalized, Camera().forward);
    }

    [Fact]
    public void TheCameraOrbitsZoomsAndGoesBack()
    {
        Play.Sample();
        var centre = Viewer.GetCenterPosition(Play.Find("BRAINPos").transform);
        var start = Camera().position;
        AssertLooksAt(centre, 5);
        Assert.Equal("BRAINPos", Play.Get<Text>("ThisTarget").text);

        // A button-1 drag from the screen middle must orbit. The range stays 5, but the position
        // moves more than half a unit from the start.
        new[] { "press 1 400 300", "move 500 350", "release 1" }.ToList().ForEach(Host.Command);
        AssertLooksAt(centre, 5);
        Assert.True(Vector3.Distance(start, Camera().position) > 0.5f);

        // Q adds one unit and W takes one off. A positive scroll also takes one off and a negative
        // scroll adds one. While the pointer hovers ScrollView, the wheel is ignored, so the
        // distance stays 5 until the pointer leaves.
        foreach (var (command, distance) in new[] { ("key Q", 6), ("key W", 5), ("scroll 0.1", 4), ("scroll -0.1", 5), ("hover ScrollView", 5), ("scroll 0.1", 5), ("leave ScrollView", 5), ("scroll 0.1", 4) })
        {
            Host.Command(command);
            AssertLooksAt(centre, distance);
        }
        // Starting from 4, five W presses would reach -1, but the expected distance is 1, so
        // zooming in stops at 1.
        Enumerable.Repeat("key W", 5).ToList().ForEach(Host.Command);
        AssertLooksAt(centre, 1);
        Host.Command("press 2 400 300");
        Play.Near(start, Camera().position);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AClickedRegionTurnsYellowAndBecomesTheTarget()
    {
        const string first = "AtlasBRAIN/1_Precentral_L/Precentral_L", second = "AtlasBRAIN/3_Frontal_Sup_2_L/Frontal_Sup_2_L";
        Play.Sample("click ChengeView", "click " + first, "wait 1");
        var material = Play.Get<MeshRenderer>(first).material;
        Assert.Equal(Color.yellow, material.color);
        AssertLooksAt(Viewer.GetCenterPosition(Play.Find(first).transform), 5);
        Assert.Equal("1_Precentral_L", Play.Get<Text>("ThisTarget").text);

        Host.Command("click " + second);
        Host.Command("wait 1");
        Assert.Equal("3_Frontal_Sup_2_L", Play.Get<Text>("ThisTarget").text);
        Assert.Equal(Color.white, material.color);
        Assert.Equal(Color.yellow, Play.Get<MeshRenderer>(second).material.color);

        // After button 2 sends the camera back to its start, clicking the region that is already
        // the target must recentre on it again.
        new[] { "press 2 400 300", "click " + second, "wait 1" }.ToList().ForEach(Host.Command);
        Assert.Equal("3_Frontal_Sup_2_L", Play.Get<Text>("ThisTarget").text);
        AssertLooksAt(Viewer.GetCenterPosition(Play.Find(second).transform), 5);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void EscapeEndsTheHost()
    {
        var input = Console.In;
        Console.SetIn(new StringReader("key Escape\nshow\n"));
        try
        {
            // Escape must end the host before the queued show command runs, so the captured output
            // never names Main Camera.
            Assert.DoesNotContain("Main Camera", Play.Log(() => Host.Main(new[] { "Scenes/TestScene" })));
        }
        finally
        {
            Console.SetIn(input);
        }
        Assert.True(Application.quitting);
    }
}
