/*
 * Exercises Explosion_Object through the demo's spawned sets. Some tests cover what a detonation
 * does to nearby bodies, light, sound, camera shake and the charge's own lifetime. Others cover
 * what holds a detonation back: misfire, arming, water, and the fuse delay while many explosions
 * are counted. TimedCharge gives most tests a charge whose own timer is pushed to 100 seconds, so
 * only the test's detonate flag sets it off. Results come from the charge's fields and from counts
 * of Sound, Instantiate and Destroy log lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExplosionTests : SceneTest
{
    /// <summary>
    /// Returns section 5's Timed Charge with its timer delay raised to 100, after running one
    /// frame.
    /// </summary>
    Explosion_Object TimedCharge()
    {
        Explosion_Object blast = Part<Explosion_Object>(Spawn(5), "Timed Charge");
        blast.GetComponent<Detonation_Type_Timer>().timerDelay = 100;
        Engine.Frame();
        return blast;
    }

    [Fact]
    public void Explosion_PushesBodiesFlashesSoundsAndGoes()
    {
        Transform set = Spawn(3);
        Explosion_Object blast = Part<Explosion_Object>(set, "Force Barrel");
        Rigidbody crate = set.Find("Crate").rigidbody;
        // One frame is run before detonate is set. The light is on in the detonating frame, and
        // one frame later the crate's velocity points away from the charge.
        Engine.Frame();
        blast.detonate = true;
        Engine.Frame();
        Assert.True(blast.hasDetonated);
        Assert.True(blast.light.enabled);
        Engine.Frame();
        Vector3 away = crate.transform.position - blast.transform.position;
        Assert.True(Vector3.Dot(crate.velocity, away) > 0);
        Engine.Run(0.4f);
        // By 0.4 seconds the light is out, one explosion sound has played and the player camera's
        // shake is above zero. The barrel is destroyed within another 0.2 seconds.
        Assert.False(blast.light.enabled);
        Assert.Equal(1, Logged("Sound explosion_default"));
        Assert.True(scene.player.GetComponent<sfx_Camera_Shake>().cameraShake > 0);
        Engine.Run(0.2f);
        Assert.Equal(1, Logged("Destroy Force Barrel"));
    }

    [Fact]
    public void Explosion_WithoutAColliderStillGoes()
    {
        // A bare object with no collider and no sound still detonates and is destroyed within 0.6
        // seconds.
        Explosion_Object flare = new GameObject("Flare").AddComponent<Explosion_Object>();
        flare.emitSound = false;
        flare.detonate = true;
        Engine.Run(0.6f);
        Assert.Equal(1, Logged("Destroy Flare"));
    }

    [Fact]
    public void FarExplosion_IsHeardAfterItsDelayThoughTheChargeIsGone()
    {
        Explosion_Object blast = TimedCharge();
        // 600 units from the listener the sound comes late: the charge is destroyed by 0.6 seconds
        // with nothing heard, and the sound is logged in the next 0.2 seconds.
        blast.transform.position = controller.audioListenerObject.position + new Vector3(600, 0, 0);
        blast.detonate = true;
        Engine.Run(0.6f);
        Assert.Equal(1, Logged("Destroy Timed Charge"));
        Assert.Equal(0, Logged("Sound explosion_default"));
        Engine.Run(0.2f);
        Assert.Equal(1, Logged("Sound explosion_default"));
    }

    [Fact]
    public void Force_FallsOffLinearlyIntoNearbyExplosives()
    {
        Transform set = Spawn(4);
        Explosion_Object[] charges = set.Cast<Transform>().Select(b => b.Find("charge").GetComponent<Explosion_Object>()).ToArray();
        // Force triggers are disabled, so the neighbours only record detonationFactor and do not
        // go off themselves.
        foreach (Explosion_Object c in charges) c.GetComponent<Detonation_Type_Force>().enabled = false;
        Engine.Frame();
        charges[2].detonate = true;
        Engine.Frame();
        // Both neighbours of charge 2 receive 700, and charge 0, one step further out, receives
        // 400: a drop of 300 per step.
        Assert.Equal(700, charges[1].detonationFactor, 0);
        Assert.Equal(700, charges[3].detonationFactor, 0);
        Assert.Equal(400, charges[0].detonationFactor, 0);
    }

    [Fact]
    public void Explosion_KeptObjectMakesItsCustomObjectAndRearmsAfterASecond()
    {
        Explosion_Object blast = TimedCharge();
        blast.dieOnDetonation = false;
        blast.customExplosionType = controller.objectsRegistry[0];
        blast.detonate = true;
        Engine.Frame();
        // The log already holds maxObjects such instantiations before this detonation, so the
        // difference counts the one copy it made.
        Assert.Equal(1, Logged("Instantiate debris_cached(Clone)") - controller.maxObjects);
        Assert.Same(GameObject.Find("_ExplMiscEffects").transform, GameObject.Find("debris_cached(Clone)").transform.parent);
        Engine.Run(0.9f);
        // With dieOnDetonation off the charge stays in place. hasDetonated resets between 0.9 and
        // 1.1 seconds, after which detonate sets it off again, and the charge is never destroyed.
        Assert.True(blast.hasDetonated);
        Engine.Run(0.2f);
        Assert.False(blast.hasDetonated);
        blast.detonate = true;
        Engine.Frame();
        Assert.True(blast.hasDetonated);
        Assert.Equal(0, Logged("Destroy Timed Charge"));
    }

    [Fact]
    public void Misfire_CertainMisfireNeverGoesOff()
    {
        Explosion_Object blast = TimedCharge();
        blast.misfireChance = 5;
        blast.detonate = true;
        Engine.Run(1);
        // A misfireChance of 5 reads back as 1, and the charge keeps detonate set but never goes
        // off.
        Assert.Equal(1, blast.misfireChance);
        Assert.True(blast.detonate);
        Assert.False(blast.hasDetonated);
    }

    [Fact]
    public void Arming_RequiredWithoutAnArmingComponentNeverGoesOff()
    {
        Explosion_Object blast = TimedCharge();
        blast.requireArming = true;
        blast.detonate = true;
        Engine.Run(0.5f);
        Assert.False(blast.hasDetonated);
        // Requiring arming without an arming component logs this message instead of detonating.
        Assert.True(Logged("explosion object requires arming, but has no arming component...") > 0);
    }

    [Fact]
    public void Underwater_ChargeStaysSilentUnlessAllowed()
    {
        Explosion_Object blast = TimedCharge();
        GameObject water = new GameObject("Water");
        // Layer 4 is Unity's built-in Water layer. A box on it placed 5 units above the charge is
        // enough for isUnderwater to be set.
        water.layer = 4;
        water.transform.position = blast.transform.position + new Vector3(0, 5, 0);
        water.AddComponent<BoxCollider>().size = new Vector3(10, 2, 10);
        blast.explodeUnderwater = false;
        blast.detonate = true;
        Engine.Frame();
        Assert.True(blast.isUnderwater);
        Assert.False(blast.hasDetonated);
        // Allowing underwater explosions and setting detonate again lets the charge go off in the
        // next frame.
        blast.explodeUnderwater = true;
        blast.detonate = true;
        Engine.Frame();
        Assert.True(blast.hasDetonated);
    }

    [Fact]
    public void FuseDelay_PassiveChargesWaitWhileManyExplosionsAreCountedAndAFuseGoesOffOnce()
    {
        Explosion_Object blast = TimedCharge();
        // With concurrentExplosions at 10 the charge waits: it has not gone off by 0.9 seconds but
        // has by 3.4.
        controller.concurrentExplosions = 10;
        blast.detonate = true;
        Engine.Run(0.9f);
        Assert.False(blast.hasDetonated);
        Engine.Run(2.5f);
        Assert.True(blast.hasDetonated);
        Explosion_Object varied = TimedCharge();
        // With a random variance of 0.2, the custom object is still made exactly once within 0.6
        // seconds.
        varied.randomVariance = 0.2f;
        varied.customExplosionType = controller.objectsRegistry[0];
        varied.detonate = true;
        Engine.Run(0.6f);
        Assert.Equal(1, Logged("Instantiate debris_cached(Clone)") - controller.maxObjects);
    }
}
