/*
 * Each test starts a fresh SampleScene through Play.Sample, because Play.Run clears Engine.errors
 * first, so each errors assertion covers only that test. The tests click region buttons to spawn
 * panels, click the panels' anchors to make edges, and read back the edge matrices, line
 * renderers, toggles and the guide line's transform. TwoRegions spawns two panels and moves the
 * second aside so both anchors can be clicked, and Edge is the command sequence for one edge. It
 * is passed to TwoRegions or replayed later through Host.Command.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// edges, lines, new graph, guide lines, dragging panels
public class GraphTests
{
    const string PanelA = "Canvas/Contents(Clone)", PanelB = "Canvas/Contents(Clone)#2";

    // regions 1 and 3 shown with their panels on the canvas, B's panel moved away from A's
    static void TwoRegions(params string[] commands) => Play.Sample(new[] { "click ScrollContent/genb(Clone)", "click ScrollContent/genb(Clone)#3", "drag " + PanelB + " 600 100" }.Concat(commands).ToArray());

    /// <summary>
    /// Clicks A's anchor, then B's, so the edge and its line run from region 0 to region 2.
    /// </summary>
    static readonly string[] Edge = { "click " + PanelA + "/anker", "click " + PanelB + "/anker", "wait 2" };

    static Transform Region(int i) => Play.Find("AtlasBRAIN").transform.GetChild(i);

    /// <summary>
    /// Cast&lt;bool&gt; flattens the 2D array, so this counts every true cell. With only [0, 2] set
    /// it gives 1, and a copy in [2, 0] would make it 2.
    /// </summary>
    static int Edges(bool[,] graph) => graph.Cast<bool>().Count(e => e);

    [Fact]
    public void TwoAnkersMakeAnEdgeOfTheSelectedGraph()
    {
        TwoRegions(Edge);
        var toggleGen = Play.Get<ToggleGen>("ToggleGen");
        // Single throws unless exactly one graph is tied to the DefaultGraph toggle.
        var graph = toggleGen.Graphs.Single(g => g.GetselectedTo == Play.Get<Toggle>("DefaultGraph")).GetGraph;
        Assert.True(graph[0, 2]);
        Assert.Equal(1, Edges(graph));
        // Once the pair completes, both entries are expected back at -1.
        Assert.Equal(new[] { -1, -1 }, toggleGen.Ons);
        // Replaying the same pair leaves the count at 1, so a repeated edge is neither added twice
        // nor removed.
        Edge.ToList().ForEach(Host.Command);
        Assert.Equal(1, Edges(graph));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AnEdgeIsALineInItsGraphsColourAndTwoGraphsGiveTwoLines()
    {
        TwoRegions(Edge);
        var first = Play.Get<LineRenderer>("Line(Clone)");
        var blue = new Color(0, 0, 1);
        Assert.Equal(blue, first.material.color);
        // The line's ends sit at the two region centres, in click order.
        Play.Near(LineGen.GraphLines.GetCenterPosition(Region(0)), first.GetPosition(0));
        Play.Near(LineGen.GraphLines.GetCenterPosition(Region(2)), first.GetPosition(1));
        Assert.Equal(blue, Region(0).GetChild(0).GetComponent<MeshRenderer>().material.color);

        // A second graph is added and selected, then the same anchor pair is clicked again.
        new[] { "type GraphName second", "click AddGraph", "wait 1", "click SelectGraphs/GraphsToggle(Clone)" }.Concat(Edge).ToList().ForEach(Host.Command);
        var second = Play.Get<LineRenderer>("Line(Clone)#2");
        var colour = Play.Find("SelectGraphs/GraphsToggle(Clone)").GetComponentInChildren<LineColor>().color;
        Assert.Equal(colour, second.material.color);
        Assert.Equal(colour, Region(2).GetChild(0).GetComponent<MeshRenderer>().material.color);
        // The two lines for the same pair must start more than 0.05 apart, so they are not drawn
        // on top of each other.
        Assert.True(Vector3.Distance(first.GetPosition(0), second.GetPosition(0)) > 0.05f);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void AddGraphMakesASelectableGraphToggleInItsColour()
    {
        Play.Sample("type GraphName second", "click AddGraph", "wait 1");
        var added = Play.Find("SelectGraphs/GraphsToggle(Clone)");
        var colour = added.GetComponentInChildren<LineColor>().color;
        Assert.Equal("second", added.GetComponentInChildren<Text>().text);
        Assert.Equal(colour, Play.Get<Image>("SelectGraphs/GraphsToggle(Clone)/Background").color);
        Assert.Equal(colour, Play.Get<Image>("SelectGraphs/GraphsToggle(Clone)/Background/Checkmark").color);
        Host.Command("click SelectGraphs/GraphsToggle(Clone)");
        Assert.True(added.GetComponent<Toggle>().isOn);
        Assert.False(Play.Get<Toggle>("DefaultGraph").isOn);
        // The group must report exactly one active toggle, the new one.
        Assert.Same(added.GetComponent<Toggle>(), Play.Get<ToggleGroup>("SelectGraphs").ActiveToggles().Single());
    }

    /// <summary>
    /// For a turn about z only, the quaternion is (0, 0, sin(θ/2), cos(θ/2)), so doubling atan2(z,
    /// w) gives θ. For example, 90° gives z = w ≈ 0.707, atan2 = 45°, and doubled that is 90.
    /// </summary>
    static float Angle(Transform t) => 2 * Mathf.Atan2(t.rotation.z, t.rotation.w) * Mathf.Rad2Deg;

    [Fact]
    public void AGuideLineFollowsThePointerThenLiesBetweenTheAnkers()
    {
        TwoRegions("click " + PanelA + "/anker", "move 100 100");
        var guide = Play.Find("Canvas/GuideLine(Clone)").GetComponent<RectTransform>();
        Assert.Equal(new Color(0, 0, 1), guide.GetComponent<Image>().color);
        // Offset from the guide's origin to the pointer. Its length is √(305² + 205²) ≈ 367.49,
        // and the guide is expected to be 1 shorter, ≈ 366.49.
        var toPointer = new Vector2(-305, -205);
        Assert.Equal(Vector2.Distance(toPointer, new Vector2(0, 0)) - 1, guide.sizeDelta.y, 2);
        // 90 is taken off because the length is held in sizeDelta.y, the rect's up axis.
        Assert.Equal(Mathf.Atan2(-205, -305) * Mathf.Rad2Deg - 90 + 360, Angle(guide) + 360, 1);

        Host.Command("click " + PanelB + "/anker");
        Host.Command("wait 1");
        // After the second anchor click, exactly one moveImage remains under Canvas.
        Assert.Single(Play.Find("Canvas").GetComponentsInChildren<moveImage>());
        Play.Near(new Vector3(5, 5, 0), guide.localPosition);
        // The guide now points at B's anchor at (195, -205), so its length is ≈ 282.93 - 1 ≈
        // 281.93.
        Assert.Equal(Vector2.Distance(new Vector2(195, -205), new Vector2(0, 0)) - 1, guide.sizeDelta.y, 2);
        Assert.Equal(Mathf.Atan2(-205, 195) * Mathf.Rad2Deg - 90 + 360, Angle(guide) + 360, 1);
    }

    [Fact]
    public void DraggingAPanelOrItsButtonPutsThePanelAtThePointer()
    {
        Play.Sample("click ScrollContent/genb(Clone)", "drag " + PanelA + " 600 100");
        var panel = Play.Find(PanelA).transform;
        Play.Near(new Vector3(600, 100, 0), panel.position);
        // Dragging the Button child must move the parent panel, not only the button.
        Host.Command("drag " + PanelA + "/Button 100 500");
        Play.Near(new Vector3(100, 500, 0), panel.position);
        Assert.Empty(Engine.errors);
    }
}
