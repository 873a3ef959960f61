// One test a battle job (issue 6), each from the start: a player on the map picks a mission and fights it through the
// typed commands; rabbits are put in a lane from the game's pools where a job needs a given one.
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.PlayerPrefs;
using S = DataString;

/// <summary>
/// Every job starts over through Play and closes with NoScriptErrors. The reward sums below start
/// from a wallet of 300 coins, 10 diamonds and 1 skill point, which is what the asserted totals
/// work back to.
/// </summary>
public class BattleJobTests : BattleTest
{
    [Fact] // 1
    public void CampaignBattle()
    {
        Play(1, 0);
        Assert.Equal(("13 / 13", 13), (Text("EnemyScoreText"), Gc.maxEnemyScore)); // 3 + 3 soldiers and a rush of 7
        Assert.True(Until(() => Text("WavePanel/WaveText") == "1", 5));
        Archers((3, 1), (1, 1));
        Assert.True(Until(() => Gc.currentwave == 1));
        Assert.Equal(5f, Gc.time); // 7 s between spawns in wave 1, 5 in wave 2
        Assert.True(Until(() => Text("WavePanel/WaveText") == "2", 10));
        Archers((5, 1), (2, 1), (4, 1));
        Assert.True(Until(() => Gc.spawnall, 90));
        Assert.Equal(1f, Gc.time);
        Assert.True(Until(() => D.Find("WavePanel") != null && Gc.sklWave.GetComponent<WaveShow>().fl == 2, 3));
        Assert.True(Until(() => Gc.win, 60));
        // The seed is set only after the win and before the box panel appears, so the box's rolls
        // start from seed 2 whatever the battle drew before.
        Random.InitState(2); // lucky box: 40 coins, 1 bronze
        int coin = Gc.coin;
        Assert.Equal("0 / 13", Text("EnemyScoreText"));
        Assert.True(Until(() => D.Find("LuckyBoxPanel") != null, 3));
        // After the first win mission 1 holds one star, the star total is 1, mission 2 is unlocked
        // and one mission is counted as done.
        Assert.Equal((1, 1, 1, 1), (GetInt("1" + S.STAR), GetInt(S.STAR), GetInt("2" + S.UNLOCK), GetInt(S.TOTALMISSION)));
        // Each of the panel's two "+ 2" lines adds to one of the starting figures, turning 10
        // diamonds into 12 and 1 skill point into 3. The single bronze piece comes from the box.
        Assert.Equal((12, 3, 1), (GetInt(S.DIAMOND), GetInt(S.SKILLPOINT), GetInt(S.BRONZE)));
        Assert.Equal(coin + 100 + 40, GetInt(S.COIN)); // the gold collected is already in the wallet
        // The second quest counter reads 13, the same as the mission's enemy total asserted at the
        // start.
        Assert.Equal((1, 13), (GetInt("Fight For Freedom I" + S.CURRENT), GetInt("Rabbit Hunstreet I" + S.CURRENT)));
        Assert.True(Until(() => D.Find("GiftOk") != null, 8));
        Do("click GiftOk");
        // The lines read, in order: the gold collected in battle, the 100-coin reward, the two
        // rewards of 2 and the 40 lucky coins.
        Assert.Equal("+ " + Gc.coinPlay + "\n+ 100\n+ 2\n+ 2\n+ 40", Text("WinPanel/ScoreText"));
        NoScriptErrors();
    }

