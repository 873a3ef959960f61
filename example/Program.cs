// Does Unity's part: registers prefabs and scenes, loads scene 0, then reads typed commands from
// standard input and prints what the screen shows.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string prefs = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PREFS_PATH");
        if (string.IsNullOrEmpty(prefs)) prefs = Path.Combine(AppContext.BaseDirectory, "player.prefs");
        Driver d = Boot(prefs);
        bool echo = Console.IsInputRedirected;
        Console.WriteLine("prefs " + Path.GetFullPath(prefs));
        Console.WriteLine(d.Execute("show"));
        string line;
        while (!d.Done && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            if (echo) Console.WriteLine("> " + line);
            Console.WriteLine(d.Execute(line));
        }
        // The end of input quits as "quit" does.
        if (!d.Done) Console.WriteLine(d.Execute("quit"));
        return 0;
    }

    public static Driver Boot(string prefsPath)
    {
        Host.Reset();
        FreshStatics();
        Host.PrefsPath = prefsPath;
        Prefabs.Register();
        Scenes.Register();
        Host.LoadScene(0);
        return new Driver();
    }

    /// <summary>
    /// A new launch starts the game's statics afresh, as a new process would (numbers, flags, instances,
    /// the billing connection), so that Boot can be called again in one process.
    /// </summary>
    static void FreshStatics()
    {
        foreach (var t in typeof(MenuController).Assembly.GetTypes())
        {
            if (t == typeof(DataString)) continue;
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (f.IsLiteral || f.IsInitOnly || !(ft.IsPrimitive || ft.IsEnum || ft.IsInterface || typeof(UnityEngine.Object).IsAssignableFrom(ft))) continue;
                f.SetValue(null, ft.IsValueType ? Activator.CreateInstance(ft) : null);
            }
        }
    }
}
