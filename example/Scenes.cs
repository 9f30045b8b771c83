/*
 * Registers the Player layer and four scenes with the host's Engine, and builds each scene's
 * objects. Register must run before any scene loads, because Engine looks a scene up by its build
 * index when it loads it. The builders make game objects with Make, add the game's components,
 * then fill their serialized fields by reflection through Set. Engine runs each build inside
 * Batch, so those components wake only after the whole build has returned and their fields are
 * already filled. Prefabs from Engine.Prefab stay out of the scene and are handed to scene
 * components as templates, and the placeholder art and sound come from Blank and Tone.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The project's settings and scenes, built from the game's scripts as the engine would load them
/// from the scene files. The example and the tests start from here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Seconds per frame that the host passes to Engine.Step, so 60 frames make one game second.
    /// </summary>
    public const float Frame = 1f / 60f;
    /// <summary>
    /// Registered under the name "Player" and set on the player object, so
    /// LayerMask.NameToLayer("Player") gives 8.
    /// </summary>
    const int PlayerLayer = 8;

    public static void Register()
    {
        Engine.AddLayer("Player", PlayerLayer);
        Engine.AddScene(0, "Splash", BuildSplash);
        Engine.AddScene(1, "Ship", BuildShip);
        // Defeat and Victory build nothing, and the example's loop stops as soon as either name is
        // loaded.
        Engine.AddScene(3, "Defeat", () => { });
        Engine.AddScene(4, "Victory", () => { });
    }

    /// <summary>
    /// Sets serialized fields, each value after its field's name, as the engine's serializer does.
    /// </summary>
    public static void Set(object target, params object[] fields)
    {
        // Takes fields as name and value pairs, so i steps by two: Set(x, "fadeTime", 1f) finds
        // the instance field fadeTime on x's runtime type and stores 1f in it. An odd count makes
        // fields[i + 1] throw IndexOutOfRangeException. A name with no such field makes GetField
        // return null, so the call throws NullReferenceException.
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }

    static void BuildSplash()
    {
        // The three logos start fully transparent (see Logo), and sceneToLoad gives the next scene
        // by its registered name.
        Set(Make("SplashScreen").AddComponent<SplashScreenManager>(), "ggjLogo", Logo("JamLogo"), "pushStartLogo", Logo("PushStartLogo"), "gameLogo", Logo("GameLogo"), "fadeTime", 1f, "sceneToLoad", "Ship");
        Make("EventSystemChecker").AddComponent<EventSystemChecker>();
    }

    static void BuildShip()
    {
        // Sound clears playOnAwake and the next line turns it back on, so each clone of this
        // prefab plays its explosion as soon as it wakes in the scene. Tone gives it 0.5 s at 80
        // Hz, which is 4000 samples.
        GameObject sound = Engine.Prefab("MeteorSound");
        Sound(sound, Tone("Explosion", 0.5f, 80)).playOnAwake = true;
        sound.AddComponent<AutoDestroySound>();
        // Meteor, sound, bandage and both destruction objects are prefabs: the meteorite component
        // only holds them as templates, and they are never updated themselves.
        GameObject meteor = Rendered(Engine.Prefab("Meteor"));
        Set(meteor.AddComponent<Meteorite>(), "TimeBeforeImpact", 10f, "BandagePrefab", Engine.Prefab("Bandage"), "SoundDestruction", sound, "DestructionAsteroide", Engine.Prefab("AsteroidDestruction"), "BreakingGlass", Engine.Prefab("BreakingGlass"));
        // Each spawn point is a child of its group, so its coordinates are local to that parent,
        // which sits at the origin.
        GameObject bandages = Make("BandagesSpawnPoints");
        Make("BandagePoint1", -2, 1.5f, 0, bandages.transform);
        Make("BandagePoint2", 2, 1.5f, 0, bandages.transform);
        GameObject fires = Make("FireSpawnPoints");
        Make("FirePoint1", -3, 0, -4, fires.transform);
        Make("FirePoint2", 3, 0, -6, fires.transform);

        // The display component's ScreenText is the Text on its own object.
        Text screen = Label("Display");
        Set(screen.gameObject.AddComponent<Hall_8000_HeavyDuty_SuperDisplay>(), "ScreenText", screen);
        // GameManager gets its HUD texts and bars, the one meteor prefab, two start points 60
        // units apart, and five entries each for RatioSpeed and the colour gradient, which runs
        // from green through yellow to red.
        Set(Make("GameManager").AddComponent<GameManager>(), "kmText", Label("KmText"), "ElectricityBar", Bar("ElectricityBar"), "OxygenBar", Bar("OxygenBar"),
            "VictoryDefeatText", Label("VictoryDefeatText"), "TimerOxygen", Label("TimerOxygen"), "RatioSpeed", new[] { 12, 10, 6, 3, 1 },
            "gradientColorElectricity", new[] { new Color(0, 1, 0), new Color(0.6f, 1, 0), new Color(1, 1, 0), new Color(1, 0.5f, 0), new Color(1, 0, 0) },
            "KM", 20000f, "BaseSpeed", 10, "ElectricityDuration", 60f, "OxygenDuration", 90f, "Meteorite", new List<GameObject> { meteor },
            "MeteoriteStartingPoint", new List<Transform> { Make("MeteorStart1", -30, 2, 10).transform, Make("MeteorStart2", 30, 2, 10).transform },
            "FirePrefab", Engine.Prefab("Fire"), "FireSpawnPoints", fires, "FirePhase1", new Vector2(20, 30), "FirePhase2", new Vector2(12, 20), "FirePhase3", new Vector2(6, 12),
            "MinMaxSpawnMeteore", new Vector2(8, 12), "DificultyCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));

        // LaserSight and LaserControlPost are both added before either is filled, because each
        // one's fields point at the other.
        GameObject turret = Make("LaserTurret", 0, 3, 2);
        turret.AddComponent<LineRenderer>();
        GameObject charged = Make("ChargedParticle", 0, 0, 1, turret.transform);
        charged.AddComponent<ParticleSystem>();
        GameObject post = Make("LaserControlPost", 2, 0, -3);
        // All three buttons share one pump clip, but each gets its own AudioSource on its trigger
        // object.
        AudioClip pump = Tone("Pump", 0.3f, 200);
        ButtonPush postButton = FloorButton<ButtonPush>("PostButton", 2, -2);
        ButtonPush turretButton = FloorButton<ButtonPush>("TurretButton", -2, -2);
        Set(postButton, "ObjectToActivate", post, "PompeSound", Sound(postButton.gameObject, pump));
        Set(turretButton, "ObjectToActivate", turret, "PompeSound", Sound(turretButton.gameObject, pump));
        LaserSight sight = turret.AddComponent<LaserSight>();
        LaserControlPost control = post.AddComponent<LaserControlPost>();
        Set(control, "TimeForShooting", 3f, "LaserToControl", sight, "ChargingBar", Make("ChargingBar").AddComponent<Image>(), "PushButton", postButton);
        Set(sight, "ControlPost", control, "ChargedParticle", charged, "PushButton", turretButton, "SonTir", Sound(turret, Tone("Shot", 0.4f, 880)));
        ElectricityPushButton power = FloorButton<ElectricityPushButton>("ElectricityButton", 0, -5);
        Set(power, "audio", Sound(power.gameObject, pump));

        // The player stands at y 0.5 on the layer registered above, and its two footstep sources
        // share one clip of 0.25 s at 60 Hz.
        GameObject player = Make("Player", 0, 0.5f, -2);
        player.layer = PlayerLayer;
        player.AddComponent<CharacterController>();
        Make("PlayerModel", 0, 0, 0, player.transform).AddComponent<Animator>();
        AudioClip step = Tone("Footstep", 0.25f, 60);
        Set(player.AddComponent<Player>(), "speed", 3f, "turnSpeed", 90f, "audios", new List<AudioSource> { Sound(player, step), Sound(player, step) });

        Rendered(Make("Atmosphere", 0, 0, 600)).AddComponent<Atmopshere>();
        // SoundPlayer's settings are public fields, so they are set directly instead of through
        // Set. Its two parts are 6 s tones at 220 and 330 Hz.
        SoundPlayer music = Make("Music").AddComponent<SoundPlayer>();
        music.isContinous = true;
        music.fadeTime = 1;
        music.audioClipsVolumes = new List<SoundPlayer.SoundPart>
        {
            new SoundPlayer.SoundPart { audioClip = Tone("MusicPart1", 6, 220), Volume = 0.8f },
            new SoundPlayer.SoundPart { audioClip = Tone("MusicPart2", 6, 330), Volume = 0.6f }
        };
        GameObject camera = Make("MainCamera", 0, 1.7f, -2);
        camera.AddComponent<Camera>();
        camera.AddComponent<CamPostProcess>().glassMaterial.Add(new Material { name = "Glass" });
        // At x 640 the button is centred across the host's 1280-wide screen, and its rect runs
        // from -100 to 100 and from -40 to 40 around that point.
        GameObject button = Make("UIButton", 640, 80, 0);
        button.AddComponent<RectTransform>().rect = new Rect(-100, -40, 200, 80);
        button.AddComponent<Image>().sprite = Blank();
        button.AddComponent<AlphaButtonClickMask>();
        Make("EventSystemChecker").AddComponent<EventSystemChecker>();
        GameObject reset = Make("ForcedReset");
        reset.AddComponent<GUITexture>();
        reset.AddComponent<ForcedReset>();
        // The orbit is made first, as the Earth's parent, so the Earth sits at its centre, 900
        // units ahead of the origin and 40 below it.
        Make("Earth", 0, 0, 0, Make("EarthOrbit", 0, -40, 900).transform).AddComponent<SpinFree>().spin = true;
    }

    static GameObject Make(string name, float x = 0, float y = 0, float z = 0, Transform parent = null)
    {
        // The position is set after the parent, so x, y and z are local to parent; with the
        // default null parent they are world coordinates.
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    static GameObject Rendered(GameObject made)
    {
        // Each call makes a new Material named after the object, so no two rendered objects share
        // one.
        made.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = made.name };
        return made;
    }

    /// <summary>
    /// A rendered pad just below the floor with the button's trigger as its child.
    /// </summary>
    static T FloorButton<T>(string name, float x, float z) where T : Component
    {
        // The pad sits 0.05 below the floor at (x, z), and the trigger is its child at its centre.
        // The component, and so button.gameObject, is on the trigger. T needs offsetPush and
        // speedPush fields, or Set throws.
        T button = Make(name + "Trigger", 0, 0, 0, Rendered(Make(name, x, -0.05f, z)).transform).AddComponent<T>();
        Set(button, "offsetPush", new Vector3(0, -0.1f, 0), "speedPush", 2f);
        return button;
    }

    static Text Label(string name)
    {
        return Make(name).AddComponent<Text>();
    }

    static Slider Bar(string name)
    {
        Slider bar = Make(name).AddComponent<Slider>();
        // The fill Image goes on a child of the slider's object.
        Make(name + "Fill", 0, 0, 0, bar.transform).AddComponent<Image>();
        return bar;
    }

    static Image Logo(string name)
    {
        Image logo = Make(name).AddComponent<Image>();
        logo.sprite = Blank();
        // With alpha 0 the white logo starts invisible.
        logo.color = new Color(1, 1, 1, 0);
        return logo;
    }

    /// <summary>
    /// Placeholder art: a plain white sprite.
    /// </summary>
    static Sprite Blank()
    {
        Texture2D texture = new Texture2D(8, 8);
        // 64 pixels are 8 x 8 of white, and the pivot (0.5, 0.5) is the sprite's centre.
        texture.SetPixels(Enumerable.Repeat(Color.white, 64).ToArray());
        return Sprite.Create(texture, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// A sine tone sampled at 8 kHz.
    /// </summary>
    static AudioClip Tone(string name, float seconds, float hertz)
    {
        // At 8000 samples per second the length is truncated to a whole number: 0.25 s gives 2000
        // samples and 0.3 s gives 2400.
        int length = (int)(seconds * 8000);
        AudioClip clip = AudioClip.Create(name, length, 1, 8000, false);
        // Sample i is 0.5 x sin(2 pi x hertz x i / 8000), which is half of full scale. At 80 Hz
        // one period spans 100 samples.
        clip.SetData(Enumerable.Range(0, length).Select(i => 0.5f * (float)System.Math.Sin(2 * System.Math.PI * hertz * i / 8000)).ToArray(), 0);
        return clip;
    }

    static AudioSource Sound(GameObject on, AudioClip clip)
    {
        AudioSource source = on.AddComponent<AudioSource>();
        source.clip = clip;
        // Overrides the component's default of true, so the source stays silent until Play is
        // called. BuildShip turns it back on for the meteor sound.
        source.playOnAwake = false;
        return source;
    }
}
