// One test a menu job (issue 5), each run from the start as a new player would, through the typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static UnityEngine.PlayerPrefs;
using S = DataString;

/// <summary>
/// Drives each menu job end to end through typed commands (type, click, press, release, wait, key,
/// show, quit), then checks stored PlayerPrefs values, on-screen texts and controller fields. Tests
/// start either from a fresh registration or from NewPlayerOnMap. Several tests call Relaunch to
/// check that state survives a restart. Where a step rolls UnityEngine.Random, the seed is set just
/// before that command so the outcome is fixed. Every test ends with NoScriptErrors as a final
/// check.
/// </summary>
public class MenuJobTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so the static instances are read again on every use and the asserts
    /// follow the controllers that exist after a relaunch or scene load.
    /// </summary>
    static MenuController Mc => MenuController.mc;
    static GameController Gc => GameController.gameController;

    [Fact]
    public void Register()
    {
        // A fresh start shows registration with the default 10 energy and an army of only the
        // archer and the shield unit.
        Assert.NotNull(D.Find("RegistryPanel"));
        Assert.Equal(10, GetInt(S.ENERGY));
        Assert.Equal("SheldonArcher@SheldonShield", GetString(S.ARMY));
        Do("type NameField Ann", "click Register");
        Assert.Null(D.Find("RegistryPanel"));
        Assert.Equal("Ann", GetString(S.USERNAME));
        // After a restart the stored name alone keeps the registry panel away, and Start shows
        // that name in UserName.
        Relaunch();
        Assert.Null(D.Find("RegistryPanel"));
        Do("click Start", "wait 4");
        Assert.Equal("Ann", Text("UserName"));
        NoScriptErrors();
    }

    [Fact]
    public void TheEndOfInputQuitsAsQuitDoes()
    {
        // Keeps the real console streams so the finally can put them back even if Main throws;
        // otherwise later tests would read and write these substitutes.
        var (input, output, printed) = (Console.In, Console.Out, new StringWriter());
        // The script has no quit line, so it is running out of input that must end the loop.
        Console.SetIn(new StringReader("type NameField Ann\nclick Register\n"));
        Console.SetOut(printed);
        try { Program.Main(new[] { PrefsPath }); }
        finally { Console.SetIn(input); Console.SetOut(output); }
        // TrimEnd drops the trailing newline so EndsWith can see bye as the last output.
        Assert.EndsWith("bye", printed.ToString().TrimEnd());
        // Booting again from the same prefs file shows the registration was stored before the
        // program ended.
        D = Program.Boot(PrefsPath);
        Assert.Equal("Ann", GetString(S.USERNAME));
        Assert.Null(D.Find("RegistryPanel"));
    }

    [Fact]
    public void Start()
    {
        Do("type NameField Ann", "click Register", "click Start");
        Assert.NotNull(D.Find("WaitConnectPanel"));
        Do("wait 4");
        // A new player's counters: 0 of 180 stars, 10 diamonds, 300 coins and 10 energy; later
        // tests measure their costs from these.
        Assert.Equal(new[] { "0/180", "10", "300", "10" }, new[] { Text("Stars"), Text("Diamonds"), Text("Coins"), Text("Energy") });
        Assert.True(D.Find("StoryPanel") != null && D.Find("SkipTutPanel") != null);
        Do("click Skip");
        // Skipping stores the tutorial state as TUT 2 and TEST 1 and sets tutcount to 100, so
        // neither offer comes back after a restart.
        Assert.Equal((2, 1, 100), (GetInt(S.TUT), GetInt(S.TEST), MenuController.tutcount));
        Relaunch();
        Do("click Start", "wait 4");
        Assert.Null(D.Find("SkipTutPanel"));
        Assert.Null(D.Find("StoryPanel"));
        // Another new player declines the offer: the tutorial battle loads through the loading bar.
        File.Delete(PrefsPath);
        D = Program.Boot(PrefsPath);
        Do("type NameField Bo", "click Register", "click Start", "wait 4", "click PlayTutorial", "wait 4");
        Assert.NotNull(D.Find("LoadingPanel"));
        Do("wait 2");
        // The tutorial battle is scene 2, while missions and survival load scene 1.
        Assert.Equal(2, Host.ActiveScene);
        NoScriptErrors();
    }

    [Fact]
    public void ChooseAMission()
    {
        NewPlayerOnMap();
        // Mission 2 is locked for a new player, so clicking it only raises a warning.
        Do("click 2");
        Assert.NotNull(D.Find("WarningUnlockPanel"));
        Do("click CloseWarning", "click 1");
        Assert.Equal(new[] { "MISSION 1", "Number Wave: 2", "Kill Enemy: 13" }, new[] { Text("MissionName"), Text("Waves"), Text("Enemies") });
        Do("click Play");
        // Play takes one energy at once, 10 → 9, before the battle scene is loaded.
        Assert.Equal(9, GetInt(S.ENERGY));
        Do("wait 6");
        Assert.Equal((1, 1, 13), (Host.ActiveScene, GetInt(S.MODE), Gc.maxEnemyScore));
        // An archer in each lane wins it; "next" then opens mission 2 on the map.
        foreach (int slot in new[] { 0, 9, 18, 27, 36 }) Do("press SheldonArcher", "release Slot (" + slot + ")", "wait 9");
        // The loop is bounded at 30 waits of 5, so the test cannot loop forever if the gift never
        // appears.
        for (int i = 0; i < 30 && D.Find("GiftOk") == null; i++) Do("wait 5");
        Do("click GiftOk", "click WinPanel/Next", "wait 6");
        // Back on the map (scene 0), mission 1 has one star stored.
        Assert.Equal((0, 1), (Host.ActiveScene, GetInt("1" + S.STAR)));
        Assert.Equal("MISSION 2", Text("MissionName"));
        NoScriptErrors();
    }

    [Fact]
    public void Survival()
    {
        NewPlayerOnMap();
        Do("click Survival");
        Assert.NotNull(D.Find("SurvivalInfo"));
        Assert.Null(D.Find("CampaignInfo"));
        Do("click Play", "wait 6");
        // Survival loads the same battle scene with sortPlay 2 and costs one energy, like a
        // mission.
        Assert.Equal((1, 2, 9), (Host.ActiveScene, Gc.sortPlay, GetInt(S.ENERGY)));
        NoScriptErrors();
    }

    [Fact]
    public void Items()
    {
        NewPlayerOnMap();
        Do("click Shop", "click MorePower/Unlock");
        // Unlocking MorePower spends all 10 starting diamonds.
        Assert.Equal((1, 0), (GetInt(S.MOREPOWER + S.UNLOCK), GetInt(S.DIAMOND)));
        Do("click DieForFreedom/Select", "click MorePower/Select");
        // The stored list keeps click order, with each name followed by @.
        Assert.Equal("DieForFreedom@MorePower@", GetString(S.ITEM));
        Do("click CloseShop", "click 1", "click Play", "wait 6");
        Assert.True(Gc.dieForFreedom && Gc.fasterGift);
        // Starting a match uses the items up: both unlock flags go back to 0 and the selection is
        // emptied.
        Assert.Equal((0, 0, ""), (GetInt(S.MOREPOWER + S.UNLOCK), GetInt(S.DIEFORFREEDOM + S.UNLOCK), GetString(S.ITEM)));
        NoScriptErrors();
    }

    [Fact]
    public void Skills()
    {
        NewPlayerOnMap();
        // Tornado costs 500, so 800 leaves 300.
        SetInt(S.COIN, 800);
        Do("click Shop", "click TabSkills", "click Tornado/Unlock");
        Assert.Equal((1, 300), (GetInt(S.TORNADO + S.UNLOCK), GetInt(S.COIN)));
        Do("click Tornado/Select", "click Freeze/Select");
        // FireBalls is already selected for a new player, so two more choices make three.
        Assert.Equal("FireBalls@Tornado@Freeze@", GetString(S.SKILL));
        Do("click CloseShop", "click 1", "click Play", "wait 6");
        // In battle only the selected skills' buttons are active, and they appear in the stored
        // order.
        Assert.Equal(new[] { "FireBalls", "Tornado", "Freeze" }, Gc.allskill.FindAll(b => b.gameObject.activeSelf).ConvertAll(b => b.name));
        NoScriptErrors();
    }

    [Fact]
    public void Army()
    {
        NewPlayerOnMap();
        SetInt(S.COIN, 500);
        SetInt(S.SKILLPOINT, 2);
        SetInt(S.GOLD, 2);
        Do("click Shop", "click TabArmy", "click ArmyTab/SheldonPaladin", "click UnlockUpgrade", "click SelectArmy");
        // The paladin unlock costs 150: 500 → 350. It starts at level 1 and joins the end of the
        // army list.
        Assert.Equal((350, 1), (GetInt(S.COIN), GetInt(S.SHELDONPALADIN + S.LEVEL)));
        Assert.Equal("SheldonArcher@SheldonShield@SheldonPaladin@", GetString(S.ARMY));
        foreach (string unit in new[] { S.SHELDONARCHER, S.SHELDONCHIEF })
        {
            // The chance only reads 50% after the wait that follows clicking gold, as the upgrade
            // rule test checks.
            Do("click ArmyTab/" + unit, "click UnlockUpgrade", "click gold", "wait 1.6");
            UnityEngine.Random.InitState(1); // 24: within gold's 50%
            Do("click DoUpgrade");
            Assert.Equal(2, GetInt(unit + S.LEVEL));
            Do("click CloseUpgrade");
        }
        // Each upgrade takes 100 coins, one gold and one skill point: 350 − 2 × 100 = 150, and 2 −
        // 2 = 0 for the other two.
        Assert.Equal((150, 0, 0), (GetInt(S.COIN), GetInt(S.GOLD), GetInt(S.SKILLPOINT)));
        Do("click CloseShop", "click 1", "click Play", "wait 6");
        Assert.NotNull(D.Find("Bar/SheldonPaladin"));
        // In battle the upgraded archer's price shows 80 and the upgraded chief tower has 170
        // health.
        Assert.Equal(("80", 170), (Text("SheldonArcher/Price"), Gc.chiefTower.GetComponent<ChiefController>().healthPoint));
        NoScriptErrors();
    }

    [Fact]
    public void Purchases()
    {
        NewPlayerOnMap();
        Do("click BuyEnergy");
        Assert.NotNull(D.Find("EnergyTab"));
        Do("click Energy5", "click Confirm");
        // Five energy cost the 10 starting diamonds: energy 10 → 15, diamonds 10 → 0.
        Assert.Equal((15, 0), (GetInt(S.ENERGY), GetInt(S.DIAMOND)));
        Do("click TabDiamonds", "click Diamonds200", "click Buy");
        // An unpaid real-money purchase grants nothing.
        Assert.Equal(0, GetInt(S.DIAMOND));
        // The flag is reset in finally so that no later test gets paid purchases.
        UnityPurchasing.PayForTests = true;
        try { Do("click Buy"); } finally { UnityPurchasing.PayForTests = false; }
        // The 200 diamonds are both stored and shown in the menu counter.
        Assert.Equal((200, "200"), (GetInt(S.DIAMOND), Text("Diamonds")));
        Assert.Null(D.Find("ConfirmPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void DailyGift()
    {
        NewPlayerOnMap();
        Relaunch();
        Do("click Start");
        Assert.NotNull(D.Find("DailyPanel"));
        Do("wait 4");
        Assert.NotNull(D.Find("DailyGiftBadge"));
        Do("click Collect");
        // The first Collect shows the amount. The second Collect and the OK grant it: coins 300 →
        // 400, DAY1 marked done, current day 1 → 2.
        Assert.Equal("100", Text("GiftAmount"));
        Do("click Collect", "click btnoktakegift");
        Assert.Equal((400, 1, 2), (GetInt(S.COIN), GetInt("DAY1" + S.DONE), GetInt(S.CURRENTDAY)));
        // Collecting restarts the gift timer, so its duration reads within ten of 86400.
        Assert.InRange(DateTimeUtils.GetInstance().GetDurationMinute(S.TIMEDAILYGIFT), 86390, 86400);
        Assert.Null(D.Find("DailyPanel"));
        Assert.Null(D.Find("DailyGiftBadge"));
        NoScriptErrors();
    }

    [Fact]
    public void Achievements()
    {
        NewPlayerOnMap();
        Do("click Survival", "click Play", "wait 6", "click Pause", "click PausePanel/Home", "wait 6");
        // A single survival round is enough to raise the achievement badge.
        Assert.NotNull(D.Find("AchievementBadge"));
        Do("click Achievements", "click I am the best I/GetBtn");
        // Claiming pays 200 coins (300 → 500) and marks the achievement done.
        Assert.Equal((500, 1), (GetInt(S.COIN), GetInt("I am the best I" + S.DONE)));
        Assert.Null(D.Find("I am the best I/GetBtn"));
        Do("click CloseAchievements");
        Assert.Null(D.Find("AchievementBadge"));
        // Claimed once: another survival round counts nothing more, and no badge comes back.
        Do("click Survival", "click Play", "wait 6", "click Pause", "click PausePanel/Home", "wait 6");
        // After the claim, the progress stays at 1 and no coins are added.
        Assert.Equal((1, 500), (GetInt("I am the best I" + S.CURRENT), GetInt(S.COIN)));
        Assert.Null(D.Find("AchievementBadge"));
        NoScriptErrors();
    }

    [Fact]
    public void Settings()
    {
        NewPlayerOnMap();
        Do("click Settings", "click Music");
        // Music mutes only the menu's audio source and stores 0; the sound controller's source
        // keeps playing.
        Assert.Equal((0, true, false), (GetInt(S.MUSIC), Mc.au.mute, SoundController.instance.au.mute));
        Do("click Sound");
        Assert.Equal((0, true), (GetInt(S.SOUND), SoundController.instance.au.mute));
        Relaunch();
        // Both mutes come back from the stored flags on relaunch, before Start is clicked.
        Assert.True(Mc.au.mute && SoundController.instance.au.mute);
        Do("click Start", "wait 4", "click Settings", "click Music");
        // A second click toggles music back on and stores 1.
        Assert.Equal((1, false), (GetInt(S.MUSIC), Mc.au.mute));
        NoScriptErrors();
    }

    [Fact]
    public void Avatars()
    {
        NewPlayerOnMap();
        Do("click Avatar", "click AvatarPanel/SheldonArcher");
        Assert.Equal("avatar/SheldonArcher", Mc.avatar.sprite.name);
        Do("click AvatarPanel/SheldonMage");
        // Choosing SheldonMage leaves the archer avatar in place.
        Assert.Equal("avatar/SheldonArcher", Mc.avatar.sprite.name);
        Do("click CloseAvatar");
        Assert.Null(D.Find("AvatarPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void Energy()
    {
        NewPlayerOnMap();
        Do("quit");
        // Quitting stores the leave time, so its duration reads between −2 and 0.
        Assert.InRange(DateTimeUtils.GetInstance().GetDurationMinute("totaltimewhenout"), -2, 0);
        // Being away 1500 s at one energy per 300 s gives 5: 10 → 15. The 301 s wait below adds
        // one more.
        Relaunch(() => DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddSeconds(-1500), "totaltimewhenout"));
        Assert.Equal(15, GetInt(S.ENERGY));
        Do("wait 301");
        Assert.Equal(16, GetInt(S.ENERGY));
        NoScriptErrors();
    }

    [Fact]
    public void MenuButtons()
    {
        NewPlayerOnMap();
        // Each entry is an opener, its close button, and the panel that must appear and then
        // vanish.
        foreach (var (open, close, panel) in new[] { ("Info", "CloseInfo", "InfoPanel"), ("Settings", "CloseSettings", "SettingPanel"),
            ("Achievements", "CloseAchievements", "AchievementPanel"), ("DailyGift", "CloseDaily", "DailyPanel"), ("Shop", "CloseShop", "ItemTab") })
        {
            Do("click " + open);
            Assert.NotNull(D.Find(panel));
            Do("click " + close);
            Assert.Null(D.Find(panel));
        }
        Do("click More");
        // More opens no panel; it only shows a warning.
        Assert.Equal("Coming Soon", Text("WarningText"));
        Do("key Escape");
        // Escape on the map with no panel open returns to the start panel.
        Assert.NotNull(D.Find("StartPanel"));
        Assert.Null(D.Find("WorldPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void Ads()
    {
        // Before registration the banner is on; opening Settings on the map turns it off.
        Assert.EndsWith("banner on", AdsLine());
        NewPlayerOnMap();
        Do("click Settings");
        string shown = AdsLine();
        Assert.EndsWith("banner off", shown);
        Do("click CloseSettings");
        UnityEngine.Random.InitState(0); // 72: no ad
        Do("click Shop", "click CloseShop");
        Assert.Equal(shown, AdsLine());
        UnityEngine.Random.InitState(1); // 24: the full-screen ad
        Do("click Shop");
        // The line reads "ads: full-screen N  banner off"; splitting on single spaces gives
        // "ads:", "full-screen", N, so index 2 is the count.
        int count = int.Parse(shown.Split(' ')[2]);
        Assert.Equal("ads: full-screen " + (count + 1) + "  banner off", AdsLine());
        NoScriptErrors();
    }

    /// <summary>The ads line that <c>show</c> prints in the menu.</summary>
    string AdsLine() => Array.Find(Do("show").Split('\n'), l => l.StartsWith("ads: "));
}
