// The rules, branches and error paths that the menu jobs rest on, grouped where they share a setup.
using System;
using UnityEngine;
using Xunit;
using static UnityEngine.PlayerPrefs;
using S = DataString;

/// <summary>
/// Checks the guard paths that the menu jobs rely on: refused input, missing money or energy,
/// locked grades and gifts, full selections, upgrade odds and the level cap, the energy cap, and
/// Escape while a panel is open. Most tests start from a new player on the map and reach their case
/// by setting PlayerPrefs directly with SetInt. Each then asserts the warning text and that stored
/// values either stayed the same or changed by the exact cost. Money figures start from a new
/// player's 300 coins and 10 diamonds.
/// </summary>
public class MenuRuleTests : GameTest
{
    [Fact]
    public void AnEmptyNameIsRefusedAndNothingStored()
    {
        Do("click Register");
        Assert.Equal("Do not empty", Text("WarningText"));
        Assert.NotNull(D.Find("RegistryPanel"));
        // No username key is written at all, not even an empty one.
        Assert.False(HasKey(S.USERNAME));
        NoScriptErrors();
    }

    [Fact]
    public void AGradeAboveTheStarsEarnedCannotBeChosen()
    {
        NewPlayerOnMap();
        Do("click 1", "click Normal");
        // Without stars on mission 1, Normal is refused: the grade stays 0 with two waves.
        Assert.Equal((0, "Number Wave: 2"), (MenuController.currentStar, Text("Waves")));
        SetInt("1" + S.STAR, 1);
        Do("click Normal");
        // One star allows Normal (grade 1, three waves), but Hard still stays at grade 1.
        Assert.Equal((1, "Number Wave: 3"), (MenuController.currentStar, Text("Waves")));
        Do("click Hard");
        Assert.Equal(1, MenuController.currentStar);
        NoScriptErrors();
    }

