/*
 * Tests that drive a fresh Level through the same text commands the example reads, then check what
 * the car script has done by reading wheel colliders, object active flags, audio sources and the
 * ad stubs' recorded calls. Time, Application and Chartboost are static and shared across every
 * Level, so the tests run one after another. A few tests set or read the script's private fields
 * by reflection to reach states that would otherwise take many frames.
 */
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

// Time, Application and Chartboost are static, as in Unity.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each one starts from a Level that has already
    /// had Awake and Start broadcast.
    /// </summary>
    readonly Level level = new Level();

    /// <summary>
    /// Unlike Program, an error in a command is thrown out and fails the test.
    /// </summary>
    void Run(params string[] lines)
    {
        foreach (string line in lines) level.Command(line);
    }

    /// <summary>
    /// Reads the object's own flag, not activeInHierarchy.
    /// </summary>
    bool Shown(string name) => level.Find(name).activeSelf;
    WheelCollider Wheel(string name) => level.Find(name).GetComponent<WheelCollider>();
    string Sound(string name) => Level.Sound(level.Find(name).audio);
    bool BrakeLights => level.script.leftBrakeLight.GetComponent<Renderer>().enabled;
    Vector3 Blip(string name) => level.Find(name).transform.localPosition;

    // Past the ready/go intro (3:29 on the clock), when pause and respawn are allowed.
    void PastIntro() => Run("frames 420");

    [Fact]
    public void GasPedalDrivesTheRearWheelsAndReleases()
    {
        Run("car AccDownEvent");
        Assert.Equal(20, Wheel("wheel_backleft").motorTorque);
        Assert.Equal(20, Wheel("wheel_backright").motorTorque);
        Assert.Equal(0, Wheel("wheel_frontleft").motorTorque);
        Run("car AccUpEvent");
        Assert.Equal(0, Wheel("wheel_backleft").motorTorque);
        Assert.Equal(0, Wheel("wheel_backright").motorTorque);
    }

    [Fact]
    public void BrakeReversesAndLightsShowWhileMovingAfterGas()
    {
        // The car must be moving and gas pressed first. Then braking gives brake torque 15 and
        // motor torque -30, with the lights on.
        Run("velocity 0 0 10", "car AccDownEvent", "car AccUpEvent", "car BrakeDownEvent", "frames 1");
        Assert.Equal(15, Wheel("wheel_backleft").brakeTorque);
        Assert.Equal(-30, Wheel("wheel_backright").motorTorque);
        Assert.True(BrakeLights);
        Run("car BrakeUpEvent", "frames 1");
        Assert.Equal(0, Wheel("wheel_backleft").brakeTorque);
        Assert.Equal(0, Wheel("wheel_backright").motorTorque);
        Assert.False(BrakeLights);
    }

    [Fact]
    public void BrakeLightsStayOffAtRestAndBelowOneKmh()
    {
        // At rest the lights stay off; 0.2 m/s is 0.72 km/h, below one.
        Run("car AccDownEvent", "car AccUpEvent", "car BrakeDownEvent", "frames 1");
        Assert.False(BrakeLights);
        Run("velocity 0 0 0.2", "car AccDownEvent", "car AccUpEvent", "frames 1");
        Assert.False(BrakeLights);
    }

    [Fact]
    public void SteeringTurnsFrontWheelsUpToTwentyDegreesAndBack()
    {
        // Ten frames give -5, so the front wheels turn half a degree per frame until they stop at
        // -20. Releasing returns them to 0 at once.
        Run("car leftDownEvent", "frames 10");
        Assert.Equal(-5, Wheel("wheel_frontleft").steerAngle);
        Run("frames 60");
        Assert.Equal(-20, Wheel("wheel_frontleft").steerAngle);
        Assert.Equal(-20, Wheel("wheel_frontright").steerAngle);
        Assert.Equal(-20, level.script.w_fl.localEulerAngles.y);
        Run("car leftUpEvent");
        Assert.Equal(0, Wheel("wheel_frontright").steerAngle);
        Assert.Equal(0, level.script.w_fr.localEulerAngles.y);
        Run("car rightDownEvent", "frames 60");
        Assert.Equal(20, Wheel("wheel_frontleft").steerAngle);
        Assert.Equal(20, level.script.w_fr.localEulerAngles.y);
        Run("car rightUpEvent");
        Assert.Equal(0, Wheel("wheel_frontleft").steerAngle);
        Assert.Equal(0, level.script.w_fl.localEulerAngles.y);
    }

    [Fact]
    public void IntroStepsAndClockCountsDown()
    {
        // 10 m/s shows as 36 km/h. Each intro step lasts 120 frames, two seconds at 1/60 s, and
        // the clock holds 03:30 through the first 360 frames.
        Run("velocity 0 0 10", "frames 1");
        Assert.Equal("03:30", level.script.sped.text);
        Assert.Equal("36 km/h", level.script.speedometer.text);
        Assert.Equal(0.86f, level.script.carbody.audio.volume, 3);
        Assert.Equal(1.46f, level.script.carbody.audio.pitch, 3);
        Run("frames 119");
        Assert.True(Shown("txt") && Shown("vagueImage1"));
        Run("frames 120");
        Assert.False(Shown("txt") || Shown("vagueImage1"));
        Assert.True(Shown("ready"));
        Run("frames 120");
        Assert.False(Shown("ready"));
        Assert.True(Shown("go"));
        Assert.Equal(" 03:30", level.script.sped.text);
        Assert.True(Shown("disabling"));
        Run("frames 60");
        Assert.False(Shown("go") || Shown("disabling"));
        Assert.Equal(" 03:29", level.script.sped.text);
        // 179.8 seconds left: the whole minute, not " 02:60".
        Run("frames 1750");
        Assert.Equal(" 03:00", level.script.sped.text);
        Run("frames 30");
        Assert.Equal(" 02:59", level.script.sped.text);
    }

    [Fact]
    public void TimeOutFreezesTheGameOnce()
    {
        // Sets the private timer by reflection rather than running minutes of frames. The single
        // failAlert asserted below shows the time-out fires once within these 60 frames.
        typeof(NewCarScript1).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(level.script, 1.5f);
        Run("frames 60");
        Assert.Equal(0, Time.timeScale);
        Assert.False(Shown("accelerometer") || Shown("steeringWheel") || Shown("pp"));
        Assert.True(Shown("vagueImage") && Shown("incompletePic") && Shown("reload") && Shown("mainMenuImageCopy"));
        Assert.Equal("paused", Sound("mCamera"));
        Assert.Equal("paused", Sound("engine"));
        var banner = (BannerView)level.Field("bannerView");
        Assert.True(banner.hidden && banner.destroyed);
        Assert.True(((InterstitialAd)level.Field("interstitial")).loaded);
        Assert.Equal(new[] { "failAlert" }, level.car.audio.playedOnce.Select(clip => clip.name));
    }

    [Fact]
    public void GoalFreezesTheGame()
    {
        // The tag and position match the goal object the level placed.
        Run("trigger Destination 40 0 400 0");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("paused", Sound("engine"));
        Assert.False(Shown("accelerometer") || Shown("brakes") || Shown("minimapobject") || Shown("pp"));
    }

    [Fact]
    public void CheckpointBecomesRespawnPointAndOtherTriggersCrash()
    {
        PastIntro();
        // The checkpoint pose is (5, 0, 50) with yaw 90. The car then drives 5 units before
        // respawning there. Neither the checkpoint nor the respawn plays a sound, but a trigger
        // tagged Wall plays crashSound once.
        Run("trigger CheckPoint 5 0 50 90", "velocity 0 0 10", "frames 30", "car refreshing");
        Assert.Equal(new Vector3(5, 0, 50), level.car.transform.position);
        Assert.Equal(new Vector3(0, 90, 0), level.car.transform.rotation.eulerAngles);
        Assert.Empty(level.car.audio.playedOnce);
        Run("trigger Wall 0 0 0 0");
        Assert.Equal("crashSound", level.car.audio.playedOnce.Single().name);
    }

    [Fact]
    public void RoadTriggerIsSilent()
    {
        Run("trigger Road 0 0 0 0");
        Assert.Empty(level.car.audio.playedOnce);
    }

    [Fact]
    public void RespawnPutsTheCarBackAtTheStartAtRest()
    {
        PastIntro();
        // With no checkpoint, respawn returns the car to the origin and zeroes its velocity.
        Run("velocity 3 0 10", "frames 30", "car refreshing");
        Assert.Equal(Vector3.zero, level.car.transform.position);
        Assert.Equal(Vector3.zero, level.car.rigidbody.velocity);
    }

    [Fact]
    public void PauseAndRespawnDoNothingInTheIntro()
    {
        // Only 60 frames in, still inside the 420-frame intro. Pause leaves timeScale at 1, and z
        // equals 10 because 60 frames at 10 m/s were not undone by respawn.
        Run("velocity 0 0 10", "frames 60", "car pausing", "car refreshing");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("mainMenuImage"));
        Assert.Equal(10, level.car.transform.position.z, 3);
    }

    [Fact]
    public void RespawnDoesNothingWithThePauseMenuOpen()
    {
        PastIntro();
        // The chained assignment keeps (7, 0, 7) in before.
        Vector3 before = level.car.transform.position = new Vector3(7, 0, 7);
        Run("car pausing", "car refreshing");
        Assert.Equal(before, level.car.transform.position);
    }

    [Fact]
    public void PauseMenuFreezesAndResumes()
    {
        PastIntro();
        // The first pausing freezes the game and shows one Chartboost interstitial at HomeScreen;
        // the second pausing undoes the freeze.
        Run("car pausing");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("mainMenuImage") && Shown("vagueImage") && Shown("pp1") && Shown("retry_button_image"));
        Assert.False(Shown("accelerometer") || Shown("teleportObject") || Shown("pp"));
        Assert.Equal("paused", Sound("mCamera"));
        Assert.Equal(CBLocation.HomeScreen, Chartboost.shown.Single());
        Run("car pausing");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Shown("mainMenuImage") || Shown("vagueImage"));
        Assert.True(Shown("accelerometer") && Shown("pp"));
        Assert.Equal("playing", Sound("engine"));
        // The car's own source, which plays the crash sounds, is unpaused too.
        Assert.Equal("stopped", Sound("car"));
    }

    [Fact]
    public void BannerShowsAtTopUntilStopped()
    {
        var banner = (BannerView)level.Field("bannerView");
        Assert.True(banner.loaded);
        Assert.Equal(AdPosition.Top, banner.position);
        Run("car stopBanner");
        Assert.True(banner.destroyed);
    }

    [Fact]
    public void BlipSitsWhereItsTargetIsSeenFromTheCar()
    {
        // The tree's offset (10, 20) on the ground plane times 0.5 gives (5, 10), widened to a
        // Vector3 with z 0. A frame runs first so the blips are placed.
        Run("frames 1");
        Assert.Equal(new Vector3(5, 10, 0), Blip("treeBlip"));
    }

    [Fact]
    public void GoalBlipKeepsToTheMapsEdgeAndMovesWithTheCar()
    {
        Run("frames 1");
        // The goal's (20, 200) is clamped to y 50. After 60 frames at 30 m/s the car sits at x 30,
        // so x becomes (40 - 30) × 0.5 = 5.
        Assert.Equal(new Vector3(20, 50, 0), Blip("goalBlip"));
        Run("velocity 30 0 0", "frames 60");
        Assert.Equal(5, Blip("goalBlip").x, 1);
        Assert.Equal(50, Blip("goalBlip").y);
    }

    [Fact]
    public void IntroCameraHandsOverAndPausesItsSound()
    {
        // Pausing on the intro camera pauses its sound, and a second pausing resumes it. Within 80
        // frames in all, the intro camera hands over to the main camera and its Animator is
        // destroyed.
        Run("introCamera pausing");
        Assert.Equal("paused", Sound("introCamera"));
        Run("introCamera pausing", "frames 60");
        Assert.Equal("playing", Sound("introCamera"));
        Assert.True(Shown("introCamera"));
        Run("frames 20");
        Assert.False(Shown("introCamera"));
        Assert.True(Shown("mCamera"));
        Assert.Null(level.Find("introCamera").GetComponent<Animator>());
    }
}
