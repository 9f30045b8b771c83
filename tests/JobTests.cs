using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the game, from the scenes the example builds.
/// </summary>
public class JobTests
{
    [Fact]
    public void DistanceFallsUntilVictory()
    {
        Host.Load("Ship");
        Scenes.Set(Host.Manager, "KM", 1000f);
        Host.Seconds(1);
        // 10 x 12 km a second from the second frame on, once the band's multiplier is set.
        Assert.Equal("882", Host.Shown("KmText"));
        // Fetched while Ship is still the loaded scene, so the asserts after the switch read these
        // same components rather than anything Victory contains.
        Text result = Host.Find<Text>("VictoryDefeatText");
        Text timer = Host.Find<Text>("TimerOxygen");
        Text display = Host.Find<Text>("Display");
        // At the rate given in the comment above, the 882 km left take about 7.4 s, inside the 10
        // s deadline.
        Host.Until(() => Host.Scene == "Victory", 10);
        Assert.Equal("Victory !!!", result.text);
        Assert.Equal("WelcomHome !", timer.text);
        Assert.Equal("Earth in sight. Welcome home !", display.text);
    }

    [Fact]
    public void ElectricityDrainsAndTheFloorButtonRecharges()
    {
        Host.Load("Ship");
        Slider bar = Host.Find<Slider>("ElectricityBar");
        Material pad = Host.Find<MeshRenderer>("ElectricityButton").material;
        // Twelve seconds take the bar from 1 to 0.8, a drain that would empty it in 60 s.
        Host.Seconds(12);
        Assert.Equal(0.8f, bar.value, 0.001f);
        Assert.Equal(new Color(0.6f, 1, 0), Host.Find<Image>("ElectricityBarFill").color);
        // Standing 0.6 s on the pad refills the bar to 1.
        Host.Stand("ElectricityButton", 0.6f);
        Assert.Equal(1, bar.value, 0.01f);
        Assert.Equal("Electricity at max !", Host.Shown("Display"));
        // The pad's _Tilt reads 0 just after use and reads 1 again only once another 45.5 s have
        // passed.
        Assert.Equal(0, pad.GetFloat("_Tilt"));
        Host.Seconds(45.5f);
        Assert.Equal(1, pad.GetFloat("_Tilt"));
    }

    [Fact]
    public void OxygenRunsOutIntoDefeat()
    {
        Host.Load("Ship");
        Scenes.Set(Host.Manager, "OxygenDuration", 10f);
        Slider bar = Host.Find<Slider>("OxygenBar");
        // With the duration set to 10 s the bar loses 0.1 a second, so it reads 0.5 after 5 s.
        Host.Seconds(5);
        Assert.Equal(0.5f, bar.value, 0.001f);
        // 0.5 plus 0.25 gives 0.75, and one more second at 0.1 a second leaves 0.65.
        Host.Manager.ModifyOxygenAmount(0.25f);
        Host.Seconds(1);
        Assert.Equal(0.65f, bar.value, 0.001f);
        Text result = Host.Find<Text>("VictoryDefeatText");
        Text timer = Host.Find<Text>("TimerOxygen");
        Text display = Host.Find<Text>("Display");
        // The 0.65 left runs out after about 6.5 s, when the countdown text first appears, inside
        // the 7 s deadline.
        Host.Until(() => timer.text != "", 7);
        Host.Seconds(15);
        Assert.Equal("No Oxygen ! Death in : 15", timer.text);
        // Fifteen seconds into the countdown it shows 15, so defeat is due about 15 s later,
        // inside the 16 s deadline.
        Host.Until(() => Host.Scene == "Defeat", 16);
        Assert.Equal("Defeat :'(", result.text);
        Assert.Equal("You ran out of oxygen !", timer.text);
        Assert.Equal("Life support failed. Goodbye crew...", display.text);
    }

    [Fact]
    public void MeteorFliesInAndCracksTheWindow()
    {
        Host.Load("Ship");
        // With the seeded draws, the first meteor must appear within 30 s.
        Host.Until(() => Host.Manager.NbrMeteorite() == 1, 30);
        GameObject meteor = Host.All("Meteor(Clone)").Single();
        Vector3 start = meteor.transform.position;
        Assert.Equal(410, start.z);
        Assert.Equal("Asteroid incoming !", Host.Shown("Display"));
        // One frame's worth of seconds rounds to exactly one step, after which the meteor's
        // material carries its detail map.
        Host.Seconds(Scenes.Frame);
        Texture detail = meteor.GetComponent<MeshRenderer>().material.GetTexture("_DetailMap");
        Assert.Equal((50, 50, TextureWrapMode.Mirror), (detail.width, detail.height, detail.wrapMode));
        Host.Until(() => Host.Manager.NbrMeteorite() == 0, 10.1f);
        // This goes through the engine object's equality, which holds once the object is
        // destroyed.
        Assert.True(meteor == null);
        Assert.Equal("Impact ! The window is cracked !", Host.Shown("Display"));
        // The crack is placed at the meteor's starting x and y, at z -0.1.
        Vector3 glass = Host.All("BreakingGlass(Clone)").Single().transform.position;
        Assert.Equal((start.x, start.y, -0.1f), (glass.x, glass.y, glass.z));
        // The bandage must sit exactly on one of the children of BandagesSpawnPoints.
        Vector3 bandage = Host.All("Bandage(Clone)").Single().transform.position;
        Transform points = GameObject.Find("BandagesSpawnPoints").transform;
        Assert.Contains(bandage, Enumerable.Range(0, points.childCount).Select(i => points.GetChild(i).position));
        Assert.Single(Host.All("AsteroidDestruction(Clone)"));
        Assert.Single(Host.All("MeteorSound(Clone)"));
    }

