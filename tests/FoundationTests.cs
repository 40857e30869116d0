using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void SummonerUnlocksRequestTheHighestTierReached()
    {
        Game.Start("Lose");
        var save = new SaveData();
        var unlocked = TSGameServiceManager.singleton.unlockedAchievements;
        for (int count = 2; count <= 15; count++)
        {
            save.NewSummonerUnlock();
            if (count == 4) Assert.Empty(unlocked);
        }
        Assert.Equal(15, save.summonerUnlocked);
        Assert.Equal(5, unlocked.FindAll(a => a == "Manipulator").Count);
        Assert.Equal(5, unlocked.FindAll(a => a == "Influencer").Count);
        Assert.Equal(new[] { "Master of Summoners" }, unlocked.FindAll(a => a == "Master of Summoners"));
    }

    [Fact]
    public void TrainerComesWithTheTenthMinionUpgradeOnly()
    {
        Game.Start("Lose");
        var save = new SaveData();
        for (int i = 0; i < 12; i++) save.CheckMinionUpgrade();
        Assert.Equal(10, save.minionUIpgradeCount);
        Assert.Equal(new List<string> { "Trainer" }, TSGameServiceManager.singleton.unlockedAchievements);
    }

    [Fact]
    public void UnlockAllLevelOpensEveryStageButTheFirstThrone()
    {
        var save = new SaveData();
        Assert.True(save.underworldStageIsNext[0]);
        Assert.False(save.worldUnlocked[1]);
        save.UnlockAllLevel();
        Assert.All(save.worldUnlocked, Assert.True);
        Assert.False(save.throneUnlocked[0]);
        Assert.True(save.throneUnlocked[1]);
        Assert.All(save.hellfireStageHardUnlocked, Assert.True);
        Assert.All(save.earthStageStarNormal, s => Assert.Equal(1, s));
        Assert.False(save.underworldStageIsNext[0]);
    }

    [Fact]
    public void SceneLoaderShowsTheLoadOnItsBarThenSwitches()
    {
        Game.Start("Lose");
        Image bar = Game.Find<Image>("LoadingBar");
        SceneLoader.singleton.LoadScene("Win");
        var load = Builder.Get<AsyncOperation>(SceneLoader.singleton, "aOperation");
        int framesShown = 0;
        while (Game.Scene == "Lose" && framesShown < 100)
        {
            float progress = load.progress;
            Host.Frame();
            if (!bar.gameObject.activeSelf) continue;
            framesShown++;
            Assert.Equal(progress / 0.9f, bar.fillAmount, 3);
        }
        Assert.Equal("Win", Game.Scene);
        Assert.False(bar.gameObject.activeSelf);
        Assert.True(framesShown > 2);
        Game.AssertNoErrors();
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
        PoolObject third = pool.SpawnObjectAndReturn(Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, third);
        Assert.NotSame(second, third);

        Host.Run(0.6f);
        Assert.False(first.gameObject.activeSelf);
        Assert.Same(first, pool.SpawnObjectAndReturn(Vector3.up, Quaternion.identity));
        Assert.Equal(Vector3.up, first.transform.position);
        Game.AssertNoErrors();
    }
}
