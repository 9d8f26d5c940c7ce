// Stand-in for Unity's UnityEngine.Resources, written for this project: not Unity's code.
// Reads assets/Resources: <path>.txt/.csv (TextAsset) and <path>.json (a ScriptableObject or a prefab, see ResourceReader).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        // The same instance for each Load of a path, as Unity gives.
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        internal static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset)) return LoadText(path);
            string file = Existing(path, ".json");
            if (file == null) return null;
            if (!s_Cache.TryGetValue(path, out Object asset))
            {
                try
                {
                    asset = ResourceReader.Read(path, file, loaded => s_Cache[path] = loaded);
                }
                catch
                {
                    s_Cache.Remove(path);
                    throw;
                }
                s_Cache[path] = asset;
            }
            // A prefab answers for its root's components too, as Unity's Load<SomeComponent> does.
            if (asset is GameObject root && typeof(Component).IsAssignableFrom(type)) return root.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static TextAsset LoadText(string path)
        {
            string key = "text:" + path;
            if (s_Cache.TryGetValue(key, out Object cached)) return (TextAsset)cached;
            string file = Existing(path, ".txt") ?? Existing(path, ".csv") ?? Existing(path, ".json");
            if (file == null) return null;
            var asset = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            s_Cache[key] = asset;
            return asset;
        }

        private static string Existing(string path, string extension)
        {
            string folder = Folder();
            if (folder == null) return null;
            string file = Path.Combine(folder, path.Replace('/', Path.DirectorySeparatorChar) + extension);
            return File.Exists(file) ? file : null;
        }

        // UNITY_RESOURCES_PATH, else the first "assets/Resources" found walking up from the program's folder.
        private static string Folder()
        {
            string configured = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
            if (!string.IsNullOrEmpty(configured)) return configured;
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "assets", "Resources");
                if (Directory.Exists(candidate)) return candidate;
            }
            return null;
        }

        // Blank stand-ins for plain assets (Sprite, AudioClip ...) that have no file, one per path and type.
        internal static Object Blank(string path, Type type)
        {
            string key = "blank:" + type.FullName + ":" + path;
            if (!s_Cache.TryGetValue(key, out Object blank))
            {
                blank = (Object)Activator.CreateInstance(type, true);
                blank.name = Path.GetFileName(path);
                s_Cache[key] = blank;
            }
            return blank;
        }

        internal static void Reset() => s_Cache.Clear();
    }
}
