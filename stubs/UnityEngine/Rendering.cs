// Stand-in for the Unity engine, not the engine itself: meshes, materials, renderers, colliders, camera and canvas.
// Nothing is drawn: the host prints what they hold.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader
    {
        public string name;
        /// <summary>
        /// Any name gives a new shader here. Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material
    {
        public Color color = Color.white;
        public Shader shader = Shader.Find("Standard");
        public HashSet<string> keywords = new HashSet<string>();
        public Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            shader = source.shader;
            keywords = new HashSet<string>(source.keywords);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void SetColor(string name, Color value) => colors[name] = value;
    }

    public class Mesh
    {
        public Vector3[] vertices = new Vector3[0];

        public Bounds bounds => Around(vertices);

        static Bounds Around(IEnumerable<Vector3> points)
        {
            var min = points.Aggregate(Vector3.Min);
            var max = points.Aggregate(Vector3.Max);
            return new Bounds((min + max) / 2, max - min);
        }

        // the world box round a box of the object's own space
        internal static Bounds WorldBox(Transform transform, Vector3 center, Vector3 size)
        {
            return Around(Enumerable.Range(0, 8).Select(i => transform.TransformPoint(center + Vector3.Scale(size, new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f)))).ToList());
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        Material ownMaterial;
        public Material material { get => ownMaterial ??= new Material(); set => ownMaterial = value; }

        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                return mesh == null || mesh.vertices.Length == 0 ? new Bounds(transform.position, Vector3.zero) : Mesh.WorldBox(transform, mesh.bounds.center, mesh.bounds.size);
            }
        }

        internal override Component Clone()
        {
            var clone = (Renderer)base.Clone();
            clone.ownMaterial = ownMaterial == null ? null : new Material(ownMaterial);
            return clone;
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public void SetPositions(Vector3[] positions) => Array.Copy(positions, points, Math.Min(positions.Length, points.Length));

        internal override Component Clone()
        {
            var clone = (LineRenderer)base.Clone();
            clone.points = (Vector3[])points.Clone();
            return clone;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        internal abstract Vector3 size3 { get; }
        public Bounds bounds => Mesh.WorldBox(transform, center, size3);
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 size3 => size;

        // sized to the mesh when added
        internal override void Added()
        {
            var mesh = GetComponent<MeshFilter>()?.mesh;
            if (mesh != null && mesh.vertices.Length > 0)
            {
                center = mesh.bounds.center;
                size = mesh.bounds.size;
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 size3 => Vector3.one * radius * 2;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2;
        public int direction = 1;

        internal override Vector3 size3
        {
            get
            {
                var length = Math.Max(height, radius * 2);
                return new Vector3(direction == 0 ? length : radius * 2, direction == 1 ? length : radius * 2, direction == 2 ? length : radius * 2);
            }
        }
    }

    // shaped by the object's mesh; its bounds are the mesh's box
    public class MeshCollider : Collider
    {
        internal override Vector3 size3 => GetComponent<MeshFilter>().mesh.bounds.size;
        internal override void Added() => center = GetComponent<MeshFilter>().mesh.bounds.center;
    }

    public class Camera : Behaviour { }

    // an overlay canvas: the screen is 800 x 600 and the canvas's middle sits at its middle
    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true. Unity uses the camera for
            // non-overlay canvases and can return false.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
