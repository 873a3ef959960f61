// The rules and error paths the battle jobs rest on: placing, refunds, rewards, losing, what each unit, rabbit and
// skill does to the other side. Rabbits and units stand in a lane from the game's pools; the waves are stopped.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.PlayerPrefs;
using S = DataString;

/// <summary>
/// Below, a Hits result is read by index: the i-th list holds what the i-th target passed in took,
/// with heals as negative numbers.
/// </summary>
public class BattleRuleTests : BattleTest
{
    /// <summary>
    /// Fully qualified because System and UnityEngine, both imported above, each declare a Random.
    /// </summary>
    static void Seed(int seed) => UnityEngine.Random.InitState(seed);
    /// <summary>
    /// This is the unit's damage as its pool's data holds it, so the expected hits follow the
    /// game's own figures.
    /// </summary>
    static int Damage(string unitPool) => Data<TurtleController>(Pool(unitPool)).totalDamage;

    [Fact]
    public void PlacingCancelsOnTheSameButtonATakenSlotOrTooLittleEnergy()
    {
        Play(1, 0);
        Quiet();
        Do("press SheldonArcher", "release SheldonArcher"); // a tap chooses, a slot is tapped next
        Assert.NotNull(D.Find("PickObject"));
        // The second press on the button already chosen cancels the choice. So the release over
        // Slot (20), lane 3 column 3, places nothing, and the choice is cleared.
        Do("press SheldonArcher", "release Slot (20)");
        Assert.Equal((0, 0), (Slot(3, 3).slotUseCheck, Gc.serialChooseCheck));
        Place("SheldonShield", 3, 3);
        float energy = Gc.energyPoint;
        // The slot is taken by the shield, so the archer is not placed and no energy is charged.
        Place("SheldonArcher", 3, 3);
        Assert.Equal(("SheldonShield(Clone)", 0), (Unit(3, 3).name, Gc.serialChooseCheck));
        Assert.Equal(energy, Gc.energyPoint, 0.5f);
        Assert.NotNull(D.Find("SheldonArcher/Dark")); // 85 is more than the energy left
        // With too little energy the release places nothing and drops the choice.
        Place("SheldonArcher", 3, 4);
        Assert.Equal(0, Slot(3, 4).slotUseCheck);
        Assert.Null(D.Find("PickObject"));
        NoScriptErrors();
    }

    [Fact]
    public void DieForFreedomRefunds80PercentCappedAndAFallenUnit20()
    {
        Play(1, 0, items: "DieForFreedom@");
        Quiet();
        Place("SheldonArcher", 2, 5);
        float energy = Gc.energyPoint;
        // Slot (13) is lane 2, column 5, the slot the archer stands in.
        Do("press Shovel", "release Slot (13)");
        // 80% of 85 is 68, where the plain shovel returns 40%, which is 34.
        Assert.Equal(energy + 68, Gc.energyPoint, 0.5f);
        Archers((2, 5));
        Assert.True(Until(() => Gc.energyPoint >= 290, 60));
        // With energy at 290 or more, a refund of 68 would pass 300, so the energy stops at the
        // cap.
        Do("press Shovel", "release Slot (13)", "press Shovel", "release Slot (13)"); // the second finds the slot empty
        Assert.Equal((300f, 0), (Gc.energyPoint, Slot(2, 5).slotUseCheck));
        Place("SheldonShield", 3, 3);
        var shield = Unit(3, 3);
        energy = Gc.energyPoint;
        // 120 is the shield's whole health, so this call brings it down.
        shield.addTurtleHealth(120);
        Do("wait 0.6");
        Assert.Equal((false, 0), (shield.gameObject.activeSelf, Slot(3, 3).slotUseCheck));
        Assert.Equal(energy + 6 + 3, Gc.energyPoint, 0.6f); // 20% of 30, and 0.6 s of regeneration
        NoScriptErrors();
    }

    [Fact]
    public void EnergyBuffRaisesTheRegenerationNotTheCap()
    {
        Play(1, 0, items: "EnergyBuff@");
        Quiet();
        float energy = Gc.energyPoint;
        Do("wait 2");
        // 7.5 a second over 2 s, where level 1 alone gives 5 a second.
        Assert.Equal(energy + 15, Gc.energyPoint, 0.8f);
        Assert.True(Until(() => Gc.energyPoint == 300, 30));
        Do("wait 1");
        // The buff leaves the cap at 300.
        Assert.Equal(300f, Gc.energyPoint);
        NoScriptErrors();
    }