    [Fact]
    public void FiresSpawnFasterAsTheShipNears()
    {
        Host.Load("Ship");
        Scenes.Set(Host.Manager, "KM", 1000f, "FirePhase1", new Vector2(3, 3), "FirePhase2", new Vector2(1, 1), "FirePhase3", new Vector2(0.5f, 0.5f));
        // 3 s above three quarters of the way left, then 1 s at 0.64 and 0.52, then 0.5 s at 0.40.
        Host.Seconds(3.5f);
        // By the intervals above, fires come at about 3, 4, 5 and 5.5 s, so one exists at 3.5 s,
        // two at 4.5 s and four at 5.75 s.
        Assert.Single(Host.All("Fire(Clone)"));
        Host.Seconds(1);
        Assert.Equal(2, Host.All("Fire(Clone)").Length);
        Host.Seconds(1.25f);
        Assert.Equal(4, Host.All("Fire(Clone)").Length);
        Transform points = GameObject.Find("FireSpawnPoints").transform;
        // Every fire stands on one of the first two children of FireSpawnPoints.
        Assert.All(Host.All("Fire(Clone)"), fire => Assert.Contains(fire.transform.position, new[] { points.GetChild(0).position, points.GetChild(1).position }));
    }

    [Fact]
    public void LaserChargesOnThePostThenShootsTheMeteor()
    {
        Host.Load("Ship");
        Host.Until(() => Host.Manager.NbrMeteorite() == 1, 30);
        // Kept now so that its destruction by the shot can be checked at the end.
        GameObject meteor = GameObject.Find("Meteor(Clone)");
        Host.Seconds(Scenes.Frame);
        // The post button's emission reads 2 once a meteor is present.
        Assert.Equal(2, Host.Find<MeshRenderer>("PostButton").material.GetFloat("_EmissionAmount"));
        Host.Stand("PostButton", 3.7f);
        // The button sinks back; the charge holds until the shot.
        Host.Seconds(0.6f);
        // After 3.7 s on the post and 0.6 s more, the bar is full, the charged particles play and
        // the turret button's emission reads 2.
        Image bar = Host.Find<Image>("ChargingBar");
        Assert.Equal(1, bar.fillAmount);
        Assert.True(Host.Find<ParticleSystem>("ChargedParticle").isPlaying);
        Assert.Equal(2, Host.Find<MeshRenderer>("TurretButton").material.GetFloat("_EmissionAmount"));
        // 0.6 s on the turret button fires the laser: the meteor is destroyed, the count and the
        // charge fall to 0, and the turret's sound plays.
        Host.Stand("TurretButton", 0.6f);
        Assert.True(meteor == null);
        Assert.Equal(0, Host.Manager.NbrMeteorite());
        Assert.Equal(0, bar.fillAmount);
        Assert.True(Host.Find<AudioSource>("LaserTurret").isPlaying);
        // The beam's far end lies between z 100 and 410, the meteor's starting z, since the meteor
        // has moved in by the time of the shot.
        Assert.InRange(Host.Find<LineRenderer>("LaserTurret").GetPosition(1).z, 100, 410);
    }

    [Fact]
    public void PlayerWalksTurnsAndFallsToTheGround()
    {
        Host.Load("Ship");
        Transform player = GameObject.Find("Player").transform;
        // Half a second is enough for the player to drop to y 0.
        Host.Seconds(0.5f);
        Assert.Equal(0, player.position.y);
        // Both the w key and the Vertical axis are held for one second, then released.
        Engine.SetInput("w", 1);
        Engine.SetInput("Vertical", 1);
        Host.Seconds(1);
        Engine.SetInput("w", 0);
        Engine.SetInput("Vertical", 0);
        Assert.Equal(1, Host.Find<Animator>("PlayerModel").GetInteger("AnimationPar"));
        // One second of walking moves the player 1 unit along z.
        Assert.Equal(1, player.position.z, 0.001f);
        // The 0.25 s footsteps have followed one another since the landing.
        Assert.Contains(player.GetComponents<AudioSource>(), step => step.isPlaying);
        // One second of Horizontal turns forward onto +x, a quarter turn, and with no walking
        // input AnimationPar falls back to 0.
        Engine.SetInput("Horizontal", 1);
        Host.Seconds(1);
        Engine.SetInput("Horizontal", 0);
        Assert.Equal(1, player.forward.x, 0.001f);
        Assert.Equal(0, Host.Find<Animator>("PlayerModel").GetInteger("AnimationPar"));
    }

