// The host's part of the scenes: only the objects, names, tags and components the scripts look up,
// with the fields set as the inspector would.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Gives each scene name a builder that makes that scene's objects from nothing. The engine runs
/// the builder at the end of a frame, after removing the old scene's objects, and holds back Awake
/// until it returns. Make creates an object with its components and parents it, UI adds a
/// RectTransform and a local position, and every scene starts with Camera. The builders then link
/// scripts to each other by filling their fields on the spot, and Sample also copies a prefab from
/// Resources.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Keys are the exact names given to LoadScene; a name with no builder throws
        // KeyNotFoundException at the end of the frame.
        SceneManager.builders["Scenes/LoginScene"] = Login;
        SceneManager.builders["Scenes/SampleScene"] = Sample;
        SceneManager.builders["Scenes/TestScene"] = Test;
    }

    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        var made = new GameObject(name, components);
        // A null parent leaves a root; false keeps the local values, so a localPosition set later
        // is relative to the parent.
        made.transform.SetParent(parent?.transform, false);
        return made;
    }

    // a UI element at its place on the canvas
    static GameObject UI(string name, GameObject parent, float x, float y, params Type[] components)
    {
        // Every UI element gets a RectTransform, which click uses to move the mouse onto it and
        // which Show casts to for an Image's size.
        var made = Make(name, parent, components.Append(typeof(RectTransform)).ToArray());
        // The position is an offset from the parent: under the canvas at (400, 300), (0, -60) is
        // 60 pixels below the screen's centre.
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Camera()
    {
        var camera = Make("Main Camera", null, typeof(Camera));
        camera.tag = "MainCamera";
        // The camera sits ten units back on z and, with no turn, faces +z toward the origin.
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    // an overlay canvas over a screen of 800 x 600
    static GameObject Canvas()
    {
        var canvas = Make("Canvas", null, typeof(Canvas));
        // This is the screen's centre, so a child's local position is its offset from the middle
        // of the screen.
        canvas.transform.position = new Vector3(400, 300, 0);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(800, 600);
        return canvas;
    }

    static void Login()
    {
        Camera();
        var canvas = Canvas();
        var login = UI("Login", canvas, 0, -60, typeof(Image), typeof(Button), typeof(inputI)).GetComponent<inputI>();
        login.nameField = UI("NameField", canvas, 0, 60, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        login.passField = UI("PassField", canvas, 0, 0, typeof(Image), typeof(InputField)).GetComponent<InputField>();
    }

    static void Sample()
    {
        Camera();
        var brain = Make("BRAINPos", null);
        Make("AtlasBRAIN", brain);
        Make("BRAIN", brain);
        // Fields such as objGen.text are set before any Awake, since Wake waits while the builder
        // runs.
        var objGen = Make("ObjGen", null, typeof(TESTOBJGEN)).GetComponent<TESTOBJGEN>();
        Make("ToggleGen", null, typeof(ToggleGen));
        Make("LineGen", null, typeof(LineGen));
        Make("Viewer", null, typeof(Viewer));
        Make("GameDerector", null, typeof(GameDerector));
        var canvas = Canvas();
        objGen.text = UI("Progress", canvas, -300, 270, typeof(Text)).GetComponent<Text>();
        UI("ThisTarget", canvas, -300, 240, typeof(Text));
        UI("Slider", canvas, -300, -270, typeof(Slider));
        // One group serves x, y and z, placed 40 apart from x = -380, so at most one of them is
        // on.
        var views = canvas.AddComponent<ToggleGroup>();
        foreach (var (axis, i) in new[] { "x", "y", "z" }.Select((a, i) => (a, i)))
        {
            UI(axis, canvas, -380 + 40 * i, 200, typeof(Toggle)).GetComponent<Toggle>().group = views;
        }
        // GameObject.Find already sees the objects made earlier in this builder; x starts on.
        GameObject.Find("x").GetComponent<Toggle>().isOn = true;
        UI("ChengeView", canvas, -250, 200, typeof(Toggle));
        var scrollView = UI("ScrollView", canvas, 300, 0, typeof(Image), typeof(mouseOver));
        scrollView.tag = "ScrollView";
        UI("ScrollContent", scrollView, 0, 0).tag = "ScrollContent";
        // where the panels of hidden regions wait, off the screen
        UI("Sub", canvas, 0, -1000).tag = "Sub";
        var graphs = UI("SelectGraphs", canvas, 300, 250, typeof(ToggleGroup));
        graphs.tag = "SelectGraphs";
        // Resources.Load gives the cached template read from GraphsToggle.prefab; only the copy
        // that Instantiate makes is put under SelectGraphs.
        var defaultGraph = UnityEngine.Object.Instantiate((GameObject)Resources.Load("GraphsToggle"), Vector3.zero, Quaternion.identity);
        defaultGraph.name = "DefaultGraph";
        defaultGraph.tag = "DefaultGraph";
        defaultGraph.transform.SetParent(graphs.transform, false);
        defaultGraph.GetComponentInChildren<Text>().text = "default";
        defaultGraph.GetComponentInChildren<LineColor>().color = new Color(0, 0, 1);
        defaultGraph.GetComponent<Toggle>().group = graphs.GetComponent<ToggleGroup>();
        defaultGraph.GetComponent<Toggle>().isOn = true;
        var graphName = UI("GraphName", canvas, 200, -270, typeof(Image), typeof(InputField)).GetComponent<InputField>();
        UI("AddGraph", canvas, 300, -270, typeof(Image), typeof(Button), typeof(SelectGraph)).GetComponent<SelectGraph>().GraphnameField = graphName;
    }

    static void Test()
    {
        Camera();
        UI("Toggle", Canvas(), 0, 0, typeof(Toggle));
        var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.name = "Cube0";
        cube.transform.localScale = new Vector3(2, 1, 1);
        var roll = cube.AddComponent<testRoll>();
        // TargetObject is not public, so reflection sets it; it and Cube0 both point at the cube
        // itself.
        typeof(testRoll).GetField("TargetObject", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(roll, cube);
        roll.Cube0 = cube;
        // The children sit at local x -3, 0 and 3 under a parent at z 5.
        var colliders = Make("Colliders", null, typeof(ColliderVisualizer));
        colliders.transform.position = new Vector3(0, 0, 5);
        foreach (var (type, x) in new[] { (PrimitiveType.Cube, -3), (PrimitiveType.Sphere, 0), (PrimitiveType.Capsule, 3) })
        {
            var shape = GameObject.CreatePrimitive(type);
            shape.transform.SetParent(colliders.transform, false);
            shape.transform.localPosition = new Vector3(x, 0, 0);
        }
        // CreatePrimitive names the object Capsule; direction 0 lays its collider along x instead
        // of the default y.
        GameObject.Find("Capsule").GetComponent<CapsuleCollider>().direction = 0;
        Make("testtrilib", null, typeof(testtrilib));
        Make("HttpGet", null, typeof(HttpGet));
        Make("MouseScroll", null, typeof(MouseScroll));
        Make("GameDerector", null, typeof(GameDerector));
    }
}
