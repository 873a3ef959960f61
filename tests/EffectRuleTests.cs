// Rules of the battle's bar buttons (issue 6, jobs 2 and 4) that the job tests do not reach.
using Xunit;
using S = DataString;

public class EffectRuleTests : BattleTest
{
    [Fact]
    public void ARechargingButtonIsNotTakenWhileAnotherIsHeld()
    {
        Play(1, 0, skills: "Freeze");
        Quiet();
        Assert.True(Ready("Freeze", 10));
        Gc.energyPoint = 300; // plenty: only the recharge holds the buttons back
        Place(S.SHELDONARCHER, 3, 2);
        Do("tap Freeze", "wait 2");
        Assert.Equal((1, 1, 1), (Gc.allbtn[0].check, Gc.allskill[0].check, Gc.numberuserskill));
        Gc.energyPoint = 300;
        Do("press SheldonShield", "press Freeze");
        Assert.Equal(1, Gc.numberuserskill);
        Do("press SheldonArcher", "release Slot (" + SlotNo(3, 5) + ")"); // the shield is still the one held
        Assert.Equal("SheldonShield(Clone)", Unit(3, 5)?.name);
        NoScriptErrors();
    }
}
