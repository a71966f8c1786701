using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameDataTests : IDisposable
{
    private readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public GameDataTests()
    {
        Application.persistentDataPath = folder;
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    [Fact]
    public void SavedPlayerAndLoginDataReadBackAfterLoad()
    {
        GameData.Load();
        GameData.Set<Player>("Player", new Player("Ann", 3, 25, 7, 4));
        GameData.SetInt("LoginDays", 2);
        GameData.Save();
        GameData.SetInt("LoginDays", 9);

        GameData.Load();

        Player player = GameData.Get<Player>("Player", null);
        Assert.Equal(("Ann", 3, 25, 7, 4), (player.playerName, player.playerIcon, player.playerWhistle, player.playerBall, player.playerWins));
        Assert.Equal(2, GameData.GetInt("LoginDays", 0));
    }
}
