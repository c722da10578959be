/*
 * Checks each Detonation_Type trigger in the section 4 and 5 sets: timer, impact, force from a
 * neighbour's blast, heat with unit conversion, proximity, projectile hit and arming. Each test
 * spawns or enters a set, changes a trigger's fields and runs the engine for a fixed time. It then
 * reads hasDetonated or the trigger's own state, such as detonationFactor, impactForce,
 * heatThreshold or isArmed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TriggerTests : SceneTest
{
    [Fact]
    public void TimerTrigger_SetsOffItsChargeAfterTheDelay()
    {
        // The timed charge's default delay ends between 9.5 and 10.5 seconds.
        Explosion_Object blast = Part<Explosion_Object>(Spawn(5), "Timed Charge");
        Engine.Run(9.5f);
        Assert.False(blast.hasDetonated);
        Engine.Run(1);
        Assert.True(blast.hasDetonated);
    }

    [Fact]
    public void ImpactTrigger_ALandingFastEnoughSetsItOff()
    {
        Transform set = Spawn(5);
        Explosion_Object dropped = Part<Explosion_Object>(set, "Dropped Charge");
        Explosion_Object slow = Part<Explosion_Object>(set, "Heated Charge");
        // The heated charge is frozen and given a rigidbody and an impact trigger with threshold
        // 15, then placed 2 units up. It registers an impact force but does not go off.
        slow.GetComponent<Detonation_Type_Heat>().heatRate = 0;
        slow.gameObject.AddComponent<Rigidbody>();
        slow.gameObject.AddComponent<Detonation_Type_Impact>().impactThreshold = 15;
        slow.transform.position = new Vector3(40, 2, 20);
        Engine.Run(2);
        Assert.False(dropped.hasDetonated);
        Engine.Run(1);
        // The dropped charge goes off between 2 and 3 seconds.
        Assert.True(dropped.hasDetonated);
        Assert.True(slow.GetComponent<Detonation_Type_Impact>().impactForce > 0);
        Assert.False(slow.hasDetonated);
    }

    [Fact]
    public void ForceTrigger_ANeighboursBlastSetsOffTheChain()
    {
        Transform set = Spawn(4);
        Explosion_Object[] charges = set.Cast<Transform>().Select(b => b.Find("charge").GetComponent<Explosion_Object>()).ToArray();
        Engine.Frame();
        // Setting off the middle charge lets the force triggers carry the blast to every charge in
        // the row within 2 seconds.
        charges[2].detonate = true;
        Engine.Run(2);
        Assert.All(charges, c => Assert.True(c.hasDetonated));
    }

    [Fact]
    public void ForceTrigger_AWeakPushDecaysWithoutGoingOff()
    {
        Explosion_Object charge = Spawn(4).Cast<Transform>().First().Find("charge").GetComponent<Explosion_Object>();
        Engine.Frame();
        // A factor of 390 does not set the charge off, and it decays to 10 or less within a
        // second.
        charge.detonationFactor = 390;
        Engine.Run(1);
        Assert.False(charge.hasDetonated);
        Assert.InRange(charge.detonationFactor, 0, 10);
    }

    [Fact]
    public void HeatTrigger_GoesOffPastTheThreshold()
    {
        Explosion_Object blast = Part<Explosion_Object>(Spawn(5), "Heated Charge");
        // The heat passes the threshold between 6 and 7 seconds.
        Engine.Run(6);
        Assert.False(blast.hasDetonated);
        Engine.Run(1);
        Assert.True(blast.hasDetonated);
    }

    [Fact]
    public void HeatUnits_ConvertOnSwitchAndHeatClearsTheArmingRequirement()
    {
        Detonation_Type_Heat heat = Part<Detonation_Type_Heat>(Spawn(5), "Heated Charge");
        heat.heatRate = 0;
        heat.useFahrenheit = false;
        Engine.Frame();
        // In Celsius the threshold reads 163 and the ambient 18. Switching to Fahrenheit converts
        // the threshold to 325.
        Assert.Equal(163, heat.heatThreshold);
        Assert.Equal(18, heat.ambientTemperature);
        heat.useFahrenheit = true;
        Engine.Frame();
        Assert.Equal(325, heat.heatThreshold);
        Assert.Equal(0, heat.convertValue("k2f", 100));
        Explosion_Object blast = heat.GetComponent<Explosion_Object>();
        blast.requireArming = true;
        // Starting one degree below 325 with a rate of 100, the heat clears requireArming and
        // detonates within 0.1 seconds.
        heat.heatValue = 324;
        heat.heatRate = 100;
        Engine.Run(0.1f);
        Assert.False(blast.requireArming);
        Assert.True(blast.hasDetonated);
    }

    [Fact]
    public void ProximityTrigger_SomethingWithinRangeSetsItOff()
    {
        Explosion_Object mine = Part<Explosion_Object>(Spawn(5), "Proximity Mine");
        Engine.Run(1);
        Assert.False(mine.hasDetonated);
        // Moving the character to (0, 0, 7) brings it within the mine's range.
        scene.character.transform.position = new Vector3(0, 0, 7);
        Engine.Run(2);
        Assert.True(mine.hasDetonated);
    }

    [Fact]
    public void ProjectileHitTrigger_SetsOffByChanceAndPushesTheBody()
    {
        Enter(3);
        Rigidbody crate = GameObject.Find("Crate").rigidbody;
        Vector3 start = crate.transform.position, shot = start - gun.transform.position;
        ChamberAndAim();
        // One frame of mouse deltas turns the aim onto the crate. Three seconds then pass before a
        // 0.05-second Fire1 tap.
        Engine.SetAxis("Mouse X", 28);
        Engine.SetAxis("Mouse Y", -10);
        Engine.Frame();
        Engine.SetAxis("Mouse X", 0);
        Engine.SetAxis("Mouse Y", 0);
        Engine.Run(3);
        Tap("Fire1", 0.05f);
        Engine.Run(3);
        Vector3 moved = crate.transform.position - start;
        Assert.True(moved.magnitude > 1);
        // The crate moved more than 1 unit, roughly along the horizontal shot direction, kept its
        // height and has come to rest.
        Assert.True(Vector3.Dot(new Vector3(moved.x, 0, moved.z).normalized, new Vector3(shot.x, 0, shot.z).normalized) > 0.95f);
        Assert.Equal(start.y, crate.transform.position.y, 1);
        Assert.Equal(Vector3.zero, crate.velocity);
        Detonation_Type_Projectile barrel = GameObject.Find("Force Barrel").GetComponent<Detonation_Type_Projectile>();
        barrel.detonationChance = 0;
        // Raising hit directly with a detonationChance of 0 leaves the barrel intact. With a
        // chance of 1 it goes off.
        barrel.hit = true;
        Engine.Run(0.1f);
        Assert.False(barrel.GetComponent<Explosion_Object>().hasDetonated);
        barrel.detonationChance = 1;
        barrel.hit = true;
        Engine.Run(0.1f);
        Assert.True(barrel.GetComponent<Explosion_Object>().hasDetonated);
    }

    [Fact]
    public void ArmingTrigger_ArmsAfterItsDelayAndDetonatesWhenArmed()
    {
        Explosion_Object blast = Part<Explosion_Object>(Spawn(5), "Armed Charge");
        blast.detonate = true;
        Engine.Run(4.5f);
        // With detonate already set, the charge waits for arming, which comes between 4.5 and 5.5
        // seconds.
        Assert.False(blast.GetComponent<Detonation_Type_Arming>().isArmed);
        Assert.False(blast.hasDetonated);
        Engine.Run(1);
        Assert.True(blast.hasDetonated);
    }

    [Fact]
    public void ArmingModes_SpeedAltitudeAndDepthEachArm()
    {
        Detonation_Type_Arming arming = Part<Detonation_Type_Arming>(Spawn(5), "Armed Charge");
        arming.armByDelay = 0;
        arming.detonateWhenArmed = false;
        // The arming delay is off and each mode is tried alone. Altitude 0.4 and depth 1 each arm
        // at once where the set spawned. Speed 2 arms only after a 5-unit move in one frame. With
        // detonateWhenArmed off, arming never detonates.
        arming.armByAltitude = 0.4f;
        Engine.Frame();
        Assert.True(arming.isArmed);
        arming.isArmed = false;
        arming.armByAltitude = 0;
        arming.armByDepth = 1;
        Engine.Frame();
        Assert.True(arming.isArmed);
        arming.isArmed = false;
        arming.armByDepth = 0;
        arming.armBySpeed = 2;
        Engine.Frame();
        Assert.False(arming.isArmed);
        arming.transform.position = arming.transform.position + new Vector3(5, 0, 0);
        Engine.Frame();
        Assert.True(arming.isArmed);
        Assert.False(arming.GetComponent<Explosion_Object>().hasDetonated);
    }
}
