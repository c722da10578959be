/*
 * Detonates the attached Explosion_Object when a collision's relative speed meets a randomised
 * threshold. OnCollisionEnter records the speed; Update compares it and passes detonation on one
 * frame later.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Impact : MonoBehaviour
{
    public float impactThreshold;
    public float impactForce;
    public float randomVariance;
    private bool detonate;
    private Explosion_Object explosionObject;


    public Detonation_Type_Impact()
    {
        this.impactThreshold = 100;
    }

    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
    }

    public virtual void Update()
    {
        if (this.detonate)
        {
            this.detonate = false;
            this.explosionObject.detonate = true;
        }

        if (this.impactThreshold > 0)
        {
            // A reading below the threshold is kept and retested every frame with a new variance,
            // so a near miss can still trip later.
            if (this.impactForce >= (this.impactThreshold + UnityEngine.Random.Range(-this.randomVariance, this.randomVariance)))
            {
                this.impactForce = 0;
                this.detonate = true;
            }
        }
    }

    public virtual void OnCollisionEnter(Collision collision)
    {
        // Replaces the previous collision's value rather than adding to it.
        this.impactForce = collision.relativeVelocity.magnitude;
    }
}
