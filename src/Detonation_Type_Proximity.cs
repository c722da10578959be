/*
 * Detonates the attached Explosion_Object when a randomly aimed probe ray hits an object on an
 * allowed layer within detectRange. A child object, rayTarget, marks the centre of the detection
 * cone. Each sample scatters a point in a sphere around that centre and casts a ray toward it.
 * Sampling runs at most detectSensitivity times per second, and a hit passes detonation on at the
 * next frame.
 */
using System;
using UnityEngine;

[Serializable]
public class Detonation_Type_Proximity : MonoBehaviour
{
    public float detectRange;
    public float detectDegrees;
    public float detectRotation;
    public float detectAngle;
    /// <summary>
    /// Samples per second. At 0 the interval becomes infinite and no rays are cast.
    /// </summary>
    public float detectSensitivity;
    public LayerMask detectLayers;
    public bool showDebug;
    private float delayTime;
    private bool detonate;
    private Explosion_Object explosionObject;
    private GameObject rayTarget;


    public Detonation_Type_Proximity()
    {
        this.detectRange = 4;
        this.detectDegrees = 90;
        this.detectSensitivity = 40;
        this.detectLayers = -1;
    }

    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
        // Parented to this object so it moves with it; only its world position is used.
        this.rayTarget = (new GameObject());
        this.rayTarget.transform.parent = this.transform;
    }

    public virtual void Update()
    {
        this.detectRange = Mathf.Clamp(this.detectRange, 0, 100);
        this.detectDegrees = Mathf.Clamp(this.detectDegrees, 0, 360);
        if (this.detonate)
        {
            this.detonate = false;
            this.explosionObject.detonate = true;
        }

        this.delayTime += Time.deltaTime;
        bool looksHit = false;
        float maxDelay = 1 / this.detectSensitivity;
        // At most one sample runs per frame, so below 40 fps the default rate falls to the frame
        // rate.
        if (this.delayTime >= maxDelay)
        {
            this.delayTime = 0;
            // Scatter radius grows with cone width: the defaults 4 and 90 give 4.5 × 0.5 = 2.25.
            Vector3 randDir = (UnityEngine.Random.insideUnitSphere * (0.5f + this.detectRange) * (this.detectDegrees / 180));
            this.rayTarget.transform.position = this.transform.position;
            // Centre distance is range minus half the range × degrees/180, which is 4 − 2 × 0.5 =
            // 3 with defaults.
            this.rayTarget.transform.Translate(Vector3.forward * (this.detectRange - (this.detectRange * 0.5f) 
                            * (this.detectDegrees / 180)), this.transform);
            // Both turns pivot on world axes through this position. detectAngle tilts the centre,
            // and detectRotation plus the object's yaw turns it; the −90 offsets set where each
            // angle starts.
            this.rayTarget.transform.RotateAround(this.transform.position, Vector3.forward, (this.detectAngle - 90));
            this.rayTarget.transform.RotateAround(this.transform.position, Vector3.up, (this.detectRotation 
                            + (this.transform.eulerAngles.y - 90)));
            randDir.x = randDir.x + this.rayTarget.transform.position.x;
            randDir.y = randDir.y + this.rayTarget.transform.position.y;
            randDir.z = randDir.z + this.rayTarget.transform.position.z;
            RaycastHit newHit = new RaycastHit();
            Vector3 causeDir = randDir - this.transform.position;
            // The ray has no length limit; distance is checked afterwards, and an object on an
            // excluded layer still stops the ray.
            if (Physics.Raycast(this.transform.position, causeDir, out newHit))
            {
                looksHit = true;
                if (newHit.transform.gameObject == this.gameObject)
                {
                    looksHit = false;
                }

                if (newHit.distance > this.detectRange)
                {
                    looksHit = false;
                }

                bool didHitLayerMask = false;
                // Layers run 0 to 31, so the shift selects a single mask bit.
                int hLayerBit = (1 << newHit.transform.gameObject.layer);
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
                    this.detonate = true;
                }
            }

            if (this.showDebug)
            {
                if (looksHit)
                {
                    Debug.DrawLine(this.transform.position, newHit.point, new Color(0, 1f, 0, 1), 0.5f, false);
                }
                else
                {
                    // Misses are drawn to the sampled point, not to the end of the range.
                    Debug.DrawLine(this.transform.position, randDir, new Color(1, 0, 0, .2f), 0.25f, false);
                }
            }
        }
    }
}
