/*
 * Checks where the gunsight renderer sits and when it shows while aiming in section 5, and how the
 * rear sight's offset scales with gunAccuracy.
 */
using UnityEngine;
using Xunit;

public class GunsightTests : SceneTest
{
    [Fact]
    public void Gunsight_SitsOnTheCentreRayWhileAimingAndHidesInTheSightView()
    {
        Enter(5);
        Assert.False(scene.gunsight.renderer.enabled);
        Tap("Fire2");
        Engine.Run(1);
        Transform cam = scene.player.transform;
        Vector3 toSight = scene.gunsight.transform.position - cam.position;
        Assert.True(scene.gunsight.renderer.enabled);
        // Once aimed, the sight shows 500 units out, straight along the camera's forward. Tapping
        // s hides it.
        Assert.Equal(500, toSight.magnitude, 0);
        Assert.True(Vector3.Dot(toSight.normalized, cam.forward) > 0.9999f);
        Tap("s");
        Engine.Run(0.5f);
        Assert.False(scene.gunsight.renderer.enabled);
    }

    [Fact]
    public void RearGunsight_OffsetGrowsWithSpreadUnderAdvancedSighting()
    {
        Enter(5);
        Tap("Fire2");
        scene.gunsight.setGunsightPosition = gunsightPosition.rear;
        scene.gunsight.offsetDirection = new Vector2(0.2f, 0);
        gun.gunAccuracy = 3;
        Engine.Frame();
        // With advanced sighting, an offset of 0.2 at accuracy 3 lands between 0.55 and 0.6. With
        // advanced sighting off, the offset stays at 0.2.
        Assert.InRange(scene.gunsight.transform.localPosition.x, 0.55f, 0.6f);
        controller.useAdvancedSighting = false;
        gun.gunAccuracy = 3;
        Engine.Frame();
        Assert.Equal(0.2f, scene.gunsight.transform.localPosition.x, 3);
    }
}
