using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one shared world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part in the tests: load a scene the example builds, step frames, deliver triggers.
/// </summary>
static class Host
{
    public static GameManager Manager
    {
        get { return UnityEngine.Object.FindObjectOfType<GameManager>(); }
    }

    public static string Scene
    {
        get { return SceneManager.GetSceneAt(0).name; }
    }

    /// <summary>
    /// Random draws are seeded, so each test sees the same meteors and fires.
    /// </summary>
    public static void Load(string scene)
    {
        Scenes.Register();
        UnityEngine.Random.InitState(1);
        SceneManager.LoadScene(scene);
    }

    public static void Seconds(float seconds, Action eachFrame = null)
    {
        for (int frame = 0; frame < Math.Round(seconds / Scenes.Frame); frame++)
        {
            eachFrame?.Invoke();
            Engine.Step(Scenes.Frame);
        }
    }

    public static void Until(Func<bool> condition, float seconds)
    {
        for (int frame = 0; frame < seconds / Scenes.Frame && !condition(); frame++)
        {
            Engine.Step(Scenes.Frame);
        }
        Assert.True(condition());
    }

    /// <summary>
    /// The player stands on the floor button for the given time, then steps off.
    /// </summary>
    public static void Stand(string button, float seconds)
    {
        GameObject trigger = GameObject.Find(button + "Trigger");
        CharacterController player = Find<CharacterController>("Player");
        Seconds(seconds, () => trigger.SendMessage("OnTriggerStay", player));
        trigger.SendMessage("OnTriggerExit", player);
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static string Shown(string name)
    {
        return Find<Text>(name).text;
    }

    public static GameObject[] All(string name)
    {
        return Engine.Objects.Where(o => o.name == name).ToArray();
    }
}
