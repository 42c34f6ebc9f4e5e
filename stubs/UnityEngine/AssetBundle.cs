// Stand-in for the game engine's asset bundles. A bundle file here is a small JSON text of this
// stand-in's own format:
//   { "assets": [ { "name": "assets/x/name.prefab", "root": NODE } ] }
//   NODE = { "name", "tag", "layer", "active", "position": [x,y,z], "euler": [x,y,z], "scale": [x,y,z],
//            "components": [ { "type": "TypeName", "enabled": true, "fields": { "field": value } } ],
//            "children": [ NODE ] }
// A field value is JSON for the field's type; a string "@path" is a reference to the object at that
// path inside the same asset ("@" alone is the asset's root), or to its component of the field's
// type. Meshes and textures are not part of it: art is blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly List<(string name, GameObject root)> assets = new List<(string, GameObject)>();

        public Object mainAsset => assets.Count > 0 ? assets[0].root : null;

        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
        /// <summary>
        /// The bundle is loaded before the request is returned, so isDone is already true, unlike
        /// Unity, where the request finishes on a later frame.
        /// </summary>
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) =>
            new AssetBundleCreateRequest { assetBundle = LoadFromFile(path), isDone = true, progress = 1f };
        public static AssetBundle[] GetAllLoadedAssetBundles() => loaded.ToArray();
        internal static void UnloadAll() => loaded.Clear();

        internal static AssetBundle LoadFromMemory(byte[] data)
        {
            JObject json;
            try { json = JObject.Parse(Encoding.UTF8.GetString(data)); }
            catch (Exception) { Debug.LogError("Failed to read data for the AssetBundle"); return null; }
            var bundle = new AssetBundle();
            bool building = EngineHost.Building;
            EngineHost.Building = true;
            foreach (JObject a in json["assets"] ?? new JArray())
            {
                var refs = new List<Action<GameObject>>();
                var root = Build((JObject)a["root"], null, refs);
                foreach (var r in refs) r(root);
                EngineHost.RemoveRoot(root);
                bundle.name = bundle.name.Length == 0 ? root.name : bundle.name;
                bundle.assets.Add((((string)a["name"] ?? root.name).ToLowerInvariant(), root));
            }
            EngineHost.Building = building;
            // The same file can be loaded again here as a second bundle, unlike Unity, which
            // refuses a bundle whose contents are already loaded.
            loaded.Add(bundle);
            return bundle;
        }

        public string[] GetAllAssetNames() => assets.Select(a => a.name).ToArray();
        /// <summary>
        /// The type argument is ignored: whatever type is asked for, the stored root GameObject (or
        /// null) comes back, unlike Unity, which returns only an asset of the asked type.
        /// </summary>
        public Object LoadAsset(string name, Type type) => assets.FirstOrDefault(a => a.name == name.ToLowerInvariant()).root;
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public AssetBundleRequest LoadAssetAsync(string name, Type type) =>
            new AssetBundleRequest { asset = LoadAsset(name, type), isDone = true, progress = 1f };
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));
        /// <summary>
        /// The flag is ignored, so objects already taken from the bundle stay alive, unlike Unity,
        /// where Unload(true) destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            loaded.Remove(this);
            assets.Clear();
            destroyed = true;
        }

        static Vector3 Vec(JToken t, Vector3 fallback) => t is JArray a ? new Vector3((float)a[0], (float)a[1], (float)a[2]) : fallback;

        static GameObject Build(JObject node, Transform parent, List<Action<GameObject>> refs)
        {
            var go = new GameObject((string)node["name"] ?? "GameObject") { tag = (string)node["tag"] ?? "Untagged", layer = (int?)node["layer"] ?? 0 };
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = Vec(node["position"], Vector3.zero);
            go.transform.localEulerAngles = Vec(node["euler"], Vector3.zero);
            go.transform.localScale = Vec(node["scale"], Vector3.one);
            foreach (JObject c in node["components"] ?? new JArray())
            {
                var type = FindType((string)c["type"]);
                if (type == null) { Debug.LogWarning("The referenced script on this Behaviour is missing: " + c["type"]); continue; }
                var comp = go.AddComponent(type);
                if (comp is Behaviour b && c["enabled"] != null) b.enabled = (bool)c["enabled"];
                foreach (var f in (JObject)c["fields"] ?? new JObject())
                {
                    var field = type.GetField(f.Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (field == null) continue;
                    if (f.Value.Type == JTokenType.String && ((string)f.Value).StartsWith("@"))
                    {
                        var path = ((string)f.Value).Substring(1);
                        refs.Add(root => field.SetValue(comp, Resolve(root, path, field.FieldType)));
                    }
                    else if (field.FieldType == typeof(Vector3)) field.SetValue(comp, Vec(f.Value, Vector3.zero));
                    else field.SetValue(comp, f.Value.ToObject(field.FieldType));
                }
            }
            foreach (JObject child in node["children"] ?? new JArray()) Build(child, go.transform, refs);
            if ((bool?)node["active"] == false) go.SetActive(false);
            return go;
        }

        static object Resolve(GameObject root, string path, Type type)
        {
            var t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) return null;
            if (type == typeof(GameObject)) return t.gameObject;
            return t.gameObject.GetComponent(type);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        /// <summary>Scans the loaded assemblies once per type name, not once per component.</summary>
        static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out var type))
                types[name] = type = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                    .FirstOrDefault(t => typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name));
            return type;
        }
    }
}
