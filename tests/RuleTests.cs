/*
 * Checks that the four GetCenterPosition variants agree on the same hierarchy, and that
 * GetBoxCollideVertices returns the world corners of a moved, scaled and turned box. The
 * AtlasObjconfig variant is reached through reflection because it is a non-public nested type.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// the rules the scripts rest on: the centre of a hierarchy of meshes, the corners of a box collider
public class RuleTests
{
    static readonly Func<Transform, Vector3>[] Centres =
    {
        Viewer.GetCenterPosition,
        testRoll.GetCenterPosition,
        LineGen.GraphLines.GetCenterPosition,
        t => (Vector3)typeof(TESTOBJGEN).GetNestedType("AtlasObjconfig", BindingFlags.NonPublic).GetMethod("GetCenterPosition").Invoke(null, new object[] { t }),
    };

    [Fact]
    public void TheCentreIsTheMiddleOfAllTheWorldBoxesHiddenOnesToo()
    {
        var root = new GameObject("root");
        root.transform.position = new Vector3(1, 2, 3);
        var cube = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
        cube.SetParent(root.transform, false);
        cube.localPosition = new Vector3(2, 0, 0);
        cube.localScale = new Vector3(2, 2, 2);
        cube.localRotation = Quaternion.AngleAxis(45, Vector3.up);
        var sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        sphere.transform.SetParent(root.transform, false);
        sphere.transform.localPosition = new Vector3(-2, 0, 0);
        sphere.SetActive(false);
        var empty = new GameObject("empty").transform;
        empty.position = new Vector3(7, 8, 9);
        foreach (var centre in Centres)
        {
            // The cube, scaled 2 and turned 45°, spans x = 3 ± √2. The inactive sphere at x = -1
            // with radius 0.5 reaches -1.5, so it counts, and the middle is (-1.5 + 3 + √2) / 2.
            // An object with no meshes gives its own position.
            Play.Near(new Vector3((-1.5f + 3 + MathF.Sqrt(2)) / 2, 2, 3), centre(root.transform));
            Play.Near(empty.position, centre(empty));
        }
    }

    [Fact]
    public void TheBoxCornersFollowTheScaledTurnedBox()
    {
        var box = new GameObject("box").AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(2, 2, 2);
        box.transform.position = new Vector3(5, 0, 0);
        box.transform.localScale = new Vector3(1, 2, 1);
        box.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        var corners = LineGen.GraphLines.GetBoxCollideVertices(box);
        // All eight corners must be different points.
        Assert.Equal(8, corners.Select(c => c.ToString()).Distinct().Count());
        Assert.All(corners, c =>
        {
            // The 90° turn about y swaps the box's x and z half-extents, which are both 1. The y
            // scale of 2 doubles the half-height to 2 and moves the centre to y = 2.
            Assert.Equal(1, Math.Abs(c.x - 5), 3);
            Assert.Equal(2, Math.Abs(c.y - 2), 3);
            Assert.Equal(1, Math.Abs(c.z), 3);
        });
        // The sum is twice the centre (5, 2, 0), so corners 3 and 7 lie opposite each other
        // through the centre.
        Play.Near(new Vector3(10, 4, 0), corners[3] + corners[7]);
    }
}
