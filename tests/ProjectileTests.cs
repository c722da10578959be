/*
 * Fires or spawns Object_Projectile copies and checks their flight, impact and cleanup. Impact
 * tests cover labels on a Detonation_Type_Projectile target, ricochet against hardness, and custom
 * sound, effect and label. Flight tests cover launching past colliders outside detectLayers,
 * lifetime without a hit, muzzle velocity per AmmunitionType, and tracer light and trail.
 * RangeTarget enters section 5 and finds its target. Bullet yields the first loaded round as a
 * template for spawned copies, and Labels lists the target's Object_Label children.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ProjectileTests : SceneTest
{
    Detonation_Type_Projectile RangeTarget()
    {
        Enter(5);
        return GameObject.Find("Range Target").GetComponent<Detonation_Type_Projectile>();
    }

    static Object_Projectile Bullet(Object_Gun gun)
    {
        // The first round in the loading order of the gun's first magazine.
        return gun.magazineLoading[0].GetComponent<Object_Magazine>().magazineLoading[0].GetComponent<Object_Projectile>();
    }

    /// <summary>
    /// Only children carrying an Object_Label are returned, so the target's other children are
    /// ignored.
    /// </summary>
    static Object_Label[] Labels(Transform target) { return target.Cast<Transform>().Select(t => t.GetComponent<Object_Label>()).Where(l => l != null).ToArray(); }

    [Fact]
    public void Projectile_FliesHitsTheTargetLeavesALabelAndGoes()
    {
        Detonation_Type_Projectile target = RangeTarget();
        // A hardness of 0 makes the hit an impact rather than a bounce.
        target.targetHardness = 0;
        ChamberAndAim();
        Tap("Fire1");
        Engine.Run(0.1f);
        Object_Label label = Labels(target.transform).Single();
        Assert.Same(target.transform, label.labelParent);
        // The single label hangs under the target, near x 29.7.
        Assert.InRange(label.transform.position.x, 29.6f, 29.8f);
        Assert.Equal(1, Logged("Sound impact"));
        Engine.Run(0.5f);
        // Within another 0.5 seconds the bullet copy is destroyed.
        Assert.Equal(1, Logged("Destroy bullet_762(Clone)"));
    }

    [Fact]
    public void Projectile_FiredWithoutAimingKeepsTheBarrelsDirection()
    {
        Chamber();
        gun.isFiring = true;
        Engine.Run(0.06f);
        Transform shot = GameObject.Find("bullet_762(Clone)").transform;
        // Fired without aiming, the bullet faces along the barrel to within a dot product of
        // 0.999.
        Assert.True(Vector3.Dot(shot.forward, gun.barrelObject.forward) > 0.999f);
    }

    [Fact]
    public void Projectile_IsLaunchedThoughAnObjectOffItsDetectLayersIsAhead()
    {
        GameObject glass = new GameObject("Glass");
        glass.layer = 9;
        glass.transform.position = new Vector3(0, 1000, 30);
        glass.AddComponent<BoxCollider>().size = new Vector3(10, 10, 1);
        Object_Projectile shot = (Object_Projectile)Object.Instantiate(Bullet(gun), new Vector3(0, 1000, 0), Quaternion.identity);
        // detectLayers leaves out layer 9, so the glass 30 units ahead does not stop the bullet,
        // which is past z 20 within 0.1 seconds.
        shot.detectLayers = ~(1 << 9);
        Engine.Run(0.1f);
        Assert.True(shot.transform.position.z > 20);
    }

    [Fact]
    public void Projectile_WithoutATargetGoesAfterAboutFourSeconds()
    {
        Object.Instantiate(Bullet(gun), new Vector3(0, 10000, 0), Quaternion.identity);
        Engine.Run(3.5f);
        // High above everything, the bullet is still present at 3.5 seconds and destroyed by 4.7.
        Assert.Equal(0, Logged("Destroy bullet"));
        Engine.Run(1.2f);
        Assert.Equal(1, Logged("Destroy bullet"));
    }

    [Fact]
    public void AmmunitionTypes_SetTheMuzzleVelocity()
    {
        Dictionary<AmmunitionType, float> speeds = new Dictionary<AmmunitionType, float>
        {
            { AmmunitionType.custom, 720 }, { AmmunitionType._22lr, 819 }, { AmmunitionType._38special, 300 },
            { AmmunitionType._45acp, 457 }, { AmmunitionType._9x19, 396 }, { AmmunitionType._357magnum, 411 },
            { AmmunitionType._762x39, 720 }, { AmmunitionType._223remington, 1082 }, { AmmunitionType._545x39, 899 },
            { AmmunitionType._556x45, 914 }, { AmmunitionType._762x51, 850 },
        };
        Dictionary<AmmunitionType, Object_Projectile> shots = new Dictionary<AmmunitionType, Object_Projectile>();
        foreach (AmmunitionType type in speeds.Keys)
        {
            Object_Projectile shot = (Object_Projectile)Object.Instantiate(Bullet(gun), new Vector3(0, 100, 0), Quaternion.identity);
            shot.usingAmmunitionType = type;
            // Every copy starts at 720. One frame later each holds the speed for its type, and
            // custom keeps 720.
            shot.velocity = 720;
            shots[type] = shot;
        }
        Engine.Frame();
        foreach (KeyValuePair<AmmunitionType, float> speed in speeds) Assert.Equal(speed.Value, shots[speed.Key].velocity);
    }

    [Fact]
    public void Ricochet_ChanceTimesHardnessDecidesBounceOrImpact()
    {
        Detonation_Type_Projectile target = RangeTarget();
        // Set on the template itself, not on a fired copy.
        Bullet(gun).projectileBouncePercentage = 1;
        target.targetHardness = 1;
        ChamberAndAim();
        Tap("Fire1");
        Engine.Run(0.1f);
        // A bounce chance of 1 against hardness 1 gives no label and no impact sound. With
        // hardness 0 the next shot impacts and leaves one label.
        Assert.Empty(Labels(target.transform));
        Assert.Equal(0, Logged("Sound impact"));
        target.targetHardness = 0;
        Tap("Fire1");
        Engine.Run(0.1f);
        Assert.Single(Labels(target.transform));
    }

    [Fact]
    public void TargetSettings_GiveTheImpactItsEffectSoundAndLabel()
    {
        Detonation_Type_Projectile target = RangeTarget();
        target.targetHardness = 0;
        target.customSound = AudioClip.Create("ping", 4410, 1, 44100, false);
        target.customHitEffect = controller.objectsRegistry[0];
        // Borrows the hit label set on section 1's Target.
        target.customHitLabel = scene.ui.spawnObjects[1].Find("Target").GetComponent<Detonation_Type_Projectile>().customHitLabel;
        ChamberAndAim();
        Tap("Fire1");
        Engine.Run(0.1f);
        Assert.Equal(1, Logged("Sound ping"));
        // The custom sound, effect and label are used. The effect count again subtracts the
        // maxObjects copies already logged.
        Assert.Equal(1, Logged("Instantiate debris_cached(Clone)") - controller.maxObjects);
        Assert.Equal("bullet_hole_paper", Labels(target.transform).Single().renderer.sharedMaterial.name);
    }

    [Fact]
    public void TracerKinds_LightAndWidenTheTrailOrNot()
    {
        // Takes the third round of each magazine: a ball round, a bright tracer and a dim tracer,
        // in magazine order.
        Transform[] loading = gun.magazineLoading.Select(m => m.GetComponent<Object_Magazine>().magazineLoading[2]).ToArray();
        Object_Projectile ball = (Object_Projectile)Object.Instantiate(loading[0].GetComponent<Object_Projectile>(), new Vector3(0, 1000, 0), Quaternion.identity);
        Object_Projectile bright = (Object_Projectile)Object.Instantiate(loading[1].GetComponent<Object_Projectile>(), new Vector3(0, 1000, 5), Quaternion.identity);
        Object_Projectile dim = (Object_Projectile)Object.Instantiate(loading[2].GetComponent<Object_Projectile>(), new Vector3(0, 1000, 10), Quaternion.identity);
        Engine.Run(0.3f);
        Assert.False(ball.GetComponent<TrailRenderer>().enabled);
        Assert.False(ball.light.enabled);
        Assert.True(bright.light.enabled);
        Assert.InRange(bright.GetComponent<TrailRenderer>().startWidth, 1.5f, 4);
        Assert.False(dim.light.enabled);
        // The dim tracer has no light and a trail at least 0.1 wide but at least 0.5 narrower than
        // the bright one.
        Assert.InRange(dim.GetComponent<TrailRenderer>().startWidth, 0.1f, bright.GetComponent<TrailRenderer>().startWidth - 0.5f);
    }
}
