/*
 * Tests GameArchives' unlock rules, unlock tracking across a run, selection fallback, saving and
 * daily login, all against the character table. The tests run one at a time in a shared collection
 * whose fixture clears the save file once. Each test therefore sets the stats it depends on
 * itself, through SetStat or the properties, rather than relying on an earlier test.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// GameArchives is static and loads once a process: every test shares one run, started from an
/// empty PlayerPrefs file so that what an earlier run saved changes nothing.
/// </summary>
[CollectionDefinition("GameArchives", DisableParallelization = true)]
public class FreshSave : ICollectionFixture<FreshSave>
{
    public FreshSave()
    {
        // File.Delete does not throw when the file is missing. The relative name resolves against
        // the working directory, as the PlayerPrefs stub does.
        File.Delete("PlayerPrefs.txt");
        GameArchives.Init();
    }

    /// <summary>Sets the stat of one unlock type to value and the other stats to 0.</summary>
    public static void SetStat(int unlockType, int value)
    {
        GameArchives.JumpTimes = unlockType == 1 ? value : 0;
        GameArchives.TriggerTimes = unlockType == 2 ? value : 0;
        GameArchives.HighScore = unlockType == 3 ? value : 0;
        GameArchives.MaxCombo = unlockType == 4 ? value : 0;
        // Login counts a day only once, so clearing the last login date before each call makes
        // every call count. The loop only raises LoginTimes, so asking for fewer logins than
        // already counted leaves it as is.
        while (unlockType == 5 && GameArchives.LoginTimes < value)
        {
            PlayerPrefs.SetString("GA-LastLoginDate", "");
            GameArchives.Login();
        }
    }
}

[Collection("GameArchives")]
public class GameArchivesTests
{
    [Theory]
    [InlineData("1002")]
    [InlineData("1003")]
    [InlineData("1004")]
    [InlineData("1005")]
    [InlineData("1006")]
    public void EachUnlockTypeLocksUntilItsOwnStatReachesTheValue(string key)
    {
        var template = PlayerTemplate.Tem(key);
        // Tests the boundary: one below the unlock value stays locked, and the value itself
        // unlocks. For 1002, whose stat is JumpTimes going by the test below, that means 99 locked
        // and 100 unlocked.
        FreshSave.SetStat(template.UnlockType, template.UnlockValue - 1);
        Assert.True(GameArchives.IsLocked(key));
        Assert.Equal(template.UnlockValue - 1, GameArchives.GetLockedValue(key));
        FreshSave.SetStat(template.UnlockType, template.UnlockValue);
        // The second half uses the template overloads, so both the key and the template forms are
        // checked.
        Assert.False(GameArchives.IsLocked(template));
        Assert.Equal(template.UnlockValue, GameArchives.GetLockedValue(template));
    }

    [Fact]
    public void NoOrUnknownUnlockTypeIsUnlockedWithNoProgress()
    {
        // A high JumpTimes shows that an unknown unlock type is not unlocked or measured by some
        // other stat.
        FreshSave.SetStat(1, 1000);
        var unknown = new PlayerTemplate { key = "9", UnlockType = 9, UnlockValue = 5 };
        Assert.False(GameArchives.IsLocked(unknown));
        Assert.Equal(0, GameArchives.GetLockedValue(unknown));
        Assert.False(GameArchives.IsLocked("1001"));
        Assert.Equal(0, GameArchives.GetLockedValue("1001"));
    }

    [Fact]
    public void ARunReportsTheFirstCharacterItUnlocked()
    {
        // Unlock type 0 zeroes jumps, triggers, score and combo, and leaves logins alone.
        FreshSave.SetStat(0, 0);
        GameArchives.HasNewUnlock = false;
        GameArchives.BeginCalcUnlockCharactor();
        GameArchives.JumpTimes = 99;
        // 99 jumps is one short of 1002's 100, so the run reports nothing and sets no flag.
        Assert.Null(GameArchives.EndCalcUnlockCharactor());
        Assert.False(GameArchives.HasNewUnlock);

        GameArchives.BeginCalcUnlockCharactor();
        GameArchives.MaxCombo = 20;
        GameArchives.TriggerTimes = 50;
        // Two stats rise in the same run, and only 1003 is expected back.
        Assert.Equal("1003", GameArchives.EndCalcUnlockCharactor().key);
        Assert.True(GameArchives.HasNewUnlock);
    }

    [Fact]
    public void SavedCharacterFallsBackTo1001WhenUnknownOrLocked()
    {
        FreshSave.SetStat(1, 100);
        GameArchives.SelectPlayer(PlayerTemplate.Tem("1002"));
        // CorrectSelectPlayer re-checks the saved choice, so 1002 survives while JumpTimes is 100
        // and falls back once it drops to 99.
        GameArchives.CorrectSelectPlayer();
        Assert.Equal("1002", GameArchives.SelectedPlayer.key);
        FreshSave.SetStat(1, 99);
        GameArchives.CorrectSelectPlayer();
        Assert.Equal("1001", GameArchives.SelectedPlayer.key);
        // Writing the key directly mimics a save that names a character missing from the table.
        PlayerPrefs.SetString("GA-SelectedPlayer", "9999");
        GameArchives.CorrectSelectPlayer();
        Assert.Equal("1001", GameArchives.SelectedPlayer.key);
    }

    [Fact]
    public void SaveArchivesAndTheSavingSettersWriteTheirKeys()
    {
        GameArchives.HighScore = 12;
        GameArchives.JumpTimes = 3;
        GameArchives.MaxCombo = 4;
        GameArchives.TriggerTimes = 5;
        GameArchives.HasNewUnlock = true;
        // The first five keys come from SaveArchives. NeedTutorial and FailedTimes are set
        // afterwards, so the file must already hold them from their setters alone.
        GameArchives.SaveArchives();
        GameArchives.NeedTutorial = false;
        GameArchives.FailedTimes = 6;
        var saved = File.ReadAllLines("PlayerPrefs.txt");
        foreach (var line in new[] { "GA-HighScore=12", "GA-JumpTimes=3", "GA-MaxCombo=4", "GA-TriggerTimes=5", "GA-HasNewUnlock=1", "GA-NeedTutorial=0", "GA-FailedTimes=6" })
        {
            Assert.Contains(line, saved);
        }
    }

    [Fact]
    public void LoginCountsADayOnce()
    {
        // Clearing the date makes the next Login a new day; the second call on the same day must
        // not count again.
        PlayerPrefs.SetString("GA-LastLoginDate", "");
        var before = GameArchives.LoginTimes;
        GameArchives.Login();
        GameArchives.Login();
        Assert.Equal(before + 1, GameArchives.LoginTimes);
        Assert.Equal(before + 1, PlayerPrefs.GetInt("GA-LoginTimes", 0));
    }
}
