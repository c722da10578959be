/*
 * Drives Object_Gun directly through its fields and methods. Each test then checks shots, sounds,
 * magazine counts, ejected cases and spread. Most firing tests first call SceneTest's Chamber,
 * which cycles the bolt with jams off. ResetTrigger is called between presses so that the next
 * press counts. Shots are counted from Instantiate log lines, and cases are found under
 * _ExplCartridges.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The gun is driven through its own flags here, at the intro, where the player controller leaves
// them alone.
public class GunTests : SceneTest
{
    /// <summary>
    /// Every child of _ExplCartridges, in order. The tests treat a case above y 0, or above -300,
    /// as ejected and unused ones as lying below -400.
    /// </summary>
    static Transform[] Cases() { return GameObject.Find("_ExplCartridges").transform.Cast<Transform>().ToArray(); }

    [Fact]
    public void Gun_FiresAtItsRateWhileARoundIsChamberedAndEjectsTheCases()
    {
        Chamber();
        gun.currentFiringMode = 2;
        gun.isFiring = true;
        Engine.Run(1);
        int shots = Logged("Instantiate bullet_762");
        // One second of mode 2 fire gives 12 to 14 bullets. The fire sound may be logged fewer
        // times than there are shots, but at least half as many.
        Assert.InRange(shots, 12, 14);
        Assert.InRange(Logged("Sound ak_fire"), shots / 2, shots);
        // Chambering leaves 29 of the magazine's rounds, and each shot takes one more.
        Assert.Equal(29 - shots, gun.magazineRounds);
        Assert.True(Cases().Count(c => c.position.y > 0) >= shots);
    }

    [Fact]
    public void FiringModes_SetTheBurstLengthOfAPress()
    {
        Chamber();
        foreach (int mode in new[] { 0, 1 })
        {
            int before = Logged("Instantiate bullet");
            gun.currentFiringMode = mode;
            gun.isFiring = true;
            Engine.Run(1);
            // Mode 0 fires one shot per press and mode 1 fires three. The trigger is released and
            // reset before the next mode is tried.
            Assert.Equal(mode == 0 ? 1 : 3, Logged("Instantiate bullet") - before);
            gun.isFiring = false;
            gun.ResetTrigger();
            Engine.Run(0.2f);
        }
    }

    [Fact]
    public void SafetyEmptyAndJam_ClickOnceInsteadOfFiring()
    {
        gun.isFiring = true;
        Engine.Run(0.5f);
        // With no round chambered, a held trigger gives a single empty click, not one per frame.
        Assert.Equal(1, Logged("Sound ak_empty"));
        gun.isFiring = false;
        gun.ResetTrigger();
        Chamber();
        gun.safetyOn = true;
        gun.isFiring = true;
        Engine.Run(0.5f);
        Assert.Equal(1, Logged("Sound ak_safety"));
        gun.safetyOn = false;
        gun.ResetTrigger();
        gun.gunIsJammed = true;
        gun.isFiring = true;
        Engine.Run(0.5f);
        // A jam also gives the empty click, making two, and fires no bullet. CycleBolt(1, true)
        // clears the jam and the next press fires.
        Assert.Equal(2, Logged("Sound ak_empty"));
        Assert.Equal(0, Logged("Instantiate bullet"));
        gun.CycleBolt(1, true);
        Assert.False(gun.gunIsJammed);
        gun.ResetTrigger();
        gun.isFiring = true;
        Engine.Run(0.2f);
        Assert.Equal(1, Logged("Instantiate bullet"));
    }

    [Fact]
    public void Magazine_FeedsRoundsInItsOrderUpToCapacity()
    {
        // Asking for 40 rounds in magazine 1 is capped: after chambering 29 remain, the same as
        // from 30.
        gun.magazineRounds = 40;
        gun.currentMagazine = 1;
        Engine.Frame();
        Chamber();
        Assert.Equal(29, gun.magazineRounds);
        gun.currentFiringMode = 2;
        gun.isFiring = true;
        Engine.Run(0.5f);
        string[] fired = Engine.log.Where(l => l.Contains("Instantiate bullet") || l.Contains("Instantiate tracer")).Select(l => l.Contains("tracer") ? "T" : "b").ToArray();
        // Magazine 1 feeds two bullets and then a tracer, twice over.
        Assert.Equal("bbTbbT", string.Concat(fired.Take(6)));
    }

    [Fact]
    public void OwnCartridgePool_TakesTheEjectedCases()
    {
        gun.customSpentCartridge = controller.explosionCartridgeObject;
        gun.maxCustomCartridges = 5;
        // Start is run again so the custom pool is built: 20 standard cases followed by the 5 own
        // ones.
        gun.Start();
        Assert.Equal(25, Cases().Length);
        Chamber();
        gun.CycleBolt(1, false);
        Engine.Frame();
        Transform[] own = Cases().Skip(20).ToArray();
        // One bolt cycle raises exactly one own case, and every standard case stays below -400.
        Assert.Equal(1, own.Count(c => c.position.y > -300));
        Assert.All(Cases().Take(20), c => Assert.True(c.position.y < -400));
    }

    [Fact]
    public void Reload_DropsTheFullOrEmptyModelAndAttachesTheNewRounds()
    {
        gun.DropMagazine(true);
        Engine.Frame();
        // Dropping a magazine with rounds left spawns the full model and sets the count to 0.
        Assert.Equal(1, Logged("Instantiate mag_full(Clone)"));
        Assert.Equal(0, gun.magazineRounds);
        gun.currentMagazine = 2;
        gun.AttachMagazine();
        Engine.Frame();
        // Attaching magazine 2 gives 30 rounds and one reload sound. Dropping at 0 rounds then
        // spawns the empty model.
        Assert.Equal(30, gun.magazineRounds);
        Assert.Equal(1, Logged("Sound ak_reload"));
        gun.magazineRounds = 0;
        gun.DropMagazine(true);
        Assert.Equal(1, Logged("Instantiate mag_empty(Clone)"));
    }

    [Fact]
    public void Spread_WidensWithRecoilAndMouseAndSettlesBack()
    {
        Chamber();
        gun.currentFiringMode = 2;
        gun.isFiring = true;
        Engine.Run(0.3f);
        gun.isFiring = false;
        // 0.3 seconds of mode 2 fire lifts gunAccuracy above 1.2 and it settles back to 1 within 3
        // seconds. Mouse X of 10 alone pushes it past 1.9 in one frame.
        Assert.True(gun.gunAccuracy > 1.2f);
        Engine.Run(3);
        Assert.Equal(1, gun.gunAccuracy, 2);
        Engine.SetAxis("Mouse X", 10);
        Engine.Frame();
        Assert.True(gun.gunAccuracy > 1.9f);
    }
}
