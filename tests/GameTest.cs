// Boots the game through the host's own scene code, with a fresh save folder for each test, and
// drives it with the host's commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string save = Path.Combine(Path.GetTempPath(), "cars-test-" + Guid.NewGuid().ToString("N"));

    // The game's log: an exception inside a message, coroutine or tween fails the test.
    readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Console.SetError(log);
    }

    /// <summary>
    /// Starts the game and waits out the splash; with claim, takes the offline income so that the
    /// home page is on top over level 1.
    /// </summary>
    protected void Start(bool claim = true)
    {
        GameHost.Boot(save);
        GameHost.Wait(12);
        if (claim)
            Click("btnGet");
    }

    /// <summary>
    /// Starts on a save at this level and takes the offline income: from level 2 on the home page
    /// takes input.
    /// </summary>
    protected void StartAt(int level)
    {
        Start(claim: false);
        Data.Level = level;
        Click("btnGet");
    }

    protected static PlayData Data => GameManager.Instance.data;

    protected static BasePanel Top => UIManager.Instance.mPanelStack.Peek();

    protected static T Panel<T>(UIPanelType type) where T : BasePanel
    {
        return UIManager.Instance.GetPanel(type).GetComponent<T>();
    }

    protected static void Click(string path)
    {
        string result = GameHost.Click(path);
        Assert.True(result.StartsWith("clicked"), result);
    }

    protected static bool Shown(string path)
    {
        return Top.transform.Find(path).gameObject.activeInHierarchy;
    }

    protected static void Wait(float seconds)
    {
        GameHost.Wait(seconds);
    }

    protected static string Look()
    {
        return GameHost.Look();
    }

    /// <summary>
    /// The text of the Text at path under the top panel.
    /// </summary>
    protected static string TextAt(string path)
    {
        return Top.transform.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(save))
            Directory.Delete(save, true);
        Assert.DoesNotContain("[exception]", log.ToString());
        Assert.DoesNotContain("tween killed after an error", log.ToString());
    }
}
