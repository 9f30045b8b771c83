/*
 * Each test loads a scene through Host, advances simulated time with Host.Seconds, Stand or Until,
 * and then checks what the scene shows: UI text, bar values, colours and object state. The game
 * rules are read back only through these visible results. Scenes.Set changes tuning values on the
 * manager by name before time runs, so that slow rules such as oxygen duration, distance or meteor
 * spawning resolve within a few seconds. Unity's overloaded == is used to spot destroyed objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and branches the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ElectricityBandsSetTheBarColourAndTheSpeed()
    {
        Host.Load("Ship");
        Image fill = Host.Find<Image>("ElectricityBarFill");
        float elapsed = 0;
        // Each band holds a time in seconds, the distance covered over the following second, and
        // the bar colour at that time. For example, at 3 s the KmText should drop by 120, within
        // 1, over one second, with the fill green.
        var bands = new[] { (3f, 120, new Color(0, 1, 0)), (20f, 100, new Color(0.6f, 1, 0)), (40f, 60, new Color(1, 1, 0)), (55f, 30, new Color(1, 0.5f, 0)), (61f, 10, new Color(1, 0, 0)) };
        foreach ((float at, int kmPerSecond, Color colour) in bands)
        {
            // elapsed already counts the one-second measuring window, so the second band waits 20
            // - 4 = 16 s.
            Host.Seconds(at - elapsed);
            float km = float.Parse(Host.Shown("KmText"));
            Host.Seconds(1);
            elapsed = at + 1;
            Assert.Equal(colour, fill.color);
            // The distance counts down, so the earlier reading minus the later one is the distance
            // covered in that second.
            Assert.Equal(kmPerSecond, km - float.Parse(Host.Shown("KmText")), 1f);
        }
        Assert.Equal("No more electricity !", Host.Shown("Display"));
        // Announced once: a later message stays, and running out again after a press announces it again.
        Hall_8000_HeavyDuty_SuperDisplay.Instance.AsteroidIncoming();
        Host.Seconds(Scenes.Frame);
        Assert.Equal("Asteroid incoming !", Host.Shown("Display"));
        Host.Stand("ElectricityButton", 0.6f);
        // A press adds 0.25, as in the floor button test, and the drain is 1/60 a second, so it
        // lasts 15 s and 16 s empties it again.
        Host.Seconds(16);
        Assert.Equal("No more electricity !", Host.Shown("Display"));
    }

    [Fact]
    public void EachOpenIncidentSpeedsUpTheOxygenDrain()
    {
        Host.Load("Ship");
        Slider bar = Host.Find<Slider>("OxygenBar");
        Host.Seconds(1);
        Host.Manager.OxygenIncident(false);
        Host.Manager.OxygenIncident(false);
        float before = bar.value;
        Host.Seconds(9);
        // With two incidents open the bar drops by 0.166 over 9 s. After one is closed, the drop
        // is 0.133.
        Assert.Equal(before - 0.1f * 1.66f, bar.value, 0.001f);
        Host.Manager.OxygenIncident(true);
        before = bar.value;
        Host.Seconds(9);
        Assert.Equal(before - 0.1f * 1.33f, bar.value, 0.001f);
    }

    [Fact]
    public void DeathCountdownIgnoresRefillsAndStopsAtVictory()
    {
        Host.Load("Ship");
        // With a 10 s duration, oxygen is gone by 11 s. The refill then raises the bar, but the
        // countdown text keeps running until Defeat.
        Scenes.Set(Host.Manager, "OxygenDuration", 10f);
        Host.Seconds(11);
        Host.Manager.ModifyOxygenAmount(1);
        Host.Seconds(5);
        Assert.True(Host.Find<Slider>("OxygenBar").value > 0);
        Assert.StartsWith("No Oxygen ! Death in : ", Host.Shown("TimerOxygen"));
        Host.Until(() => Host.Scene == "Defeat", 25);

        Host.Load("Ship");
        // A 1 s oxygen duration starts the countdown almost at once. Meanwhile 300 km at about 120
        // km a second is covered in roughly 2.5 s, so Victory must come first.
        Scenes.Set(Host.Manager, "OxygenDuration", 1f, "KM", 300f);
        Text timer = Host.Find<Text>("TimerOxygen");
        Host.Until(() => Host.Scene == "Victory", 5);
        Assert.Equal("WelcomHome !", timer.text);
    }

    [Fact]
    public void EngineDownHaltsTheDistance()
    {
        Host.Load("Ship");
        Host.Seconds(1);
        Host.Manager.IsEngineDown(true);
        // One frame lets the halt take effect before the reference distance is read.
        Host.Seconds(Scenes.Frame);
        string km = Host.Shown("KmText");
        Host.Seconds(1);
        Assert.Equal(km, Host.Shown("KmText"));
        Host.Manager.IsEngineDown(false);
        Host.Seconds(1);
        Assert.NotEqual(km, Host.Shown("KmText"));
    }

    [Fact]
    public void EarlyReleaseEmptiesTheBarAndTurnsTheTurretBack()
    {
        Host.Load("Ship");
        Host.Until(() => Host.Manager.NbrMeteorite() == 1, 30);
        Transform turret = GameObject.Find("LaserTurret").transform;
        Image bar = Host.Find<Image>("ChargingBar");
        // A 1.5 s hold gives a partial charge. Releasing early empties it within 2 s, turns the
        // turret back to forward.x 0 and switches off the button glow.
        Host.Stand("PostButton", 1.5f);
        Assert.InRange(bar.fillAmount, 0.2f, 0.5f);
        Assert.NotEqual(0, turret.forward.x, 0.001f);
        Host.Seconds(2);
        Assert.Equal(0, bar.fillAmount);
        Assert.Equal(0, turret.forward.x, 0.001f);
        Assert.Equal(0, Host.Find<MeshRenderer>("TurretButton").material.GetFloat("_EmissionAmount"));
    }

    [Fact]
    public void ChargedTurretKeepsItsChargeForTheNextMeteorWhenItsOwnHits()
    {
        Host.Load("Ship");
        // Both spawn bounds are pinned to 1, so a second meteor is expected within 6 s.
        Scenes.Set(Host.Manager, "MinMaxSpawnMeteore", new Vector2(1, 1));
        Host.Until(() => Host.Manager.NbrMeteorite() == 2, 6);
        GameObject[] meteors = Host.All("Meteor(Clone)");
        // A 3.7 s hold fills the bar completely, as the fill of 1 checked further down confirms.
        Host.Stand("PostButton", 3.7f);
        Host.Until(() => meteors[0] == null, 7);
        Host.Seconds(Scenes.Frame);
        Transform turret = GameObject.Find("LaserTurret").transform;
        Vector3 toNext = meteors[1].transform.position - turret.position;
        Vector3 facing = turret.forward;
        // The turret faces the next meteor: its forward and the way there are parallel.
        Assert.Equal(1, (toNext.x * facing.x + toNext.y * facing.y + toNext.z * facing.z) / Math.Sqrt(toNext.x * toNext.x + toNext.y * toNext.y + toNext.z * toNext.z), 0.0001);
        Host.Stand("TurretButton", 0.6f);
        Assert.True(meteors[1] == null);

        // With no other meteor, the shot waits for the next one.
        Host.Load("Ship");
        Host.Until(() => Host.Manager.NbrMeteorite() == 1, 30);
        GameObject meteor = GameObject.Find("Meteor(Clone)");
        Host.Stand("PostButton", 3.7f);
        Host.Until(() => meteor == null, 7);
        // With no meteor on screen the press fires nothing, and the bar stays full until the next
        // meteor spawns.
        Host.Stand("TurretButton", 0.6f);
        Assert.Equal(1, Host.Find<Image>("ChargingBar").fillAmount);
        Host.Until(() => Host.Manager.NbrMeteorite() == 1, 30);
        Host.Stand("TurretButton", 0.6f);
        Assert.Equal(0, Host.Manager.NbrMeteorite());
    }

    [Fact]
    public void FloorButtonFiresAgainOnlyAfterSinkingBack()
    {
        Host.Load("Ship");
        GameManager manager = Host.Manager;
        // Thirty seconds at 1/60 a second drains half the charge, so a 0.25 gain is not cut off at
        // full.
        Host.Seconds(30);
        // What a press adds, less the drain of 1/60 a second meanwhile.
        float Gain(Action press)
        {
            float before = manager.GetRatioElectricity();
            int start = Time.frameCount;
            press();
            // The frames spent during the press, times the frame length, divided by 60, add back
            // the drain that happened meanwhile.
            return manager.GetRatioElectricity() - before + (Time.frameCount - start) * Scenes.Frame / 60;
        }
        Assert.Equal(0.25f, Gain(() => Host.Stand("ElectricityButton", 0.6f)), 0.001f);
        // After only 0.2 s the button has not sunk back, so the second press adds nothing. After a
        // full second it adds 0.25 again.
        Assert.Equal(0, Gain(() => { Host.Seconds(0.2f); Host.Stand("ElectricityButton", 0.6f); }), 0.001f);
        Assert.Equal(0.25f, Gain(() => { Host.Seconds(1); Host.Stand("ElectricityButton", 0.6f); }), 0.001f);
    }

    [Fact]
    public void EitherControllerSkipsTheSplash()
    {
        foreach (string button in new[] { "Con1_A", "Con2_A" })
        {
            Host.Load("Splash");
            // The button is held for a single frame and then released.
            Engine.SetInput(button, 1);
            Host.Seconds(Scenes.Frame);
            Engine.SetInput(button, 0);
            Assert.Equal("Ship", Host.Scene);
        }
    }

    [Fact]
    public void NoiseMapSpansZeroToOneWhateverTheScanOrder()
    {
        // Two samples a map: with some seeds they rise in scan order, with others they fall.
        for (int seed = 0; seed < 8; seed++)
        {
            float[,] map = Noise.GenerateNoiseMap(2, 1, seed, 100, 1, 0.5f, 2, new Vector2(0, 0));
            // With only two samples, one must land exactly at 0 and the other at 1, whichever
            // order they come in.
            Assert.Equal((0f, 1f), (Math.Min(map[0, 0], map[1, 0]), Math.Max(map[0, 0], map[1, 0])));
        }
    }

    [Fact]
    public void UnreadableSpriteTextureLogsAnErrorAtStart()
    {
        Host.Load("Ship");
        Host.Find<Image>("UIButton").sprite.texture.isReadable = false;
        StringWriter errors = new StringWriter();
        TextWriter standardError = Console.Error;
        // Errors are captured for just the first frame. The standard writer is restored afterwards
        // so later output is not swallowed.
        Console.SetError(errors);
        Host.Seconds(Scenes.Frame);
        Console.SetError(standardError);
        Assert.Contains("This script need an Image with a readbale Texture2D to work.", errors.ToString());
    }

    [Fact]
    public void SecondCheckerAddsNoEventSystem()
    {
        Host.Load("Splash");
        new GameObject("AnotherChecker").AddComponent<EventSystemChecker>();
        // The scene's own checker already made one EventSystem, so the added checker must not
        // create another.
        Assert.Single(Engine.Objects.SelectMany(o => o.GetComponents<EventSystem>()));
    }
}
