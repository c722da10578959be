/*
 * Simulates an explosive heating at heatRate until a randomised threshold sets off the attached
 * Explosion_Object, and cooling toward ambient when it is not heated. isUsingFahrenheit remembers
 * the current unit. Flipping useFahrenheit makes Update convert the threshold, current heat and
 * ambient values once, rounded to whole degrees.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Heat : MonoBehaviour
{
    public bool useFahrenheit;
    public float heatThreshold;
    public float heatValue;
    public float heatConductivity;
    public float heatRate;
    public float randomVariance;
    public float ambientTemperature;
    private bool detonate;
    private Explosion_Object explosionObject;
    private bool isUsingFahrenheit;

    public Detonation_Type_Heat()
    {
        this.useFahrenheit = true;
        this.heatThreshold = 325;
        this.heatValue = 65;
        this.heatConductivity = 1;
        this.ambientTemperature = 65;
        this.isUsingFahrenheit = true;
    }

    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
    }

    public virtual void Update()
    {
        this.heatConductivity = Mathf.Clamp(this.heatConductivity, 0, 1);
        if (this.useFahrenheit)
        {
            // Converts only on the frame the setting changes; for example, 325 °F becomes
            // round(293 × 0.5555) = 163 °C.
            if (!this.isUsingFahrenheit)
            {
                this.heatThreshold = this.convertValue("c2f", this.heatThreshold);
                this.heatValue = this.convertValue("c2f", this.heatValue);
                this.ambientTemperature = this.convertValue("c2f", this.ambientTemperature);
            }

            this.isUsingFahrenheit = true;
        }
        else
        {
            if (this.isUsingFahrenheit)
            {
                this.heatThreshold = this.convertValue("f2c", this.heatThreshold);
                this.heatValue = this.convertValue("f2c", this.heatValue);
                this.ambientTemperature = this.convertValue("f2c", this.ambientTemperature);
            }

            this.isUsingFahrenheit = false;
        }

        if (this.detonate)
        {
            this.detonate = false;
            // Unlike the other triggers here, heat detonation also clears the explosion's
            // requireArming flag.
            this.explosionObject.requireArming = false;
            this.explosionObject.detonate = true;
        }

        if (this.heatRate > 0)
        {
            // Conductivity scales the gain: rate 100 with conductivity 0.5 adds 50 degrees per
            // second.
            this.heatValue += (this.heatRate * Time.deltaTime * this.heatConductivity);
            if ((this.heatThreshold > 0))
            {
                if (this.heatValue >= (this.heatThreshold + UnityEngine.Random.Range(-this.randomVariance, this.randomVariance)))
                {
                    // Heat snaps back to ambient and heating stops, so the trigger fires once
                    // unless heatRate is raised again.
                    this.heatValue = this.ambientTemperature;
                    this.heatRate = 0;
                    this.detonate = true;
                }
            }
        }
        else
        {
            // Without heating, heat drifts toward ambient very slowly, by 1% of the gap per second
            // of frame time.
            this.heatValue = Mathf.Lerp(this.heatValue, this.ambientTemperature, (Time.deltaTime * 0.01f));
        }
    }

    /// <summary>
    /// Returns 0 for any mode other than c2f or f2c. Rounding makes round trips drift: 65 °F gives
    /// 18 °C, but 18 °C gives 64 °F.
    /// </summary>
    public virtual float convertValue(string mode, float val)
    {
        float fVal = 0;
        if (mode == "c2f")
        {
            fVal = (Mathf.Round(((val * 1.8f) + 32)));
        }
        else if ((mode == "f2c"))
        {
            fVal = (Mathf.Round(((val - 32) * 0.5555f)));
        }

        return fVal;
    }
}
