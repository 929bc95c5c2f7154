// Stand-in for the Unity engine: reads the plain asset formats of bundles and Resources. Not the engine.
// .prefab = JSON tree { "name", "layer", "tag", "active", "components": [ "Slider" | { "type": "Text", field: value } ],
// "children": [...] } (a field holding an asset is written in place: a Mesh by its fields, a Material as in .mat plus
// "name"); .mat = JSON { "shader", "color": [r,g,b,a], "renderQueue" }; .png/.jpg/.sprite = blank
// placeholder (Texture2D + Sprite; the file may hold "width height"); .shader = Shader (the file may hold its name);
// .controller = RuntimeAnimatorController (see there); .ttf/.otf = Font; .unity = a scene for SceneManager (a JSON array of root objects as in .prefab);
// .navmesh = NavMeshData (its fields in JsonUtility's form); anything else = TextAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static partial class AssetFormats
    {
        static GameObject _prefabHolder;
        static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        public static IEnumerable<Object> Read(string entry, byte[] bytes)
        {
            string name = Path.GetFileNameWithoutExtension(entry);
            switch (Path.GetExtension(entry).ToLowerInvariant())
            {
                case ".prefab":
                    using (var doc = JsonDocument.Parse(bytes))
                        return new Object[] { Prefab(doc.RootElement, name) };
                case ".mat":
                    using (var doc = JsonDocument.Parse(bytes))
                        return new Object[] { Mat(doc.RootElement, name) };
                case ".png":
                case ".jpg":
                case ".tga":
                case ".sprite":
                    var tex = Blank(bytes, name);
                    return new Object[] { tex, new Sprite(name, new Rect(0, 0, tex.width, tex.height)) };
                case ".shader":
                    string shaderName = Encoding.UTF8.GetString(bytes).Trim();
                    return new Object[] { new Shader(shaderName.Length > 0 ? shaderName : name) };
                case ".navmesh":
                    var nav = new AI.NavMeshData { name = name };
                    JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(bytes), nav);
                    return new Object[] { nav };
                case ".controller":
                    return new Object[] { new RuntimeAnimatorController(name, bytes) };
                case ".ttf":
                case ".otf":
                    return new Object[] { new Font(name) };
                case ".unity":
                    // a scene: loadable by name from now on; the bundle holds no asset for it
                    SceneManagement.SceneManager.files[name] = Encoding.UTF8.GetString(bytes);
                    return new Object[0];
                default:
                    return new Object[] { new TextAsset(name, bytes) };
            }
        }

        static Texture2D Blank(byte[] bytes, string name)
        {
            int w = 32, h = 32;
            var parts = Encoding.UTF8.GetString(bytes).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 2 && int.TryParse(parts[0], out int pw) && int.TryParse(parts[1], out int ph)) { w = pw; h = ph; }
            var tex = new Texture2D(w, h) { name = name };
            tex.SetPixels(Enumerable.Repeat(Color.white, w * h).ToArray());
            return tex;
        }

        static Material Mat(JsonElement root, string name)
        {
            var mat = new Material(root.TryGetProperty("shader", out var s) ? Shader.Find(s.GetString()) : null) { name = name };
            if (root.TryGetProperty("color", out var c)) mat.color = (Color)Convert(c, typeof(Color));
            if (root.TryGetProperty("renderQueue", out var q)) mat.renderQueue = q.GetInt32();
            return mat;
        }

        // prefab assets live under a hidden inactive holder: not in the scene, not awake, cloned by Instantiate
        static GameObject Prefab(JsonElement node, string name)
        {
            if (_prefabHolder == null)
            {
                _prefabHolder = new GameObject("PrefabAssets");
                _prefabHolder.SetActive(false);
                GameObject.all.Remove(_prefabHolder);
            }
            return Node(node, name, _prefabHolder.transform);
        }

        static GameObject Node(JsonElement node, string name, Transform parent)
        {
            var go = new GameObject(node.TryGetProperty("name", out var n) ? n.GetString() : name);
            GameObject.all.Remove(go);
            go.transform.SetParent(parent, false);
            if (node.TryGetProperty("layer", out var layer))
                go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
            if (node.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
            if (node.TryGetProperty("components", out var comps))
            {
                foreach (var c in comps.EnumerateArray())
                {
                    string typeName = c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString();
                    // A component type listed twice fills one component here, because an existing
                    // one is reused, while a Unity prefab can hold several components of the same
                    // type.
                    var comp = go.GetComponent(FindType(typeName)) ?? go.AddComponent(FindType(typeName));
                    if (c.ValueKind == JsonValueKind.Object)
                        foreach (var p in c.EnumerateObject())
                            if (p.Name != "type") SetMember(comp, p.Name, p.Value);
                }
            }
            if (node.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Node(child, "GameObject", go.transform);
            if (node.TryGetProperty("active", out var active) && !active.GetBoolean()) go.SetActive(false);
            return go;
        }

        static Type FindType(string name)
        {
            if (_types.TryGetValue(name, out var t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } })
                .FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
            if (t == null) throw new InvalidDataException("prefab component type not found: " + name);
            return _types[name] = t;
        }

        static void SetMember(object target, string name, JsonElement value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var prop = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (prop != null && prop.CanWrite) { prop.SetValue(target, Convert(value, prop.PropertyType)); return; }
                var field = type.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (field != null) { field.SetValue(target, Convert(value, field.FieldType)); return; }
            }
            throw new InvalidDataException("prefab field not found: " + target.GetType().Name + "." + name);
        }

        static object Convert(JsonElement v, Type type)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.GetString();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] f = v.EnumerateArray().Select(e => e.ValueKind == JsonValueKind.Number ? e.GetSingle() : 0f).ToArray();
                float At(int i) => i < f.Length ? f[i] : 0f;
                if (type == typeof(Vector2)) return new Vector2(At(0), At(1));
                if (type == typeof(Vector3)) return new Vector3(At(0), At(1), At(2));
                if (type == typeof(Vector4)) return new Vector4(At(0), At(1), At(2), At(3));
                if (type == typeof(Quaternion)) return new Quaternion(At(0), At(1), At(2), At(3));
                if (type == typeof(Color)) return new Color(At(0), At(1), At(2), f.Length > 3 ? f[3] : 1f);
                if (type == typeof(Rect)) return new Rect(At(0), At(1), At(2), At(3));
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();
                return JsonUtility.Collection(type, elem, v.EnumerateArray().Select(e => Convert(e, elem)).ToList());
            }
            if (v.ValueKind == JsonValueKind.Object && type == typeof(Material))
                return Mat(v, v.TryGetProperty("name", out var n) ? n.GetString() : "");
            if (v.ValueKind == JsonValueKind.Object && (type == typeof(Mesh) || !typeof(Object).IsAssignableFrom(type)))
            {
                object o = Activator.CreateInstance(type, true);
                foreach (var p in v.EnumerateObject()) SetMember(o, p.Name, p.Value);
                return o;
            }
            throw new InvalidDataException("prefab value not supported for " + type.Name + ": " + v);
        }
    }
}
