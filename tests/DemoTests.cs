/*
 * Plays the demo through its interface. Each test clicks screen points, taps keys and input
 * buttons, and runs the engine, then checks the text shown, which Tutorial clones exist, the gun's
 * state and the character's animation. The arrow at (900, 60) steps forward a section and the one
 * at (270, 60) steps back. The buttons at y 530 open sections from the intro, and the two buttons
 * at y 560 are the HUD's mode and magazine buttons.
 */
using UnityEngine;
using Xunit;

public class DemoTests : SceneTest
{
    [Fact]
    public void IntroAndSections_ButtonsOpenSectionsAndArrowsSwapTheirSets()
    {
        // Two seconds pass in the intro before the first section button is clicked, and each click
        // is followed by a three-second run before anything is checked.
        Engine.Run(2);
        Engine.Click(140, 530);
        Engine.Run(3);
        Assert.True(Shows("TUTORIAL 1 - FIREARM HANDLING"));
        Assert.NotNull(GameObject.Find("Tutorial1(Clone)"));
        Engine.Click(900, 60);
        Engine.Run(3);
        Assert.True(Shows("TUTORIAL 2 - SOUND MORPHING"));
        // Moving on removes Tutorial1's clone as Tutorial2's appears, so only the current
        // section's tutorial exists.
        Assert.Null(GameObject.Find("Tutorial1(Clone)"));
        Assert.NotNull(GameObject.Find("Tutorial2(Clone)"));
    }

    [Fact]
    public void SectionArrows_WrapToTheIntroAndIgnoreClicksMidFade()
    {
        Enter(4);
        // From section 4 the forward arrow wraps to the intro, section 0, and Tutorial4's clone is
        // removed.
        Engine.Click(900, 60);
        Engine.Run(3);
        Assert.Equal(0, scene.ui.demoSection);
        Assert.Null(GameObject.Find("Tutorial4(Clone)"));
        Engine.Click(140, 530);
        Engine.Run(3);
        // From Tutorial 1 the back arrow returns to the intro, section 0.
        Engine.Click(270, 60);
        Engine.Run(3);
        Assert.Equal(0, scene.ui.demoSection);
        Engine.Click(400, 530);
        Engine.Run(3);
        Engine.Click(270, 60);
        // Two back clicks sent in the same frame must end on section 4 with Tutorial 4's title
        // shown.
        Engine.Click(270, 60);
        Engine.Run(3);
        Assert.Equal(4, scene.ui.demoSection);
        Assert.True(Shows("TUTORIAL 4 - CHAIN REACTIONS"));
        Engine.Click(270, 60);
        while (scene.ui.isFadeOut) Engine.Frame();
        // This second back click comes once isFadeOut is false, yet the section ends at 3, one
        // step from 4, with no Tutorial2 clone. So the click is still ignored while the fade goes
        // on.
        Engine.Click(270, 60);
        Engine.Run(3);
        Assert.Equal(3, scene.ui.demoSection);
        Assert.NotNull(GameObject.Find("Tutorial3(Clone)"));
        Assert.Null(GameObject.Find("Tutorial2(Clone)"));
    }

    [Fact]
    public void Tutorial1_HintsFollowThePlayerFromReloadToNextTutorial()
    {
        Enter(1);
        PlayTutorial1();
    }

    /// <summary>
    /// Visiting Tutorial 2 first and then stepping back must still start Tutorial 1 at step 1.
    /// </summary>
    [Fact]
    public void Tutorial1_SecondVisitAfterTutorial2StillAsksForAMagazineChange()
    {
        Enter(2);
        Engine.Click(270, 60);
        Engine.Run(3);
        PlayTutorial1();
    }

