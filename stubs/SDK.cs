// Stand-ins for the maker's SDK (WJUtils, Common) and the analytics helper (RenveVanHelper), from
// their callers alone. The ad service, sound and analytics are not here: they print what they get.
using System;
using System.Linq;
using UnityEngine;

public static class WJUtils
{
    /// <summary>Whether a rewarded video is loaded; a test may set it to false.</summary>
    public static bool RewardVideoReady = true;

    public static event Action<string, int> OnGetFreeRewardVideoClose;

    /// <summary>The component T of the first descendant of root (or root) with that name.</summary>
    public static T FindComponent<T>(GameObject root, string name) where T : Component =>
        root.transform.Walk().FirstOrDefault(t => t.gameObject.name == name)?.GetComponent<T>();

    public static GameObject InstantiatePrefab(string path, Vector3 position, Quaternion rotation, GameObject parent)
    {
        var instance = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent.transform);
        instance.transform.localPosition = position;
        instance.transform.localRotation = rotation;
        return instance;
    }

    public static bool IsGetFreeRewardVideoReady(bool track) => RewardVideoReady;

    /// <summary>Plays at once: the video closes with the reward given.</summary>
    public static void PlayGetFreeRewardVideo(string getFreeLockKey, bool track)
    {
        Console.WriteLine("ad: rewarded video " + getFreeLockKey + " played");
        OnGetFreeRewardVideoClose?.Invoke(getFreeLockKey, 1);
    }
}

public static class Common
{
    public static GameObject InstantiateDump(string path, GameObject parent) =>
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path), parent.transform);

    public static void PlaySoundEffect(string key) => Console.WriteLine("sound: " + key);
}

public static class RenveVanHelper
{
    public enum ADS_FAILED
    {
        None,
    }

    public static void TrackADS(int type, int step, ADS_FAILED failed) => Console.WriteLine($"analytics: TrackADS({type}, {step}, {failed})");
}