    [Fact]
    public void WithNoEnergySurvivalAndPlayOpenTheEnergyTab()
    {
        NewPlayerOnMap();
        SetInt(S.ENERGY, 0);
        Do("click Survival");
        // With zero energy, Survival opens the energy tab instead of the mission panel.
        Assert.NotNull(D.Find("PurchasePanel/EnergyTab"));
        Assert.Null(D.Find("MissionPanel"));
        Do("click ClosePurchase", "click 1", "click Play");
        Assert.NotNull(D.Find("PurchasePanel/EnergyTab"));
        // Play is refused the same way: the energy tab opens and no loading starts.
        Assert.Null(D.Find("LoadingPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void TheShopRefusesShortMoneyAndAFourthChoice()
    {
        NewPlayerOnMap();
        // Marks five items and skills as unlocked, so the selection limits can be tested without
        // buying anything.
        foreach (string n in new[] { S.MOREPOWER, S.EXTREMEPOWER, S.ENERGYBUFF, S.TORNADO, S.POISONEFFECTS }) SetInt(n + S.UNLOCK, 1);
        Do("click Shop", "click GoldOfMidas/Unlock");
        // GoldOfMidas costs more than the 10 diamonds, so nothing is unlocked or spent.
        Assert.Equal(("NOT ENOUGH DIAMOND", 0, 10), (Text("WarningText"), GetInt(S.GOLDOFMIDAS + S.UNLOCK), GetInt(S.DIAMOND)));
        Do("click DieForFreedom/Select", "click MorePower/Select", "click ExtremePower/Select", "click EnergyBuff/Select");
        // At most three items; the fourth gets FULL and the list is unchanged.
        Assert.Equal(("FULL", "DieForFreedom@MorePower@ExtremePower@"), (Text("WarningText"), GetString(S.ITEM)));
        Do("click MorePower/Select");
        // Clicking a selected item again deselects it, and the others keep their order.
        Assert.Equal("DieForFreedom@ExtremePower@", GetString(S.ITEM));
        Do("click TabSkills", "click DragonTails/Unlock");
        // DragonTails costs more than 300 coins, so nothing is unlocked or spent.
        Assert.Equal(("NOT ENOUGH COIN", 0, 300), (Text("WarningText"), GetInt(S.DRAGONTAILS + S.UNLOCK), GetInt(S.COIN)));
        Do("click Freeze/Select", "click Tornado/Select", "click PoisonEffects/Select");
        // The preselected FireBalls counts toward the three, so PoisonEffects is the refused
        // fourth.
        Assert.Equal(("FULL", "FireBalls@Freeze@Tornado@"), (Text("WarningText"), GetString(S.SKILL)));
        NoScriptErrors();
    }

    [Fact]
    public void ArmyUnlockNeedsTheMissionsThenCoinsOrDiamonds()
    {
        NewPlayerOnMap();
        Do("click Shop", "click TabArmy", "click ArmyTab/SheldonMage", "click UnlockUpgrade");
        // The mage stays locked until enough missions are passed.
        Assert.Equal("YOU MUST PASS 3 TO UNLOCK", Text("WarningText"));
        Do("click ArmyTab/SheldonPunisher");
        // The punisher shows no unlock button at all.
        Assert.Equal("Comming soon", Text("ArmyInfo"));
        Assert.Null(D.Find("UnlockUpgrade"));
        // Thirty passed missions meet the rule, and the unlock is then offered for 20 diamonds.
        SetInt(S.TOTALMISSION, 30);
        Do("click ArmyTab/SheldonMage", "click UnlockUpgrade");
        Assert.Equal("20", Text("UnlockByDiamondPanel/DiamondCost"));
        Do("click DiamondNo");
        Assert.Null(D.Find("UnlockByDiamondPanel"));
        // Ten diamonds are fewer than 20, so the unlock is refused.
        Do("click UnlockUpgrade", "click DiamondYes");
        Assert.Equal(("NOT ENOUGH DIAMOND", 0), (Text("WarningText"), GetInt(S.SHELDONMAGE + S.UNLOCK)));
        SetInt(S.DIAMOND, 70);
        Do("click DiamondYes");
        // 70 − 20 = 50 and coins stay 300: the unlock is paid in diamonds only, and the mage
        // starts at level 1.
        Assert.Equal((1, 1, 50, 300), (GetInt(S.SHELDONMAGE + S.UNLOCK), GetInt(S.SHELDONMAGE + S.LEVEL), GetInt(S.DIAMOND), GetInt(S.COIN)));
        Do("click ArmyTab/SheldonSpears", "click UnlockUpgrade");
        // The spears unlock takes the remaining 50 diamonds with no confirmation panel, and coins
        // are untouched.
        Assert.Equal((1, 0, 300), (GetInt(S.SHELDONSPEARS + S.UNLOCK), GetInt(S.DIAMOND), GetInt(S.COIN)));
        NoScriptErrors();
    }

    [Fact]
    public void AnUpgradeNeedsItsCostsSucceedsByChanceAndStopsAtMax()
    {
        NewPlayerOnMap();
        Do("click Shop", "click TabArmy", "click ArmyTab/SheldonArcher", "click UnlockUpgrade", "click DoUpgrade");
        // Without gold the chance is 10% and DoUpgrade is refused with NOTENOUGH.
        Assert.Equal((S.NOTENOUGH, "10%"), (Text("WarningText"), Text("Chance")));
        Do("click gold", "wait 1.6");
        Assert.Equal("50%", Text("Chance"));
        UnityEngine.Random.InitState(0); // 72: above gold's 50%
        Do("click DoUpgrade");
        // A failed roll keeps level 1 but still spends: gold goes to 0, coins 300 → 200, and one
        // skill point is left.
        Assert.Equal((S.FAIL, 1), (Text("WarningText"), GetInt(S.SHELDONARCHER + S.LEVEL)));
        Assert.Equal((0, 200, 1), (GetInt(S.GOLD), GetInt(S.COIN), GetInt(S.SKILLPOINT)));
        SetInt(S.SHELDONARCHER + S.LEVEL, 5);
        SetInt(S.GOLD, 2);
        UnityEngine.Random.InitState(1); // 24
        Do("wait 1.6", "click DoUpgrade", "wait 1.6", "click DoUpgrade");
        // From level 5, the first upgrade reaches 6 and the second is refused with MAX. Gold only
        // drops 2 → 1, so the refused attempt spends nothing.
        Assert.Equal((S.MAX, 6, 1), (Text("WarningText"), GetInt(S.SHELDONARCHER + S.LEVEL), GetInt(S.GOLD)));
        NoScriptErrors();
    }

    [Fact]
    public void TheRosterHoldsSixUnits()
    {
        NewPlayerOnMap();
        string[] units = { S.SHELDONPALADIN, S.SHELDONMAGE, S.SHELDONPRIEST, S.SHELDONGIANT, S.SHELDONROCKET };
        foreach (string u in units) SetInt(u + S.UNLOCK, 1);
        Do("click Shop", "click TabArmy");
        foreach (string u in units) Do("click ArmyTab/" + u, "click SelectArmy");
        // Archer and shield plus four more make six; the rocket is refused with FULL.
        Assert.Equal(("FULL", "SheldonArcher@SheldonShield@SheldonPaladin@SheldonMage@SheldonPriest@SheldonGiant@"), (Text("WarningText"), GetString(S.ARMY)));
        Do("click ArmyTab/SheldonArcher", "click SelectArmy");
        // Deselecting the archer removes it from the front of the list.
        Assert.Equal("SheldonShield@SheldonPaladin@SheldonMage@SheldonPriest@SheldonGiant@", GetString(S.ARMY));
        NoScriptErrors();
    }

    [Fact]
    public void BuyingWithDiamondsNeedsEnoughOfThem()
    {
        NewPlayerOnMap();
        Do("click BuyCoins", "click Coins300", "click Confirm");
        // The 300-coin pack costs more than 10 diamonds; nothing changes and the confirm panel
        // still closes.
        Assert.Equal(("NOT ENOUGH DIAMOND", 300, 10), (Text("WarningText"), GetInt(S.COIN), GetInt(S.DIAMOND)));
        Assert.Null(D.Find("ConfirmPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void AGiftNotYetDueStaysLockedAndDay29StartsTheCycleAgain()
    {
        NewPlayerOnMap();
        Relaunch();
        Do("click Start", "wait 4", "click Collect", "click btnoktakegift");
        Relaunch();
        Do("click Start", "wait 4");
        // With no gift due, Start opens no daily panel.
        Assert.Null(D.Find("DailyPanel"));
        Do("click DailyGift", "click Collect");
        // Day 2 stays locked, and coins and the current day stay at 400 and 2.
        Assert.NotNull(D.Find("DAY2/Lock"));
        Assert.Equal((400, 2), (GetInt(S.COIN), GetInt(S.CURRENTDAY)));
        Relaunch(() =>
        {
            // Sets the gift time a minute back and the day to 29.
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddMinutes(-1), S.TIMEDAILYGIFT);
            SetInt(S.CURRENTDAY, 29);
        });
        Do("click Start", "wait 4", "click Collect");
        // Collecting pays 100 (400 → 500), marks DAY1 done and sets day 2, so day 29 leads back to
        // the start of the cycle.
        Assert.Equal((500, 2, 1), (GetInt(S.COIN), GetInt(S.CURRENTDAY), GetInt("DAY1" + S.DONE)));
        NoScriptErrors();
    }

    [Fact]
    public void EnergyNeverGoesAbove30AndAPauseStoresTheTime()
    {
        NewPlayerOnMap();
        Relaunch(() =>
        {
            SetInt(S.ENERGY, 28);
            DateTimeUtils.GetInstance().PutDateTime(DateTime.Now.AddSeconds(-1500), "totaltimewhenout");
        });
        // 28 plus the 5 earned while away would be 33, but energy is capped at 30.
        Assert.Equal(30, GetInt(S.ENERGY));
        Do("wait 301");
        // No energy is added while at the cap.
        Assert.Equal(30, GetInt(S.ENERGY));
        // Pausing stores the leave time just as quitting does.
        Host.Pause(true);
        Assert.InRange(DateTimeUtils.GetInstance().GetDurationMinute("totaltimewhenout"), -2, 0);
        NoScriptErrors();
    }

    [Fact]
    public void EscapeDoesNothingWhileAPanelIsOpen()
    {
        NewPlayerOnMap();
        foreach (var (open, close) in new[] { ("Settings", "CloseSettings"), ("Shop", "CloseShop"), ("1", "CloseMission"),
            ("BuyCoins", "ClosePurchase"), ("Achievements", "CloseAchievements"), ("DailyGift", "CloseDaily") })
        {
            // Escape with a panel open must not return to the start panel. Each panel is closed
            // before the next one opens, so they never stack.
            Do("click " + open, "key Escape");
            Assert.Null(D.Find("StartPanel"));
            Do("click " + close);
        }
        NoScriptErrors();
    }
}
