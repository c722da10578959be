/*
 * Casts a burst of random rays from an explosion when the Explosion_Object on the same GameObject
 * reports a detonation, and spawns a hit effect through the scene's Explosion_Controller wherever
 * a ray strikes an allowed layer. Start caches that Explosion_Object and the controller found on
 * the object named EXPLOSION_Module. Update then checks the explosion's detonate and hasDetonated
 * flags every frame. A burst fires once per explosion: the local hasDetonated latch blocks repeats
 * and clears itself 0.5 seconds later. Each ray also computes a distance-based damage factor,
 * which the debug drawing uses for its colour.
 */
using System;
using UnityEngine;

[Serializable]
public class Action_Type_Shrapnel : MonoBehaviour
{
    /// <summary>
    /// When true, Update overwrites shrapnelRange every frame with the explosion's explosiveRadius,
    /// after the clamp has run.
    /// </summary>
    public bool inheritAttributes;
    public float shrapnelRange;
    public float shrapnelAmount;
    public bool causesDamage;
    public Vector2 damageRange;
    public bool damageDecreaseWithRange;
    public bool causesEffect;
    /// <summary>
    /// -1 sets every bit, so by default hits on all layers are accepted.
    /// </summary>
    public LayerMask detectLayers;
    public Transform shrapnelEffect;
    public bool showDebug;
    private bool detonate;
    private GameObject explosionModule;
    private Explosion_Object explosionObject;
    private Explosion_Controller explosionControl;
    private GameObject explParentObject;
    private GameObject rayTarget;
    private float dmgAmount;
    private float debugAmount;
    /// <summary>
    /// Stops a second burst while the explosion still reports detonation; detTime measures how long
    /// the latch has been set.
    /// </summary>
    private bool hasDetonated;
    private float detTime;


