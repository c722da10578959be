using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from an empty world and the demo scene built as the start builds it.</summary>
public abstract class SceneTest
{
    protected readonly DemoScene scene;
    protected readonly Object_Gun gun;
    protected readonly Explosion_Controller controller;

    protected SceneTest()
    {
        Engine.Reset();
        scene = DemoScene.Build();
        gun = scene.gun;
        controller = scene.controller;
        Engine.Run(0.1f);
    }

    protected Transform Spawn(int section)
    {
        return (Transform)Object.Instantiate(scene.ui.spawnObjects[section], Vector3.zero, Quaternion.identity);
    }

    protected static T Part<T>(Transform set, string name) where T : Component
    {
        return set.Find(name).GetComponent<T>();
    }

    protected static int Logged(string text) { return Engine.log.Count(l => l.Contains(text)); }

    protected static bool Shows(string text) { return Engine.gui.Any(e => e.visible && e.text == text); }

    protected static void Tap(string key, float seconds = 0.1f)
    {
        Engine.Press(key);
        Engine.Run(seconds);
        Engine.Release(key);
        Engine.Frame();
    }

    /// <summary>Enters a section as a player does: an intro button, then the right arrow.</summary>
    protected static void Enter(int section)
    {
        Engine.Run(2);
        Engine.Click(section == 5 ? 400 : 140, 530);
        Engine.Run(3);
        for (int i = 1; i < section && section < 5; i++)
        {
            Engine.Click(900, 60);
            Engine.Run(3);
        }
    }

    /// <summary>Chambers a round through the gun itself, with jams off.</summary>
    protected void Chamber()
    {
        gun.gunJamRate = 0;
        gun.CycleBolt(1, false);
        Engine.Run(0.2f);
    }

    /// <summary>Chambers a round with a tap of r and aims with Fire2.</summary>
    protected static void ChamberAndAim()
    {
        Tap("r");
        Engine.Run(1);
        Tap("Fire2");
        Engine.Run(1.5f);
    }
}
