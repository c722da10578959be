/*
 * Drives the explosion controller directly. The tests cover the pools it makes at start, sound
 * that arrives late and fainter with distance, how pool slots are split over registry prefabs,
 * busy audio sources, pooled objects handed out by name, particle emission, wind on particles, and
 * camera shake and the explosion count. Each test starts coroutines or calls methods on
 * controller, advances the engine with Run or Frame, and then checks logged lines, the children of
 * the _Expl holder objects, or particles read back with GetParticles.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ControllerTests : SceneTest
{
    /// <summary>
    /// The clip is mono at 44100 samples per second, so its sample count is seconds * 44100; for
    /// example, 1 second gives 44100 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

    /// <summary>
    /// Reads back every live particle of the named effect's clone into an array sized by
    /// particleCount.
    /// </summary>
    static ParticleSystem.Particle[] Particles(string effect)
    {
        ParticleSystem system = GameObject.Find(effect + "(Clone)").particleSystem;
        ParticleSystem.Particle[] all = new ParticleSystem.Particle[system.particleCount];
        system.GetParticles(all);
        return all;
    }

    [Fact]
    public void Controller_PoolsAtStartAndSoundsLateAndFainterWithDistance()
    {
        Assert.Equal(controller.maxCartridges, GameObject.Find("_ExplCartridges").transform.Cast<Transform>().Count());
        Assert.Equal(controller.maxLabels, GameObject.Find("_ExplLabelEffects").transform.Cast<Transform>().Count());
        Assert.Equal(controller.maxSounds, GameObject.Find("_ExplSoundEffects").transform.Cast<Transform>().Count());
        // The source sits 2.4 * 340.29 ≈ 816.7 units from the listener. Its sound must not be
        // logged by 0.96 s, and must be logged once by 1.02 s at volume 0.18 and pitch 0.55.
        Vector3 far = controller.audioListenerObject.position + new Vector3(340.29f * 2.4f, 0, 0);
        controller.StartCoroutine(controller.AddSound(true, 0, far, Vector3.zero, Clip("boom", 1), 1000));
        Engine.Run(0.96f);
        Assert.Equal(0, Logged("Sound boom"));
        Engine.Run(0.06f);
        Assert.Equal(1, Logged("Sound boom volume 0.18 pitch 0.55"));
    }

    [Fact]
    public void Pool_SplitsItsSlotsOverEveryRegistryPrefab()
    {
        controller.objectsRegistry = new[] { "crate", "plank", "brick" }.Select(n => new GameObject(n) { isAsset = true }.transform).ToArray();
        controller.maxObjects = 20;
        controller.Start();
        string[] pooled = GameObject.Find("_ExplMiscEffects").transform.Cast<Transform>().Select(t => t.name).ToArray();
        // Twenty slots over three prefabs give 7, 7 and 6, so the remainder of 20 / 3 goes to the
        // earliest prefabs in the registry.
        Assert.Equal(new[] { 7, 7, 6 }, new[] { "crate", "plank", "brick" }.Select(n => pooled.Count(p => p == n)));
    }

    [Fact]
    public void AddSound_SkipsABusySource()
    {
        AudioClip clip = Clip("long", 5);
        // Eleven 5-second sounds started together must log only 10 plays, so one request finds no
        // free source and is dropped.
        for (int i = 0; i < 11; i++) controller.StartCoroutine(controller.AddSound(false, 0, Vector3.zero, new Vector3(1, 1, 0), clip, 0));
        Engine.Run(0.1f);
        Assert.Equal(10, Logged("Sound long"));
    }

    [Fact]
    public void AddObject_HandsOutAPooledInstanceOfTheNamedPrefabAndSlotZeroUnmovedForAnUnknownName()
    {
        controller.objectsRegistry = new[] { "crate", "plank" }.Select(n => new GameObject(n) { isAsset = true }.transform).ToArray();
        controller.maxObjects = 6;
        controller.Start();
        // An unknown name hands back the first pooled object, a crate, and leaves it where it was
        // instead of moving it to the given point.
        Transform first = controller.AddObject("nothing", new Vector3(5, 5, 5), Vector3.up);
        Assert.Equal("crate", first.name);
        Assert.NotEqual(new Vector3(5, 5, 5), first.position);
        // Each request is for a known name, and must come back with that name, still parented
        // under _ExplMiscEffects and placed at the given point.
        foreach (string name in new[] { "plank", "crate", "plank" })
        {
            Transform handed = controller.AddObject(name, new Vector3(6, 6, 6), Vector3.up);
            Assert.Equal(name, handed.name);
            Assert.Equal("_ExplMiscEffects", handed.parent.name);
            Assert.Equal(new Vector3(6, 6, 6), handed.position);
        }
    }

    [Fact]
    public void AddEffect_EmitsAtAPointWithVelocityTintSizeAndLife()
    {
        Color tint = new Color(1, 0, 0, 1);
        controller.StartCoroutine(controller.AddEffect("smoke_puff", new Vector3(1, 2, 3), new Vector3(0, 4, 0), 1, 5, 1, 0, tint, 2, 3, 0));
        // The unknown effect must emit nothing, so the single logged Emit comes from smoke_puff
        // alone.
        controller.StartCoroutine(controller.AddEffect("no_such_effect", Vector3.zero, Vector3.zero, 1, 5, 1, 0, tint, 2, 3, 0));
        ParticleSystem.Particle[] all = Particles("smoke_puff");
        Assert.Equal(5, all.Length);
        Assert.All(all, p =>
        {
            Assert.Equal(4, p.velocity.y);
            Assert.Equal(tint, p.color);
            Assert.Equal(2, p.size);
            Assert.Equal(3, p.lifetime);
            Assert.Equal(new Vector3(1, 2, 3), p.position);
        });
        Assert.Equal(1, Logged("Emit"));
    }

    [Fact]
    public void Wind_PushesOnlyYoungParticles()
    {
        scene.wind.windStrength = -100;
        scene.wind.windTurbulence = 0;
        scene.wind.windPulseMagnitude = 0;
        ParticleSystem system = GameObject.Find("smoke_puff(Clone)").particleSystem;
        system.Emit(2);
        ParticleSystem.Particle[] two = Particles("smoke_puff");
        // The second particle is set to 5 of its 10 seconds left. With wind strength -100 and no
        // turbulence or pulse, after a second only the first particle is pushed past -5 along z,
        // while the older one keeps zero velocity.
        two[1].startLifetime = 10;
        two[1].lifetime = 5;
        system.SetParticles(two, 2);
        Engine.Run(1);
        ParticleSystem.Particle[] after = Particles("smoke_puff");
        Assert.True(after[0].velocity.z < -5);
        Assert.Equal(Vector3.zero, after[1].velocity);
    }

    [Fact]
    public void CameraShakeAddsUpAndTheExplosionCountDecays()
    {
        sfx_Camera_Shake shake = scene.player.GetComponent<sfx_Camera_Shake>();
        controller.CameraShake(0.5f);
        controller.CameraShake(0.5f);
        // Two shakes of 0.5 add up to a cameraShake of 1.
        Assert.Equal(1, shake.cameraShake);
        for (int i = 0; i < 5; i++) controller.CountExplosion();
        Engine.Run(0.2f);
        // Five counted explosions decay to between 1 and 3 after 0.2 s and to 0 after 0.4 s.
        Assert.InRange(controller.concurrentExplosions, 1, 3);
        Engine.Run(0.2f);
        Assert.Equal(0, controller.concurrentExplosions);
    }
}
