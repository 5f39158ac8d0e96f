// Runs the host's scenes for the tests: a fresh engine and session, the menu loaded first as the
// program does, then the scene asked for; finds components and taps their methods as buttons do.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// The engine stand-in is static: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestScene
{
    // A new session, then the menu; a returning player (tutorial done, today's bonus taken) gets
    // the menu again as the program would next start, then the scene.
    public static void Load(string scene, bool returning = true)
    {
        Engine.Reset();
        GameConfig.instance = new GameConfig();
        WorldItem.ExecuteOnMainThread.Clear();
        LuckySpinUI.ExecuteOnMainThread.Clear();
        PurchaseInappHandler.mInstance.pay = false;
        Scenes.Register();
        Open("menu");
        if (returning)
        {
            GameData.instance.DoneTutorialFirstTime = true;
            GameData.instance.CurrentDailyBonus = Today(0);
            Open(scene);
        }
        else if (scene != "menu")
            Open(scene);
    }

    // A daily bonus record "day:month:year:index" dated today.
    public static string Today(int index)
    {
        return DateTime.Today.Day + ":" + DateTime.Today.Month + ":" + DateTime.Today.Year + ":" + index;
    }

    // Loads a scene as the host's "load" command does.
    public static void Open(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
        Engine.Step();
    }

    // The n-th active T in hierarchy order, as the host's commands name it.
    public static T Find<T>(int n = 0) where T : Component
    {
        return (T)Program.Find(typeof(T).Name + "#" + n);
    }

    // Calls a button's method (private ones too), then runs a frame.
    public static object Tap(Component c, string method, params object[] args)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        object r = c.GetType().GetMethod(method, all).Invoke(c, args);
        Engine.Step();
        return r;
    }
}
