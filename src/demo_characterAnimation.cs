/*
 * Picks and cross-fades a rigged character's legacy Animation clip from the flags of the gun held
 * by the main camera's DemoPlayerController, and animates eyelid bones to blink. Start caches the
 * controller, gun and bone transforms. Update reads gun flags, chooses one clip by fixed priority,
 * switches only when the clip changes, and times random blinks. LateUpdate then poses the eyelids
 * after animation has been applied. The Gun methods only forward calls to the gun.
 */
using System;
using UnityEngine;
[Serializable]
public class demo_characterAnimation : MonoBehaviour
{
    public bool isIntro;
    public bool isIdle;
    public bool isTargeting;
    public bool isFiring;
    public bool isReloading;
    public bool isClearing;
    private GameObject cameraObject;
    private DemoPlayerController cameraControl;
    private Object_Gun gunControl;
    private string currClip;
    private string useClip;
    private string defaultClip;
    private float fadeSpeed;
    private float playSpeed = 1;
    private float animTime;
    private float blinkTime;
    private bool doBlink;
    private float eyelidTime;
    private float randBlinkNum = 2;
    private Transform boneroot;
    private Transform boneleye;
    private Transform bonereye;
    private Transform boneleyelid;
    private Transform bonereyelid;
    private Transform bonerhand;
    private Transform boneprop;
    public virtual void Start()
    {
        cameraObject = Camera.main.gameObject;
        cameraControl = (DemoPlayerController)cameraObject.GetComponent(typeof(DemoPlayerController));
        // The controller may not have a gun yet; Update keeps re-reading it from the controller
        // each frame while this is null.
        gunControl = cameraControl.currentGunObject;
        useClip = "intro_idle";
        defaultClip = "restRifle";
        SetBoneTransforms();
    }
    public virtual void Update()
    {
        // animation state check
        // idle animation should be default until other states are chosen
        // the character can only be in one of the following at a time
        //	! every state should default back to idle once their task is completed
        isTargeting = false;
        isFiring = false;
        isReloading = false;
        isClearing = false;
        // The state flags were just cleared, so a state lasts only while the gun reports it; with
        // no gun, all four stay false this frame.
        if (gunControl != null)
        {
            isTargeting = gunControl.isTargeting;
            if (gunControl.isFiring)
            {
                // need to check for other states to override firing
                isFiring = true;
                // Any of these three conditions cancels firing, so fireRifle plays only while the
                // gun fires with a round chambered, no jam, and triggerIsPulled false.
                if (gunControl.ammoIsChambered != true)
                {
                    isFiring = false;
                }
                if (gunControl.gunIsJammed == true)
                {
                    isFiring = false;
                }
                if (gunControl.triggerIsPulled == true)
                {
                    isFiring = false;
                }
            }
            else
            {
                isFiring = false;
            }
            isReloading = gunControl.isReloading;
            isClearing = gunControl.isClearing;
        }
        else
        {
            gunControl = cameraControl.currentGunObject;
        }
        // play animation based on current state
        useClip = defaultClip;
        playSpeed = 1;
        // Each check overwrites the previous choice, so the last true flag wins: intro, then
        // clearing, reloading, firing, targeting, idle. With no flag set, defaultClip plays at
        // speed 1 and fadeSpeed keeps its last value.
        if (isIdle)
        {
            useClip = "restRifle";
            fadeSpeed = 0.3f;
            playSpeed = 1f;
        }
        if (isTargeting)
        {
            useClip = "aimRifle";
            fadeSpeed = 0.3f;
            playSpeed = 1f;
        }
        if (isFiring)
        {
            useClip = "fireRifle";
            // A zero fade snaps straight into the fire clip, and speed 2 plays it at double rate.
            fadeSpeed = 0;
            playSpeed = 2f;
        }
        if (isReloading)
        {
            useClip = "reloadRifle";
            fadeSpeed = 0.3f;
            playSpeed = 1f;
        }
        if (isClearing)
        {
            useClip = "cockRifle";
            fadeSpeed = 0.3f;
            playSpeed = 1f;
        }
        if (isIntro)
        {
            useClip = "intro_idle";
            fadeSpeed = 0.5f;
            playSpeed = 0.8f;
        }
        animTime += Time.deltaTime;
        // only call crossfade if we need to
        if (currClip != useClip)
        {
            // Leaving the fire clip always uses a short 0.05 second blend, whatever fade the new
            // clip chose.
            if (currClip == "fireRifle")
            {
                fadeSpeed = 0.05f;
            }
            currClip = useClip;
            animTime = 0;
            animation.CrossFade(currClip, fadeSpeed);
            // Speed is applied only when the clip switches, so playSpeed changes while the same
            // clip keeps playing take no effect.
            animation[currClip].speed = playSpeed;
        }

        // BLINK BONE
        if (!doBlink)
        {
            // The timer is paused while a blink plays. Once it passes randBlinkNum seconds (2 at
            // first, then a random value from 2 to 4), it resets and starts a blink.
            blinkTime += Time.smoothDeltaTime;
            if (blinkTime > randBlinkNum)
            {
                blinkTime = 0;
                randBlinkNum = UnityEngine.Random.Range(2f, 4f);
                doBlink = true;
            }
        }
    }
    public virtual void GunDropMag()
    {
        gunControl.DropMagazine(true);
    }
    public virtual void GunAttachMag()
    {
        gunControl.AttachMagazine();
    }
    public virtual void GunReload(float useTime)
    {
        // The reload coroutine runs on this component, so it stops if this object is destroyed or
        // deactivated.
        StartCoroutine(gunControl.ReloadFirearm(useTime));
    }
    public virtual void GunCycleBolt(float useTime)
    {
        gunControl.CycleBolt(useTime, true);
    }

