/*
 * These tests run the character-select scene through the host and check its behaviour. Each test
 * seeds the save with one jump stat and a selected character, builds the scene and settles its
 * frames. It then swipes or clicks, and checks the centred character, the panel texts, the saved
 * prefs and the active scene. Sharing the "GameArchives" collection keeps the tests serial, since
 * they share static archive state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Each job of the scene, through the scene and frames that the example host runs.</summary>
[Collection("GameArchives")]
public class SceneTests
{
    /// <summary>
    /// This is looked up again on every access, so it reflects the scene as it stands after any
    /// rebuild or swipe.
    /// </summary>
    private static Character[] Row => GameObject.Find("ScrollRoot").transform.GetComponentsInChildren<Character>();
    /// <summary>
    /// The centred character is the one scaled to 2 on x. Single throws if none, or more than one,
    /// has that scale.
    /// </summary>
    private static Character Centred => Row.Single(c => c.transform.localScale.x == 2);
    private static string PanelText(string name) => WJUtils.FindComponent<Text>(GameObject.Find("Canvas"), name).text;

    /// <summary>Starts the scene on the saved character with jumps as the only stat.</summary>
    private static void StartScene(string selected, int jumps)
    {
        // Stat 1 is written before the build so that the scene reads the jump count when it
        // starts.
        FreshSave.SetStat(1, jumps);
        GameArchives.SelectPlayer(PlayerTemplate.Tem(selected));
        Program.BuildScene(720, 1280);
        // Settling lets start-up work, such as centring and clearing the unlock flag, finish
        // before any assertion runs.
        Program.Settle();
    }

    private static void Swipe(float dx)
    {
        // Settling after the drag lets the snap finish, so Centred and the panel show the final
        // state.
        Program.Drag(dx);
        Program.Settle();
    }

    [Fact]
    public void StartCentresTheSavedCharacterAndClearsTheNewUnlock()
    {
        GameArchives.HasNewUnlock = true;
        GameArchives.SaveArchives();
        StartScene("1002", 100);
        Assert.Equal("1002", Centred.Template.key);
        // The root is at -2 here and at -10 when 1006 is centred.
        Assert.Equal(-2, GameObject.Find("ScrollRoot").transform.localPosition.x, 3);
        Assert.Equal("Jumper", PanelText("name"));
        Assert.False(GameArchives.HasNewUnlock);
        Assert.Equal(0, PlayerPrefs.GetInt("GA-HasNewUnlock", 1));
    }

    [Fact]
    public void SwipeLeftCentresTheNextAndALongOneSnapsBackToTheLast()
    {
        StartScene("1001", 0);
        Swipe(-100);
        var selected = Animator.StringToHash("Selected");
        Assert.Equal("1002", Centred.Template.key);
        Assert.True(Centred.MainAnimator.GetBool(selected));
        Assert.Equal(1, Row[0].transform.localScale.x);
        Assert.False(Row[0].MainAnimator.GetBool(selected));
        // A drag this far overshoots the row, and the test expects it to stop on 1006 as the last
        // character.
        Swipe(-5000);
        Assert.Equal("1006", Centred.Template.key);
        Assert.Equal(-10, GameObject.Find("ScrollRoot").transform.localPosition.x, 3);
    }

    [Fact]
    public void PanelShowsPlayWhenUnlockedAndProgressWithVideoOrLockWhenLocked()
    {
        StartScene("1001", 37);
        Assert.Equal("The first runner, ready from the start.", PanelText("description"));
        Assert.Equal("", PanelText("progress"));
        // Click returns false here, so the video button cannot be used on an unlocked character.
        Assert.False(Program.Click("video"));
        Swipe(-100);
        Assert.Equal("37/100", PanelText("progress"));
        Assert.Equal("Jump 100 times to unlock.", PanelText("description"));
        Assert.False(Program.Click("play"));
        Assert.True(WJUtils.FindComponent<Button>(GameObject.Find("Canvas"), "video").gameObject.activeSelf);
        // The swipe away and back refreshes the panel while no video is ready. The flag is
        // restored before the checks, which shows the button state is fixed when the panel
        // refreshes.
        WJUtils.RewardVideoReady = false;
        Swipe(100);
        Swipe(-100);
        WJUtils.RewardVideoReady = true;
        Assert.True(WJUtils.FindComponent<Image>(GameObject.Find("Canvas"), "lock").gameObject.activeSelf);
        Assert.False(WJUtils.FindComponent<Button>(GameObject.Find("Canvas"), "video").gameObject.activeSelf);
    }

    [Fact]
    public void PlaySavesTheCharacterAndLoadsTheGameWithoutHomePage()
    {
        StartScene("1001", 100);
        Swipe(-100);
        // The flag is set to true first so that its later false value proves the play button
        // cleared it.
        GameScene.NeedHomePage = true;
        Assert.True(Program.Click("play"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.False(GameScene.NeedHomePage);
        Assert.Equal("1002", PlayerPrefs.GetString("GA-SelectedPlayer", ""));
    }

    [Fact]
    public void BackLoadsTheGameOnItsHomePage()
    {
        StartScene("1001", 0);
        GameScene.NeedHomePage = false;
        Assert.True(Program.Click("back"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.True(GameScene.NeedHomePage);
    }

    [Fact]
    public void WatchingTheVideoPlaysTheLockedCharacter()
    {
        StartScene("1001", 0);
        Swipe(-100);
        Assert.True(Program.Click("video"));
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("1002", GameArchives.SelectedPlayer.key);
    }

    [Fact]
    public void LockedCharactersAreGreyed()
    {
        StartScene("1001", 100);
        var grey = Row.Select(c => c.GetComponentsInChildren<SkinnedMeshRenderer>()[0].material.GetFloat(Shader.PropertyToID("_GrayFactor")));
        // With 100 jumps, the first two characters are unlocked (factor 0) and the next three are
        // grey (factor 1).
        Assert.Equal(new float[] { 0, 0, 1, 1, 1 }, grey.Take(5));
    }

    [Fact]
    public void CameraShowsAdjustValueAcrossTheScreen()
    {
        Program.BuildScene(1080, 1620);
        // For 1080 by 1620, the expected size is 4.05 / (2 × 1080 / 1620) = 4.05 / 1.3333 =
        // 3.0375, checked to 4 decimal places.
        Assert.Equal(4.05f / (2 * 1080f / 1620), Camera.main.orthographicSize, 4);
    }
}