    [Fact] // 2
    public void PlaceUnits()
    {
        Play(1, 0);
        Quiet();
        Do("press SheldonArcher");
        Assert.NotNull(D.Find("PickObject"));
        float energy = Gc.energyPoint;
        Place("SheldonShield", 3, 4); // a press on another button moves the choice to it
        // 30 is the shield's price. The tolerance allows for energy that regenerates between the
        // two reads.
        Assert.Equal(energy - 30, Gc.energyPoint, 0.5f);
        Assert.True(Ready("SheldonArcher", 5));
        energy = Gc.energyPoint;
        Place("SheldonArcher", 3, 2);
        var (archer, shield) = (Unit(3, 2), Unit(3, 4));
        Assert.Equal(("SheldonArcher(Clone)", 3, "SheldonShield(Clone)", 3), (archer.name, archer.line, shield.name, shield.line));
        // 85 is the archer's price. Shovel's refund of 34 and the items' price of 68 are both
        // taken from this figure.
        Assert.Equal(energy - 85, Gc.energyPoint, 0.5f);
        var button = Gc.allbtn[0];
        Assert.Equal(1, button.check);
        Assert.True(Until(() => button.check == 0, 8)); // recharged after the archer's 7 s
        var r = Rabbit(Pools.rabbitArmoredPooler, 3, 0);
        Assert.True(Until(() => Hp(shield) < 120, 20)); // the shield holds it while the archer shoots
        // The check runs just as the first blow lands, so exactly one rabbit.damage is missing
        // from the shield's 120.
        Assert.Equal(120 - r.damage, Hp(shield));
        // The rabbit is hurt yet still to the right of the shield. So it stopped at the shield
        // instead of walking past it.
        Assert.True(Hp(r) < r.healthPoint && r.transform.position.x > shield.transform.position.x);
        Assert.True(Until(() => !r.gameObject.activeSelf, 40));
        NoScriptErrors();
    }

    [Fact] // 3
    public void Shovel()
    {
        Play(1, 0);
        Quiet();
        Place("SheldonArcher", 2, 5);
        var archer = Unit(2, 5);
        float energy = Gc.energyPoint;
        Do("press Shovel");
        Assert.NotNull(D.Find("SelectDestroy"));
        // The shovel is only chosen by the press. The release over the archer's own slot, named
        // through SlotNo, is what digs the archer out.
        Do("release Slot (" + SlotNo(2, 5) + ")");
        Assert.False(archer.gameObject.activeSelf);
        // The slot is free again, which the Archers call below needs in order to put a new archer
        // in the same spot.
        Assert.Equal(0, Slot(2, 5).slotUseCheck);
        Assert.Equal(energy + 34, Gc.energyPoint, 0.5f); // 40% of 85
        Archers((2, 5));
        Assert.True(Unit(2, 5).gameObject.activeSelf);
        NoScriptErrors();
    }

    [Fact] // 4
    public void Skills()
    {
        Play(1, 0);
        Quiet();
        Do("tap FireBalls");
        Assert.Equal(0, Gc.numberuserskill); // 200 energy needed
        Assert.True(Ready("FireBalls", 30));
        var rabbits = new[] { Rabbit(Pools.rabbitArmoredPooler, 1, 3), Rabbit(Pools.rabbitArmoredPooler, 4, -1) };
        float energy = Gc.energyPoint;
        Do("tap FireBalls");
        Assert.Equal((1, 1), (Gc.numberuserskill, Gc.allskill[0].check));
        Assert.Equal(energy - 200, Gc.energyPoint, 0.5f);
        // The expected damage is read from the fireball effect's pooled data, so this check
        // follows that figure if it changes.
        int blast = Data<EffectTime>(Pools.effectFireballPooler).damage;
        Assert.True(Until(() => rabbits.All(r => Hp(r) == r.healthPoint - blast), 5)); // a fireball on every slot
        // 45 slots are 5 lanes of 9 columns.
        Assert.Equal(45, Gc.slots.Count);
        Assert.True(Until(() => Gc.allskill[0].check == 0, 31));
        QuickWin();
        Do("wait 2");
        // The round is won through QuickWin, and the Skill Master quest counts this one skill use.
        Assert.Equal(1, GetInt("Skill Master I" + S.CURRENT));
        NoScriptErrors();
    }

    [Fact] // 5
    public void Enemies()
    {
        Play(1, 0);
        Quiet();
        Place("SheldonShield", 3, 3);
        var shield = Unit(3, 3);
        var r = Rabbit(Pools.rabbitSoldierPooler, 3, 0);
        Assert.True(Until(() => Hp(shield) < 120, 20)); // walks its lane to the shield and hits it
        Assert.Equal(120 - r.damage, Hp(shield));
        Assert.True(r.transform.position.x > shield.transform.position.x);
        // Given time the soldier breaks the shield, and the shield's slot is freed with it.
        Assert.True(Until(() => !shield.gameObject.activeSelf, 120));
        Assert.Equal(0, Slot(3, 3).slotUseCheck);
        Assert.True(Until(() => Hp(r) < r.healthPoint, 60)); // in the tower's reach the chief strikes it
        // Exactly 20 lower, because the check runs the moment the chief's first strike lands.
        Assert.Equal(r.healthPoint - 20, Hp(r));
        Assert.True(Until(() => Hp(Chief) < 150, 30));
        // The chief starts at 150 and has lost one rabbit.damage.
        Assert.Equal(150 - r.damage, Hp(Chief));
        NoScriptErrors();
    }

