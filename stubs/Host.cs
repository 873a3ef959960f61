// Stand-in for what the Unity player does around the scripts, driven by example/ and tests/: scenes built in
// code, prefab assets, the frame loop, input, the PlayerPrefs file, application pause and quit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>The build delegate makes the scene's objects; no message goes out while it runs. Then Awake and
        /// OnEnable go to every active object's behaviours; Start comes before their first Update.</summary>
        public static void RegisterScene(int buildIndex, Action build) => Engine.scenes[buildIndex] = build;
        /// <summary>Loads now (the old scene's objects are destroyed, DontDestroyOnLoad ones stay).</summary>
        public static void LoadScene(int buildIndex) => Engine.LoadScene(buildIndex);
        public static int ActiveScene => Engine.activeScene;

        /// <summary>A new asset root: in no scene, never gets messages, never found, survives loads. Objects parented
        /// under it become assets too. Instantiate puts its clones in the loaded scene.</summary>
        public static GameObject NewPrefab(string name) => new GameObject(name, Kind.Asset);
        public static void RegisterResource(string path, Object asset) => Resources.assets[path] = asset;

        public static float Step { get; set; } = 0.02f;
        /// <summary>One frame of Step seconds: Start, physics, Update, coroutines, end of frame, destroys, scene load.</summary>
        public static void Frame() => Engine.Frame(Step);
        /// <summary>Frames until that much real time has passed (game time follows Time.timeScale).</summary>
        public static void Wait(float seconds)
        {
            double end = Time.realTime + seconds - Step * 1e-3;
            while (Time.realTime < end) Frame();
        }
        public static float RealTime => (float)Time.realTime;

        public static void MouseDown(Vector3 pos) { Input.down = true; Input.mousePosition = pos; }
        public static void MouseUp(Vector3 pos) { Input.up = true; Input.mousePosition = pos; }
        public static void KeyDown(KeyCode key) => Input.keys.Add(key);

        /// <summary>Setting it forgets the prefs in memory and reads that file (if it exists).</summary>
        public static string PrefsPath { get => PlayerPrefs.path; set => PlayerPrefs.Load(value); }
        /// <summary>Every stored key with its value as text (ints in decimal), in key order.</summary>
        public static IEnumerable<KeyValuePair<string, string>> Prefs()
        {
            foreach (var kv in new List<KeyValuePair<string, object>>(PlayerPrefs.data))
                yield return new KeyValuePair<string, string>(kv.Key, PlayerPrefs.Text(kv.Value));
        }

        public static void Pause(bool paused) { foreach (var g in Active()) Engine.SendAll(g, "OnApplicationPause", paused); }
        public static void Quit()
        {
            foreach (var g in Active()) Engine.SendAll(g, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static List<GameObject> Active()
        {
            var list = new List<GameObject>();
            if (Engine.Running) foreach (var g in Engine.objects) if (g.Live && g.activeInHierarchy) list.Add(g);
            return list;
        }

        /// <summary>Forgets everything: scenes, objects (they count as destroyed), prefabs, resources, time, input,
        /// prefs in memory (and PrefsPath), the random seed; ads and billing stand-ins back to their defaults.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Resources.assets.Clear();
            PlayerPrefs.Load(null);
            Time.Reset();
            Input.Reset();
            Camera.Reset();
            Physics2D.Reset();
            Random.InitState(Random.DefaultSeed);
            Step = 0.02f;
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            GoogleMobileAds.Api.InterstitialAd.ShownCount = 0;
            Purchasing.UnityPurchasing.PayForTests = false;
        }

        /// <summary>The loaded scene's objects and DontDestroyOnLoad ones, inactive included, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var g in Engine.objects.ToArray()) if (g.Live) yield return g;
        }

        /// <summary>Like GameObject.Find, inactive objects included.</summary>
        public static GameObject FindAny(string name)
        {
            foreach (var g in Engine.objects) if (g.Live && g.name == name) return g;
            return null;
        }
    }
}
