/*
 * Detonates the attached Explosion_Object after timerDelay seconds. Update counts the delay down
 * and passes detonation on one frame after it reaches zero.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Timer : MonoBehaviour
{
    public float timerDelay;
    private float delayTime;
    private bool detonate;
    private Explosion_Object explosionObject;


    public Detonation_Type_Timer()
    {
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

        // delayTime only records that the countdown has run, so a timer starting at 0 does
        // nothing. The last frame may take timerDelay slightly below zero.
        if (this.timerDelay > 0)
        {
            this.delayTime += Time.deltaTime;
            this.timerDelay -= Time.deltaTime;
        }
        else
        {
            if (this.delayTime > 0)
            {
                this.timerDelay = 0;
                this.delayTime = 0;
                this.detonate = true;
            }
        }
    }
}
