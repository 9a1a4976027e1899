// The host's part that Unity plays: builds the character-select scene's objects, runs its frames,
// feeds it typed swipes and clicks and prints what the screen would show.
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for Unity's host: it builds the scene, steps frames, sends input and prints a text
/// view of the screen after each command.
/// </summary>
public static class Program
{
    /// <summary>
    /// One simulated frame of 1/60 s, used as Time.deltaTime by every frame the host runs.
    /// </summary>
    public const float FrameTime = 1 / 60f;

    public static void Main(string[] args)
    {
        // The size is read only when at least two arguments are given, so a single argument falls
        // back to 720x1280. A non-numeric argument makes int.Parse throw.
        BuildScene(args.Length > 1 ? int.Parse(args[0]) : 720, args.Length > 1 ? int.Parse(args[1]) : 1280);
        // Settling before the first print lets Start run and any opening tweens finish.
        Settle();
        Console.WriteLine("camera size: " + Camera.main.orthographicSize);
        Console.WriteLine(Show());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries lets extra spaces between words pass, so "drag  -100" still gives
            // two words.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "drag" && float.TryParse(words[1], out var dx))
            {
                Drag(dx);
            }
            else if (words.Length == 2 && words[0] == "click")
            {
                if (!Click(words[1]))
                {
                    Console.WriteLine(words[1] + " is not shown");
                }
            }
            else
            {
                Console.WriteLine("unknown command: " + line);
                // An unrecognised line skips settling and printing.
                continue;
            }
            // A click can load another scene, which destroys every object of this one. The loop
            // then stops, since Show would find none of the objects it reads.
            if (SceneManager.GetActiveScene().name != "CharacterSelectScene")
            {
                Console.WriteLine($"scene loaded: {SceneManager.GetActiveScene().name}, NeedHomePage: {GameScene.NeedHomePage}");
                return;
            }
            Settle();
            Console.WriteLine(Show());
        }
    }

    /// <summary>The objects that the scene file would hold, in a freshly loaded scene.</summary>
    public static void BuildScene(int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        // Loading first sets the active scene name that the main loop checks. It also clears the
        // scene list, so only the objects made after it belong to the scene.
        SceneManager.LoadScene("CharacterSelectScene");
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraAdjust>();
        var canvas = new GameObject("Canvas");
        // Drag looks this object up by name, so it must keep the name TouchEvent and stay active
        // for GameObject.Find to see it.
        new GameObject("TouchEvent").transform.SetParent(canvas.transform);
        new GameObject("ScrollRoot").AddComponent<ScrollRoot>();
        // Objects are added to the scene list in creation order, which is the order in which
        // frames call Start and Update. Here that is camera first, then ScrollRoot, then
        // CharacterSelectScene.
        new GameObject("CharacterSelectScene").AddComponent<CharacterSelectScene>();
    }

    /// <summary>Runs frames until no tween has moved anything for three frames.</summary>
    public static void Settle()
    {
        // still counts consecutive frames that end with no playing tween. The 1000-frame cap,
        // about 16.7 s, stops a tween that never ends from hanging the host.
        for (int frame = 0, still = 0; still < 3 && frame < 1000; frame++)
        {
            Engine.RunFrame(FrameTime);
            still = DOTween.TotalPlayingTweens() > 0 ? 0 : still + 1;
        }
    }

    /// <summary>A swipe as the EventSystem delivers it: begin-drag, a drag a frame, end-drag.</summary>
    public static void Drag(float dx)
    {
        var trigger = GameObject.Find("TouchEvent").GetComponent<EventTrigger>();
        // The swipe is split into five equal deltas: drag 100 sends five steps of 20.
        var step = new PointerEventData { delta = new Vector2(dx / 5, 0) };
        trigger.OnBeginDrag(step);
        for (var i = 0; i < 5; i++)
        {
            trigger.OnDrag(step);
            // A frame runs after each step, so Update sees the drag in progress as it would with
            // real input.
            Engine.RunFrame(FrameTime);
        }
        trigger.OnEndDrag(step);
    }

    /// <summary>Clicks the panel's button of that name; false when it is not shown.</summary>
    public static bool Click(string name)
    {
        var button = WJUtils.FindComponent<Button>(GameObject.Find("Canvas"), name);
        // Checking activeInHierarchy makes a button under a hidden panel count as not shown.
        if (button == null || !button.gameObject.activeInHierarchy)
        {
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    public static string Show()
    {
        var grey = Shader.PropertyToID("_GrayFactor");
        // A character whose scale x is above 1 is bracketed, and one whose first renderer has
        // _GrayFactor equal to 1 is marked grey. Indexing [0] throws if a character has no active
        // SkinnedMeshRenderer.
        var row = GameObject.Find("ScrollRoot").transform.GetComponentsInChildren<Character>().Select(c =>
            (c.transform.localScale.x > 1 ? "[" + c.Template.key + "]" : c.Template.key) +
            (c.GetComponentsInChildren<SkinnedMeshRenderer>()[0].material.GetFloat(grey) == 1 ? " grey" : ""));
        var canvas = GameObject.Find("Canvas");
        // FindComponent<Component> returns the Transform of any object with that name. This list
        // uses activeSelf, so an element counts as shown even when a parent is hidden.
        var shown = new[] { "lock", "video", "play" }.Where(n => WJUtils.FindComponent<Component>(canvas, n).gameObject.activeSelf);
        return "row: " + string.Join(" | ", row) +
            "\nname: " + WJUtils.FindComponent<Text>(canvas, "name").text +
            "\nprogress: " + WJUtils.FindComponent<Text>(canvas, "progress").text +
            "\ndescription: " + WJUtils.FindComponent<Text>(canvas, "description").text +
            "\nshown: " + string.Join(", ", shown);
    }
}
