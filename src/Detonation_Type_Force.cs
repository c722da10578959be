/*
 * Detonates the attached Explosion_Object once its detonationFactor reaches a threshold with
 * random variance. A trip sets a local flag that is passed on the following frame. Otherwise the
 * factor decays toward zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Force : MonoBehaviour
{
    public float detonateOnForce;
    public float randomVariance;
    private bool detonate;
    private Explosion_Object explosionObject;


    public Detonation_Type_Force()
    {
        this.detonateOnForce = 3000;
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

        if (this.detonateOnForce > 0)
        {
            // A new variance is drawn every frame, so with 3000 and variance 200 the trip point
            // lies between 2800 and 3200.
            if (this.explosionObject.detonationFactor >= (this.detonateOnForce + UnityEngine.Random.Range(-this.randomVariance, this.randomVariance)))
            {
                this.explosionObject.detonationFactor = 0;
                // Setting the threshold to 0 stops further checks, so this fires once.
                this.detonateOnForce = 0;
                this.detonate = true;
            }
        }

        if (this.explosionObject.detonationFactor > 0)
        {
            // Decay depends on frame time: at 60 fps about 6.7% of the factor is removed each
            // frame.
            this.explosionObject.detonationFactor = Mathf.Lerp(this.explosionObject.detonationFactor, 0, (Time.deltaTime * 4));
        }
    }
}