    [Fact]
    public void SplashFadesThreeLogosThenLoadsTheShip()
    {
        Host.Load("Splash");
        Image[] logos = { Host.Find<Image>("JamLogo"), Host.Find<Image>("PushStartLogo"), Host.Find<Image>("GameLogo") };
        // The first logo is checked at 0.5 s and each next one 2 s later; each is near 0.45 alpha
        // while the other two are clear.
        for (int shown = 0; shown < 3; shown++)
        {
            Host.Seconds(shown == 0 ? 0.5f : 2);
            Assert.All(Enumerable.Range(0, 3), logo => Assert.Equal(logo == shown ? 0.45f : 0, logos[logo].color.a, 0.1f));
        }
        // Ship must load between 5.8 s (0.5 + 2 + 2 + 1.3) and 6.3 s after the start.
        Host.Seconds(1.3f);
        Assert.Equal("Splash", Host.Scene);
        Host.Seconds(0.5f);
        Assert.Equal("Ship", Host.Scene);
    }

    [Fact]
    public void AtmosphereMaskIsGreyNoiseFromBlackToWhite()
    {
        Host.Load("Ship");
        // After one frame the atmosphere material holds the generated mask.
        Host.Seconds(Scenes.Frame);
        Texture2D mask = (Texture2D)Host.Find<MeshRenderer>("Atmosphere").material.GetTexture("_MaskAtmosphere");
        Color32[] pixels = mask.GetPixels32();
        Assert.Equal((500, 500), (mask.width, mask.height));
        // Equal channels in every pixel make the mask grey, and a minimum of exactly 0 with a
        // maximum of 255 show that its values span the whole byte range.
        Assert.True(pixels.All(p => p.r == p.g && p.g == p.b));
        Assert.Equal((0, 255), (pixels.Min(p => p.r), pixels.Max(p => p.r)));
    }

    [Fact]
    public void MusicFadesInCrossfadesAndColoursWithTheOutput()
    {
        Host.Load("Ship");
        SoundPlayer music = Host.Find<SoundPlayer>("Music");
        // One tone in each colour band, at bins 1, 10 and 50 of 256 samples: each band shows its amplitude times its factor.
        music.audioClipsVolumes[0].audioClip.SetData(Enumerable.Range(0, 6 * 8000).Select(i => (float)(0.3 * (Math.Sin(Math.PI * i / 128) + Math.Sin(Math.PI * 10 * i / 128) + Math.Sin(Math.PI * 50 * i / 128)))).ToArray(), 0);
        Host.Seconds(Scenes.Frame);
        music.Play();
        AudioSource first = music.GetComponent<AudioSource>();
        Host.Seconds(0.5f);
        // Half a second in, the volume is near 0.4, halfway to 0.8, so the fade-in lasts about one
        // second.
        Assert.Equal(0.4f, first.volume, 0.02f);
        Host.Seconds(1);
        Assert.Equal(0.8f, first.volume);
        Color colour = music.GetColor();
        Assert.Equal(new[] { 0.3f * 1.2142857f, 0.3f * 0.34f, 0.3f * 0.54f }, new[] { colour.r, colour.g, colour.b }, (a, b) => Math.Abs(a - b) < 1e-4);
        Host.Seconds(5);
        // Five seconds on, the crossfade has ended with a single source left, playing the second
        // clip at volume 0.6.
        AudioSource next = music.GetComponents<AudioSource>().Single();
        Assert.Equal((music.audioClipsVolumes[1].audioClip, 0.6f, true), (next.clip, next.volume, next.isPlaying));
        // Toggling while playing stops the source.
        music.PlayOrStop();
        Assert.False(next.isPlaying);
        // Started again, the first part plays through its fade, whatever clip the source held.
        AudioClip partOne = music.audioClipsVolumes[0].audioClip;
        music.Play();
        Host.Seconds(Scenes.Frame);
        Assert.Equal((partOne, true), (next.clip, next.isPlaying));
        Host.Seconds(6.5f);
        AudioSource last = music.GetComponents<AudioSource>().Single();
        // Two toggles in a row, a stop and then a start, must leave part one playing 1.1 s later.
        music.PlayOrStop();
        music.PlayOrStop();
        Host.Seconds(1.1f);
        Assert.Equal((partOne, true), (last.clip, last.isPlaying));
    }

