/*
 * Static store for player progress in PlayerPrefs under "GA-" keys. Init loads everything once.
 * The gameplay stats stay in memory until SaveArchives, whereas NeedTutorial, FailedTimes, the
 * login count and the selected player are written immediately. Lock state is derived rather than
 * stored: IsLocked compares the stat that the template's UnlockType picks with its UnlockValue.
 * Calling BeginCalcUnlockCharactor and then EndCalcUnlockCharactor around a round reports a
 * character that became unlocked in between; Init must run first because it builds the list that
 * both walk.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameArchives
{
    /// <summary>
    /// Changes only through Login, which also saves it. That is why SaveArchives does not write it.
    /// </summary>
    public static int LoginTimes
    {
        get;
        private set;
    }

    public static int MaxCombo
    {
        get;
        set;
    }

    public static int TriggerTimes
    {
        get;
        set;
    }

    public static int JumpTimes
    {
        get;
        set;
    }

    public static int HighScore
    {
        get;
        set;
    }

    public static bool HasNewUnlock
    {
        get;
        set;
    }

    /// <summary>
    /// The field starts as false, but Init loads it with a default of 1, so a fresh install needs
    /// the tutorial.
    /// </summary>
    private static bool sNeedTutorial = false;
    public static bool NeedTutorial
    {
        get
        {
            return sNeedTutorial;
        }
        set
        {
            sNeedTutorial = value;
            // Setting the property persists it and saves at once, unlike the plain stat
            // properties.
            PlayerPrefs.SetInt("GA-NeedTutorial", sNeedTutorial ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private static int sFailedTimes = 0;
    public static int FailedTimes
    {
        get
        {
            return sFailedTimes;
        }
        set
        {
            sFailedTimes = value;
            PlayerPrefs.SetInt("GA-FailedTimes", sFailedTimes);
            PlayerPrefs.Save();
        }
    }

    public static PlayerTemplate SelectedPlayer
    {
        get;
        private set;
    }

    /// <summary>
    /// Snapshot of one character's lock state, used to detect a change between the start and end of
    /// a calculation.
    /// </summary>
    private class PlayerTemplateLock
    {
        public PlayerTemplate Player;
        /// <summary>
        /// Starts as true until BeginCalcUnlockCharactor overwrites it with the real state.
        /// </summary>
        public bool Locked = true;

        public PlayerTemplateLock(PlayerTemplate player)
        {
            Player = player;
        }
    }

    private static List<PlayerTemplateLock> playerLockedList;
    private static bool isInit = false;

    public static void Init()
    {
        // Later calls do nothing, so values changed in PlayerPrefs elsewhere are not reloaded.
        if (!isInit)
        {
            isInit = true;
            HighScore = PlayerPrefs.GetInt("GA-HighScore", 0);
            JumpTimes = PlayerPrefs.GetInt("GA-JumpTimes", 0);
            MaxCombo = PlayerPrefs.GetInt("GA-MaxCombo", 0);
            TriggerTimes = PlayerPrefs.GetInt("GA-TriggerTimes", 0);
            LoginTimes = PlayerPrefs.GetInt("GA-LoginTimes", 0);
            HasNewUnlock = PlayerPrefs.GetInt("GA-HasNewUnlock", 0) == 1;
            sNeedTutorial = PlayerPrefs.GetInt("GA-NeedTutorial", 1) == 1;
            sFailedTimes = PlayerPrefs.GetInt("GA-FailedTimes", 0);

            // Must follow the stat loads, because IsLocked reads them to decide whether the saved
            // choice is still allowed.
            CorrectSelectPlayer();

            playerLockedList = new List<PlayerTemplateLock>();

            // List order follows PlayerTemplate.Lis(). When several characters unlock at once,
            // EndCalcUnlockCharactor reports the first one in that order.
            foreach (var player in PlayerTemplate.Lis())
            {
                playerLockedList.Add(new PlayerTemplateLock(player));
            }
        }
    }

    public static void SaveArchives()
    {
        PlayerPrefs.SetInt("GA-HighScore", HighScore);
        PlayerPrefs.SetInt("GA-JumpTimes", JumpTimes);
        PlayerPrefs.SetInt("GA-MaxCombo", MaxCombo);
        PlayerPrefs.SetInt("GA-TriggerTimes", TriggerTimes);
        PlayerPrefs.SetInt("GA-HasNewUnlock", HasNewUnlock ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static void Login()
    {
        // Local calendar day without zero padding. Any number of launches on the same day counts
        // as one login.
        var yearMonthDay = string.Format("{0}-{1}-{2}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        // On first launch the stored date is empty, so the first login always counts.
        if (yearMonthDay != PlayerPrefs.GetString("GA-LastLoginDate", string.Empty))
        {
            LoginTimes++;
            PlayerPrefs.SetInt("GA-LoginTimes", LoginTimes);
            PlayerPrefs.SetString("GA-LastLoginDate", yearMonthDay);
            PlayerPrefs.Save();
        }
    }

    public static void SelectPlayer(PlayerTemplate template)
    {
        SelectedPlayer = template;
        PlayerPrefs.SetString("GA-SelectedPlayer", SelectedPlayer.key);
        PlayerPrefs.Save();
    }

    public static void CorrectSelectPlayer()
    {
        // The key defaults to "1001". An unknown saved key makes Tem return null and takes the
        // fallback.
        var selectedPlayer = PlayerTemplate.Tem(PlayerPrefs.GetString("GA-SelectedPlayer", "1001"));
        if (selectedPlayer == null || IsLocked(selectedPlayer))
        {
            // A saved choice that is missing or locked again falls back to template 1001.
            SelectedPlayer = PlayerTemplate.Tem("1001");
        }
        else
        {
            SelectedPlayer = selectedPlayer;
        }
    }

    #region About Character

    public static bool IsLocked(string key)
    {
        return IsLocked(PlayerTemplate.Tem(key));
    }

    /// <summary>
    /// Reads template.UnlockType, so a null template throws here. An UnlockType outside 1 to 5
    /// counts as unlocked. For example, type 3 with HighScore 450 and UnlockValue 500 is locked.
    /// </summary>
    public static bool IsLocked(PlayerTemplate template)
    {
        var locked = false;
        switch (template.UnlockType)
        {
            case 1://跳跃次数
                locked = JumpTimes < template.UnlockValue;
                break;
            case 2://触发次数
                locked = TriggerTimes < template.UnlockValue;
                break;
            case 3://最高分
                locked = HighScore < template.UnlockValue;
                break;
            case 4://最高连击
                locked = MaxCombo < template.UnlockValue;
                break;
            case 5://登陆天数
                locked = LoginTimes < template.UnlockValue;
                break;
        }
        return locked;
    }

    public static int GetLockedValue(string key)
    {
        return GetLockedValue(PlayerTemplate.Tem(key));
    }

    /// <summary>
    /// Returns the stat that IsLocked compares for the same UnlockType, or 0 for any other type.
    /// The info panel shows it as progress.
    /// </summary>
    public static int GetLockedValue(PlayerTemplate template)
    {
        var value = 0;
        switch (template.UnlockType)
        {
            case 1://跳跃次数
                value = JumpTimes;
                break;
            case 2://触发次数
                value = TriggerTimes;
                break;
            case 3://最高分
                value = HighScore;
                break;
            case 4://最高连击
                value = MaxCombo;
                break;
            case 5://登陆天数
                value = LoginTimes;
                break;
        }
        return value;
    }

    /// <summary>
    /// Call this before the stats can change, so that the end call has a baseline.
    /// </summary>
    public static void BeginCalcUnlockCharactor()
    {
        foreach (var playerLocked in playerLockedList)
        {
            playerLocked.Locked = IsLocked(playerLocked.Player);
        }
    }

    /// <summary>
    /// Returns only the first character that was locked at Begin and is unlocked now, or null.
    /// HasNewUnlock is set but not saved here.
    /// </summary>
    public static PlayerTemplate EndCalcUnlockCharactor()
    {
        PlayerTemplate unlockedPlayer = null;
        foreach (var playerLocked in playerLockedList)
        {
            if (playerLocked.Locked && !IsLocked(playerLocked.Player))
            {
                unlockedPlayer = playerLocked.Player;
                HasNewUnlock = true;
                break;
            }
        }
        return unlockedPlayer;
    }
    #endregion
}
