// The typed commands of the console program (click, type, tap, press, release, key, wait, show,
// prefs, quit): each acts on the loaded scene like a player's finger, then reports what changed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each command acts on whatever scene Host holds at that moment, and its reply is the whole
/// report: a diff of two snapshots, a listing, or a one-line error. Done turns true only on quit.
/// </summary>
public class Driver
{
    /// <summary>
    /// Invariant culture makes "wait 1.5" and "tap 2.5 -1" parse with a decimal point whatever the
    /// machine's locale, and prints the game speed and rabbit positions the same way.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public bool Done { get; private set; }

    /// <summary>One frame, so that the loaded scene's Start has run.</summary>
    public Driver() { Host.Frame(); }

    /// <summary>
    /// The line is split at its first space into a lower-cased command and a trimmed argument, so
    /// "Click  Shop " gives cmd "click" and arg "Shop". show, prefs and quit only read or end, so
    /// they return at once. Every other command runs between two snapshots, and its reply is what
    /// changed unless Run reports an error. Any exception becomes a single "error: Type: message"
    /// line, so a failing command never ends the session.
    /// </summary>
    public string Execute(string line)
    {
        // A null line counts as empty, and an empty command falls through to Run's unknown-command
        // reply.
        line = (line ?? "").Trim();
        int sp = line.IndexOf(' ');
        string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
        string arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        try
        {
            if (cmd == "show") return Show();
            if (cmd == "prefs") return Prefs();
            if (cmd == "quit") { Host.Quit(); Done = true; return "bye"; }
            // The first snapshot has to come before Run, because Run already lets frames pass and
            // the diff needs the state from before the action.
            var before = Snap();
            string err = Run(cmd, arg);
            return err ?? Changes(before, Snap());
        }
        catch (Exception e)
        {
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary>
    /// Returns null on success and the message text otherwise. Every branch that acts lets at least
    /// one Host.Frame pass, so the scene's scripts react before the second snapshot.
    /// </summary>
    string Run(string cmd, string arg)
    {
        switch (cmd)
        {
            case "click":
                return Click(arg);
            case "type":
            {
                // Only the first space separates the field name from the text, so "type NameField
                // Mr Turtle" puts "Mr Turtle" into NameField; with no space the field is emptied.
                int sp = arg.IndexOf(' ');
                string name = sp < 0 ? arg : arg.Substring(0, sp), text = sp < 0 ? "" : arg.Substring(sp + 1);
                var f = Find<InputField>(name);
                if (f == null) return "no active input field " + name;
                f.text = text;
                // The frame after the assignment lets scripts that read the field pick up the new
                // value before the snapshot.
                Host.Frame();
                return null;
            }
            case "tap":
            case "press":
            case "release":
            {
                // tap sends down and then up, with a frame after each. press sends only the down
                // and release only the up, so a hold can span other commands such as wait.
                Vector3? p = Point(arg);
                if (p == null) return Missing(arg, "object");
                if (cmd != "release") { Host.MouseDown(p.Value); Host.Frame(); }
                if (cmd != "press") { Host.MouseUp(p.Value); Host.Frame(); }
                return null;
            }
            case "key":
                // Parsing ignores case, so "key escape" and "key Escape" both give KeyCode.Escape.
                if (!Enum.TryParse(arg, true, out KeyCode k)) return "unknown key " + arg;
                Host.KeyDown(k);
                Host.Frame();
                return null;
            case "wait":
                // Negative seconds are refused and zero is accepted.
                if (!float.TryParse(arg, NumberStyles.Float, Inv, out float s) || s < 0) return "wait needs seconds, e.g. wait 2";
                Wait(s);
                return null;
            default:
                return "unknown command '" + cmd + "' (click NAME, type NAME TEXT, tap NAME|X Y, press, release, key Escape, wait SECONDS, show, prefs, quit)";
        }
    }

    // ---- helpers for tests -------------------------------------------------------------------

    /// <summary>Active object by name, or by "Parent/Name" (any ancestor named Parent).</summary>
    public GameObject Find(string name)
    {
        // Returns the first active match in Host.SceneObjects order, skipping inactive objects of
        // the same name, or null when none is active.
        return Named(name).FirstOrDefault(g => g.activeInHierarchy);
    }

    /// <summary>
    /// Every active object of that name is tried, not only the first, so a name shared by a plain
    /// object and one that carries T still finds the component. Inactive matches are skipped even
    /// when they carry T.
    /// </summary>
    public T Find<T>(string name) where T : Component
    {
        foreach (var g in Named(name))
        {
            if (!g.activeInHierarchy) continue;
            var c = g.GetComponent<T>();
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>The click on the active button of that name (or on the button that holds the named
    /// object, such as a tutorial marker), then one frame. Returns null, or what went wrong.</summary>
    public string Click(string name)
    {
        // From each active match the search climbs through the parents and takes the nearest
        // Button that is enabled and interactable. For example, "click AchievementBadge" finds the
        // badge image and climbs to the Achievements button that holds it. The b == null test
        // stops the climb at the first usable button.
        Button b = null;
        foreach (var g in Named(name))
        {
            if (!g.activeInHierarchy) continue;
            for (Transform t = g.transform; t != null && b == null; t = t.parent)
            {
                var c = t.GetComponent<Button>();
                if (c != null && c.enabled && c.interactable) b = c;
            }
            // The first match that yields a button wins, and later objects of the same name are
            // not looked at.
            if (b != null) break;
        }
        if (b == null) return Missing(name, "button");
        // onClick is invoked directly, not through a pointer event, so a panel lying over the
        // button does not block the click.
        b.onClick.Invoke();
        Host.Frame();
        return null;
    }

    public void Wait(float seconds) { Host.Wait(seconds); }

    /// <summary>
    /// Splits at the last slash, and only when it comes after the first character.
    /// "MissionPanel/Play" needs Play to have some ancestor named MissionPanel, while "/Play" is
    /// looked up as a whole name. Results are yielded lazily in Host.SceneObjects order, active or
    /// not, and callers filter for activity themselves.
    /// </summary>
    IEnumerable<GameObject> Named(string name)
    {
        string parent = null;
        int slash = name.LastIndexOf('/');
        if (slash > 0) { parent = name.Substring(0, slash); name = name.Substring(slash + 1); }
        foreach (var g in Host.SceneObjects())
        {
            // The null test also drops destroyed objects, which Unity compares equal to null.
            if (g == null || g.name != name) continue;
            if (parent != null && !HasAncestor(g.transform, parent)) continue;
            yield return g;
        }
    }

    /// <summary>
    /// The search starts at the parent, so an object is never its own ancestor: "Play/Play" does
    /// not match a root object named Play.
    /// </summary>
    static bool HasAncestor(Transform t, string name)
    {
        for (t = t.parent; t != null; t = t.parent) if (t.name == name) return true;
        return false;
    }

    /// <summary>
    /// An empty name gets "which button?" or "which object?". A name that exists anywhere gets "is
    /// not active now", even when the object is active but has no usable button. Any other name is
    /// reported as unknown.
    /// </summary>
    string Missing(string name, string what)
    {
        if (name.Length == 0) return "which " + what + "?";
        return Named(name).Any() ? name + " is not active now" : "no " + what + " named '" + name + "'";
    }

    /// <summary>
    /// Exactly two numbers become a point with z = 0, so "3 -1.5" gives (3, -1.5, 0). Anything else
    /// is treated as an object name, so "tap 12" goes to mission node 12, not to a coordinate.
    /// Returns null when no active object has that name.
    /// </summary>
    Vector3? Point(string arg)
    {
        var p = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 2 && float.TryParse(p[0], NumberStyles.Float, Inv, out float x) && float.TryParse(p[1], NumberStyles.Float, Inv, out float y))
            return new Vector3(x, y, 0);
        var g = Find(arg);
        return g == null ? (Vector3?)null : g.transform.position;
    }

    // ---- what the screen shows ---------------------------------------------------------------

    static bool IsPanel(GameObject g)
    {
        // Lower-casing makes the test ignore case: "ShopPanel", "ItemTab" and "AchievementBadge"
        // count, while "TabItems" does not, since it only starts with tab. && binds tighter than
        // ||, so the Button requirement applies only to the two tutorial suffixes.
        string n = g.name.ToLowerInvariant();
        // Besides panels and tabs: the tutorial's OK button and the marks its hand points at.
        return n.Contains("panel") || n.EndsWith("tab") || n.EndsWith("popup") || n.EndsWith("badge")
            || (n.EndsWith("tut") || n.EndsWith("tutimg")) && g.GetComponent<Button>() != null;
    }

    /// <summary>
    /// Texts and marks are keyed by "parent/name" because many objects share bare names such as
    /// Info or Price; root objects keep the bare name. Two objects with the same parent name and
    /// the same own name still share a key, and the later one in the scan wins.
    /// </summary>
    static string Label(GameObject g)
    {
        var p = g.transform.parent;
        return p == null ? g.name : p.name + "/" + g.name;
    }

    /// <summary>
    /// Newlines become spaces and the text is cut to 90 characters: a 100-character text keeps its
    /// first 87 characters plus "...", exactly 90.
    /// </summary>
    static string Short(string s)
    {
        s = (s ?? "").Replace('\n', ' ');
        return s.Length > 90 ? s.Substring(0, 87) + "..." : s;
    }

    /// <summary>
    /// One picture of the screen: the scene index, the names of active panels in scan order, and
    /// the visible texts and changed sprites, both keyed by Label.
    /// </summary>
    class State
    {
        public int scene;
        public List<string> panels = new List<string>();
        public Dictionary<string, string> texts = new Dictionary<string, string>();
        public Dictionary<string, string> marks = new Dictionary<string, string>();
    }

    /// <summary>
    /// Only active objects are looked at. A Text counts when it is enabled and non-empty, but an
    /// InputField always counts, in brackets, so an empty field shows "[]" and a filled one
    /// "[Bob]". When one object has both, the field's entry replaces the Text's.
    /// </summary>
    State Snap()
    {
        var s = new State { scene = Host.ActiveScene };
        foreach (var g in Host.SceneObjects())
        {
            if (g == null || !g.activeInHierarchy) continue;
            if (IsPanel(g)) s.panels.Add(g.name);
            var t = g.GetComponent<Text>();
            if (t != null && t.enabled && !string.IsNullOrEmpty(t.text)) s.texts[Label(g)] = t.text;
            var f = g.GetComponent<InputField>();
            if (f != null) s.texts[Label(g)] = "[" + f.text + "]";
            // An image whose sprite a script has changed (on/off, select/selected, an avatar).
            var im = g.GetComponent<Image>();
            // A sprite named like its own object is taken as unchanged and left out.
            if (im != null && im.sprite != null && im.sprite.name != g.name) s.marks[Label(g)] = im.sprite.name;
        }
        return s;
    }

    /// <summary>
    /// Reports a scene switch, the panels opened and closed, and then the texts that are new or
    /// differ, up to 15 lines. Texts that disappeared are not listed. Except acts as a set
    /// difference, so a panel name that occurs twice is reported once. An empty report becomes
    /// "ok".
    /// </summary>
    static string Changes(State a, State b)
    {
        var sb = new StringBuilder();
        if (a.scene != b.scene) sb.AppendLine("scene " + a.scene + " -> " + b.scene);
        var opened = b.panels.Except(a.panels).ToList();
        var closed = a.panels.Except(b.panels).ToList();
        if (opened.Count > 0) sb.AppendLine("opened: " + string.Join(", ", opened));
        if (closed.Count > 0) sb.AppendLine("closed: " + string.Join(", ", closed));
        int n = 0;
        foreach (var kv in b.texts)
        {
            if (a.texts.TryGetValue(kv.Key, out string old) && old == kv.Value) continue;
            // n is counted before the test, so 15 texts print and the 16th change produces the
            // "..." line instead.
            if (++n > 15) { sb.AppendLine("  ..."); break; }
            sb.AppendLine("  " + kv.Key + ": " + Short(kv.Value));
        }
        // Only marks present in both snapshots with a different sprite are listed; a mark that
        // appears for the first time shows nowhere.
        foreach (var kv in b.marks)
            if (a.marks.TryGetValue(kv.Key, out string old) && old != kv.Value)
                sb.AppendLine("  " + kv.Key + ": [" + kv.Value + "]");
        return sb.Length == 0 ? "ok" : sb.ToString().TrimEnd();
    }

    /// <summary>
    /// A full listing rather than a diff. Scene 0 is labelled menu, 1 battle, and any other index
    /// tutorial battle. Scene 0 then adds the saved player data, and every other scene the live
    /// battle.
    /// </summary>
    public string Show()
    {
        var s = Snap();
        var sb = new StringBuilder();
        sb.AppendLine("scene " + s.scene + (s.scene == 0 ? " (menu)" : s.scene == 1 ? " (battle)" : " (tutorial battle)"));
        sb.AppendLine("panels: " + (s.panels.Count == 0 ? "-" : string.Join(", ", s.panels)));
        sb.AppendLine("texts:");
        foreach (var kv in s.texts) sb.AppendLine("  " + kv.Key + ": " + Short(kv.Value));
        if (s.scene == 0) Menu(sb); else Battle(sb);
        return sb.ToString().TrimEnd();
    }

    /// <summary>
    /// Reads the saved values straight from PlayerPrefs, plus MenuController's static fields and
    /// the panels MenuController holds.
    /// </summary>
    static void Menu(StringBuilder sb)
    {
        // Energy is shown against 30, and stars against 180, which is three grades for each of the
        // 60 missions.
        sb.AppendLine("player: " + PlayerPrefs.GetString(DataString.USERNAME)
            + "  energy " + PlayerPrefs.GetInt(DataString.ENERGY) + "/30"
            + "  coins " + PlayerPrefs.GetInt(DataString.COIN)
            + "  diamonds " + PlayerPrefs.GetInt(DataString.DIAMOND)
            + "  stars " + PlayerPrefs.GetInt(DataString.STAR) + "/180"
            + "  skill points " + PlayerPrefs.GetInt(DataString.SKILLPOINT)
            + "  bronze " + PlayerPrefs.GetInt(DataString.BRONZE)
            + " silver " + PlayerPrefs.GetInt(DataString.SILVER)
            + " gold " + PlayerPrefs.GetInt(DataString.GOLD));
        sb.AppendLine("missions passed " + PlayerPrefs.GetInt(DataString.TOTALMISSION)
            + "  chosen mission " + MenuController.currentMission + " grade " + MenuController.currentStar
            + "  tutorial step " + MenuController.tutcount);
        var mc = MenuController.mc;
        // Mission 1 is always listed. Any other mission i appears when the pref named by i
        // followed by DataString.UNLOCK is 1, with its star count attached when positive, for
        // example "1(3*) 2(1*) 3".
        var open = Enumerable.Range(1, 60).Where(i => i == 1 || PlayerPrefs.GetInt(i + DataString.UNLOCK) == 1)
            .Select(i => i + (PlayerPrefs.GetInt(i + DataString.STAR) > 0 ? "(" + PlayerPrefs.GetInt(i + DataString.STAR) + "*)" : ""));
        sb.AppendLine("open missions: " + string.Join(" ", open));
        sb.AppendLine("music " + (PlayerPrefs.GetInt(DataString.MUSIC) == 0 ? "off" : "on") + "  sound " + (PlayerPrefs.GetInt(DataString.SOUND) == 0 ? "off" : "on")
            + (mc != null && mc.avatar != null && mc.avatar.sprite != null ? "  avatar " + mc.avatar.sprite.name.Replace("avatar/", "") : ""));
        var mp = mc != null ? mc.missionInfoPanel : null;
        // Grades are listed only while the mission panel is open on its campaign info; each
        // grade's current animation on track 0 is mapped through Grade.
        if (mp != null && mp.gameObject.activeInHierarchy && mp.campainObj.activeSelf)
            sb.AppendLine("grades: " + string.Join(", ", mp.grades.Select(g => g.name + " " + Grade(g.AnimationState.GetCurrent(0)?.Animation.Name))));
        var ap = mc != null ? mc.ArmyPanel : null;
        // armys and displayArmys are filled in the same loop of MenuScene.BuildArmy, so the index
        // of the visible display picks the matching unit.
        var shown = ap != null && ap.gameObject.activeInHierarchy ? ap.displayArmys.FirstOrDefault(g => g.activeSelf) : null;
        if (shown != null)
        {
            string unit = ap.armys[ap.displayArmys.IndexOf(shown)].name;
            sb.AppendLine("army screen: " + unit + (PlayerPrefs.GetInt(unit + DataString.UNLOCK) == 1 ? " level " + PlayerPrefs.GetInt(unit + DataString.LEVEL) : " locked")
                + (mc.armySelect.Contains(unit) ? ", in the roster" : ""));
        }
        sb.AppendLine("items [" + PlayerPrefs.GetString(DataString.ITEM) + "]  skills [" + PlayerPrefs.GetString(DataString.SKILL)
            + "]  army [" + PlayerPrefs.GetString(DataString.ARMY) + "]");
        // The banner is kept in AdsController's private field "banner" and is read by reflection;
        // without an AdsController instance it counts as off.
        var banner = AdsController.Instance == null ? null
            : (GoogleMobileAds.Api.BannerView)typeof(AdsController).GetField("banner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AdsController.Instance);
        sb.AppendLine("ads: full-screen " + GoogleMobileAds.Api.InterstitialAd.ShownCount + "  banner " + (banner != null && banner.IsShowing ? "on" : "off"));
    }

    static void Battle(StringBuilder sb)
    {
        var gc = GameController.gameController;
        // Outside a battle, GameController.gameController is null and only this line is added.
        if (gc == null) { sb.AppendLine("(no battle running)"); return; }
        // One list of active objects serves the chief, unit and rabbit lookups.
        var live = Host.SceneObjects().Where(g => g != null && g.activeInHierarchy).ToList();
        var chief = live.Select(g => g.GetComponent<ChiefController>()).FirstOrDefault(c => c != null);
        // Energy is cast to int, dropping the fraction. Tower health appears only when an active
        // ChiefController exists, shown as what is left over its healthPoint.
        sb.AppendLine("energy " + (int)gc.energyPoint + "/" + (int)gc.maxEnergyPoint
            + "  coins " + gc.coin
            + "  enemy score " + gc.enemyScore + "/" + gc.maxEnemyScore
            + "  wave " + gc.currentwave
            + "  tower level " + gc.towerLevel
            + (chief != null ? "  tower health " + Hp(chief) + "/" + chief.healthPoint : "")
            + "  speed x" + Time.timeScale.ToString(Inv)
            + (gc.win ? "  WON" : "") + (gc.lose ? "  LOST" : ""));
        // Units are the active TurtleController objects and rabbits the active RabbitController
        // ones. Each is listed with its lane and its health left and full, and rabbits also with x
        // to one decimal.
        var units = live.Select(g => g.GetComponent<TurtleController>()).Where(c => c != null).ToList();
        var rabbits = live.Select(g => g.GetComponent<RabbitController>()).Where(c => c != null).ToList();
        sb.AppendLine("units: " + (units.Count == 0 ? "-" : string.Join(", ", units.Select(u =>
            Strip(u.name) + " lane " + u.line + " hp " + Hp(u) + "/" + u.healthPoint))));
        sb.AppendLine("rabbits: " + (rabbits.Count == 0 ? "-" : string.Join(", ", rabbits.Select(r =>
            Strip(r.name) + " lane " + r.line + " x " + r.transform.position.x.ToString("0.0", Inv) + " hp " + Hp(r) + "/" + r.healthPoint))));
    }

    /// <summary>The health a unit, rabbit or the tower has left (what drops is the scripts' private realHealth).</summary>
    static object Hp(Component c) => c.GetType().GetField("realHealth", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(c);

    /// <summary>
    /// Maps the animation names MenuScene gives each grade: "gold_active_animation" ends in
    /// animation and gives chosen, "gold_pass" gives locked, and "gold_active" gives open. With no
    /// current animation the grade shows "?".
    /// </summary>
    static string Grade(string anim) => anim == null ? "?" : anim.EndsWith("animation") ? "chosen" : anim.EndsWith("pass") ? "locked" : "open";

    /// <summary>
    /// Removes "(Clone)", which Unity appends to the names of instantiated copies.
    /// </summary>
    static string Strip(string n) => n.Replace("(Clone)", "");

    /// <summary>
    /// Prints one "key=value" line per entry of Host.Prefs, in that order, or "(no prefs)" when
    /// there are none.
    /// </summary>
    public string Prefs()
    {
        var sb = new StringBuilder();
        foreach (var kv in Host.Prefs()) sb.AppendLine(kv.Key + "=" + kv.Value);
        return sb.Length == 0 ? "(no prefs)" : sb.ToString().TrimEnd();
    }
}