    [Fact]
    public void OneShotSoundGoesOnceFinished()
    {
        Host.Load("Ship");
        Scenes.Set(Host.Manager, "MinMaxSpawnMeteore", new Vector2(0.5f, 0.5f));
        Host.Until(() => Host.Manager.NbrMeteorite() == 1, 2);
        UnityEngine.Object.Destroy(GameObject.Find("Meteor(Clone)"));
        // One frame after the meteor is destroyed, its sound clone exists and plays.
        Host.Seconds(Scenes.Frame);
        AudioSource sound = Host.All("MeteorSound(Clone)").Single().GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Host.Seconds(0.45f);
        // The clone still exists at 0.45 s (a destroyed object would convert to false) and is gone
        // by 0.55 s, so the one-shot is removed between the two.
        Assert.True(sound);
        Host.Seconds(0.1f);
        Assert.Empty(Host.All("MeteorSound(Clone)"));
    }

    [Fact]
    public void CameraRendersIntoAFreshTextureForTheGlass()
    {
        Host.Load("Ship");
        Camera camera = Host.Find<Camera>("MainCamera");
        Material glass = Host.Find<CamPostProcess>("MainCamera").glassMaterial[0];
        // Each frame gives the camera a new 1280 by 720 target and hands it to the glass material
        // as _RenderTarget; the previous target is destroyed and then compares equal to null.
        Host.Seconds(Scenes.Frame);
        RenderTexture first = camera.targetTexture;
        Assert.Equal((1280, 720), (first.width, first.height));
        Assert.Same(first, glass.GetTexture("_RenderTarget"));
        Host.Seconds(Scenes.Frame);
        Assert.NotSame(first, camera.targetTexture);
        Assert.Same(camera.targetTexture, glass.GetTexture("_RenderTarget"));
        Assert.True(first == null);
    }

    [Fact]
    public void ButtonTakesClicksOnlyWhereTheSpriteShows()
    {
        Host.Load("Ship");
        Image button = Host.Find<Image>("UIButton");
        // The left half of the art is made clear.
        button.sprite.texture.SetPixels(Enumerable.Range(0, 64).Select(i => new Color(1, 1, 1, i % 8 < 4 ? 0 : 1)).ToArray());
        // The 64 colours, clear where i % 8 < 4, make the first four of every eight pixels
        // transparent.
        Host.Seconds(Scenes.Frame);
        AlphaButtonClickMask mask = button.GetComponent<AlphaButtonClickMask>();
        // (590, 80) falls on the clear half and is refused, while (690, 80) falls on the opaque
        // half and is accepted.
        Assert.False(mask.IsRaycastLocationValid(new Vector2(590, 80), null));
        Assert.True(mask.IsRaycastLocationValid(new Vector2(690, 80), null));
    }

    [Fact]
    public void SplashGetsAnEventSystem()
    {
        Host.Load("Splash");
        // Exactly one EventSystem must exist in the Splash scene, and its input module must be
        // forced active.
        EventSystem system = Assert.Single(Engine.Objects.SelectMany(o => o.GetComponents<EventSystem>()));
        Assert.True(system.GetComponent<StandaloneInputModule>().forceModuleActive);
    }

    [Fact]
    public void ResetButtonReloadsTheScene()
    {
        Host.Load("Ship");
        Host.Seconds(1);
        GameManager before = Host.Manager;
        // Holding ResetObject for one frame reloads Ship: the old manager is destroyed, and KmText
        // reads empty in the fresh scene.
        Engine.SetInput("ResetObject", 1);
        Host.Seconds(Scenes.Frame);
        Engine.SetInput("ResetObject", 0);
        Assert.True(before == null);
        Assert.Equal("Ship", Host.Scene);
        Assert.Equal("", Host.Shown("KmText"));
    }

    [Fact]
    public void EarthSpinsItselfOrItsParent()
    {
        Host.Load("Ship");
        Transform earth = GameObject.Find("Earth").transform;
        Host.Seconds(1);
        // One second of spin turns forward 10 degrees toward +x, so forward.x equals sin 10°.
        float tenDegrees = (float)Math.Sin(Math.PI / 18);
        Assert.Equal(tenDegrees, earth.forward.x, 0.001f);
        SpinFree spin = earth.GetComponent<SpinFree>();
        // Spinning the parent the other way for a second moves its forward to -sin 10°. The earth
        // keeps its own 10 degrees, so the two cancel and its world forward.x is back to 0.
        spin.spinParent = true;
        spin.clockwise = false;
        Host.Seconds(1);
        Assert.Equal(-tenDegrees, earth.parent.forward.x, 0.001f);
        Assert.Equal(0, earth.forward.x, 0.001f);
    }
}