    public virtual void LateUpdate()
    {
        // LateUpdate runs after animation is applied, so these eyelid angles override the clip's
        // pose this frame.
        if (doBlink)
        {
            float blinkTimeLimit = 0.5f;
            eyelidTime += Time.deltaTime;
            if (eyelidTime <= blinkTimeLimit)
            {
                // The factor eyelidTime * 5 reaches 1 at 0.2 seconds. For example, at 0.1 seconds
                // the lid is at 280 degrees, and from 0.2 to 0.5 seconds it holds at 295.
                float useBlink = Mathf.Lerp(265, 295, eyelidTime * 5);
                Vector3 d = boneleyelid.transform.localEulerAngles;
                d.z = useBlink;
                boneleyelid.transform.localEulerAngles = d;
                float useBlinkR = Mathf.Lerp(265, 295, eyelidTime * 5);
                Vector3 dR = bonereyelid.transform.localEulerAngles;
                dR.z = useBlinkR;
                bonereyelid.transform.localEulerAngles = dR;
            }
            if (eyelidTime > blinkTimeLimit)
            {
                eyelidTime = 0;
                doBlink = false;
            }
        }
        else
        {
            // rest (force) blink bones
            float eyelidRest = 295;
            // Outside a blink, both lids are forced every frame to 295 degrees, the angle a blink
            // ends at.
            Vector3 e = boneleyelid.transform.localEulerAngles;
            e.z = eyelidRest;
            boneleyelid.transform.localEulerAngles = e;
            Vector3 eR = bonereyelid.transform.localEulerAngles;
            eR.z = eyelidRest;
            bonereyelid.transform.localEulerAngles = eR;
        }
    }
    public virtual void SetBoneTransforms()
    {
        // The rig must contain these exact child paths, because LateUpdate uses both eyelid
        // transforms every frame.
        boneroot = transform.Find("Bip01");
        boneleye = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 Head/Bip01 EyeLeft");
        bonereye = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 Head/Bip01 EyeRight");
        boneleyelid = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 Head/Bip01 EyeLidLeft");
        bonereyelid = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 Head/Bip01 EyeLidRight");
        bonerhand = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand");
        boneprop = transform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Spine2/Bip01 Spine3/Bip01 Neck/Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 Prop");
    }
}
