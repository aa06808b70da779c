// Stand-in for the Unity engine: Resources, read from the Resources folder beside the build. A
// sprite is a PNG; LoadAll splits a PNG into square frames as tall as the image; a clip is a PCM
// WAV. A missing asset is null (LoadAll: empty). The same path gives the same object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]>();

        internal static void Reset() { loaded.Clear(); sheets.Clear(); }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset)) return asset;
            string file = Path.Combine(root, path);
            if (File.Exists(file + ".png")) asset = LoadAll<Sprite>(path)[0];
            else if (File.Exists(file + ".wav")) asset = ReadWav(file + ".wav");
            if (asset != null) asset.name = Path.GetFileName(path);
            return loaded[path] = asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Only sprites are loaded here; for any other type the result is empty, whereas Unity
            // loads all assets of the requested type at the path.
            if (typeof(T) != typeof(Sprite)) return new T[0];
            if (!sheets.TryGetValue(path, out Sprite[] frames))
            {
                string file = Path.Combine(root, path) + ".png";
                frames = new Sprite[0];
                if (File.Exists(file))
                {
                    Texture2D texture = ReadPng(file);
                    int count = Math.Max(1, texture.width / texture.height);
                    frames = Enumerable.Range(0, count).Select(i => Sprite.Create(Path.GetFileName(path) + "_" + i, texture, i, count)).ToArray();
                }
                sheets[path] = frames;
            }
            return frames.Cast<T>().ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            // Loads synchronously and is done before it returns; in Unity the request loads in the
            // background and completes later.
            return new ResourceRequest { asset = Load(path), isDone = true };
        }

        /// <summary>
        /// Does nothing here; Unity unloads the asset from memory.
        /// </summary>
        public static void UnloadAsset(Object asset) { }

        static Texture2D ReadPng(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int Int(int at) { return b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]; }
            return new Texture2D(Int(16), Int(20)) { name = Path.GetFileNameWithoutExtension(file) };
        }

        static AudioClip ReadWav(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int rate = BitConverter.ToInt32(b, 24), channels = BitConverter.ToInt16(b, 22), bits = BitConverter.ToInt16(b, 34);
            int at = 12;
            while (at + 8 <= b.Length && System.Text.Encoding.ASCII.GetString(b, at, 4) != "data") at += 8 + BitConverter.ToInt32(b, at + 4);
            int samples = BitConverter.ToInt32(b, at + 4) / (channels * bits / 8);
            return new AudioClip { frequency = rate, length = (float)samples / rate };
        }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