    [Fact] // 6
    public void Coins()
    {
        Play(1, 0);
        Quiet();
        // The value is set to 2 so that the second kill in the loop ends the round. The loop
        // breaks on that kill and Gc.win is asserted straight after.
        Gc.allkillcount = 2;
        Place("SheldonArcher", 3, 1);
        for (int i = 0; i < 2; i++)
        {
            // The seed is reset on every pass, so both rabbits die under the same roll and each
            // drops a coin.
            Random.InitState(18); // a coin drops
            var r = Rabbit(Pools.rabbitSoldierPooler, 3, -1);
            Assert.True(Until(() => !r.gameObject.activeSelf, 15));
            // The second coin is left on the ground, so the code after the loop can check that the
            // win collects it.
            if (i == 1) break;
            Assert.True(Until(() => Live<Coin>().Any(c => c.col.enabled), 3));
            Do("tap Coin(Clone)");
            Assert.Empty(Live<Coin>());
            // 310 is the 300 in the wallet plus the 10 of the tapped coin.
            Assert.Equal(("310", 10), (Text("CoinText"), Gc.coinPlay));
        }
        Assert.True(Gc.win);
        Random.InitState(2); // lucky box: 40 coins
        Assert.Empty(Live<Coin>()); // the coin lying there is collected on the win
        // 20 is the 10 tapped plus the 10 collected at the win.
        Assert.Equal(20, Gc.coinPlay);
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        Do("click GiftOk");
        Assert.Equal("+ 20\n+ 100\n+ 2\n+ 2\n+ 40", Text("WinPanel/ScoreText"));
        Assert.Equal(320 + 100 + 40, GetInt(S.COIN)); // the wallet, then what the panel lists beyond its gold
        NoScriptErrors();
    }

    [Fact] // 7
    public void EnergyAndUpgrade()
    {
        // 100 coins is exactly the first upgrade's price, so the wallet reads 0 after it.
        Play(1, 0, prefs: () => SetInt(S.COIN, 100));
        Quiet();
        float e = Gc.energyPoint;
        Do("wait 2");
        Assert.Equal(e + 10, Gc.energyPoint, 0.6f); // level 1: 5 a second
        Assert.True(Until(() => Gc.energyPoint == 300, 50));
        Do("wait 2");
        Assert.Equal("300 / 300", Text("EnergyText"));
        Do("click Upgrade", "wait 2");
        // Level 2 costs the 100 coins, shows 200 as the next price and lifts the energy cap from
        // 300 to 500.
        Assert.Equal((2, 0, "200", 500f), (Gc.towerLevel, GetInt(S.COIN), Text("UpgradeCost"), Gc.maxEnergyPoint));
        // 300 plus 2 s at 7.5 a second gives 315.
        Assert.Equal(315, Gc.energyPoint, 0.8f); // level 2: 7.5 a second
        Do("click Upgrade");
        Assert.Equal((0f, 2), (Time.timeScale, Gc.towerLevel)); // 200 needed: the buy panel pauses the game
        Do("click BuyCoin");
        Assert.NotNull(D.Find("CantUpgrade")); // 10 diamonds are not 15
        Do("click CancelUpgrade");
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(D.Find("UpgradePanel"));
        // 20 diamonds cover the 15 that BuyCoin takes, leaving 5. They turn the empty wallet into
        // 300 coins and close the panel.
        SetInt(S.DIAMOND, 20);
        Do("click Upgrade", "click BuyCoin");
        Assert.Equal((300, 5, 1f), (GetInt(S.COIN), GetInt(S.DIAMOND), Time.timeScale));
        Assert.Null(D.Find("UpgradePanel"));
        Do("click Upgrade", "wait 1");
        // Paying 200 out of 300 leaves 100, and level 3 raises the cap to 800.
        Assert.Equal((3, 100, 800f), (Gc.towerLevel, GetInt(S.COIN), Gc.maxEnergyPoint));
        // The upgrade button is gone once level 3 is reached.
        Assert.Null(D.Find("UpgradeButton"));
        NoScriptErrors();
    }

