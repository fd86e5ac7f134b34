using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty saved preferences of its own and drives the scenes that the start
/// program builds, as a player would.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
    }

    public void Dispose()
    {
        File.Delete(prefsPath);
        Assert.Empty(Engine.errors);
    }

    /// <summary>A start of the player: the saved preferences are read again and the scene loads.</summary>
    protected void Launch(string scene = "Game")
    {
        Engine.Reset();
        GameScenes.Register();
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>A launch after the first round: both guides seen, with the given totals.</summary>
    protected void LaunchAfterGuides(int gold, int energy)
    {
        Launch();
        foreach ((string key, int value) in new[] { ("Step", 2), ("guideBos", 1), ("guideView", 1), ("GoldNum", gold), ("EneryNum", energy) })
        {
            ToolsManager.SaveData(key, value);
        }
        Launch();
    }

    /// <summary>A launch with the meat, whose health bonus is one, as the food in use.</summary>
    protected void LaunchWithMeat()
    {
        ToolsManager.SaveData("Role0", (int)FoodState.USE);
        ToolsManager.SaveData("Role1", (int)FoodState.USED);
        Launch();
    }

    /// <summary>The object at a path from a scene root; a part "#n" takes the n-th child.</summary>
    protected static Transform At(string path)
    {
        string[] parts = path.Split('/');
        Transform current = GameObject.Find(parts[0]).transform;
        foreach (string part in parts.Skip(1))
        {
            current = part.StartsWith("#") ? current.GetChild(int.Parse(part.Substring(1))) : current.Find(part);
        }
        return current;
    }

    protected static bool Shown(string path)
    {
        return At(path).gameObject.activeInHierarchy;
    }

    protected static string Text(string path)
    {
        return At(path).GetComponent<Text>().text;
    }

    protected static void Click(string path)
    {
        Assert.Null(Engine.Click(path));
        Engine.Frame();
    }

    protected static void Swipe(bool left)
    {
        Engine.Swipe(left ? -200 : 200);
        Engine.Wait(0.1f);
    }

    /// <summary>Runs frames until the condition holds, failing after the given simulated time.</summary>
    protected static void WaitFor(Func<bool> condition, float seconds)
    {
        for (int i = 0; !condition(); i++)
        {
            Assert.True(i < seconds * 60, "did not happen within " + seconds + " s");
            Engine.Frame();
        }
    }

    protected static ControlCenter Center
    {
        get { return ControlCenter.GetInstance(); }
    }

    protected const string Lobby = "Canvas/Bg/UIBg/";

    /// <summary>The first round as a player plays it after Open: Start, then each prompt of the obstacle guide.</summary>
    protected static void PlayGuideRound()
    {
        Click(Lobby + "StartBtn");
        WaitFor(() => Shown("Canvas/UIGuide/Guide0"), 8);
        Swipe(true);
        WaitFor(() => Shown("Canvas/UIGuide/Guide1"), 5);
        Swipe(false);
        for (int i = 2; i < 7; i++)
        {
            WaitFor(() => Shown("Canvas/UIGuide/Click"), 10);
            Click("Canvas/UIGuide/Click");
        }
        WaitFor(() => Shown("Canvas/UISettlement"), 3);
    }

    /// <summary>The path of the achievement row with the given id.</summary>
    protected static string AchievementRow(string id)
    {
        Transform content = At(AchievementContent);
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).GetComponent<AchievementItem>().Id == id)
            {
                return AchievementContent + "/#" + i;
            }
        }
        return null;
    }

    protected const string AchievementContent = "Canvas/UIAchievement/UIBg/Scroll/View/Content";
}
