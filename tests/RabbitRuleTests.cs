// Rabbit rules a player meets in survival: the ninja lands on the lane it jumps to, a shaman back from the pool summons
// at once like a new one, and no rabbit, the bomber included, drops a coin there. A slow ending ends no skill cooldown.
using System.Linq;
using UnityEngine;
using Xunit;

public class RabbitRuleTests : BattleTest
{
    [Fact]
    public void NinjaShamanAndBomberInSurvival()
    {
        Play(0);
        Quiet();
        foreach (int lane in new[] { 5, 4 })
        {
            var ninja = Rabbit(Pools.rabbitNinjaPooler, lane, -1);
            D.Wait(0.5f);
            Random.InitState(0); // from lane 4 it jumps down
            ninja.addRabbitHealth(1);
            D.Wait(3);
            Assert.Equal(9 - lane, ninja.line);
            Assert.Equal(BattleScene.LaneY[8 - lane], ninja.transform.position.y, 0.01f);
            ninja.gameObject.SetActive(false);
        }
        for (int life = 0; life < 2; life++)
        {
            var shaman = Rabbit(Pools.rabbitShamanPooler, 3, 3);
            D.Wait(3);
            Assert.Equal(2, Live<RabbitController>().Length); // it and its summon
            shaman.addRabbitHealth(1000);
            D.Wait(4);
            foreach (var r in Live<RabbitController>()) r.gameObject.SetActive(false);
        }
        var bomber = Rabbit(Pools.rabbitBomberPooler, 3, 0);
        D.Wait(0.5f);
        Random.InitState(18); // a coin would drop in a campaign
        bomber.addRabbitHealth(1000);
        D.Wait(5);
        Assert.Empty(Live<Coin>());
        NoScriptErrors();
    }

    [Fact]
    public void ASlowEndsNoSkillCooldown()
    {
        Play(1, 0);
        Quiet();
        var ninja = Rabbit(Pools.rabbitNinjaPooler, 3, -1);
        D.Wait(0.5f);
        Random.InitState(0);
        ninja.addRabbitHealth(1);
        D.Wait(3);
        int line = ninja.line;
        ninja.CheckSlow(1);
        D.Wait(2.5f);
        ninja.addRabbitHealth(1); // inside its 5 s cooldown: no jump
        D.Wait(3);
        Assert.Equal(line, ninja.line);
        NoScriptErrors();
    }
}
