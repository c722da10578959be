/*
 * Checks the demo's effect and movement components in a running scene: camera shake and breathing
 * on the aiming camera, sounds objects play nearby and on collision, bullet fly-by sounds, wind
 * force, character walking and jumping, and terrain distance settings. Each test steps the Engine
 * through the SceneTest helpers. It then reads results either from component fields or from counts
 * of log lines via Logged.
 */
using UnityEngine;
using Xunit;

public class EffectTests : SceneTest
{
    [Fact]
    public void CameraShakeAndBreathing_MoveTheAimingCamera()
    {
        sfx_Camera_Shake shake = scene.player.GetComponent<sfx_Camera_Shake>();
        Enter(5);
        // Breathing is off before aiming. The Fire2 tap plus three seconds brings it to 1, and the
        // shake offset then moves off zero.
        Assert.Equal(0, shake.cameraBreathe);
        Tap("Fire2");
        Engine.Run(3);
        Assert.Equal(1, shake.cameraBreathe);
        Assert.NotEqual(0, shake.movement.x);
        controller.CameraShake(4);
        Engine.Run(0.2f);
        // Folds the 0..360 euler pitch into -180..180, so a slight upward tilt reported as 359.5
        // becomes -0.5 and can be compared with the signed offset.
        float pitch = Mathf.Repeat(scene.player.transform.eulerAngles.x + 180, 360) - 180;
        Assert.True(Mathf.Abs(shake.movement.x) > 0.5f);
        // A shake of 4 pushes the offset past 0.5, and the camera's pitch follows it to within
        // 0.3.
        Assert.InRange(pitch, shake.movement.x - 0.3f, shake.movement.x + 0.3f);
    }

    [Fact]
    public void ObjectSounds_NearAndCollisionPlayOnce()
    {
        Spawn(5);
        Engine.Run(0.5f);
        // Half a second in, only the nearby sound has played. The collision sound comes later.
        Assert.Equal(1, Logged("Sound radio"));
        Assert.Equal(0, Logged("Sound thud"));
        Engine.Run(2);
        // Two more seconds leave both counts at one, so neither sound repeats.
        Assert.Equal(1, Logged("Sound radio"));
        Assert.Equal(1, Logged("Sound thud"));
    }

    [Fact]
    public void BulletFlyBy_SoundsAsTheBulletClosesOnTheListenerFastEnough()
    {
        Transform bullet = gun.magazineLoading[2].GetComponent<Object_Magazine>().magazineLoading[0];
        GameObject ear = new GameObject("ear");
        controller.audioListenerObject = ear.transform;
        // Passing 50 units to the side, it comes within range closing slower than minimumSpeed.
        ear.transform.position = new Vector3(0, 1050, 150);
        Object.Instantiate(bullet, new Vector3(0, 1000, 0), Quaternion.identity);
        Engine.Run(0.3f);
        Assert.Equal(0, Logged("Sound flyby"));
        // Level with the bullet and 150 units ahead on z, the listener lies on the bullet's path.
        // The bullet closes head-on and exactly one fly-by is logged.
        ear.transform.position = new Vector3(0, 1000, 150);
        Object.Instantiate(bullet, new Vector3(0, 1000, 0), Quaternion.identity);
        Engine.Run(0.3f);
        Assert.Equal(1, Logged("Sound flyby"));
    }

    [Fact]
    public void Wind_BlowsAlongTheObjectsForwardWithTurbulenceAndPulses()
    {
        sfx_Object_Wind wind = scene.wind;
        wind.transform.eulerAngles = new Vector3(0, 90, 0);
        wind.windTurbulence = 0;
        wind.windPulseMagnitude = 0;
        Engine.Frame();
        // With turbulence and pulses zeroed the force is steady: a yaw of 90 gives -0.1 on x and
        // nothing on z.
        Assert.Equal(-0.1f, wind.windForce.x, 4);
        Assert.Equal(0, wind.windForce.z, 4);
        wind.windTurbulence = 10;
        wind.windPulseFrequency = 0.5f;
        wind.windPulseMagnitude = 10;
        Engine.Run(3);
        Assert.NotEqual(-0.1f, wind.windForce.x);
        // Turbulence and pulses move the force off the steady -0.1, but it stays within 2 of it.
        Assert.InRange(wind.windForce.x, -2.1f, 1.9f);
    }

    [Fact]
    public void Walking_MovementAxesMoveAndJumpJumps()
    {
        Transform body = scene.character.transform;
        Vector3 start = body.position;
        Engine.SetAxis("Vertical", 1);
        Engine.Run(1);
        Engine.SetAxis("Vertical", 0);
        // One second at full Vertical covers six units, more than 5.5 of them along the body's
        // forward.
        Assert.Equal(6, Vector3.Distance(start, body.position), 0);
        Assert.True(Vector3.Dot(body.position - start, body.forward) > 5.5f);
        Engine.Press("Jump");
        Engine.Run(0.3f);
        Engine.Release("Jump");
        Assert.True(body.position.y > 1);
        Engine.Run(2);
        // Two seconds after the jump the body is back at height 0.
        Assert.Equal(0, body.position.y);
    }

    [Fact]
    public void TerrainSettings_AreClampedAndHandedToTheTerrain()
    {
        TerrainHack hack = scene.terrain.GetComponent<TerrainHack>();
        demo_TerrainHack demoHack = scene.terrain.GetComponent<demo_TerrainHack>();
        // With demo_TerrainHack disabled, only TerrainHack writes the terrain. A detail distance
        // of 20000 is clamped to 10000 and a tree distance of -5 to 0.
        demoHack.enabled = false;
        hack.detailDistance = 20000;
        hack.treeDistance = -5;
        Engine.Frame();
        Assert.Equal(10000, scene.terrain.detailObjectDistance);
        Assert.Equal(0, scene.terrain.treeDistance);
        demoHack.enabled = true;
        demoHack.detailDistance = 5000;
        demoHack.baseMapDistance = 50000;
        Engine.Frame();
        // Once demo_TerrainHack is enabled again its values win: a detail distance of 5000 arrives
        // as 1000, while a base map of 50000 passes through unchanged.
        Assert.Equal(1000, scene.terrain.detailObjectDistance);
        Assert.Equal(50000, scene.terrain.basemapDistance);
    }
}
