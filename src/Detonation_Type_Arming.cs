/*
 * Decides when an explosive becomes armed, from a countdown, its own speed, or its height, and can
 * then keep requesting detonation from the attached Explosion_Object. Each criterion is checked
 * every frame and is switched off by a value of zero. Any criterion that is met sets isArmed, and
 * nothing here clears it.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Arming : MonoBehaviour
{
    public bool isArmed;
    /// <summary>
    /// While armed, the explosion's detonate flag is set every frame, not just once.
    /// </summary>
    public bool detonateWhenArmed;
    public float armByDelay;
    public float armBySpeed;
    public float armByAltitude;
    public float armByDepth;
    private bool detonate;
    private Explosion_Object explosionObject;
    private float armDelayTime;
    private Vector3 oldPosition;
    private float speed;


    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
        this.oldPosition = this.transform.position;
    }

    public virtual void Update()
    {
        if (this.isArmed && this.detonateWhenArmed)
        {
            this.explosionObject.detonate = true;
        }

        // armByDelay is used up as a countdown. armDelayTime records that the countdown has run,
        // so a delay starting at 0 arms nothing.
        if (this.armByDelay > 0)
        {
            this.armDelayTime += Time.deltaTime;
            this.armByDelay -= Time.deltaTime;
        }
        else
        {
            if (this.armDelayTime > 0)
            {
                this.isArmed = true;
                this.armDelayTime = 0;
                this.armByDelay = 0;
            }
        }

        if (this.armBySpeed > 0)
        {
            float distanceSince = Vector3.Distance(this.transform.position, this.oldPosition);
            // Units per second scaled by 0.01: moving 0.5 units in a 0.02 s frame gives 25 u/s,
            // compared as 0.25.
            float calcSpeed = ((distanceSince / Time.deltaTime) * 0.01f);
            if (calcSpeed >= this.armBySpeed)
            {
                this.isArmed = true;
            }

            // Keeps the last nonzero reading, so a frame without movement does not reset speed.
            if (distanceSince > 0)
            {
                this.speed = calcSpeed;
            }

            this.oldPosition = this.transform.position;
        }

        if ((this.armByAltitude != 0))
        {
            // Arms above this world height.
            if ((this.transform.position.y > this.armByAltitude))
            {
                this.isArmed = true;
            }
        }

        if ((this.armByDepth != 0))
        {
            // Arms below this world height.
            if ((this.transform.position.y < this.armByDepth))
            {
                this.isArmed = true;
            }
        }
    }
}