    [Fact] // 8
    public void Items()
    {
        // Item names are separated by @, with an @ after the last one as well.
        Play(1, 0, items: "MorePower@ExtremePower@LetThemDown@");
        Quiet();
        Assert.Equal(new[] { "MorePower", "ExtremePower", "LetThemDown" }, Gc.itemUsed.Where(i => i.activeSelf).Select(i => i.name));
        // 68 is 85 less 20%. The two used items' unlock counts are down to 0, and the stored item
        // string is emptied.
        Assert.Equal(("68", 0, 0, ""), (Text("SheldonArcher/Price"), GetInt(S.MOREPOWER + S.UNLOCK), GetInt(S.LETTHEMDOWN + S.UNLOCK), GetString(S.ITEM)));
        float energy = Gc.energyPoint;
        Place("SheldonArcher", 3, 1);
        Assert.Equal(energy - 68, Gc.energyPoint, 0.5f);
        var r = Rabbit(Pools.rabbitSoldierPooler, 3, 0);
        // Ten percent is taken off by integer division. For example 100 health gives 100 - 10 =
        // 90, and 95 gives 95 - 9 = 86.
        int hp = r.totalHealth - r.totalHealth / 10;
        Assert.Equal((hp, r.totalDamage - r.totalDamage / 10), (Hp(r), r.damage)); // 10% less
        Assert.True(Until(() => Hp(r) < hp, 10));
        Assert.Equal(hp - 31, Hp(r)); // arrows of 31 (25 and a quarter)
        NoScriptErrors();
    }

    [Fact] // 9
    public void PauseAndButtons()
    {
        Play(1, 0);
        // At the start exactly one rabbit is on the field, and it is the one watched while paused.
        var r = Live<RabbitController>().Single();
        Do("click Pause");
        float x = r.transform.position.x, energy = Gc.energyPoint;
        // Slot (20) is lane 3, column 3, the slot checked next.
        Do("wait 3", "press SheldonShield", "release Slot (20)");
        // While paused the time scale is 0. The rabbit keeps its x, the energy does not grow and
        // the shield is not placed.
        Assert.Equal((0f, x, energy, 0), (Time.timeScale, r.transform.position.x, Gc.energyPoint, Slot(3, 3).slotUseCheck));
        Do("click Sound", "click Music");
        // Both settings are stored as 0, and the audio source is muted.
        Assert.Equal((0, 0, true), (GetInt(S.SOUND), GetInt(S.MUSIC), Gc.auS.mute));
        Do("click Resume", "wait 1");
        Assert.True(r.transform.position.x < x && Gc.energyPoint > energy);
        Do("wait 3", "click Pause"); // eight taps within 3 s show the speed button
        // Seven taps do not bring the button. The eighth, in the next Do, does.
        for (int i = 0; i < 7; i++) Do("click Sound");
        Assert.Null(D.Find("UpSpeed"));
        Do("click Sound", "click Resume", "click UpSpeed");
        // UpSpeed switches the time scale between 3 and 1.
        Assert.Equal(3f, Time.timeScale);
        Do("click UpSpeed");
        Assert.Equal(1f, Time.timeScale);
        Place("SheldonShield", 3, 3);
        Do("click Pause", "click PausePanel/Restart", "wait 6");
        // Restart reloads scene 1 with the enemy score full again and the placed shield gone.
        Assert.Equal((1, "13 / 13", 0), (Host.ActiveScene, Text("EnemyScoreText"), Slot(3, 3).slotUseCheck));
        Do("click Pause", "click PausePanel/Home", "wait 6");
        // Home returns to scene 0 and opens the world map, not the mission panel.
        Assert.Equal(0, Host.ActiveScene);
        Assert.NotNull(D.Find("WorldPanel"));
        Assert.Null(D.Find("MissionPanel"));
        NoScriptErrors();
    }

