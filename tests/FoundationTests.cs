/*
 * Two checks that need no menus: the save's counters ask the game service for achievements as they
 * climb, and a pool hands out fresh objects while all are busy and reuses one once its lifetime
 * has run out.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void SaveCountersRequestTheHighestSummonerTierEachTimeAndTrainerOnce()
    {
        Game.Start("Lose");
        var save = new SaveData();
        var unlocked = TSGameServiceManager.singleton.unlockedAchievements;
        // The loop variable tracks the unlocked count after each call, from 2 up to 15; a new save
        // starts at 1, and no achievement is asked for up to 4.
        for (int count = 2; count <= 15; count++)
        {
            save.NewSummonerUnlock();
            if (count == 4) Assert.Empty(unlocked);
        }
        Assert.Equal(15, save.summonerUnlocked);
        Assert.Equal(5, unlocked.FindAll(a => a == "Manipulator").Count);
        Assert.Equal(5, unlocked.FindAll(a => a == "Influencer").Count);
        Assert.Equal(new[] { "Master of Summoners" }, unlocked.FindAll(a => a == "Master of Summoners"));

        unlocked.Clear();
        // Twelve calls leave the count at 10, with Trainer requested just once.
        for (int i = 0; i < 12; i++) save.CheckMinionUpgrade();
        Assert.Equal(10, save.minionUIpgradeCount);
        Assert.Equal(new List<string> { "Trainer" }, unlocked);
    }

    [Fact]
    public void PoolReusesItsInactiveObjects()
    {
        Game.Start("Lose");
        PoolObject prefab = Builder.Prefab(Builder.Add<PoolObject>("Spark"));
        Builder.Set(prefab, "lifeTime", 0.5f);
        PoolManager manager = new GameObject("Pools").AddComponent<PoolManager>();
        Builder.Set(manager, "poolList", new List<Pool> { new Pool { name = "spark", prefab = prefab, startingPoolSize = 2 } });
        Pool pool = manager.GetPool("spark");

        PoolObject first = pool.SpawnObjectAndReturn(Vector3.one, Quaternion.identity);
        PoolObject second = pool.SpawnObjectAndReturn(Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, second);
        Assert.Equal(Vector3.one, first.transform.position);
        // With both starting objects still active, a third spawn gives a new object rather than
        // taking one back.
        PoolObject third = pool.SpawnObjectAndReturn(Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, third);
        Assert.NotSame(second, third);

        // The 0.6 seconds outlast the 0.5-second lifetime, so the first object is inactive again
        // and is the next one handed out, moved to the new position.
        Host.Run(0.6f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, pool.SpawnObjectAndReturn(Vector3.up, Quaternion.identity));
        Assert.Equal(Vector3.up, first.transform.position);
        Game.AssertNoErrors();
    }
}
