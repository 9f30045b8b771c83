using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: loads the splash scene and runs frames of 1/60 s until the defeat or victory
// scene loads, or until the frame cap given as the first argument. Prints each scene load and,
// once per game second in the ship, what the ship's screens show.
int frameCap = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
Scenes.Register();
SceneManager.LoadScene(0);
string scene = SceneManager.GetSceneAt(0).name;
Console.WriteLine("Scene loaded: " + scene);
int sceneFrames = 0;
for (int frame = 0; frame < frameCap && scene != "Defeat" && scene != "Victory"; frame++)
{
    Engine.Step(Scenes.Frame);
    sceneFrames++;
    if (SceneManager.GetSceneAt(0).name != scene)
    {
        scene = SceneManager.GetSceneAt(0).name;
        Console.WriteLine("Scene loaded: " + scene);
        sceneFrames = 0;
    }
    else if (sceneFrames % 60 == 0 && GameObject.Find("GameManager") is GameObject manager)
    {
        Console.WriteLine($"{sceneFrames / 60,4} s  km {Shown("KmText")}  electricity {Level("ElectricityBar"):F2}  oxygen {Level("OxygenBar"):F2}  " +
            $"meteors {manager.GetComponent<GameManager>().NbrMeteorite()}  display \"{Shown("Display")}\"  timer \"{Shown("TimerOxygen")}\"");
    }
}

static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;

static float Level(string name) => GameObject.Find(name).GetComponent<Slider>().value;
