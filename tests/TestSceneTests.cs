/*
 * Runs TestScene through Play.Run and checks its behaviours. These are collider views built by
 * ColliderVisualizer, Cube0 turned by the Toggle, a model loaded from a URL with and without the
 * local server, and an HTTP get and the mouse wheel written to the console. Console output is
 * caught with Play.Log so the printed lines can be matched.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// in TestScene: collider view, turn 90, load from URL, fetch a file, wheel log
public class TestSceneTests
{
    /// <summary>
    /// The visualiser's primitive is the first child of the collider's object.
    /// </summary>
    static Transform View(string shape) => Play.Find("Colliders/" + shape).transform.GetChild(0);

    [Fact]
    public void EachEnabledColliderIsShownByAPrimitiveOfItsShape()
    {
        Play.Run("Scenes/TestScene", "wait 1");
        foreach (var shape in new[] { "Cube", "Sphere", "Capsule" })
        {
            var view = View(shape).gameObject;
            Assert.Equal(shape, view.name);
            Assert.Null(view.GetComponent<Collider>());
            Assert.Equal("Sprites/Default", view.GetComponent<Renderer>().material.shader.name);
            Assert.Equal(new Color(0.3f, 0.8f, 0.3f, 0.3f), view.GetComponent<MeshRenderer>().material.color);
            Play.Near(Play.Get<Collider>("Colliders/" + shape).bounds.size, view.GetComponent<Renderer>().bounds.size);
        }
        // Before the change below, the capsule's length of 2 lies along x.
        Play.Near(new Vector3(2, 1, 1), View("Capsule").GetComponent<Renderer>().bounds.size);

        var box = Play.Get<BoxCollider>("Colliders/Cube");
        box.size = new Vector3(1, 2, 3);
        box.center = new Vector3(0, 1, 0);
        Play.Get<CapsuleCollider>("Colliders/Capsule").direction = 2;
        // The wait lets the views pick up collider edits made after start.
        Host.Command("wait 1");
        Play.Near(box.size, View("Cube").localScale);
        Play.Near(box.center, View("Cube").localPosition);
        // With direction set to 2, the capsule's length moves to z.
        Play.Near(new Vector3(1, 1, 2), View("Capsule").GetComponent<Renderer>().bounds.size);

        var disabled = new GameObject("Disabled");
        disabled.AddComponent<BoxCollider>().enabled = false;
        disabled.AddComponent<ColliderVisualizer>();
        // A disabled collider gets no view child.
        Assert.Equal(0, disabled.transform.childCount);

        var turned = GameObject.CreatePrimitive(PrimitiveType.Capsule);
        turned.transform.rotation = Quaternion.Euler(0, 90, 0);
        turned.GetComponent<CapsuleCollider>().direction = 0;
        turned.AddComponent<MeshCollider>();
        turned.AddComponent<ColliderVisualizer>();
        // The primitive already has a CapsuleCollider, and the added MeshCollider still yields
        // only one child.
        Assert.Equal(1, turned.transform.childCount);
        // The capsule set along x and turned 90° about y ends up along world z, so its bounds are
        // (1, 1, 2).
        Play.Near(new Vector3(1, 1, 2), turned.transform.GetChild(0).GetComponent<Renderer>().bounds.size);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TheToggleTurnsCube0ByNinetyDegreesOnce()
    {
        Play.Run("Scenes/TestScene", "click Toggle", "wait 3");
        var cube = Play.Find("Cube0").transform;
        // One click turns right from x to -z, a 90° turn about y, and leaves the cube at the
        // origin.
        Play.Near(new Vector3(0, 0, -1), cube.right);
        Play.Near(Vector3.zero, cube.position);
        Host.Command("click Toggle");
        Host.Command("click Toggle");
        // Two more clicks add only one further 90° step, so right ends at -x.
        Play.Near(new Vector3(-1, 0, 0), cube.right);
    }

    [Fact]
    public void LoadModelFromUrlBringsTheModelIn()
    {
        using (Play.Server())
        {
            Play.Run("Scenes/TestScene", "click Load Model from URL", "wait 2");
        }
        var model = Play.Find("image_10426_1.obj");
        Assert.True(model.activeInHierarchy);
        Assert.NotEmpty(model.GetComponentInChildren<MeshFilter>().mesh.vertices);
        // Run again with no server, the model is absent and no error is logged.
        Play.Run("Scenes/TestScene", "click Load Model from URL", "wait 2");
        Assert.Null(Play.Find("image_10426_1.obj"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void HttpGetLogsTheFileOrTheError()
    {
        string log;
        using (Play.Server())
        {
            log = Play.Log(() => Play.Run("Scenes/TestScene", "wait 2"));
        }
        var file = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data/media/user_20/HarvardOxford-cortl-maxprob-thr25-1mm2.obj"));
        Assert.Contains("finished: " + file, log);
        log = Play.Log(() => Play.Run("Scenes/TestScene", "wait 2"));
        // With no server, a line holding 8000 is followed by "finished: " with an empty body.
        Assert.Matches("8000.*\r?\nfinished: \r?\n", log);
    }

    [Fact]
    public void MouseScrollLogsTheWheelEachFrame()
    {
        var log = Play.Log(() => Play.Run("Scenes/TestScene", "wait 1", "scroll 0.5", "wait 1"));
        // A 0 line, later 0.5, later 0 again, so the wheel value is printed every frame and drops
        // back after the scroll.
        Assert.Matches("(?m)^0\r?\n(.*\r?\n)*0.5\r?\n(.*\r?\n)*0\r?\n", log);
    }
}
