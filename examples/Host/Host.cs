// The host's part, in place of Unity: builds the scenes, runs the frames and takes one typed command a line
// as the user's input; each command is one frame. `show` prints the scene as the screen would show it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Reads one command a line until input ends or a script quits, turns each into changes to the
/// engine's input state or into queued pointer events, then runs one frame, or as many as wait
/// names. Start registers the scene builders and loads the first scene, which the end of its frame
/// builds. Find resolves a name or path among active objects only. Show walks the same active tree,
/// printing positions, tags and known components, with repeated child names numbered NAME#k in the
/// form Find reads.
/// </summary>
public static class Host
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "Scenes/LoginScene");
        string line;
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public static void Start(string scene)
    {
        Scenes.Register();
        Application.quitting = false;
        SceneManager.LoadScene(scene);
        // LoadScene only records the name; the end of this frame builds the scene and calls Awake,
        // so the scripts' Start runs in the first command's frame.
        Engine.Frame();
    }

    public static void Command(string line)
    {
        // A blank line returns without running a frame.
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Targets may hold spaces and have numbers after them: for "drag Main Camera 10 20"
        // allButTwo is "Main Camera", last(2) is 10 and last(1) is 20.
        var all = string.Join(" ", words.Skip(1));
        var allButOne = string.Join(" ", words.Skip(1).SkipLast(1));
        var allButTwo = string.Join(" ", words.Skip(1).SkipLast(2));
        Func<int, float> last = n => float.Parse(words[words.Length - n], CultureInfo.InvariantCulture);
        var frames = 1;
        switch (words[0])
        {
            case "click":
                var clicked = Find(all);
                if (clicked == null)
                {
                    // With no object of that name, the text is taken as an OnGUI button label, and
                    // GUILayout.Button returns true for it until this frame ends.
                    GUILayout.clicked = all;
                    break;
                }
                // Only UI elements move the mouse onto themselves first, so handlers reading
                // Input.mousePosition see the click there.
                if (clicked.transform is RectTransform)
                {
                    Input.mousePosition = clicked.transform.position;
                }
                Send<IPointerDownHandler>(clicked, (h, e) => h.OnPointerDown(e));
                Send<IPointerClickHandler>(clicked, (h, e) => h.OnPointerClick(e));
                break;
            case "type":
                // The target is one word and the text is every word after it; an unknown name
                // changes nothing.
                Find(words[1])?.GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                break;
            case "slide":
                Find(allButOne)?.GetComponent<Slider>().value = last(1);
                break;
            case "drag":
                // The mouse moves before the queued OnDrag runs, so the handler can read X Y from
                // Input.mousePosition.
                Input.mousePosition = new Vector3(last(2), last(1), 0);
                Send<IDragHandler>(Find(allButTwo), (h, e) => h.OnDrag(e));
                break;
            case "hover":
                Send<IPointerEnterHandler>(Find(all), (h, e) => h.OnPointerEnter(e));
                break;
            case "leave":
                Send<IPointerExitHandler>(Find(all), (h, e) => h.OnPointerExit(e));
                break;
            case "key":
                // EndFrame clears keysDown, so the key counts as down for this one frame only.
                Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
                break;
            case "press":
                Input.mousePosition = new Vector3(last(2), last(1), 0);
                // Down lasts one frame; held lasts until a release of the same button number.
                Input.buttonsDown.Add(int.Parse(words[1]));
                Input.buttonsHeld.Add(int.Parse(words[1]));
                break;
            case "move":
                Input.mousePosition = new Vector3(last(2), last(1), 0);
                break;
            case "release":
                Input.buttonsHeld.Remove(int.Parse(words[1]));
                break;
            case "scroll":
                Input.scrollWheel = last(1);
                break;
            case "wait":
                frames = int.Parse(words[1]);
                break;
            case "show":
                // This is printed before the frame runs, so it shows what the previous command
                // left.
                Console.Write(Show(all));
                break;
            default:
                Console.WriteLine("commands: click T, type T TEXT, slide T V, drag T X Y, hover T, leave T, key KEYCODE, press BUTTON X Y, move X Y, release BUTTON, scroll D, wait N, show [T]");
                break;
        }
        for (var i = 0; i < frames && !Application.quitting; i++)
        {
            Engine.Frame();
        }
    }

    static void Send<T>(GameObject target, Action<T, PointerEventData> call)
    {
        if (target != null)
        {
            // The event runs in the input step of the frame this command runs, after Start calls
            // and before Update; a null target drops the event.
            Engine.input.Add(() => ExecuteEvents.ExecuteHierarchy(target, new PointerEventData(), call));
        }
    }

    /// <summary>
    /// An inactive child is left out, together with its whole subtree.
    /// </summary>
    static IEnumerable<Transform> Children(Transform parent) => Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(c => c.gameObject.activeSelf);

    static IEnumerable<Transform> Tree(Transform top) => new[] { top }.Concat(Children(top).SelectMany(Tree));

    // NAME, NAME#k (the k-th of that name) or a path of them from an object: active objects only
    public static GameObject Find(string path)
    {
        var steps = path.Split('/');
        var everything = Engine.roots.Where(r => r.activeSelf).Select(r => r.transform).ToList();
        // The first step looks at active roots, then at everything under them depth first, so a
        // root wins over a deeper namesake; later steps look only at direct children, as in
        // "Canvas/x".
        var found = Pick(everything.Concat(everything.SelectMany(r => Tree(r).Skip(1))), steps[0]);
        foreach (var step in steps.Skip(1))
        {
            found = found == null ? null : Pick(Children(found), step);
        }
        return found?.gameObject;
    }

    static Transform Pick(IEnumerable<Transform> among, string step)
    {
        var parts = step.Split('#');
        // k counts from 1 among the matches, so NAME#2 skips one; a k past the last match gives
        // null.
        return among.Where(t => t.name == parts[0]).Skip(parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0).FirstOrDefault();
    }

    public static string Show(string path = "")
    {
        var top = path == "" ? Engine.roots.Where(r => r.activeSelf).Select(r => r.transform) : new[] { Find(path)?.transform }.Where(t => t != null);
        var text = new System.Text.StringBuilder();
        foreach (var root in top)
        {
            Write(text, root, root.name, 0);
        }
        return text.ToString();
    }

    static void Write(System.Text.StringBuilder text, Transform at, string name, int depth)
    {
        text.Append(new string(' ', depth * 2) + name + " " + at.position + (at.gameObject.tag == "Untagged" ? "" : " [" + at.gameObject.tag + "]"));
        foreach (var component in at.GetComponents<Component>())
        {
            // An Image's turn is 2·atan2(z, w) in degrees, which is right for a turn about z
            // alone: a 90° turn has z = w ≈ 0.7071, atan2 gives 45°, and 90.0 is shown.
            text.Append(component switch
            {
                Text t => " text \"" + t.text + "\"",
                InputField f => " field \"" + f.text + "\"",
                Toggle t => t.isOn ? " on" : " off",
                Slider s => " slider " + s.value.ToString(CultureInfo.InvariantCulture),
                Image i => " image " + i.color + " size " + ((RectTransform)at).sizeDelta + " turned " + (2 * Mathf.Atan2(at.rotation.z, at.rotation.w) * Mathf.Rad2Deg).ToString("F1", CultureInfo.InvariantCulture),
                LineRenderer l => " line " + l.material.color + Enumerable.Range(0, l.positionCount).Aggregate("", (s, i) => s + " " + l.GetPosition(i)),
                MeshRenderer r => " mesh " + r.material.color + " size " + r.bounds.size + (r.material.keywords.Contains("_EMISSION") && r.material.colors.TryGetValue("_EmissionColor", out var e) ? " emission " + e : ""),
                Camera => " camera looking " + at.forward,
                _ => "",
            });
        }
        text.AppendLine();
        var seen = new Dictionary<string, int>();
        foreach (var child in Children(at))
        {
            seen[child.name] = seen.GetValueOrDefault(child.name) + 1;
            // From the second repeat on, a name gets #k, matching Pick: children A, A, B print as
            // A, A#2, B.
            Write(text, child, child.name + (seen[child.name] > 1 ? "#" + seen[child.name] : ""), depth + 1);
        }
    }
}
