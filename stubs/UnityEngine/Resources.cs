// Stand-in for UnityEngine's Resources and TextAsset (Unity engine, not available here): a TextAsset
// is the file at that path (any extension) under "Resources" beside the binaries; absent data gives
// null. Other asset types (the art is missing) load as a blank placeholder of the asked type; a
// GameObject is a Player.Prefab.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        // As Unity (2017.1 and later): an asset made from text at run time.
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string name = Path.GetFileName(path);
            if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset))
            {
                string file = Find(path);
                return file == null ? null : new TextAsset { name = name, text = File.ReadAllText(file) };
            }
            if (systemTypeInstance == typeof(GameObject)) return Player.Prefab(name);
            if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return Player.Prefab(name).AddComponent(systemTypeInstance);
            Object blank = Player.Blank(systemTypeInstance);
            if (!(blank is null)) blank.name = name;
            return blank;
        }

        public static void UnloadAsset(Object assetToUnload) { }

        static string Find(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (File.Exists(full)) return full;
            if (!Directory.Exists(dir)) return null;
            string[] found = Directory.GetFiles(dir, file + ".*");
            Array.Sort(found, StringComparer.Ordinal);
            foreach (string f in found)
                if (Path.GetFileNameWithoutExtension(f) == file) return f;
            return null;
        }
    }
}
