// Shared journeys of the battle tests: a player on the map with stored choices starts a mission (or survival), places
// units and fights; rabbits and units can be stood in a lane from the pools the game spawns them from.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static UnityEngine.PlayerPrefs;
using S = DataString;

public abstract class BattleTest : GameTest
{
    protected static GameController Gc => GameController.gameController;
    protected static ObjectPoolerManager Pools => ObjectPoolerManager.Instance;
    protected static ChiefController Chief => Gc.chiefTower.GetComponent<ChiefController>();

    /// <summary>A player on the map (a new one registers first) with this army, skills and items stored as the shop
    /// stores them (unlocked, units at least level 1), the mission open with <paramref name="stars"/> (default: the
    /// grade) stored on it, plays it at that grade (0 easy, 1 normal, 2 hard);
    /// mission 0 plays survival.</summary>
    protected void Play(int mission = 1, int grade = 0, string army = "SheldonArcher@SheldonShield", string skills = "FireBalls",
        string items = "", Action prefs = null, int stars = -1)
    {
        if (GetString(S.USERNAME) == "") NewPlayerOnMap();
        Relaunch(() =>
        {
            foreach (var (key, list) in new[] { (S.ARMY, army), (S.SKILL, skills), (S.ITEM, items) })
            {
                SetString(key, list);
                foreach (string n in list.Split('@', StringSplitOptions.RemoveEmptyEntries))
                {
                    SetInt(n + S.UNLOCK, 1);
                    if (key == S.ARMY && GetInt(n + S.LEVEL) == 0) SetInt(n + S.LEVEL, 1);
                }
            }
            if (mission > 0)
            {
                SetInt(mission + S.UNLOCK, 1);
                SetInt(mission + S.STAR, stars < 0 ? grade : stars);
            }
            prefs?.Invoke();
        });
        Do("click Start", "wait 4", mission == 0 ? "click Survival" : "click " + mission);
        if (mission > 0) Do("click " + new[] { "Easy", "Normal", "Hard" }[grade]);
        Do("click Play", "wait 6");
        Assert.Equal(1, Host.ActiveScene);
    }

    /// <summary>Stops the waves (the spawner idles in an empty final rush that no kill can end) and clears the field,
    /// so that a test meets only the rabbits it puts there.</summary>
    protected static void Quiet()
    {
        Gc.allE.Clear();
        (Gc.spawnall, Gc.totalkill, Gc.allkillcount) = (true, 0, 1000);
        foreach (var r in Live<RabbitController>()) r.gameObject.SetActive(false);
    }

    /// <summary>The field quieted, the round's last rabbit (a soldier in lane 3) falls to an archer: the round is won.</summary>
    protected void QuickWin()
    {
        Quiet();
        Gc.allkillcount = 1;
        Put(Pools.archerPooler, 3, 1);
        UnityEngine.Random.InitState(0); // it drops no coin
        Rabbit(Pools.rabbitSoldierPooler, 3, 0);
        Assert.True(Until(() => Gc.win, 20));
    }

    /// <summary>Waits half a second at a time (at most that long) until the condition holds; false if it never did.</summary>
    protected bool Until(Func<bool> done, float seconds = 60)
    {
        for (float t = 0; t < seconds && !done(); t += 0.5f) D.Wait(0.5f);
        return done();
    }

    /// <summary>Lets that much time pass frame by frame and returns what each change of health took from each of them, in
    /// order (a heal counts negative).</summary>
    protected static List<int>[] Hits(float seconds, params Component[] cs)
    {
        var hits = cs.Select(_ => new List<int>()).ToArray();
        var last = cs.Select(Hp).ToArray();
        for (float end = Host.RealTime + seconds; Host.RealTime < end;)
        {
            Host.Frame();
            for (int i = 0; i < cs.Length; i++)
                if (Hp(cs[i]) != last[i]) hits[i].Add(last[i] - (last[i] = Hp(cs[i])));
        }
        return hits;
    }

    /// <summary>The active objects' components of that type.</summary>
    protected static T[] Live<T>() where T : Component =>
        Host.SceneObjects().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();

    /// <summary>A rabbit from that pool put in a lane at x, as GameController spawns one.</summary>
    protected static RabbitController Rabbit(ObjectPooler pool, int lane, float x = 6)
    {
        var go = pool.GetPooledObject();
        go.transform.position = new Vector3(x + (3 - lane) * 0.125f, BattleScene.LaneY[lane - 1], 0);
        var rc = go.GetComponent<RabbitController>();
        rc.line = lane;
        go.SetActive(true);
        return rc;
    }

    /// <summary>A unit from that pool stood on a slot, as GameController places one.</summary>
    protected static TurtleController Put(ObjectPooler pool, int lane, int column)
    {
        var slot = Slot(lane, column);
        var go = pool.GetPooledObject();
        var tc = go.GetComponent<TurtleController>();
        (tc.line, tc.slot) = (lane, slot.gameObject);
        go.transform.position = slot.transform.position;
        go.SetActive(true);
        (slot.turtleController, slot.slotUseCheck) = (go, 1);
        return tc;
    }

    /// <summary>Presses a bar button and releases it on a slot.</summary>
    protected string Place(string button, int lane, int column) => Do("press " + button, "release Slot (" + SlotNo(lane, column) + ")");

    /// <summary>Waits until the bar button of that name can be pressed (energy enough, recharged, the chief free).</summary>
    protected bool Ready(string button, float seconds = 40)
    {
        var b = Gc.allbtn.Concat(Gc.allskill).First(x => x.name == button);
        return Until(() => b.col.enabled && b.check == 0, seconds);
    }

    /// <summary>Places archers on these slots, each as soon as the button is ready.</summary>
    protected void Archers(params (int lane, int column)[] slots)
    {
        foreach (var (lane, column) in slots)
        {
            Assert.True(Ready(S.SHELDONARCHER));
            Place(S.SHELDONARCHER, lane, column);
        }
    }

    protected static int SlotNo(int lane, int column) => (lane - 1) * BattleScene.Columns + column - 1;

    protected static SlotUseCheck Slot(int lane, int column) => Host.FindAny("Slot (" + SlotNo(lane, column) + ")").GetComponent<SlotUseCheck>();

    protected static TurtleController Unit(int lane, int column) => Slot(lane, column).turtleController?.GetComponent<TurtleController>();

    /// <summary>Current health (the private realHealth that hits lower) of a rabbit, a unit or the tower.</summary>
    protected static int Hp(Component c) => (int)c.GetType().GetField("realHealth", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);

    /// <summary>The script on a pool's prefab: the stats its clones start with.</summary>
    protected static T Data<T>(ObjectPooler pool) where T : Component => pool.pooledObject.GetComponent<T>();

    protected static ObjectPooler Pool(string field) => (ObjectPooler)typeof(ObjectPoolerManager).GetField(field + "Pooler").GetValue(Pools);
}
