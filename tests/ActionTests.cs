/*
 * Checks the explosion actions that barrels carry out. Each test gets an Explosion_Object, sets
 * detonate, runs the engine for a while, and then counts logged lines and the effects under
 * _ExplMiscEffects. Shrapnel is checked for where its sparks land and which layers it strikes.
 * Smoke trails and spawned debris are checked for how they move and when they are removed, and
 * cached debris for coming from the controller's pool.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ActionTests : SceneTest
{
    /// <summary>
    /// One engine frame runs before the barrel is handed back, so a test sets detonate only after
    /// that first frame.
    /// </summary>
    Explosion_Object Barrel(string name)
    {
        Explosion_Object blast = Part<Explosion_Object>(Spawn(3), name);
        Engine.Frame();
        return blast;
    }

    /// <summary>
    /// Children of _ExplMiscEffects are matched by exact name, so spawned effects are found by
    /// their "(Clone)" suffix, while cached debris is looked up as plain "debris_cached".
    /// </summary>
    static Transform[] Effects(string name)
    {
        return GameObject.Find("_ExplMiscEffects").transform.Cast<Transform>().Where(t => t.name == name).ToArray();
    }

    [Fact]
    public void Shrapnel_RaysLeaveHitEffectsWhereTheyStrike()
    {
        Explosion_Object blast = Barrel("Shrapnel Barrel");
        blast.detonate = true;
        Engine.Run(0.1f);
        int hits = Logged("Emit shrapnel_spark");
        Assert.InRange(hits, 1, 30);
        ParticleSystem system = GameObject.Find("shrapnel_spark(Clone)").particleSystem;
        ParticleSystem.Particle[] sparks = new ParticleSystem.Particle[system.particleCount];
        system.GetParticles(sparks);
        Assert.Equal(hits, sparks.Length);
        // The spark count must equal the number of logged emits, so each ray that strikes leaves
        // exactly one spark. Every spark must lie within 12.2 units of a point 2 units above the
        // barrel.
        Assert.All(sparks, p => Assert.InRange(Vector3.Distance(p.position, blast.transform.position + Vector3.up * 2), 0, 12.2f));
    }

    [Fact]
    public void Shrapnel_StrikesOnlyItsLayers()
    {
        Explosion_Object blast = Barrel("Shrapnel Barrel");
        // A detectLayers mask of 0 leaves every layer unselected, and the test expects no emit at
        // all.
        blast.GetComponent<Action_Type_Shrapnel>().detectLayers = 0;
        blast.detonate = true;
        Engine.Run(0.1f);
        Assert.Equal(0, Logged("Emit"));
    }

    [Fact]
    public void SmokeTrails_AreThrownOutSlowedFadedAndRemoved()
    {
        Explosion_Object blast = Barrel("Smoke Barrel");
        blast.detonate = true;
        Engine.Frame();
        Transform[] trails = Effects("smoke_trail(Clone)");
        Assert.InRange(trails.Length, 2, 9);
        Engine.Run(0.5f);
        // After half a second, at least one trail must be more than a unit from the barrel. Each
        // trail's _LifeTime must be 0.4 to 0.7 and its speed under 5. Two more seconds must remove
        // them all.
        Assert.Contains(trails, t => Vector3.Distance(t.position, blast.transform.position) > 1);
        Assert.All(trails, t =>
        {
            Assert.InRange(t.renderer.material.GetFloat("_LifeTime"), 0.4f, 0.7f);
            Assert.True(t.rigidbody.velocity.magnitude < 5);
        });
        Engine.Run(2);
        Assert.Empty(Effects("smoke_trail(Clone)"));
    }

    [Fact]
    public void SpawnedDebris_IsThrownOutFallsAndGoesAfterItsTime()
    {
        Explosion_Object blast = Barrel("Debris Barrel");
        blast.detonate = true;
        Engine.Frame();
        Engine.Frame();
        Transform[] debris = Effects("debris(Clone)");
        Assert.InRange(debris.Length, 2, 5);
        Assert.All(debris, d => Assert.True(d.rigidbody.velocity.magnitude > 1));
        // At 1.9 seconds all the debris is still there and below height 3, and 0.6 seconds later
        // all of it is gone, so each piece's time ends between 1.9 and 2.5 seconds.
        Engine.Run(1.9f);
        Assert.Equal(debris.Length, Effects("debris(Clone)").Length);
        Assert.All(debris, d => Assert.True(d.position.y < 3));
        Engine.Run(0.6f);
        Assert.Empty(Effects("debris(Clone)"));
    }

    [Fact]
    public void CachedDebris_ComesFromTheControllersPool()
    {
        Explosion_Object blast = Barrel("Cached Debris Barrel");
        blast.detonate = true;
        Engine.Frame();
        // The whole run logs exactly maxObjects instantiations of debris_cached(Clone), so
        // detonating makes no new pieces. Between 2 and 5 of the pooled pieces must end up within
        // 5 units of the barrel.
        Assert.Equal(controller.maxObjects, Logged("Instantiate debris_cached(Clone)"));
        Transform[] near = Effects("debris_cached").Where(d => Vector3.Distance(d.position, blast.transform.position) < 5).ToArray();
        Assert.InRange(near.Length, 2, 5);
    }
}
