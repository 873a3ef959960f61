// The game's own data as the program loads it: the waves WaveController reads from Mission.xml,
// and the battle's pools.
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void MissionWavesLoadAsTheBattleReadsThem()
    {
        var missions = WaveController.missions;
        Assert.Equal(60, missions.Count);
        Assert.All(missions, m => Assert.Equal(3, m.star.Count));
        foreach (var wave in missions.SelectMany(m => m.star).SelectMany(s => s.wave))
        {
            Assert.Equal(wave.nameUnit.Count, wave.numberUnit.Count);
            Assert.All(wave.nameUnit, t => Assert.InRange(t, 1, 13));
            Assert.Equal(wave.numberUnit.Sum(), wave.totalkill);
        }
        // Higher grades bring more rabbits; enemy types come in gradually, all 13 by the end.
        foreach (var m in missions)
        {
            int[] kills = m.star.Select(s => s.wave.Sum(w => w.totalkill)).ToArray();
            Assert.True(kills[0] < kills[1] && kills[1] < kills[2]);
        }
        Assert.Equal(new[] { 1 }, missions[0].star.SelectMany(s => s.wave).SelectMany(w => w.nameUnit).Distinct());
        Assert.Equal(13, missions.SelectMany(m => m.star).SelectMany(s => s.wave).SelectMany(w => w.nameUnit).Distinct().Count());

        // A second menu load in the same run does not read the waves again.
        NewPlayerOnMap();
        Do("click 1", "click Play", "wait 7", "click Pause", "click Home", "wait 7");
        Assert.Equal(0, Host.ActiveScene);
        Assert.Same(missions, WaveController.missions);
    }

    [Fact]
    public void PoolHandsBackAReleasedObject()
    {
        NewPlayerOnMap();
        Do("click 1", "click Play", "wait 7");
        Assert.Equal(1, Host.ActiveScene);
        ObjectPooler pool = ObjectPoolerManager.Instance.effectCoinPooler;
        GameObject first = pool.GetPooledObject();
        Assert.False(first.activeSelf);
        first.SetActive(true);
        GameObject second = pool.GetPooledObject();
        Assert.NotSame(first, second);
        first.SetActive(false);
        Assert.Same(first, pool.GetPooledObject());
        NoScriptErrors();
    }
}