    /// <summary>
    /// Walks the seven steps in order: r tapped with 0.5, r, Fire2, Fire1, r again, then the HUD
    /// buttons at (260, 560) and (390, 560). It ends on the Next Tutorial hint, with the runs in
    /// between giving each step time to finish.
    /// </summary>
    static void PlayTutorial1()
    {
        Engine.Run(1);
        Assert.True(Shows("STEP 1 of 7"));
        Tap("r", 0.5f);
        Engine.Run(2.5f);
        Assert.True(Shows("STEP 2 of 7"));
        Tap("r");
        Engine.Run(1);
        Assert.True(Shows("STEP 3 of 7"));
        Tap("Fire2");
        Assert.True(Shows("STEP 4 of 7"));
        Engine.Run(1.5f);
        Tap("Fire1");
        Engine.Run(3.5f);
        Assert.True(Shows("STEP 5 of 7"));
        Tap("r");
        Engine.Run(3.5f);
        Assert.True(Shows("STEP 6 of 7"));
        Engine.Click(260, 560);
        Engine.Run(3.5f);
        Assert.True(Shows("STEP 7 of 7"));
        Engine.Click(390, 560);
        Engine.Run(5.5f);
        Assert.True(Shows("Next Tutorial"));
    }

    [Fact]
    public void TutorialSteps_NeedThePreviousStep()
    {
        Enter(1);
        // Aiming and pressing r before step 1 is done must leave the tutorial on step 1 with no
        // round chambered.
        Tap("Fire2");
        Tap("r");
        Engine.Run(2);
        Assert.True(Shows("STEP 1 of 7"));
        Assert.False(Shows("STEP 4 of 7"));
        Assert.False(gun.ammoIsChambered);
    }

    [Fact]
    public void Hud_ButtonsCycleModesAndMagazinesAndShowTheRoundCount()
    {
        Enter(5);
        Assert.True(Shows("FPS:50"));
        Tap("r");
        Engine.Run(1);
        Assert.Equal(29, gun.magazineRounds);
        Assert.True(Shows("x 30"));
        Assert.True(Shows("x 1"));
        // Each click on (260, 560) moves the mode label from x 1 to x 3 to auto and then back to
        // mode 0. A click on (390, 560) switches to magazine 1 and starts a reload.
        Engine.Click(260, 560);
        Engine.Frame();
        Assert.True(Shows("x 3"));
        Engine.Click(260, 560);
        Engine.Frame();
        Assert.True(Shows("auto"));
        Engine.Click(260, 560);
        Assert.Equal(0, gun.currentFiringMode);
        Engine.Click(390, 560);
        Assert.Equal(1, gun.currentMagazine);
        Assert.True(gun.isReloading);
        gun.gunIsJammed = true;
        Engine.Frame();
        Assert.True(Shows("GUN IS JAMMED"));
    }

