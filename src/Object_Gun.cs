/*
 * Simulates a firearm that follows the attachToBone transform. Each Update clamps settings,
 * updates aim spread from mouse movement, advances any running bolt cycle or reload wait, and
 * tries to fire while isFiring is true. A shot needs the safety off, a chambered round, no jam,
 * and at least 1/rateOfFire seconds since the last shot. It clones the chambered projectile
 * prefab, triggers muzzle flashes, adds spread and latches triggerIsPulled. CycleBolt ejects the
 * spent case and feeds the next round from the Object_Magazine chosen by currentMagazine. With no
 * currentMagazinePrefab, Update zeroes magazineRounds, so a magazine must be attached before
 * anything can chamber.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Selects how the gun behaves after a shot: full_automatic and belt_fed reset the trigger for
/// further shots in the mode, repeating is not bolt-cycled after firing, and revolver never jams
/// and ejects no cases.
/// </summary>
[Serializable]
public enum LoadingType
{
    semi_automatic,
    full_automatic,
    belt_fed,
    repeating,
    revolver
}

[Serializable]
public class Object_Gun : MonoBehaviour
{
    
    
    public string label = "name";
    
    public Transform attachToBone;
    
    public Vector3 attachPositionOffset;
    
    public Vector3 attachRotationOffset;
    
    /// <summary>
    /// Read by Object_Gunsight, which shows its sight only while this or isFiring is true.
    /// </summary>
    public bool isTargeting = false;
    
    /// <summary>
    /// Latch set after every shot or click; while true, Update forces isFiring off, so another shot
    /// needs ResetTrigger or some other code to clear it.
    /// </summary>
    public bool triggerIsPulled = false;
    
    /// <summary>
    /// Fire request checked each Update; cleared when the trigger latch is set or the mode's round
    /// limit is reached.
    /// </summary>
    public bool isFiring = false;
    
    /// <summary>
    /// Setting this true starts ReloadFirearm's timed wait, which clears it again when the wait
    /// ends.
    /// </summary>
    public bool isReloading = false;
    
    public bool isClearing = false;
    
    /// <summary>
    /// While true, gunAccuracy is held at 1 and Object_Gunsight hides its sight.
    /// </summary>
    public bool isUsingSight = false;
    
    public bool safetyOn = false;
    
    /// <summary>
    /// A live round and a spent case are tracked separately: a shot turns the first into the
    /// second, and CycleBolt clears both before feeding.
    /// </summary>
    public bool ammoIsChambered = false;
    
    public bool emptyCtgIsChambered = false;
    
    /// <summary>
    /// Set at random when a shot is attempted; blocks firing and lowers sound pitch until any
    /// CycleBolt call clears it.
    /// </summary>
    public bool gunIsJammed = false;
    
    /// <summary>
    /// Also the base of the feed index: capacity minus magazineRounds picks which prefab in the
    /// magazine is chambered next.
    /// </summary>
    public int magazineCapacity = 30;
    
    /// <summary>
    /// Capped at magazineCapacity each Update and zeroed while no magazine prefab is attached.
    /// </summary>
    public int magazineRounds = 30;
    
    /// <summary>
    /// Objects carrying Object_Magazine; currentMagazine selects the one supplying models, round
    /// count and projectile prefabs.
    /// </summary>
    public Transform[] magazineLoading;
    
    public int currentMagazine = 0;
    
    public Transform currentMagazinePrefab;
    
    public bool removeMagsWhenDone = false;
    
    /// <summary>
    /// Shots per second: the minimum gap between shots is 1/rateOfFire, so 13 gives about 0.077 s.
    /// It also scales the bolt cycle time.
    /// </summary>
    public float rateOfFire = 13F;
    
    /// <summary>
    /// Chance, checked each frame a shot is attempted with a round chambered, that the gun jams;
    /// 0.001 is one in a thousand.
    /// </summary>
    public float gunJamRate = 0.001F;
    
    /// <summary>
    /// Spread factor kept between 1 and 6. Mouse movement and recoil raise it, Update eases it back
    /// to 1, and Object_Gunsight multiplies its offsets by it.
    /// </summary>
    public float gunAccuracy = 1.0F;
    
    public AudioClip firingSound;
    
    public AudioClip cockingSound;
    
    public AudioClip safetySound;
    
    public AudioClip emptySound;
    
    public AudioClip reloadingSound;
    
    /// <summary>
    /// Range for PlaySound's random pitch, x as minimum and y as maximum.
    /// </summary>
    public Vector2 variablePitch = new Vector2(1F, 1F);
    
    /// <summary>
    /// Passed to the sound controller only with firingSound; other clips get 0.
    /// </summary>
    public float firingSoundDistance = 700F;
    
    /// <summary>
    /// Rounds per trigger pull for each mode, truncated to int; 0 means no limit, and an empty
    /// array acts as one round per pull.
    /// </summary>
    public float[] firingModes;
    
    public int currentFiringMode = 0;
    
    public float barrelVelocity = 0.0F;
    
    public float reloadingDelay = 1F;
    
    public LoadingType currentLoadingType;
    
    public Transform[] muzzleFlashObjects;
    
    public Transform barrelObject;
    
    public Transform breachObject;
    
    public Transform magazineObject;
    
    public Transform boltObject;
    
    /// <summary>
    /// Bolt travel along local z; the animation moves the bolt between 0 and this distance. Zero or
    /// less stops the bolt from cycling after shots.
    /// </summary>
    public float boltCycleLength = 0.2F;
    
    public Transform sightViewObject;
    
    /// <summary>
    /// Size of the spent-case pool created in Start and the wrap point of EjectCartridge's index.
    /// </summary>
    public int maxCustomCartridges = 50;
    
    public Transform customSpentCartridge;
    
    private GameObject camobj;
    
    private DemoPlayerController camControl;
    
    private GameObject explosionModule;
    
    private Explosion_Controller explosionControl;
    
    private Object_Magazine magLoading;
    
    private GameObject projParent;
    
    /// <summary>
    /// Counts only shots fired since isFiring last went false, compared against the firing mode's
    /// limit.
    /// </summary>
    private int currentRateofFire = 0;
    
    /// <summary>
    /// Seconds since the last shot, compared against 1/rateOfFire.
    /// </summary>
    private float projEmitTimer = 0.0F;
    
    private int numberOfRounds = 0;
    
    /// <summary>
    /// Prefab of the round in the chamber, picked from the magazine by CycleBolt and cloned by each
    /// shot.
    /// </summary>
    private Transform chamberedProjectile;
    
    /// <summary>
    /// Shake value passed to every PlaySound call; zeroed at the start of each firing frame and set
    /// from recoil only when a shot goes off.
    /// </summary>
    private float shakeAmt = 0.0F;
    
    private float recoilAmount = 1.0F;
    
    private GameObject crtparentobj;

    /// <summary>
    /// Pool of pre-made spent cases reused in turn by EjectCartridge.
    /// </summary>
    private UnityScript.Lang.Array custCrtObjects = new UnityScript.Lang.Array();

    private int currentCartridge = 0;

    private int instCartridges = 0;

    /// <summary>
    /// Elapsed time of the running bolt cycle; 0 means idle, and any positive value makes Update
    /// keep calling CycleBolt.
    /// </summary>
    private float cycleBoltTime = 0.0F;

    private float reloadTime = 2F;
    
    private float reloadingTime = 0.0F;
    
    private float boltCycleMult = 1.0F;
    
    /// <summary>
    /// Stops Update from starting a new reload coroutine every frame while one is still waiting.
    /// </summary>
    private bool stillReloading = false;
    
    /// <summary>
    /// Raw mouse axes from the previous frame, used to measure per-frame change.
    /// </summary>
    private float lastXPosition = 0.0F;
    
    private float lastYPosition = 0.0F;
    
    public virtual void Start()
    {
        // Looks up the main camera, its DemoPlayerController and scene objects by name, so these
        // must exist when Start runs.
        camobj = Camera.main.gameObject;
        camControl = ((DemoPlayerController)(camobj.GetComponent("DemoPlayerController")));
        explosionModule = GameObject.Find("EXPLOSION_Module");
        explosionControl = ((Explosion_Controller)(explosionModule.GetComponent(typeof(Explosion_Controller))));
        projParent = GameObject.Find("_ExplProjectiles");
        crtparentobj = GameObject.Find("_ExplCartridges");
        // Indexes magazineLoading with currentMagazine, so the array needs an entry at that index.
        if (magazineLoading[currentMagazine] != null)
        {
            magLoading = ((Object_Magazine)(magazineLoading[currentMagazine].gameObject.GetComponent(typeof(Object_Magazine))));
        }
        
        if (customSpentCartridge != null)
        {
            // Runs from 1 to maxCustomCartridges inclusive, making exactly that many cases, parked
            // at y = -300 until EjectCartridge moves them.
            for (int i = 1; i <= maxCustomCartridges; i++)
            {
                Transform spentCase = ((Transform)(UnityEngine.Object.Instantiate(customSpentCartridge, new Vector3(0, -300, 0), breachObject.transform.rotation)));
                spentCase.transform.parent = crtparentobj.transform;
                custCrtObjects.Add(spentCase);
            }
            
        }
        
    }
    
    public virtual void Update()
    {
        // Snaps to the bone each frame, adds the offsets in local space, then parents to the bone.
        if (attachToBone != null)
        {
            transform.position = attachToBone.position;
            transform.rotation = attachToBone.rotation;
            transform.localPosition = transform.localPosition + attachPositionOffset;
            transform.localEulerAngles = transform.localEulerAngles + attachRotationOffset;
            transform.parent = attachToBone;
        }
        
        // With an empty firingModes the clamp yields -1 (max is -1), so the next check brings it
        // back to 0.
        currentFiringMode = Mathf.Clamp(currentFiringMode, 0, firingModes.Length - 1);
        if (currentFiringMode < 0)
        {
            currentFiringMode = 0;
        }
        
        if (magazineRounds > magazineCapacity)
        {
            magazineRounds = magazineCapacity;
        }
        
        // Spread from mouse motion: a tenth of the change in the raw axis since last frame, and a
        // Y change replaces an X change instead of adding. Example: Mouse X going from 0 to 0.5
        // gives 0.05, above 0.015, so gunAccuracy rises by 0.05.
        float value = 0.0F;
        if (Input.GetAxisRaw("Mouse X") != lastXPosition)
        {
            value = Mathf.Abs(Input.GetAxisRaw("Mouse X") - lastXPosition) * 0.1F;
        }
        
        if (Input.GetAxisRaw("Mouse Y") != lastYPosition)
        {
            value = Mathf.Abs(Input.GetAxisRaw("Mouse Y") - lastYPosition) * 0.1F;
        }
        
        if (!(value <= 0.015F))
        {
            gunAccuracy += value;
        }
        
        // Keeps gunAccuracy within 1 to 6.
        if (!(gunAccuracy <= 6F))
        {
            gunAccuracy = 6F;
        }
        
        lastXPosition = Input.GetAxisRaw("Mouse X");
        lastYPosition = Input.GetAxisRaw("Mouse Y");
        if (!(gunAccuracy >= 1F))
        {
            gunAccuracy = 1F;
        }
        
        // After the clamp this always holds, so every frame eases gunAccuracy toward 1 at a rate
        // set by the controller's targetingSpeed.
        if (!(gunAccuracy < 1F))
        {
            gunAccuracy = Mathf.Lerp(gunAccuracy, 1.0F, Time.deltaTime * (camControl.targetingSpeed * 0.5F));
        }
        
        if (isUsingSight)
        {
            gunAccuracy = 1.0F;
        }
        
        if (currentMagazinePrefab == null)
        {
            magazineRounds = 0;
        }
        
        // A bolt cycle in progress is advanced one frame per Update until CycleBolt resets the
        // timer.
        if (!(cycleBoltTime <= 0))
        {
            CycleBolt(1, false);
        }
        
        // Uses ReloadFirearm's 2 s default.
        if (isReloading && !stillReloading)
        {
            StartCoroutine_Auto(ReloadFirearm(0F));
        }
        
        projEmitTimer += Time.deltaTime;
        // Once a shot or click has latched the trigger, firing stops; the else branch below then
        // resets numberOfRounds.
        if (triggerIsPulled)
        {
            isFiring = false;
        }
        
        int modeNum;
        // modeNum is the round limit for this pull, from firingModes or 1 when none are set.
        if (isFiring)
        {
            modeNum = 1;
            if (firingModes.Length >= 1)
            {
                modeNum = ((int)(firingModes[currentFiringMode]));
            }
            
            // Burst limit: with mode 3, firing stops once three shots have gone out in this pull;
            // 0 disables the limit.
            if (numberOfRounds >= modeNum && modeNum != 0)
            {
                isFiring = false;
            }
            
            shakeAmt = 0;
            if (isFiring)
            {
                if (!safetyOn)
                {
                    if (ammoIsChambered)
                    {
                        // The jam roll happens every attempting frame, even frames the rate gate
                        // then blocks.
                        if (UnityEngine.Random.Range(0F, 1F) <= gunJamRate)
                        {
                            gunIsJammed = true;
                        }
                        
                        if (currentLoadingType == LoadingType.revolver)
                        {
                            gunIsJammed = false;
                        }
                        
                        if (!gunIsJammed)
                        {
                            // Rate gate: fires only when at least 1/rateOfFire seconds have passed
                            // since the last shot.
                            if (!(projEmitTimer < 1 / rateOfFire))
                            {
                                Vector3 position = transform.position;
                                Quaternion rotation = transform.rotation;
                                // Spawns from the barrel when set, otherwise from the gun's own
                                // transform.
                                if (barrelObject != null)
                                {
                                    position = barrelObject.transform.position;
                                }
                                
                                if (barrelObject != null)
                                {
                                    rotation = barrelObject.transform.rotation;
                                }
                                
                                Transform proj = null;
                                if (ammoIsChambered)
                                {
                                    proj = chamberedProjectile;
                                }
                                
                                // Spawns projectilesPerShot clones of the chambered prefab, such
                                // as several pellets for one round, each parented under
                                // _ExplProjectiles.
                                int projectilesPerShot = ((Object_Projectile)(proj.gameObject.GetComponent(typeof(Object_Projectile)))).projectilesPerShot;
                                Transform firedProjectile = null;
                                for (int p = 1; p <= projectilesPerShot; p++)
                                {
                                    firedProjectile = ((Transform)(UnityEngine.Object.Instantiate(proj, position, rotation)));
                                    firedProjectile.transform.parent = projParent.transform;
                                }
                                
                                // Recoil is read from the last spawned pellet; projectilesPerShot
                                // below 1 leaves firedProjectile null and throws here.
                                recoilAmount = ((Object_Projectile)(firedProjectile.gameObject.GetComponent(typeof(Object_Projectile)))).recoilAmount;
                                projEmitTimer = 0;
                                numberOfRounds++;
                                // Repeating arms are also skipped by the bolt step below, so only
                                // another CycleBolt call rechambers them.
                                if (currentLoadingType == LoadingType.repeating)
                                {
                                    ammoIsChambered = false;
                                }
                                
                                // Muzzle flashes are triggered through each Explosion_Object's
                                // detonate flag.
                                for (int i = 0; i < muzzleFlashObjects.Length; i++)
                                {
                                    if (muzzleFlashObjects[i] != null)
                                    {
                                        ((Explosion_Object)(muzzleFlashObjects[i].gameObject.GetComponent(typeof(Explosion_Object)))).detonate = true;
                                    }
                                    
                                }
                                
                                // Each shot widens spread by a random amount up to the round's
                                // recoil.
                                gunAccuracy += UnityEngine.Random.Range(0F, recoilAmount);
                                ammoIsChambered = false;
                                emptyCtgIsChambered = true;
                                triggerIsPulled = true;
                                // Automatic and belt-fed guns clear the latch at once while the
                                // mode allows more rounds, so firing continues next frame.
                                if (numberOfRounds < modeNum || modeNum == 0)
                                {
                                    if (currentLoadingType == LoadingType.full_automatic)
                                    {
                                        ResetTrigger();
                                    }
                                    
                                    if (currentLoadingType == LoadingType.belt_fed)
                                    {
                                        ResetTrigger();
                                    }
                                    
                                }
                                
                                // Semi-automatic, full-automatic, belt-fed and revolver types
                                // start a bolt cycle that ejects the case and feeds the next
                                // round.
                                boltCycleMult = 1.0F;
                                if (boltObject != null && !(boltCycleLength <= 0))
                                {
                                    if (currentLoadingType == LoadingType.semi_automatic)
                                    {
                                        CycleBolt(1, false);
                                    }
                                    
                                    if (currentLoadingType == LoadingType.full_automatic)
                                    {
                                        CycleBolt(1, false);
                                    }
                                    
                                    if (currentLoadingType == LoadingType.belt_fed)
                                    {
                                        CycleBolt(1, false);
                                    }
                                    
                                    if (currentLoadingType == LoadingType.revolver)
                                    {
                                        CycleBolt(1, false);
                                    }
                                    
                                }
                                
                                // Screen shake for the firing sound is between half and all of the
                                // recoil value.
                                shakeAmt = UnityEngine.Random.Range((recoilAmount * 0.5F), recoilAmount);
                                if (firingSound != null)
                                {
                                    PlaySound(firingSound);
                                }
                                
                            }
                            
                        }
                        else if (!triggerIsPulled)
                        {
                            // Jammed: one empty click per pull, because the latch is set right
                            // after; PlaySound lowers its pitch while jammed.
                            if (emptySound != null)
                            {
                                PlaySound(emptySound);
                            }
                            
                            triggerIsPulled = true;
                        }
                        
                    }
                    else if (!triggerIsPulled)
                    {
                        // No round chambered: likewise a single empty click per pull.
                        if (emptySound != null)
                        {
                            PlaySound(emptySound);
                        }
                        
                        triggerIsPulled = true;
                    }
                    
                }
                else if (!triggerIsPulled)
                {
                    // Safety on: a single safety click per pull.
                    if (safetySound != null)
                    {
                        PlaySound(safetySound);
                    }
                    
                    triggerIsPulled = true;
                }
                
            }
            
        }
        else
        {
            // Not firing, so the burst count starts again at the next pull.
            numberOfRounds = 0;
        }
        
    }
    
    /// <summary>
    /// Spawns a physics copy of the current magazine (full or empty model by remaining rounds) and
    /// removes the attached one. State is always cleared, even when showDrop is false.
    /// </summary>
    public virtual void DropMagazine(bool showDrop)
    {
        if (showDrop && currentMagazinePrefab != null)
        {
            Transform dropMagPrefab = null;
            // Picks the empty model at 0 rounds and the full model at 1 or more.
            if (magazineRounds == 0)
            {
                dropMagPrefab = ((Object_Magazine)(magazineLoading[currentMagazine].gameObject.GetComponent(typeof(Object_Magazine)))).magazinePrefabEmpty;
            }
            
            if (magazineRounds >= 1)
            {
                dropMagPrefab = ((Object_Magazine)(magazineLoading[currentMagazine].gameObject.GetComponent(typeof(Object_Magazine)))).magazinePrefabFull;
            }
            
            if (dropMagPrefab != null)
            {
                Transform magTrans = null;
                if (currentMagazinePrefab != null)
                {
                    // Hides the attached magazine at once; it is destroyed further down.
                    currentMagazinePrefab.renderer.enabled = false;
                }
                
                magTrans = ((Transform)(UnityEngine.Object.Instantiate(dropMagPrefab, magazineObject.position, magazineObject.rotation)));
                magTrans.transform.parent = null;
                if (magTrans.collider != null)
                {
                    magTrans.collider.enabled = true;
                }
                
                // Turns the dropped copy into a falling body with random spin and an upward push.
                if (magTrans.rigidbody != null)
                {
                    magTrans.rigidbody.WakeUp();
                    magTrans.rigidbody.mass = 2;
                    magTrans.rigidbody.useGravity = true;
                    magTrans.rigidbody.isKinematic = false;
                    magTrans.rigidbody.AddTorque(magTrans.forward * UnityEngine.Random.Range(0F, 50F));
                    magTrans.rigidbody.AddTorque(magTrans.right * UnityEngine.Random.Range(-20F, 20F));
                    magTrans.rigidbody.AddRelativeForce(magTrans.up * UnityEngine.Random.Range(20.0F, 30.0F));
                }
                
            }
            
        }
        
        // Rounds left in the magazine are discarded: the count goes to 0 whatever was dropped.
        if (currentMagazinePrefab != null)
        {
            Destroy(currentMagazinePrefab.gameObject);
        }
        
        currentMagazinePrefab = null;
        magazineRounds = 0;
    }
    
    /// <summary>
    /// Mounts a new full magazine from the selected Object_Magazine and sets magazineRounds to its
    /// loadingAmount. It chambers nothing, which is left to CycleBolt, and it does not remove an
    /// attached magazine; DropMagazine does that.
    /// </summary>
    public virtual void AttachMagazine()
    {
        Transform fullMagPrefab = ((Object_Magazine)(magazineLoading[currentMagazine].gameObject.GetComponent(typeof(Object_Magazine)))).magazinePrefabFull;
        if (fullMagPrefab != null)
        {
            currentMagazinePrefab = ((Transform)(UnityEngine.Object.Instantiate(fullMagPrefab, magazineObject.position, magazineObject.rotation)));
            currentMagazinePrefab.transform.parent = transform;
            // Strips collider and rigidbody so the mounted copy stays fixed to the gun.
            if (currentMagazinePrefab.collider)
            {
                Destroy(currentMagazinePrefab.collider);
            }
            
            if (currentMagazinePrefab.rigidbody)
            {
                Destroy(currentMagazinePrefab.rigidbody);
            }
            
            // Update later caps this at magazineCapacity.
            magazineRounds = ((Object_Magazine)(magazineLoading[currentMagazine].gameObject.GetComponent(typeof(Object_Magazine)))).loadingAmount;
            if (reloadingSound != null)
            {
                PlaySound(reloadingSound);
            }
            
        }
        
    }
    
    /// <summary>
    /// Timer only: marks a reload as running, waits setTime seconds (0 means 2), then clears
    /// isReloading. Magazines are changed by AttachMagazine and DropMagazine, not here.
    /// </summary>
    public virtual System.Collections.IEnumerator ReloadFirearm(float setTime)
    {
        stillReloading = true;
        if (setTime == 0)
        {
            setTime = 2.0F;
        }
        
        yield return new WaitForSeconds(setTime);
        isReloading = false;
        stillReloading = false;
    }
    
    /// <summary>
    /// Runs one frame of a bolt cycle. The first call (timer at 0) ejects and feeds; later calls,
    /// made from Update while the timer is positive, only animate. Without a boltObject nothing is
    /// ejected or chambered.
    /// </summary>
    public virtual void CycleBolt(float timeMult, bool playSound)
    {
        isClearing = true;
        if (boltObject != null)
        {
            // A timeMult of 0 means a slow cycle, three times the base length.
            if (timeMult == 0)
            {
                timeMult = 3.0F;
            }
            
            if (cycleBoltTime == 0)
            {
                boltCycleMult = timeMult;
                Vector3 boltPosition = boltObject.transform.localPosition;
                boltPosition.z = 0;
                boltObject.transform.localPosition = boltPosition;
                if (ammoIsChambered || emptyCtgIsChambered)
                {
                    // Revolvers drop the spent case without ejecting it.
                    if (currentLoadingType != LoadingType.revolver)
                    {
                        EjectCartridge(1);
                    }
                    
                    emptyCtgIsChambered = false;
                    ammoIsChambered = false;
                }
                
                // Feed index example: capacity 30 and 30 rounds gives index 0, and 1 round left
                // gives 29; the magazine's own magazineLoading array must reach that index.
                if (magazineRounds >= 1)
                {
                    ammoIsChambered = true;
                    int feedIndex = magazineCapacity - magazineRounds;
                    chamberedProjectile = ((Object_Magazine)(magazineLoading[currentMagazine].gameObject.GetComponent(typeof(Object_Magazine)))).magazineLoading[feedIndex];
                    magazineRounds--;
                }
                
                if (cockingSound != null)
                {
                    if (playSound)
                    {
                        PlaySound(cockingSound);
                    }
                    
                }
                
            }
            
            // Cycle length is boltCycleMult/rateOfFire, and the bolt moves only during the first
            // 45% of it. Example: mult 1 at 13 rounds/s gives about 0.077 s, so about 0.035 s of
            // motion.
            float boltTimeMc = (boltCycleMult / rateOfFire);
            cycleBoltTime += Time.deltaTime;
            if (!(cycleBoltTime > boltTimeMc * 0.45F))
            {
                // The sine term spans plus or minus half the travel around a half-travel center,
                // so z moves between 0 and boltCycleLength.
                float angleCf = Mathf.Sin(Time.time * (rateOfFire / boltTimeMc)) * (boltCycleLength * 0.5F);
                Vector3 boltPosition = boltObject.transform.localPosition;
                boltPosition.z = (boltCycleLength * 0.5F) + angleCf;
                boltObject.transform.localPosition = boltPosition;
            }
            else
            {
                // After the motion phase the bolt returns to 0 and the timer resets, ending the
                // cycle.
                Vector3 boltPosition = boltObject.transform.localPosition;
                boltPosition.z = 0;
                boltObject.transform.localPosition = boltPosition;
                cycleBoltTime = 0;
            }
            
            // Any bolt movement clears a jam.
            if (gunIsJammed)
            {
                gunIsJammed = false;
            }
            
        }
        
        isClearing = false;
    }
    
    /// <summary>
    /// Ejects one spent case. Without a custom prefab it asks Explosion_Controller for spawnNum
    /// cases; with one it reuses a single pooled case and ignores spawnNum.
    /// </summary>
    public virtual void EjectCartridge(int spawnNum)
    {
        if (!customSpentCartridge)
        {
            for (int cw = 0; cw < spawnNum; cw++)
            {
                explosionControl.AddCartridge(breachObject.transform.position, breachObject.transform.forward);
            }
            
        }
        else
        {
            Vector3 spawnPos = breachObject.transform.position;
            Vector3 spawnFor = breachObject.transform.forward;
            // Takes the next pooled case in round-robin order.
            Transform cwObject = ((Transform)(custCrtObjects[currentCartridge]));
            cwObject.rigidbody.velocity = new Vector3(0, 0, 0);
            // Made kinematic while it is moved to the breach, then given physics back before the
            // push.
            cwObject.rigidbody.isKinematic = true;
            cwObject.transform.position = spawnPos;
            cwObject.transform.rotation = Quaternion.LookRotation(spawnFor, Vector3.up);
            cwObject.rigidbody.isKinematic = false;
            Vector3 amt = cwObject.transform.forward;
            // The throw direction gets an upward bias of 0.7 to 0.85 and a small random z shift
            // before the force is applied.
            amt.y = amt.y + UnityEngine.Random.Range(0.7F, 0.85F);
            amt.z = amt.z + UnityEngine.Random.Range(-0.15F, 0.15F);
            cwObject.rigidbody.AddTorque(cwObject.transform.up * UnityEngine.Random.Range(200F, 600F));
            cwObject.rigidbody.AddForce(amt * UnityEngine.Random.Range(150F, 200F));
            currentCartridge++;
            // Wraps to the first case, so the oldest one in flight is reused.
            if (currentCartridge >= maxCustomCartridges)
            {
                currentCartridge = 0;
            }
            
        }
        
    }
    
    /// <summary>
    /// Clears the latch so Update can fire again on the next frame while isFiring is set.
    /// </summary>
    public virtual void ResetTrigger()
    {
        triggerIsPulled = false;
    }
    
    /// <summary>
    /// Sends a clip to the Explosion_Controller's AddSound coroutine at the gun's position with a
    /// random pitch, the current shakeAmt, and a distance used only for firingSound.
    /// </summary>
    public virtual void PlaySound(AudioClip useSound)
    {
        if (useSound != null)
        {
            float randomPitch = UnityEngine.Random.Range(variablePitch.x, variablePitch.y);
            if (gunIsJammed)
            {
                // A jammed gun plays its clips at 65% of the random pitch.
                randomPitch = randomPitch * 0.65F;
            }
            
            float soundDist = 0;
            if (useSound == firingSound)
            {
                soundDist = firingSoundDistance;
            }
            
            StartCoroutine_Auto(explosionControl.AddSound(true, shakeAmt, transform.position, new Vector3(1, randomPitch, 0), useSound, soundDist));
        }
        
    }
}
