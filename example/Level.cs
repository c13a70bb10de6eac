// Plays the Unity player's part for the level: builds its objects in code, calls the scripts'
// messages each frame, moves the car by its velocity in place of the physics, and passes on the
// buttons' events and the triggers the car enters.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class Level
{
    /// <summary>
    /// Names of script GameObject fields that the reflection loop below creates inactive; every
    /// other field it fills starts active. The intro, time-out and pause tests check these objects
    /// being switched on later.
    /// </summary>
    static readonly string[] hiddenAtStart = { "nextLevelButton", "pp1", "retry_button_image", "mainMenuImage",
        "mainMenuImageCopy", "incompletePic", "reload", "ready", "go", "txt", "vagueImage", "vagueImage1" };

    /// <summary>
    /// Every object the level makes, in creation order. Broadcast, Find and State walk only this
    /// list, so an object made with new GameObject elsewhere, such as Trigger's collider, gets no
    /// frame messages and cannot be found.
    /// </summary>
    public readonly List<GameObject> objects = new List<GameObject>();
    public readonly GameObject car;
    public readonly NewCarScript1 script;

    public Level()
    {
        // Set before the broadcasts at the end, so the value is already in place whenever Awake or
        // Start runs.
        Application.loadedLevelName = "Level1";
        // Chartboost.shown is static and outlives any one Level; each test builds a new Level, so
        // clearing it here makes the count in State start from zero.
        Chartboost.shown.Clear();
        // Order matters: fields given their own components here must be set before the reflection
        // loop, which fills only GameObject fields still null. If carbody were made after the
        // loop, it would get a plain object with no AudioSource.
        car = Make("car", typeof(Rigidbody), typeof(AudioSource), typeof(NewCarScript1));
        script = car.GetComponent<NewCarScript1>();
        script.car = car;
        script.carbody = Make("carbody", typeof(AudioSource));
        script.mCamera = Make("mCamera", typeof(Camera), typeof(AudioSource));
        script.engine = Make("engine", typeof(AudioSource));
        script.leftBrakeLight = Make("leftBrakeLight", typeof(Renderer));
        script.rightBrakeLight = Make("rightBrakeLight", typeof(Renderer));
        script.minimapobject = Make("minimapobject", typeof(RectTransform), typeof(MiniMap));
        // Any public GameObject field of the script left unassigned gets an empty object named
        // after the field.
        foreach (FieldInfo field in typeof(NewCarScript1).GetFields())
        {
            if (field.FieldType == typeof(GameObject) && field.GetValue(script) == null)
            {
                GameObject o = Make(field.Name);
                o.SetActive(!hiddenAtStart.Contains(field.Name));
                field.SetValue(script, o);
            }
        }
        script.wheel_frontleft = Make("wheel_frontleft", typeof(WheelCollider)).GetComponent<WheelCollider>();
        script.wheel_frontright = Make("wheel_frontright", typeof(WheelCollider)).GetComponent<WheelCollider>();
        script.wheel_backleft = Make("wheel_backleft", typeof(WheelCollider)).GetComponent<WheelCollider>();
        script.wheel_backright = Make("wheel_backright", typeof(WheelCollider)).GetComponent<WheelCollider>();
        script.w_fl = Make("w_fl").transform;
        script.w_fr = Make("w_fr").transform;
        script.w_rl = Make("w_rl").transform;
        script.w_rr = Make("w_rr").transform;
        script.speedometer = Make("speedometer", typeof(Text)).GetComponent<Text>();
        script.sped = Make("sped", typeof(Text)).GetComponent<Text>();
        script.failAlert = new AudioClip { name = "failAlert" };
        script.crashSound = new AudioClip { name = "crashSound" };

        // Panel of 100 by 100 at zoom 0.5 centred on the car: a half size of 50 is the clamp
        // limit. The tree at (10, 0, 20) seen from the origin maps to (5, 10). The goal maps to
        // (20, 200), which is clamped to (20, 50) because its blip keeps in bounds.
        MiniMap map = script.minimapobject.GetComponent<MiniMap>();
        map.center = car.transform;
        map.zoom = 0.5f;
        ((RectTransform)map.transform).sizeDelta = new Vector2(100, 100);
        GameObject tree = Make("tree");
        tree.transform.position = new Vector3(10, 0, 20);
        GameObject goal = Make("goal", typeof(Collider));
        goal.tag = "Destination";
        goal.transform.position = new Vector3(40, 0, 400);
        AddBlip("treeBlip", tree, false);
        AddBlip("goalBlip", goal, true);

        GameObject intro = Make("introCamera", typeof(Animator), typeof(AudioSource), typeof(CameraSoundPause));
        intro.GetComponent<CameraSoundPause>().mainCamera = script.mCamera;
        // The main camera starts inactive, so Broadcast skips it; the intro camera's
        // CameraSoundPause is what turns it on later.
        script.mCamera.SetActive(false);
        // Find searches every object, active or not, so the main camera's sound starts even though
        // it was just deactivated.
        foreach (string name in new[] { "carbody", "mCamera", "engine", "introCamera" })
            Find(name).audio.Play();

        // All Awake calls happen before any Start call. An object inactive now never receives
        // either message, because Broadcast does not replay them when it is activated later.
        Broadcast("Awake");
        Broadcast("Start");
    }

    /// <summary>
    /// Registers each object so the broadcasts and Find reach it; GameObject's constructor puts a
    /// RectTransform in place of the Transform when one is listed.
    /// </summary>
    GameObject Make(string name, params Type[] components)
    {
        var o = new GameObject(name, components);
        objects.Add(o);
        return o;
    }

    /// <summary>
    /// Parenting to the minimap panel makes a blip's activeInHierarchy follow the panel.
    /// keepInBounds chooses whether the blip is clamped to the panel's edge.
    /// </summary>
    void AddBlip(string name, GameObject target, bool keepInBounds)
    {
        Blip blip = Make(name, typeof(RectTransform), typeof(Blip)).GetComponent<Blip>();
        blip.transform.parent = script.minimapobject.transform;
        blip.target = target.transform;
        blip.KeepInBounds = keepInBounds;
    }

    /// <summary>
    /// Throws InvalidOperationException when no object has that name, which Program catches and
    /// prints. With duplicate names, the earliest object made wins.
    /// </summary>
    public GameObject Find(string name) => objects.First(o => o.name == name);

    /// <summary>
    /// Skips any object whose own flag or any parent's flag is off. SendMessage quietly passes over
    /// scripts that lack the method.
    /// </summary>
    void Broadcast(string message)
    {
        foreach (GameObject o in objects)
            if (o.activeInHierarchy) o.SendMessage(message);
    }

    /// <summary>
    /// Each frame moves the car first, by velocity times deltaTime: one sixtieth of a second scaled
    /// by timeScale, so zero while frozen. At (0, 0, 10), 60 frames move z by 10. No rotation or
    /// collision is simulated.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            car.transform.position += Time.deltaTime * car.rigidbody.velocity;
            Broadcast("Update");
            Broadcast("LateUpdate");
            Broadcast("OnGUI");
        }
    }

    /// <summary>
    /// Builds a throwaway collider with the given tag and pose and hands it to the car's scripts
    /// alone. It is not added to objects, so it never receives frames.
    /// </summary>
    public void Trigger(string tag, Vector3 position, float yaw)
    {
        var other = new GameObject(tag, typeof(Collider)) { tag = tag };
        other.transform.position = position;
        other.transform.rotation = Quaternion.Euler(new Vector3(0, yaw, 0));
        car.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());
    }

    /// <summary>One line of input: frames N, velocity X Y Z, trigger TAG X Y Z YAW, or OBJECT METHOD.</summary>
    public void Command(string line)
    {
        // RemoveEmptyEntries makes blank lines and doubled spaces harmless, and F parses with the
        // invariant culture, so "0.2" reads the same under any locale. Missing words throw
        // IndexOutOfRangeException, which Program reports.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        if (w.Length == 0) return;
        if (w[0] == "frames") Frames(int.Parse(w[1]));
        else if (w[0] == "velocity") car.rigidbody.velocity = new Vector3(F(1), F(2), F(3));
        else if (w[0] == "trigger") Trigger(w[1], new Vector3(F(2), F(3), F(4)), F(5));
        else Find(w[0]).SendMessage(w[1]);
    }

    /// <summary>
    /// Reads a private instance field of the script. A misspelt name yields a null FieldInfo and so
    /// a NullReferenceException.
    /// </summary>
    public object Field(string name) =>
        typeof(NewCarScript1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);

    /// <summary>
    /// A paused source reports "paused" even if it was never started; a never-started source that
    /// is unpaused reports "stopped".
    /// </summary>
    public static string Sound(AudioSource audio) => audio.isPlaying ? "playing" : audio.paused ? "paused" : "stopped";

    /// <summary>
    /// The "shown" line lists active objects that match a GameObject field of the script, plus the
    /// intro camera. The interstitial may still be null, hence the fallback to false; the banner is
    /// cast without a null check.
    /// </summary>
    public string State()
    {
        var banner = (BannerView)Field("bannerView");
        var interstitial = (InterstitialAd)Field("interstitial");
        AudioSource body = script.carbody.audio;
        return string.Join(Environment.NewLine,
            $"clock '{script.sped.text}'  speedometer '{script.speedometer.text}'  timeScale {Time.timeScale}",
            $"car at {car.transform.position}  rotation {car.transform.rotation.eulerAngles}",
            $"rear wheels motor {script.wheel_backleft.motorTorque} brake {script.wheel_backleft.brakeTorque}"
                + $"  front steer {script.wheel_frontleft.steerAngle}"
                + $"  brake lights {(script.leftBrakeLight.GetComponent<Renderer>().enabled ? "on" : "off")}",
            FormattableString.Invariant($"car body sound volume {body.volume:F2} pitch {body.pitch:F2}"),
            "shown: " + string.Join(" ", objects.Where(o => o.activeSelf && (o.name == "introCamera"
                || typeof(NewCarScript1).GetField(o.name)?.FieldType == typeof(GameObject))).Select(o => o.name)),
            "blips: " + string.Join("  ", objects.Where(o => o.GetComponent<Blip>() != null)
                .Select(o => $"{o.name} {o.transform.localPosition}")),
            "sounds: " + string.Join("  ", objects.Where(o => o.audio != null).Select(o => $"{o.name} "
                + Sound(o.audio) + string.Concat(o.audio.playedOnce.Select(clip => " +" + clip.name)))),
            $"banner {banner.position} loaded {banner.loaded} hidden {banner.hidden} destroyed {banner.destroyed}"
                + $"  interstitial loaded {interstitial?.loaded ?? false}  chartboost interstitials {Chartboost.shown.Count}");
    }
}