    [Fact]
    public void SlowMotion_QEasesToTheClampsAndBackOnlyInASection()
    {
        Engine.Run(2);
        // In the intro q leaves timeScale at 1. Inside a section, q eases it down to 0.21 within 4
        // s, and a second q brings it back to 1 within 6 s.
        Tap("q");
        Engine.Run(2);
        Assert.Equal(1f, Time.timeScale);
        Engine.Click(140, 530);
        Engine.Run(3);
        Tap("q");
        Engine.Run(4);
        Assert.Equal(0.21f, Time.timeScale);
        Tap("q");
        Engine.Run(6);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void FarCamera_HoldingFInTutorial2MovesTheListener()
    {
        // In Tutorial 1, holding f leaves the far camera off. In Tutorial 2, holding f turns it on
        // and makes it the audio listener, and releasing f hands both back to the player.
        Enter(1);
        Engine.Press("f");
        Engine.Frame();
        Assert.False(scene.farCamera.enabled);
        Engine.Release("f");
        Engine.Click(900, 60);
        Engine.Run(3);
        Engine.Press("f");
        Engine.Frame();
        Assert.True(scene.farCamera.enabled);
        Assert.Same(scene.farCamera.transform, controller.audioListenerObject);
        Engine.Release("f");
        Engine.Frame();
        Assert.False(scene.farCamera.enabled);
        Assert.Same(scene.player.transform, controller.audioListenerObject);
    }

    [Fact]
    public void PlayerControl_AimingGatesFiringAndTheViewFollowsTheMouse()
    {
        Enter(5);
        Tap("r");
        Engine.Run(1);
        Tap("Fire1");
        // Fire1 without aiming creates no bullet. After space starts targeting and 1.5 s pass, one
        // Fire1 creates exactly one bullet, with the character turned to a yaw of 92 to 100
        // degrees.
        Assert.Equal(0, Logged("Instantiate bullet"));
        Tap("space");
        Assert.True(gun.isTargeting);
        Engine.Run(1.5f);
        Tap("Fire1");
        Assert.Equal(1, Logged("Instantiate bullet"));
        Assert.InRange(scene.character.transform.eulerAngles.y, 92, 100);
        float yaw = scene.player.transform.eulerAngles.y;
        Engine.SetAxis("Mouse X", 6);
        Engine.Frame();
        Engine.SetAxis("Mouse X", 0);
        Engine.Frame();
        // A Mouse X of 6 held for one frame turns the player's yaw by 6 degrees, compared at zero
        // decimal places. One scroll step held for 0.1 s then sets followDistance to 4.25.
        Assert.Equal(yaw + 6, scene.player.transform.eulerAngles.y, 0);
        Engine.SetAxis("Mouse ScrollWheel", 1);
        Engine.Run(0.1f);
        Assert.Equal(4.25f, scene.player.followDistance);
    }

    [Fact]
    public void SightAndZoom_ChangeTheFieldOfViewOnlyWhileAiming()
    {
        Enter(5);
        // Pressing s does nothing until Fire2 starts aiming. Aiming then brings the field of view
        // to about 17, the sight to about 14.5, and left shift to about 7.25.
        Tap("s");
        Assert.False(scene.player.isUsingSight);
        Tap("Fire2");
        Engine.Run(2);
        Assert.InRange(scene.player.camera.fieldOfView, 16.9f, 17.1f);
        Tap("s");
        Engine.Run(2);
        Assert.True(gun.isUsingSight);
        Assert.InRange(scene.player.camera.fieldOfView, 14.45f, 14.55f);
        Tap("left shift");
        Engine.Run(2);
        Assert.InRange(scene.player.camera.fieldOfView, 7.2f, 7.3f);
    }

    [Fact]
    public void ReloadButton_HoldingReloadsAndATapClears()
    {
        Enter(5);
        // Holding Fire3 starts a reload only after 0.3 s and before 0.42 s. A press released one
        // frame later clears the gun instead.
        Engine.Press("Fire3");
        Engine.Run(0.3f);
        Assert.False(gun.isReloading);
        Engine.Run(0.12f);
        Assert.True(gun.isReloading);
        Engine.Release("Fire3");
        Engine.Run(2.5f);
        Assert.False(gun.isClearing);
        Engine.Press("Fire3");
        Engine.Frame();
        Engine.Release("Fire3");
        Engine.Frame();
        Assert.True(gun.isClearing);
    }

    [Fact]
    public void CharacterAnimation_ClipFollowsTheGunAndItsEventsReachTheGun()
    {
        // The clip follows the gun: intro_idle in the intro, restRifle on entering Tutorial 1,
        // then reloadRifle, cockRifle and aimRifle. The reload's events must create one empty and
        // one full magazine and leave 30 rounds in the gun.
        Animation anim = scene.character.animation;
        Engine.Run(1);
        Assert.True(anim.IsPlaying("intro_idle"));
        Enter(1);
        Assert.True(anim.IsPlaying("restRifle"));
        Tap("r", 0.5f);
        Assert.True(anim.IsPlaying("reloadRifle"));
        Engine.Run(2);
        Assert.Equal(1, Logged("Instantiate mag_empty(Clone)"));
        Assert.Equal(1, Logged("Instantiate mag_full(Clone)"));
        Assert.Equal(30, gun.magazineRounds);
        Tap("r");
        Assert.True(anim.IsPlaying("cockRifle"));
        Engine.Run(1);
        Assert.True(gun.ammoIsChambered);
        Tap("Fire2");
        Assert.True(anim.IsPlaying("aimRifle"));
    }

    [Fact]
    public void Eyelids_BlinkEveryTwoToFourSeconds()
    {
        Transform lid = scene.character.transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 Head/Bip01 EyeLidLeft");
        int blinks = 0;
        bool shut = false;
        // Counts the left eyelid going from open to shut over 500 frames, where the lid counts as
        // shut while its local z angle is under 290. The test expects 2 to 4 blinks.
        for (int frame = 0; frame < 500; frame++)
        {
            Engine.Frame();
            bool closing = lid.localEulerAngles.z < 290;
            if (closing && !shut) blinks++;
            shut = closing;
        }
        Assert.InRange(blinks, 2, 4);
    }
}
