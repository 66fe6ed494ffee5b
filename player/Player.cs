/*
 * Builds the objects that the Main or TestScene script reads from its private fields, then drives
 * the game frame by frame from text commands. The constructor starts from Engine.Reset and sets
 * the screen size and a per-process data folder. It then makes a phone camera, an orthographic UI
 * camera with a canvas and an event system, and either layout, and runs one frame. Run maps each
 * command onto tracking, UI presses, mouse input, the camera pose, the microphone file or a
 * printout, and most commands advance frames through Step. Find resolves name paths from
 * Engine.Roots, which Tree, Print and Describe turn into text.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// The host's part for the Main scene and TestScene: builds the scene as the scripts expect it, runs frames,
/// and turns typed commands into the camera finding a picture, a finger on the screen and the microphone.
/// </summary>
public class Player
{
    /// <summary>Image targets of the tracker's database that the config table lacks.</summary>
    static readonly string[] s_UnconfiguredTargets = { "CafeTerrace" };

    public readonly Camera PhoneCamera;
    /// <summary>
    /// Used by click to turn button world positions into screen points.
    /// </summary>
    readonly Camera m_UICamera;

    public Player(string scene, int width, int height)
    {
        Engine.Reset();
        Screen.width = width;
        Screen.height = height;
        // Each process gets its own folder under the temp directory, named by process id, so
        // players running side by side do not write into one another's files; CreateDirectory also
        // succeeds when the folder already exists.
        Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ar-player", Environment.ProcessId.ToString())).FullName;
        Debug.Log("persistentDataPath: " + Application.persistentDataPath);

        PhoneCamera = new GameObject("ARCamera") { tag = "MainCamera" }.AddComponent<Camera>();
        PhoneCamera.nearClipPlane = 0.05f;
        m_UICamera = new GameObject("UICamera").AddComponent<Camera>();
        m_UICamera.orthographic = true;
        // An orthographic size is half the view height, so one UI unit maps to one pixel: at 1920
        // pixels high the size is 960.
        m_UICamera.orthographicSize = height / 2f;
        // The UI camera sits 100 units behind the canvas at z -10000, far from the 3D scene near
        // the origin, where image targets stand at z 1.5.
        m_UICamera.transform.position = new Vector3(0, 0, -10100);
        var canvas = UI("Canvas", null, width, height);
        canvas.position = new Vector3(0, 0, -10000);
        canvas.gameObject.AddComponent<Canvas>().worldCamera = m_UICamera;
        new GameObject("EventSystem", typeof(EventSystem));

        if (scene == "TestScene")
        {
            var testScene = canvas.gameObject.AddComponent<TestScene>();
            // SetField writes private fields by name, so these strings must match the field names
            // declared on TestScene and Main.
            Engine.SetField(testScene, "m_Canvas", canvas);
            Engine.SetField(testScene, "m_VideoLayer", UI("VideoLayer", canvas, width, height));
        }
        else
        {
            var targets = new GameObject("ImageTargets");
            // One target per configured English name plus the extra database names; found and lost
            // reach them as ImageTargets/name.
            foreach (var name in Singleton<ConfigTableManager>.Single.GameData.EnName.Concat(s_UnconfiguredTargets))
            {
                var target = new GameObject(name);
                target.transform.SetParent(targets.transform);
                target.transform.position = new Vector3(0, 0, 1.5f);
                target.AddComponent<JxTrackableEventHandler>();
                var modelNode = new GameObject("Model").transform;
                modelNode.SetParent(target.transform, false);
                modelNode.localScale = Vector3.one * 0.3f;
            }
            var tips = UI("Tips", canvas, 900, 100);
            tips.gameObject.AddComponent<Text>().text = "将摄像头对准画作";
            var main = canvas.gameObject.AddComponent<Main>();
            Engine.SetField(main, "m_GameLayer", UI("GameLayer", canvas, width, height));
            Engine.SetField(main, "m_TipsNode", tips.gameObject);
            // The buttons sit 100 pixels in from the top corners: at 1080 by 1920 they are at
            // (-440, 860) and (440, 860).
            Engine.SetField(main, "m_InstructionBtn", Button("InstructionBtn", canvas, -width / 2 + 100, height / 2 - 100));
            Engine.SetField(main, "m_HelpBtn", Button("HelpBtn", canvas, width / 2 - 100, height / 2 - 100));
            Engine.SetField(main, "m_ImageTargetNode", targets);
        }
        Step();
    }

    static RectTransform UI(string name, Transform parent, float width, float height)
    {
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.SetParent(parent, false);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Button Button(string name, Transform parent, float x, float y)
    {
        var rect = UI(name, parent, 120, 120);
        rect.anchoredPosition = new Vector2(x, y);
        rect.gameObject.AddComponent<Image>();
        return rect.gameObject.AddComponent<Button>();
    }

    /// <summary>
    /// Falls back to 30 frames a second while targetFrameRate is not positive: at 60 a frame lasts
    /// about 0.0167 s, otherwise 0.0333 s.
    /// </summary>
    public static float FrameTime => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

    public void Step() => Engine.Step(FrameTime);

    public void Wait(float seconds)
    {
        // The frame count is rounded and recomputed on each pass: wait 1 at 30 fps runs 30 frames,
        // wait 0.01 runs none, and a change of targetFrameRate during the wait changes the count.
        for (var i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
        {
            Step();
        }
    }

    /// <summary>Runs one command line, echoed first; a failing command is reported and the player goes on.</summary>
    public void Run(string line)
    {
        // Blank lines return before the echo, so they leave no trace in the output.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
        {
            return;
        }
        Console.WriteLine("> " + line);
        // Arguments parse with the invariant culture, so 0.5 reads the same on every locale; a
        // missing argument or a bad number throws an exception that the catch below reports.
        float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
        try
        {
            switch (a[0])
            {
                case "wait": Wait(F(1)); break;
                case "found":
                case "lost":
                    Find("ImageTargets/" + a[1]).GetComponent<DefaultTrackableEventHandler>().SetTracked(a[0] == "found");
                    Step();
                    break;
                case "click":
                    var button = Find(a[1]);
                    var at = m_UICamera.WorldToScreenPoint(button.transform.position);
                    // Press and release happen at the button's own screen point, and onClick is
                    // invoked in the release step, before the second frame.
                    Press(at, at, () => { }, () => button.GetComponent<Button>().onClick.Invoke());
                    break;
                case "pointer":
                    var target = Find(a[1]);
                    // The pointer command takes explicit down and up screen points and calls the
                    // target's own down and up handlers directly; the null check skips a handler
                    // the target lacks.
                    var down = new PointerEventData(EventSystem.current) { position = new Vector2(F(2), F(3)) };
                    var up = new PointerEventData(EventSystem.current) { position = new Vector2(F(4), F(5)) };
                    Press(down.position, up.position,
                        () => target.GetComponent<IPointerDownHandler>()?.OnPointerDown(down),
                        () => target.GetComponent<IPointerUpHandler>()?.OnPointerUp(up));
                    break;
                case "touch":
                // touch and move are the same call: button 0 held at the point for one frame; the
                // pinch commands do the same on button 1.
                case "move": Mouse(0, true, F(1), F(2)); break;
                case "up": Mouse(0, false, F(1), F(2)); break;
                case "pinch":
                case "pinchmove": Mouse(1, true, F(1), F(2)); break;
                case "pinchup": Mouse(1, false, F(1), F(2)); break;
                case "camera":
                    PhoneCamera.transform.position = new Vector3(F(1), F(2), F(3));
                    // Rotation needs all three angles, seven tokens in all; camera 0 0 0 10 20
                    // sets only the position.
                    if (a.Length > 6)
                    {
                        PhoneCamera.transform.localEulerAngles = new Vector3(F(4), F(5), F(6));
                    }
                    Step();
                    break;
                // Only the path is stored and no frame runs; the file is read when
                // Microphone.Start is next called.
                case "mic": Microphone.inputFile = Path.GetFullPath(a[1]); break;
                case "tree": Console.Write(Tree(a.Length > 1 ? a[1] : null)); break;
                default: Console.WriteLine("unknown command " + a[0]); break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is IOException)
        {
            // Only argument, format, index and I/O errors are reported here; Find's missing-object
            // error is an ArgumentException.
            Console.WriteLine("error: " + e.Message);
        }
    }

    /// <summary>A press on UI: the press frame and the release frame, with the event system told the pointer is on UI.</summary>
    void Press(Vector3 down, Vector3 up, Action onDown, Action onUp)
    {
        // For both frames the event system reports the pointer as over UI; each callback runs
        // after its input is set and before its frame.
        EventSystem.current.pointerOverUI = true;
        Input.mousePosition = down;
        Input.SetMouseButton(0, true);
        onDown();
        Step();
        Input.mousePosition = up;
        Input.SetMouseButton(0, false);
        onUp();
        Step();
        EventSystem.current.pointerOverUI = false;
    }

    /// <summary>A finger on the 3D scene: button 0 for one finger, button 1 for the two-finger gesture; runs one frame.</summary>
    public void Mouse(int button, bool held, float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetMouseButton(button, held);
        Step();
    }

    /// <summary>The object at a scene path of names from a root; "Name#N" takes the N-th child of that name.</summary>
    public GameObject Find(string path)
    {
        // Each path part is matched among the current level, starting from the roots; #N counts
        // from zero among same-named siblings, so Canvas/Button#1 is the second Button under
        // Canvas. A count past the end or a negative count gives null and the ArgumentException
        // below, and a non-numeric N throws FormatException.
        var level = Engine.Roots.Select(r => r.transform).ToList();
        Transform found = null;
        foreach (var part in path.Split('/'))
        {
            var name = part.Split('#');
            found = level.Where(t => t.name == name[0]).ElementAtOrDefault(name.Length > 1 ? int.Parse(name[1]) : 0);
            if (found == null)
            {
                throw new ArgumentException("no object at " + path);
            }
            level = Enumerable.Range(0, found.childCount).Select(found.GetChild).ToList();
        }
        return found.gameObject;
    }

    /// <summary>What the screen would show: each object with its state, pose and the values a player sees.</summary>
    public string Tree(string path = null)
    {
        var text = new StringBuilder();
        foreach (var root in path == null ? Engine.Roots.ToArray() : new[] { Find(path) })
        {
            Print(root.transform, 0, text);
        }
        return text.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder text)
    {
        // Two spaces per depth, then the name, (off) when the object itself is inactive, and the
        // world pose and scale, whose vectors print with two decimals.
        text.Append(' ', depth * 2).Append(t.name).Append(t.gameObject.activeSelf ? "" : " (off)")
            .Append(" pos=").Append(t.position).Append(" rot=").Append(t.eulerAngles).Append(" scale=").Append(t.lossyScale);
        foreach (var component in t.GetComponents<Component>())
        {
            text.Append(Describe(component));
        }
        text.AppendLine();
        for (var i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), depth + 1, text);
        }
    }

    /// <summary>
    /// Transform adds nothing because the pose is already printed. Text escapes newlines so each
    /// object stays on one line. TrailRenderer comes before Renderer, which would otherwise match
    /// it first; components with no case print only their type name.
    /// </summary>
    static string Describe(Component c)
    {
        switch (c)
        {
            case Transform _: return "";
            case Text t: return " Text(\"" + t.text.Replace("\n", "\\n") + "\" " + t.color + ")";
            case Image i: return " Image(" + i.color + " fill=" + i.fillAmount + (i.sprite != null ? " sprite=" + i.sprite.name : "") + ")";
            case TrailRenderer r: return " Trail(points=" + r.positionCount + " texture=" + r.sharedMaterial.mainTexture + ")";
            case Renderer r: return " Renderer(" + r.sharedMaterial.color + (r.enabled ? "" : " hidden") + ")";
            case MeshFilter f: return " Mesh(vertices=" + f.mesh.vertexCount + ")";
            default: return " " + c.GetType().Name;
        }
    }
}
