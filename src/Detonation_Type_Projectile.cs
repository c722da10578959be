/*
 * Reacts to projectile hits reported through the public hit flag and hitVector. Each hit may
 * detonate the attached Explosion_Object by chance and may push this body along hitVector. A
 * detonate request is passed on in the same frame, and hasDetonated is cleared on a 0.1 second
 * cycle.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Projectile : MonoBehaviour
{
    /// <summary>
    /// Set by other code to report a hit; Update consumes it on the next frame.
    /// </summary>
    public bool hit;
    public bool detonate;
    /// <summary>
    /// Probability per hit, 0.25 by default; a value of 1 or more detonates on every hit.
    /// </summary>
    public float detonationChance;
    public float targetHardness;
    public float addForce;
    public bool showHitLabels;
    public bool showHitEffects;
    public Transform customHitLabel;
    public Transform customHitEffect;
    public AudioClip customSound;
    public float customSoundRange;
    public Vector3 hitVector;
    private Transform detonationObject;
    private GameObject explosionModule;
    private Explosion_Controller explosionControl;
    private GameObject audioListenerObject;
    private Explosion_Object explosionObject;
    private bool hasDetonated;
    private float resetTimer;


    public Detonation_Type_Projectile()
    {
        this.detonationChance = 0.25f;
        this.targetHardness = 1;
        this.showHitLabels = true;
        this.showHitEffects = true;
        this.customSoundRange = 300;
        this.hitVector = new Vector3(0, 0, 0);
    }

    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
        this.explosionModule = GameObject.Find("EXPLOSION_Module");
        this.explosionControl = ((Explosion_Controller)(this.explosionModule.GetComponent(typeof(Explosion_Controller))));
        // Requires a camera tagged as main, or this line throws.
        this.audioListenerObject = ((UnityEngine.Camera.main).gameObject);
    }

    public virtual void Update()
    {
        if (this.explosionObject != null)
        {
            this.detonationObject = this.explosionObject.detonationObject;
        }

        if (this.hit)
        {
            this.hit = false;
            if (this.detonationChance > 0)
            {
                if (UnityEngine.Random.Range(0f, 1f) <= this.detonationChance)
                {
                    this.detonate = true;
                }
            }

            if (this.addForce > 0)
            {
                if (this.rigidbody != null)
                {
                    // The push is hitVector scaled by addForce, so hitVector's length also scales
                    // it.
                    this.rigidbody.AddForce((this.hitVector * this.addForce));
                }
            }
        }

        if (this.detonate)
        {
            this.detonate = false;
            if (this.explosionObject != null)
            {
                this.explosionObject.detonate = true;
            }

            this.hasDetonated = true;
        }

        // The timer runs continuously, so hasDetonated can be cleared almost immediately after it
        // is set.
        this.resetTimer += Time.deltaTime;
        if (this.resetTimer > 0.1f)
        {
            this.resetTimer = 0;
            this.hasDetonated = false;
        }
    }
}
