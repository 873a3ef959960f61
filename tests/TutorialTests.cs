// The two tutorials (issue 7), each run from the start as a new player would, through the typed commands.
using System.Reflection;
using UnityEngine;
using Xunit;
using static UnityEngine.PlayerPrefs;
using S = DataString;

public class TutorialTests : GameTest
{
    static GameController Gc => GameController.gameController;
    static int TutLv => (int)typeof(GameController).GetField("tutlv", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Gc);
    static int Step => MenuController.tutcount;

    /// <summary>The unit standing on that battle slot, or null.</summary>
    string On(string slot) => D.Find(slot).GetComponent<SlotUseCheck>().turtleController?.name;

    /// <summary>Lets the game run until the tutorial's OK shows (its text typed), at most 50 s.</summary>
    void AwaitOk()
    {
        for (int i = 0; i < 100 && D.Find(Ok) == null; i++) D.Wait(0.5f);
    }

    string Ok => Host.ActiveScene == 0 ? "btnOKtut" : "OK";

    /// <summary>Clicks each in turn ("press X"/"release X" as typed); "OK" first waits for the tutorial's OK.</summary>
    void Tap(params string[] names)
    {
        foreach (string n in names)
        {
            if (n == "OK") AwaitOk();
            Do(n.Contains(' ') ? n : "click " + (n == "OK" ? Ok : n));
        }
    }

    [Fact]
    public void BattleTutorial()
    {
        Do("type NameField Ann", "click Register", "click Start", "wait 4", "click PlayTutorial", "wait 6", "click TapToStart");
        Assert.Equal((2, 1), (Host.ActiveScene, TutLv));
        Tap("OK");
        // The next text is being typed: its OK shows only once the whole text is there.
        Assert.Null(D.Find("OK"));
        Tap("OK", "press SheldonShield", "release Slot (24)", "press SheldonArcher", "release Slot (22)");
        Assert.Equal((null, null, 5), (On("Slot (22)"), On("Slot (24)"), TutLv));
        Tap("release Slot (23)");
        Assert.Equal(("SheldonArcher(Clone)", 6), (On("Slot (23)"), TutLv));
        Tap("OK", "OK", "OK", "Upgrade");
        Assert.Equal((1, 10), (Gc.towerLevel, TutLv));
        // The rabbits come while the game runs; the next hint freezes it.
        Tap("OK");
        AwaitOk();
        Assert.Equal((0f, 11), (Time.timeScale, TutLv));
        Tap("OK", "press SheldonShield", "release Slot (24)");
        Assert.Equal(("SheldonShield(Clone)", 14), (On("Slot (24)"), TutLv));
        Tap("OK", "OK", "press FIREBALLS");
        AwaitOk();
        Assert.Equal((18, 0), (TutLv, Gc.enemyScore));
        Assert.StartsWith("Each skill will require", Text("TutorialText"));
        Tap("OK", "OK");
        Do("wait 7");
        // The menu opens on the world map at menu tutorial step 0.
        Assert.Equal((0, 1, 0, 0), (Host.ActiveScene, GetInt(S.TEST), GetInt(S.TUT), Step));
        Assert.NotNull(D.Find("WorldPanel"));
        Assert.Null(D.Find("StartPanel"));
        AwaitOk();
        Assert.Equal(S.TUT1, Text("TutText"));
        NoScriptErrors();
    }

    [Fact]
    public void MenuTutorial()
    {
        // A new player back from the tutorial battle (EndTut stored TEST 1) starts the game again.
        Do("type NameField Bo", "click Register");
        Relaunch(() => SetInt(S.TEST, 1));
        Do("click Start", "wait 4");
        AwaitOk();
        Assert.Equal((0, S.TUT1), (Step, Text("TutText")));
        // Until the tutorial ends, no button but the one the hand points at answers.
        Assert.Equal("ok", D.Execute("click Shop"));
        Assert.Equal("ok", D.Execute("click Settings"));
        Tap("OK", "1tut");
        Assert.Equal((2, 1), (Step, MenuController.currentMission));
        Tap("OK", "OK", "OK");
        Assert.Equal(4, Step);
        Assert.Equal("ok", D.Execute("click Skills"));
        // Items, then skills.
        Tap("changeitemtut", "OK", "selectitembtntut", "exitshopBtntutimg");
        Assert.Equal((8, "DieForFreedom@"), (Step, GetString(S.ITEM)));
        Tap("OK", "changeskilltut", "OK");
        Assert.Equal(11, Step);
        Assert.Equal("ok", D.Execute("click TabItems"));
        Tap("selectskillbtntut", "exitshopBtntutimg");
        Assert.Equal((13, "FireBalls@Freeze@"), (Step, GetString(S.SKILL)));
        // The army: the paladin unlocked and selected, the archer upgraded.
        Tap("OK", "changearmytut", "OK", "unlockarmybtntut", "selectarmybtnTut");
        Assert.Equal((18, 1, "SheldonArcher@SheldonShield@SheldonPaladin@"), (Step, GetInt("SheldonPaladin" + S.UNLOCK), GetString(S.ARMY)));
        Tap("OK", "Sheldonarchertutimg", "upgradearmybtntut", "OK", "OK");
        Assert.Equal(22, Step);
        Tap("goldbtntutimg", "OKBtntutimg");
        Assert.Equal((24, 2, 0), (Step, GetInt("SheldonArcher" + S.LEVEL), GetInt(S.GOLD)));
        Tap("OK", "CancelBtntutimg", "exitshopBtntutimg");
        Assert.Equal(27, Step);
        Assert.Equal("ok", D.Execute("click CloseMission"));
        // The first real battle: mission 1; leaving it brings the menu back at step 28.
        Tap("PlayBtntutimg");
        Assert.Equal(1, GetInt(S.TUT));
        Do("wait 6");
        Assert.Equal((1, 1, 1, 13), (Host.ActiveScene, MenuController.currentMission, GetInt(S.MODE), Gc.maxEnemyScore));
        Do("click Pause", "click Home", "wait 7");
        AwaitOk();
        Assert.Equal((0, 28, S.TUT13), (Host.ActiveScene, Step, Text("TutText")));
        // The daily gift, then the achievement.
        Tap("OK", "DailyBtntutimg", "CollectDailyGifttutimg", "btnoktakegift");
        Assert.Equal((32, 1), (Step, GetInt("DAY1" + S.DONE)));
        Tap("OK", "ArchievmentBtntutimg", "OK", "GetBtntutimg", "btnoktakegift", "BackAchievmenttutimg");
        Assert.Equal((38, 1, 2), (Step, GetInt("I am Beginer" + S.DONE), GetInt(S.TUT)));
        Assert.Null(D.Find("BackAchievmenttutimg")); // the pointer closes with the achievements
        Tap("OK");
        Assert.Equal(100, Step);
        Assert.Null(D.Find("TutPanel"));
        // Now every menu button answers.
        foreach (string b in new[] { "Shop", "TabSkills", "CloseShop", "Settings", "CloseSettings", "1", "CloseMission", "Achievements", "CloseAchievements", "DailyGift", "CloseDaily", "Info", "Survival" })
            Assert.NotEqual("ok", Do("click " + b));
        NoScriptErrors();
    }
}