    [Fact] // 10
    public void LuckyBoxAndX2Video()
    {
        Play(1, 0);
        QuickWin();
        Random.InitState(2); // the box gives 40 coins and a bronze piece
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        Assert.Equal(("+ 40", "1"), (Text("GiftText"), Text("MaterialText")));
        // 440 = 300 + the 100 reward + the 40 box coins. 12 and 3 are the starting 10 diamonds and
        // 1 point plus 2 each.
        Assert.Equal((440, 12, 3, 1), (GetInt(S.COIN), GetInt(S.DIAMOND), GetInt(S.SKILLPOINT), GetInt(S.BRONZE)));
        Do("click GiftOk");
        Assert.Equal("+ 0\n+ 100\n+ 2\n+ 2\n+ 40", Text("WinPanel/ScoreText"));
        Do("click X2Video");
        Assert.Equal("+ 0\n+ 200\n+ 4\n+ 4\n+ 80", Text("WinPanel/ScoreText"));
        // The video pays each figure once more. That gives 440 + 100 + 40 = 580 coins, 12 + 2
        // diamonds and 3 + 2 points, while the 0 of collected gold stays 0.
        Assert.Equal((580, 14, 5), (GetInt(S.COIN), GetInt(S.DIAMOND), GetInt(S.SKILLPOINT)));
        // The video button is gone after one use.
        Assert.Null(D.Find("X2Video"));
        Do("click WinPanel/Next", "wait 6");
        // Next returns to scene 0, showing mission 2 and the 580 coins on the map.
        Assert.Equal((0, "MISSION 2", "580"), (Host.ActiveScene, Text("MissionName"), Text("WorldPanel/Coins")));
        Do("click Play", "wait 6"); // the battle left behind no longer answers the video
        QuickWin();
        Random.InitState(2);
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        Do("click GiftOk");
        var (diamonds, points) = (GetInt(S.DIAMOND), GetInt(S.SKILLPOINT));
        Do("click X2Video");
        // The video adds 2 each, which is only the new battle's payment. If the earlier battle had
        // answered as well, it would have added 4.
        Assert.Equal((diamonds + 2, points + 2), (GetInt(S.DIAMOND), GetInt(S.SKILLPOINT)));
        NoScriptErrors();
    }

    [Fact] // 11
    public void Survival()
    {
        // The prefs hook raises the archer's stored level before the battle reads it.
        Play(0, prefs: () => SetInt(S.SHELDONARCHER + S.LEVEL, 6));
        Assert.Equal((2, 1, "29 / 29"), (Gc.sortPlay, GetInt("I am the best I" + S.CURRENT), Text("EnemyScoreText")));
        // Two upgrades bring the tower to level 3. They cost 100 + 200 = 300, the whole starting
        // wallet.
        Do("click Upgrade", "click Upgrade");
        var lanes = new[] { (3, 1), (1, 1), (5, 1), (2, 1), (4, 1), (3, 2), (1, 2), (5, 2), (2, 2), (4, 2) };
        var first = Live<RabbitController>().Single();
        // The 150% uses integer arithmetic, so 100 health becomes 150 and 45 becomes 67.
        Assert.Equal(first.totalHealth * 3 / 2, Hp(first)); // the hardest waves: 150%
        Archers(lanes);
        // Ten archers hold out until mission 1 begins, where the enemy score is full again and the
        // wave count is back at 0.
        Assert.True(Until(() => Gc.currentMission == 1, 300));
        Assert.Equal((1, "29 / 29", 0), (Gc.currentMission, Text("EnemyScoreText"), Gc.currentwave));
        // Digging out all ten archers leaves the tower open, so the round is lost.
        foreach (var (lane, column) in lanes) Do("press Shovel", "release Slot (" + SlotNo(lane, column) + ")");
        Assert.True(Until(() => D.Find("LosePanel") != null, 200));
        // Losing leaves the counter at the 1 it already had.
        Assert.Equal(1, GetInt("I am the best I" + S.CURRENT));
        NoScriptErrors();
    }
}