    [Fact]
    public void AReplayAddsAStarOnlyAtTheStoredGrade()
    {
        Play(1, 1, stars: 1);
        QuickWin();
        Do("wait 2");
        // Mission 1 now holds 2 stars, while the star total stays at 1.
        Assert.Equal((2, 1), (GetInt("1" + S.STAR), GetInt(S.STAR)));
        Play(1, 0, stars: 2);
        QuickWin();
        Seed(0); // no lucky box this time
        Assert.True(Until(() => D.Find("WinPanel") != null, 3));
        // This replay leaves both star counts and the 300 coins as they were.
        Assert.Equal((2, 1, 300), (GetInt("1" + S.STAR), GetInt(S.STAR), GetInt(S.COIN)));
        Assert.Equal(("Collect Gold", "+ 0"), (Text("WinText"), Text("ScoreText")));
        Assert.Null(D.Find("LuckyBoxPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void GoldOfMidasDoublesTheWinsGold()
    {
        Play(1, 0, items: "GoldOfMidas@");
        Pools.coinPooler.GetPooledObject().SetActive(true); // a coin lying there is collected on the win: 10 gold
        QuickWin();
        Seed(2); // 40 lucky coins
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        // Every coin figure doubles. The 10 of collected gold is paid as 20, the 100 reward as 200
        // and the 40 lucky coins as 80, for 300 + 10 + 10 + 200 + 80. The diamonds and points stay
        // at 2.
        Assert.Equal(("+ 80", 310 + 10 + 200 + 80), (Text("GiftText"), GetInt(S.COIN))); // the gold paid once more
        Do("click GiftOk");
        Assert.Equal("+ 20\n+ 200\n+ 2\n+ 2\n+ 80", Text("ScoreText"));
        NoScriptErrors();
    }

    [Fact]
    public void GoldOfMidasDoublesAReplaysLuckyCoins()
    {
        Play(1, 1, items: "GoldOfMidas@", stars: 2);
        QuickWin();
        Seed(1); // a lucky box of 40 coins
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        Assert.Equal(("+ 80", 380), (Text("GiftText"), GetInt(S.COIN)));
        Do("click GiftOk");
        // 380 is 300 + the 40 box coins doubled. This replay pays no 100 reward, so the panel
        // shows only two lines.
        Assert.Equal("+ 0\n+ 80", Text("ScoreText"));
        NoScriptErrors();
    }

    [Fact]
    public void AReplaysDiamondBoxIsDoubledOnce()
    {
        Play(1, 1, stars: 2);
        QuickWin();
        Seed(28); // a lucky box, with diamonds, and 2 bronze
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        // The box gives 5 diamonds, so 10 become 15. The coins stay at 300, and the box adds 2
        // bronze.
        Assert.Equal(("+ 5", 15, 300, 2), (Text("GiftText"), GetInt(S.DIAMOND), GetInt(S.COIN), GetInt(S.BRONZE)));
        Do("click GiftOk");
        Assert.Equal(("Collect Gold\nLucky Box", "+ 0\n+ 5"), (Text("WinText"), Text("ScoreText")));
        Do("click X2Video");
        // The video doubles the box's 5 to 10, making 15 + 5 = 20 diamonds. The mission keeps its
        // 2 stars.
        Assert.Equal(("+ 0\n+ 10", 20, 2), (Text("ScoreText"), GetInt(S.DIAMOND), GetInt("1" + S.STAR)));
        Assert.Null(D.Find("X2Video"));
        NoScriptErrors();
    }

    [Fact]
    public void NextAfterTheLastMissionOpensTheMapAsHomeDoes()
    {
        Play(60, 0);
        QuickWin();
        Assert.True(Until(() => D.Find("GiftOk") != null, 10));
        Do("click GiftOk", "click WinPanel/Next", "wait 6");
        Assert.Equal((0, "Ann", "1/180"), (Host.ActiveScene, Text("WorldPanel/UserName"), Text("WorldPanel/Stars")));
        Assert.Null(D.Find("MissionPanel"));
        NoScriptErrors();
    }

    [Fact]
    public void TheTowerFallingLosesTheRound()
    {
        Play(1, 0);
        Quiet();
        foreach (int lane in new[] { 1, 3, 5 }) Rabbit(Pools.rabbitGiantPooler, lane, -9);
        Assert.True(Until(() => Gc.lose, 20));
        // The chief's tower object is switched off when it falls.
        Assert.False(Gc.chiefTower.activeSelf);
        Assert.True(Until(() => D.Find("LosePanel") != null, 2));
        float energy = Gc.energyPoint;
        Place("SheldonArcher", 3, 1); // input is over, and so is the energy
        Do("wait 1");
        Assert.Equal((0, energy), (Slot(3, 1).slotUseCheck, Gc.energyPoint));
        // A loss pays nothing: the wallet is still the starting 300 and mission 1 has no star.
        Assert.Equal((300, 0), (GetInt(S.COIN), GetInt("1" + S.STAR)));
        NoScriptErrors();
    }

    [Fact]
    public void ShootersHitTheRabbitsInTheirLane()
    {
        Play(1, 0);
        Quiet();
        // Each shooter stands in column 1 of lanes 1 to 4 with an armored rabbit in its lane. Lane
        // 3 gets a second rabbit to show the mage's beam reaching along the whole lane.
        Put(Pool("darkArcher"), 1, 1);
        Put(Pool("spear"), 2, 1);
        Put(Pool("mage"), 3, 1);
        Put(Pool("snowballGun"), 4, 1);
        var r = new[] { Rabbit(Pools.rabbitArmoredPooler, 1, 0), Rabbit(Pools.rabbitArmoredPooler, 2, 0),
            Rabbit(Pools.rabbitArmoredPooler, 3, 0), Rabbit(Pools.rabbitArmoredPooler, 3, 2), Rabbit(Pools.rabbitArmoredPooler, 4, 0) };
        var hits = Hits(5, r);
        Assert.Equal(new[] { Damage("darkArcher"), Damage("darkArcher") }, hits[0].Take(2)); // two arrows a volley
        Assert.Equal(Damage("spear"), hits[1][0]);
        Assert.Equal((Damage("mage"), Damage("mage")), (hits[2][0], hits[3][0])); // the beam reaches the whole lane
        Assert.Equal(Damage("snowballGun"), hits[4][0]);
        // The velocity is negative because rabbits walk toward smaller x, as the position checks
        // in these tests show.
        Assert.Equal(-0.6f * r[4].speed, r[4].body.velocity.x, 0.001f); // slowed to 60%
        NoScriptErrors();
    }

    [Fact]
    public void AreaUnitsHitEveryRabbitInReach()
    {
        Play(1, 0);
        Quiet();
        Put(Pool("rocket"), 2, 3);
        Put(Pool("giant"), 4, 3);
        var torch = Put(Pool("fireTouch"), 5, 1);
        // r[0] to r[2] stand in lanes 1 to 3 for the rocket. r[3] and r[4] stand in lane 4 near
        // the giant, and r[5] and r[6] in lane 5 for the torch.
        var r = new[] { 1, 2, 3 }.Select(lane => Rabbit(Pools.rabbitArmoredPooler, lane, 1))
            .Concat(new[] { Rabbit(Pools.rabbitArmoredPooler, 4, -2.4f), Rabbit(Pools.rabbitArmoredPooler, 4, -2), Rabbit(Pools.rabbitArmoredPooler, 5, 0), Rabbit(Pools.rabbitArmoredPooler, 5, 2) }).ToArray();
        var hits = Hits(8, r);
        Assert.All(hits.Take(3), h => Assert.Equal(Damage("rocket"), h[0])); // a rocket to each of three lanes
        Assert.All(hits.Skip(3).Take(2), h => Assert.Equal(Damage("giant"), h[0]));
        Assert.All(hits.Skip(5), h => Assert.Equal(new[] { Damage("fireTouch") }, h)); // the torch burns its lane once
        // The torch is used up by its burn and frees its slot.
        Assert.Equal((false, 0), (torch.gameObject.activeSelf, Slot(5, 1).slotUseCheck));
        NoScriptErrors();
    }

    [Fact]
    public void WizardStrikesEveryLaneAndPaladinStuns()
    {
        Play(1, 0);
        Quiet();
        Put(Pool("wizard"), 3, 1);
        Put(Pool("paladin"), 5, 3);
        Seed(3); // the paladin stuns, and strikes for its damage
        // r[0], in lane 1, gets only the wizard's strike. r[1] stands in the paladin's lane 5,
        // close to it.
        var r = new[] { Rabbit(Pools.rabbitArmoredPooler, 1, 0), Rabbit(Pools.rabbitArmoredPooler, 5, -1.5f) };
        var hits = Hits(3, r);
        Assert.Equal(new[] { Damage("wizard") }, hits[0]);
        // The hits are sorted because they can land in either order.
        Assert.Equal(new[] { Damage("wizard"), Damage("paladin") }, hits[1].OrderBy(h => h));
        Assert.True(r[1].effectStun.activeSelf);
        float x = r[1].transform.position.x;
        Do("wait 1");
        Assert.Equal(x, r[1].transform.position.x); // stunned for 5 s
        NoScriptErrors();
    }

    [Fact]
    public void PriestHealsAndSacrificeBlastsWhenItFalls()
    {
        Play(1, 0);
        Quiet();
        Put(Pool("priest"), 1, 1);
        var shield = Put(Pools.shieldPooler, 1, 2);
        shield.addTurtleHealth(30);
        var sacrifice = Put(Pool("sacrifice"), 3, 3);
        var r = new[] { Rabbit(Pools.rabbitArmoredPooler, 3, -2.6f), Rabbit(Pools.rabbitArmoredPooler, 4, -3.4f), Rabbit(Pools.rabbitArmoredPooler, 3, 1) };
        sacrifice.addTurtleHealth(50);
        // The shield is added as a fourth target, so the array's element type is Component.
        // hits[3] is what the priest does to the shield after the 30 taken above.
        var hits = Hits(4, r.Append<Component>(shield).ToArray());
        Assert.Equal(new[] { Damage("sacrifice") }, hits[0]); // all within 1.5 of it
        Assert.Equal(new[] { Damage("sacrifice") }, hits[1]);
        // r[2], at 1 in lane 3, stands beyond the blast.
        Assert.Empty(hits[2]);
        Assert.Equal(-Damage("priest"), hits[3][0]); // heals by its damage
        Assert.Equal((15f, 0, false), (sacrifice.transform.position.x, Slot(3, 3).slotUseCheck, sacrifice.gameObject.activeSelf)); // gone from the field
        NoScriptErrors();
    }

    [Fact]
    public void GunnerShootsKnightChargesBalloonBombsGiantSmashes()
    {
        Play(1, 0);
        Quiet();
        // The shields stand in column 3 of lanes 1, 3, 4 and 5. So hits[0] to hits[3] come from
        // the gunner, the knight, the giant and the balloon, in that order.
        var shields = new[] { 1, 3, 4, 5 }.Select(lane => Put(Pools.shieldPooler, lane, 3)).ToArray();
        var gunner = Rabbit(Pools.rabbitGunnerPooler, 1, 0);
        var knight = Rabbit(Pools.rabbitKnightPooler, 3, 0);
        Seed(1); // the giant's one blow in four of 500
        Rabbit(Pools.rabbitGiantPooler, 4, -1.5f);
        var balloon = Rabbit(Pools.rabbitBalloonPooler, 5, -1);
        var hits = Hits(10, shields);
        Assert.Equal(gunner.damage, hits[0][0]);
        Assert.True(gunner.transform.position.x > shields[0].transform.position.x + 1); // it shoots from afar
        Assert.Equal(3 * knight.damage, hits[1][0]); // the charge
        Assert.Equal(new[] { 500 }, hits[2]);
        Assert.Equal(balloon.damage, hits[3][0]);
        NoScriptErrors();
    }

    [Fact]
    public void PoisonerWizardAndBomberHurtUnits()
    {
        Play(1, 0);
        Quiet();
        // hits[0] is lane 5's shield, facing the poisoner. hits[1] and hits[2] are the two lane 3
        // shields, facing the wizard, and hits[3] is lane 1's shield, facing the bomber.
        var shields = new[] { (5, 3), (3, 3), (3, 2), (1, 3) }.Select(s => Put(Pools.shieldPooler, s.Item1, s.Item2)).ToArray();
        // The archer in lane 1 is there to bring the bomber down, so its blast goes off.
        Put(Pools.archerPooler, 1, 1);
        var poisoner = Rabbit(Pools.rabbitPoisonPooler, 5, 0);
        Rabbit(Pools.rabbitWizardPooler, 3, 0);
        var bomber = Rabbit(Pools.rabbitBomberPooler, 1, -1);
        var hits = Hits(14, shields);
        Assert.Equal(new[] { poisoner.damage, poisoner.damage }, hits[0].Take(2)); // poison, a second apart
        int strike = Data<EffectRabbitWizard>(Pools.effectRabbitWizardPooler).damage;
        Assert.Equal((strike, strike), (hits[1][0], hits[2][0])); // the strike falls on the slots around its target
        Assert.False(bomber.gameObject.activeSelf);
        Assert.Contains(60, hits[3]); // its blast when it falls
        NoScriptErrors();
    }

    [Fact]
    public void HealerHealsNinjaJumpsShamanSummons()
    {
        Play(1, 0);
        Quiet();
        Put(Pools.archerPooler, 3, 1);
        var hurt = Rabbit(Pools.rabbitArmoredPooler, 1, 0.5f);
        // The armored rabbit is hurt by 30 so that the healer has something to restore.
        hurt.addRabbitHealth(30);
        Rabbit(Pools.rabbitHealingPooler, 1, 0);
        var ninja = Rabbit(Pools.rabbitNinjaPooler, 3, -1);
        Rabbit(Pools.rabbitShamanPooler, 5, 3);
        int score = Gc.enemyScore;
        var hits = Hits(4, hurt, ninja);
        // The negative value is a heal of 10.
        Assert.Equal(-10, hits[0][0]);
        Assert.Single(hits[1]); // hit once, then gone from the archer's lane
        Assert.NotEqual(3, ninja.line);
        Assert.Equal(BattleScene.LaneY[ninja.line - 1], ninja.transform.position.y, 0.01f);
        // The shaman's summon adds one to the enemy score. 5 is the four rabbits put here plus the
        // one summoned.
        Assert.Equal((score + 1, 5), (Gc.enemyScore, Live<RabbitController>().Length));
        NoScriptErrors();
    }

    [Fact]
    public void FreezeAndDragonTailHoldTheRabbits()
    {
        Play(1, 0, skills: "Freeze@DragonTails");
        Quiet();
        Assert.True(Ready("Freeze", 10));
        var r = Rabbit(Pools.rabbitArmoredPooler, 2, 1);
        var slowed = Rabbit(Pools.rabbitArmoredPooler, 3, 1);
        Do("wait 1");
        slowed.CheckSlow(1); // as a snowball does; the slow's 2 s end inside the freeze's 5
        Do("tap Freeze", "wait 1.5");
        (float x, float sx) = (r.transform.position.x, slowed.transform.position.x);
        Do("wait 3");
        // During the 3 s inside the freeze neither rabbit moves, and r takes no damage.
        Assert.Equal((x, r.healthPoint, sx), (r.transform.position.x, Hp(r), slowed.transform.position.x));
        Assert.True(Until(() => r.transform.position.x < x, 3)); // for 5 s
        Assert.True(Ready("DragonTails", 40));
        Quiet();
        r = Rabbit(Pools.rabbitArmoredPooler, 4, 1);
        Do("wait 1", "tap DragonTails", "wait 1.5");
        // The dragon tail's damage lands, and the stun effect is showing.
        Assert.Equal((r.healthPoint - Data<SkillControl>(Pools.dragonTailPooler).damage, true), (Hp(r), r.effectStun.activeSelf));
        x = r.transform.position.x;
        Do("wait 1.5");
        // r is still held 1.5 s later.
        Assert.Equal(x, r.transform.position.x);
        NoScriptErrors();
    }

    [Fact]
    public void TornadoPoisonAndPushOutReachTheRabbits()
    {
        Play(1, 0, skills: "Tornado@PoisonEffects@PushThemOut");
        Quiet();
        Assert.True(Ready("Tornado", 20));
        var r = Rabbit(Pools.rabbitArmoredPooler, 1, 3);
        Do("tap Tornado");
        // Index 0 of the Hits result is r's list.
        Assert.NotEmpty(Hits(4, r)[0]); // the tornado runs down lane 1 first
        Assert.True(Ready("PoisonEffects"));
        Quiet();
        r = Rabbit(Pools.rabbitArmoredPooler, 4, 1);
        Do("tap PoisonEffects", "wait 0.3");
        // When the skill is cast, the chief's name effect plays the poison animation.
        Assert.Equal("poison", Chief.effectName.GetComponent<SkillNameEffect>().sg.AnimationState.GetCurrent(0).Animation.Name);
        int poison = Data<PoisonSkill>(Pools.effectPoisonPooler).damage;
        Assert.Equal(new[] { poison, poison }, Hits(4, r)[0]); // every 2 s
        Assert.True(Ready("PushThemOut"));
        Quiet();
        r = Rabbit(Pools.rabbitArmoredPooler, 3, -1);
        float x = r.transform.position.x;
        Do("tap PushThemOut", "wait 6");
        Assert.Equal(x - 6 * r.speed + 1.5f, r.transform.position.x, 0.3f); // walked 6 s, pushed back 1.5 once
        NoScriptErrors();
    }
}
