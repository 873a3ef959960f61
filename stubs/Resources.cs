// Stand-in for Unity's Resources folder and its asset types TextAsset and Sprite: assets the host
// registered by path (prefabs), text files from the program's Resources folder, blank placeholder sprites.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    /// <summary>A blank placeholder image; only its name tells what it shows.</summary>
    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        /// <summary>A registered asset; else a TextAsset from &lt;folder&gt;/&lt;path&gt;.xml|.txt|.json; else, for a
        /// Sprite, a placeholder named after the path (the same object every time).</summary>
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var a) && type.IsInstanceOfType(a)) return a;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                if (assets.TryGetValue("text:" + path, out var t)) return t;
                foreach (var ext in new[] { ".xml", ".txt", ".json" })
                {
                    var file = Path.Combine(Folder, path + ext);
                    if (File.Exists(file)) return assets["text:" + path] = new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            if (type == typeof(Sprite))
            {
                if (!assets.TryGetValue("sprite:" + path, out var s)) assets["sprite:" + path] = s = new Sprite(path);
                return s;
            }
            return null;
        }
    }
}
