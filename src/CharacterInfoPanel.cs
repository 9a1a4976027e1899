/*
 * Info panel for the character at the carousel centre. Create loads it under the scene's Canvas.
 * The Template setter marks the panel dirty only when the template changes, and OnDoRefresh
 * rebuilds its text and buttons from mTemplate. Play and Back both reload GameScene, differing
 * only in NeedHomePage and in whether the choice is saved. The video button subscribes to the
 * video-closed event and continues as if Play were pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CharacterInfoPanel : DirtyObject
{
    public static CharacterInfoPanel Create()
    {
        return Common.InstantiateDump("UI/CharacterInfoPanel", GameObject.Find("Canvas")).AddComponent<CharacterInfoPanel>();
    }

    public PlayerTemplate Template
    {
        set
        {
            // This is a reference comparison, so assigning the same template again does not mark
            // the panel dirty a second time.
            if (mTemplate != value)
            {
                mTemplate = value;
                Dirty();
            }
        }
    }
    private PlayerTemplate mTemplate;

    private Text mUnlockProgress;
    private Text mName;
    private Text mDescription;
    private Image mLocked;
    private Button mRewardVideo;
    private Button mPlay;

    void Awake()
    {
        mUnlockProgress = WJUtils.FindComponent<Text>(gameObject, "progress");
        mName = WJUtils.FindComponent<Text>(gameObject, "name");
        mDescription = WJUtils.FindComponent<Text>(gameObject, "description");
        mLocked = WJUtils.FindComponent<Image>(gameObject, "lock");
        var back = WJUtils.FindComponent<Button>(gameObject, "back");
        mRewardVideo = WJUtils.FindComponent<Button>(gameObject, "video");
        mPlay = WJUtils.FindComponent<Button>(gameObject, "play");

        back.onClick.AddListener(OnClickGoback);
        mPlay.onClick.AddListener(OnPlay);
        mRewardVideo.onClick.AddListener(OnVideo);
    }

    protected override void OnDoRefresh()
    {
        // With no template yet, the panel keeps whatever its prefab shows.
        if (mTemplate != null)
        {
            mName.text = mTemplate.Name;
            // Hides all three controls first, so that afterwards exactly one shows: the video
            // button or the lock for a locked character, and the play button for an unlocked one.
            mLocked.gameObject.SetActive(false);
            mRewardVideo.gameObject.SetActive(false);
            mPlay.gameObject.SetActive(false);
            if (GameArchives.IsLocked(mTemplate))
            {
                // Shows the current stat against the target. For example, an unlock by jump count
                // with JumpTimes 3 and UnlockValue 10 shows "3/10".
                mUnlockProgress.text = string.Format("{0}/{1}", GameArchives.GetLockedValue(mTemplate), mTemplate.UnlockValue);
                mDescription.text = mTemplate.UnlockDiscription;
                if (WJUtils.IsGetFreeRewardVideoReady(false))
                {
                    mRewardVideo.gameObject.SetActive(true);
                }
                else
                {
                    // If no reward video is ready, a locked character offers only the lock icon
                    // and gives no way to proceed.
                    mLocked.gameObject.SetActive(true);
                }
            }
            else
            {
                mUnlockProgress.text = string.Empty;
                mDescription.text = mTemplate.Describtion;
                mPlay.gameObject.SetActive(true);
            }
        }
    }

    private void OnClickGoback()
    {
        // Back reloads GameScene with NeedHomePage set, while OnPlay clears the flag and also
        // saves the chosen character.
        GameScene.NeedHomePage = true;
        SceneManager.LoadScene("GameScene");
    }

    private void OnPlay()
    {
        GameScene.NeedHomePage = false;
        // SelectPlayer writes the key to PlayerPrefs at once, so the choice survives the scene
        // reload that follows.
        GameArchives.SelectPlayer(mTemplate);
        SceneManager.LoadScene("GameScene");
    }

    private void OnVideo()
    {
        // Subscribes before starting the video, so the close callback cannot be missed.
        WJUtils.OnGetFreeRewardVideoClose += OnGetFreeRewardVideoClose;
        WJUtils.PlayGetFreeRewardVideo("anythings", true);
        RenveVanHelper.TrackADS(2, 1, RenveVanHelper.ADS_FAILED.None);
    }

    private void OnGetFreeRewardVideoClose(string getFreeLockKey, int rewarded)
    {
        // Unsubscribes before continuing, so this panel handles each video close only once. It
        // then proceeds exactly as the Play button would.
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
        OnPlay();
    }

    private void OnDestroy()
    {
        // The event is static, so this removes the handler when the panel dies without a video
        // close, and a later close does not call into a destroyed object.
        WJUtils.OnGetFreeRewardVideoClose -= OnGetFreeRewardVideoClose;
    }
}
