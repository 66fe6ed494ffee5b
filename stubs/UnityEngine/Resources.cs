// Stand-in for Unity's Resources and WWW (part of the engine stand-in). Resources are files under the build
// output's Resources/ folder: prefabs in the plain text format described in the README (<path>.prefab), and
// images (<path>.png) for sprites and textures.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
        static string Root => Path.Combine(Application.dataPath, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            var key = type.Name + ":" + path;
            if (!s_Loaded.TryGetValue(key, out var asset))
            {
                // Any type other than GameObject is read from a .png here, while Unity's
                // Resources.Load finds an asset of any imported type by path.
                var file = Path.Combine(Root, path + (type == typeof(GameObject) ? ".prefab" : ".png"));
                if (!File.Exists(file))
                {
                    // Unity's Load returns null quietly for a missing asset, but this stub also
                    // writes a log line.
                    Debug.Log("Resources.Load: no " + type.Name + " at " + path);
                    return null;
                }
                asset = type == typeof(GameObject) ? Prefab.Read(file) : Image(file, type);
                s_Loaded[key] = asset;
            }
            return asset;
        }

        /// <summary>A texture of the PNG's size (its header), or a sprite of it.</summary>
        static Object Image(string file, Type type)
        {
            var header = File.ReadAllBytes(file);
            int Size(int at) => header[at] << 24 | header[at + 1] << 16 | header[at + 2] << 8 | header[at + 3];
            // Only the width and height are read, from the big-endian fields at bytes 16 and 20 of
            // the PNG header; unlike Unity, the texture holds no pixels.
            var texture = new Texture2D(Size(16), Size(20)) { name = Path.GetFileNameWithoutExtension(file) };
            return type == typeof(Sprite) ? new Sprite { name = texture.name, texture = texture } : texture;
        }

        /// <summary>
        /// Drops every cached asset, used or not, so the next Load reads the file again and gives a
        /// new object; Unity unloads only assets nothing references, and returns an operation to
        /// wait on.
        /// </summary>
        public static void UnloadUnusedAssets() => s_Loaded.Clear();
    }

    /// <summary>Reads a prefab file: an object a line, indented two spaces a level, with '+Type key=value' component lines.</summary>
    static class Prefab
    {
        static readonly Regex s_Token = new Regex("\\S+?=\"(?:[^\"\\\\]|\\\\.)*\"|\\S+");

        public static GameObject Read(string file)
        {
            var stack = new List<GameObject>();
            var values = new List<(Component, string, string)>();
            foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
            {
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var tokens = s_Token.Matches(line).Select(m => m.Value).ToList();
                var pairs = tokens.Skip(1).Select(t => t.Split('=', 2)).ToList();
                if (tokens[0].StartsWith("+"))
                {
                    var component = stack[depth - 1].AddComponent(FindType(tokens[0].Substring(1)));
                    values.AddRange(pairs.Select(p => (component, p[0], p[1])));
                    continue;
                }
                var obj = new GameObject(tokens[0], pairs.Any(p => p[0] == "rect"), false);
                stack.RemoveRange(depth, stack.Count - depth);
                obj.transform.AttachTo(depth > 0 ? stack[depth - 1].transform : null);
                stack.Add(obj);
                foreach (var p in pairs)
                {
                    SetFlag(obj, p[0], p.Length > 1 ? p[1] : null);
                }
            }
            foreach (var (component, key, value) in values)
            {
                Set(component, key, value, stack[0]);
            }
            return stack[0];
        }

        static void SetFlag(GameObject obj, string flag, string value)
        {
            var t = obj.transform;
            switch (flag)
            {
                case "off": obj.m_ActiveSelf = false; break;
                case "layer": obj.layer = int.TryParse(value, out var n) ? n : LayerMask.NameToLayer(value); break;
                case "tag": obj.tag = value; break;
                case "rect": ((RectTransform)t).sizeDelta = (Vector3)Convert(value, typeof(Vector3), null); break;
                case "pos": t.localPosition = (Vector3)Convert(value, typeof(Vector3), null); break;
                case "rot": t.localEulerAngles = (Vector3)Convert(value, typeof(Vector3), null); break;
                case "scale": t.localScale = value.Contains(',') ? (Vector3)Convert(value, typeof(Vector3), null) : Vector3.one * float.Parse(value, CultureInfo.InvariantCulture); break;
            }
        }

        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
            .First(t => t.Name == name && typeof(Component).IsAssignableFrom(t));

        /// <summary>Sets a field or property by name; a dotted key sets a member of a member.</summary>
        static void Set(object target, string key, string value, GameObject root)
        {
            var dot = key.IndexOf('.');
            var name = dot < 0 ? key : key.Substring(0, dot);
            var field = Engine.Fields(target.GetType()).FirstOrDefault(f => f.Name == name);
            var property = field == null ? target.GetType().GetProperty(name) : null;
            var type = field?.FieldType ?? property.PropertyType;
            if (dot >= 0)
            {
                Set(field != null ? field.GetValue(target) : property.GetValue(target), key.Substring(dot + 1), value, root);
                return;
            }
            Engine.SetField(target, name, Convert(value, type, root));
        }

        static object Convert(string value, Type type, GameObject root)
        {
            if (value.StartsWith("@"))
            {
                var obj = value.Length == 1 ? root : root.transform.Find(value.Substring(1)).gameObject;
                return type == typeof(GameObject) ? obj : obj.GetComponent(type);
            }
            if (type == typeof(string))
            {
                return Regex.Unescape(value.Trim('"'));
            }
            if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type))
            {
                return Resources.Load(value, type);
            }
            if (type == typeof(bool) || type.IsPrimitive)
            {
                return type == typeof(bool) ? bool.Parse(value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            var f = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var v = new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
        }
    }

    /// <summary>Reads file:// and jar:file://package!/entry URLs at once (the package is the build output folder).</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            var path = url.StartsWith("jar:file://") ? url.Substring(11).Replace("!/", "/") : url.Substring(7);
            bytes = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
            error = File.Exists(path) ? null : "not found: " + path;
        }

        public bool isDone => true;
        public byte[] bytes { get; }
        public string error { get; }
        public void Dispose() { }
    }
}
