using UnityEngine;

/// <summary>
/// Scene base: Start calls SuperStart, which makes sure the save data is loaded and today's login
/// counted before the scene builds on it.
/// </summary>
public class PBase : MonoBehaviour
{
    void Start()
    {
        SuperStart();
    }

    protected virtual void SuperStart()
    {
        GameArchives.Init();
        GameArchives.Login();
    }
}