    public Action_Type_Shrapnel()
    {
        this.inheritAttributes = true;
        this.shrapnelRange = 8;
        this.shrapnelAmount = 100;
        this.causesDamage = true;
        this.damageRange = new Vector2(10, 80);
        this.damageDecreaseWithRange = true;
        this.causesEffect = true;
        this.detectLayers = -1;
        this.dmgAmount = 1;
        this.debugAmount = 1;
    }

    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
        this.explosionModule = GameObject.Find("EXPLOSION_Module");
        this.explosionControl = ((Explosion_Controller)(this.explosionModule.GetComponent(typeof(Explosion_Controller))));
        this.explParentObject = GameObject.Find("_ExplMiscEffects");
    }

    public virtual void Update()
    {
        this.shrapnelRange = Mathf.Clamp(this.shrapnelRange, 0, 1000);
        if (this.inheritAttributes)
        {
            this.shrapnelRange = this.explosionObject.explosiveRadius;
        }

        // Re-arms 0.5 s after a burst, so the same object can fire again on a later explosion.
        if (this.hasDetonated)
        {
            this.detTime += Time.deltaTime;
            if (this.detTime > 0.5f)
            {
                this.detonate = false;
                this.hasDetonated = false;
                this.detTime = 0;
            }
        }

        if (this.explosionObject != null)
        {
            {
                // Fires only while the explosion is both detonating and marked as detonated and
                // this component has not fired yet. Any other state clears detonate, so a request
                // cannot carry over to a later frame.
                if (this.explosionObject.detonate && this.explosionObject.hasDetonated && !this.hasDetonated)
                {
                    this.detonate = true;
                }
                else
                {
                    this.detonate = false;
                }
            }
        }

        bool looksHit = false;
        if (this.detonate && !this.hasDetonated)
        {
            this.hasDetonated = true;
            // shrapnelAmount is a float, so a value such as 2.5 yields three rays (i = 0, 1, 2).
            for (int i = 0; i < this.shrapnelAmount; i++)
            {
                // Only the direction matters to the raycast, which limits length to shrapnelRange;
                // the debug miss ray is drawn at this full length, up to twice the range.
                Vector3 randDir = (UnityEngine.Random.insideUnitSphere * (this.shrapnelRange * 2));
                RaycastHit newHit = new RaycastHit();
                Vector3 srcPosition = this.transform.position;
                if (this.explosionObject != null)
                {
                    srcPosition.x = (srcPosition.x + this.explosionObject.positionOffset.x);
                    srcPosition.y = (srcPosition.y + this.explosionObject.positionOffset.y);
                    srcPosition.z = (srcPosition.z + this.explosionObject.positionOffset.z);
                }

                // Rays start 2 units above the offset explosion point.
                srcPosition.y = (srcPosition.y + 2);
                Ray getRay = new Ray(srcPosition, randDir);
                Vector3 impactPosition = new Vector3(0, 0, 0);
                looksHit = false;
                // Raycast takes the nearest hit on any layer, and the mask is tested afterwards,
                // so an object on an excluded layer still stops the ray instead of letting it pass
                // through.
                if (Physics.Raycast(getRay, out newHit, this.shrapnelRange))
                {
                    looksHit = true;
                    // Hits on this object or its direct parent are discarded.
                    if (newHit.transform.gameObject == this.gameObject)
                    {
                        looksHit = false;
                    }

                    if (this.transform.parent != null && newHit.transform.gameObject == this.transform.parent.gameObject)
                    {
                        looksHit = false;
                    }

                    bool didHitLayerMask = false;
                    // Example: layer 8 gives bit 256, which the default mask of -1 contains.
                    int hLayerBit = (1 << (newHit.transform.gameObject.layer & 31));
                    if ((this.detectLayers.value & hLayerBit) > 0)
                    {
                        didHitLayerMask = true;
                    }

                    if (!didHitLayerMask)
                    {
                        looksHit = false;
                    }

                    if (looksHit)
                    {
                        impactPosition = newHit.point;
                    }
                }

                // Reset for every ray, so a miss never inherits the previous ray's factor.
                this.dmgAmount = 1;
                if ((looksHit && this.damageDecreaseWithRange))
                {
                    // Damage falls with distance: a hit at 6 of 8 units gives 0.25, one at 2 units
                    // gives 0.75. It is 1 when there is no falloff or no hit.
                    this.dmgAmount = 1 - (newHit.distance / this.shrapnelRange);
                }

                if ((looksHit && this.causesEffect))
                {
                    this.CalcHitEffect(newHit.point);
                }

                if (this.showDebug)
                {
                    if (looksHit)
                    {
                        // Hit lines shade from yellow for a close hit (factor near 1) to red at
                        // the edge of range. With falloff off, the factor is shown as 0, so every
                        // hit line is red.
                        this.debugAmount = this.dmgAmount;
                        if (!this.damageDecreaseWithRange)
                        {
                            this.debugAmount = 0;
                        }

                        Debug.DrawLine(srcPosition, newHit.point, new Color(1, this.debugAmount, 0, 1), 5, false);
                    }
                    else
                    {
                        // Misses are drawn faint green for 5 seconds.
                        Debug.DrawRay(srcPosition, randDir, new Color(.1f, 1f, .1f, .15f), 5, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the point 0.1 along z and runs the controller's AddEffect coroutine on this component.
    /// The effect is requested by the name of shrapnelEffect, not instantiated from the reference,
    /// with zero rotation and the fixed arguments shown.
    /// </summary>
    public virtual void CalcHitEffect(Vector3 hitPos)
    {
        if ((this.shrapnelEffect != null))
        {
            hitPos.z = (hitPos.z + 0.1f);
            this.StartCoroutine_Auto(this.explosionControl.AddEffect(this.shrapnelEffect.transform.name, hitPos, new Vector3(0, 0, 0), 1, 
                        1, 1, 0f, new Color(1f, 1f, 1f, 1), 0f, 0f, 0f));
        }
    }
}
