/*
 * Launches a random number of smoke trail objects when the attached Explosion_Object detonates.
 * Update turns the explosion's detonate and hasDetonated flags into a one-shot trigger, latched by
 * hasDetonated and released 0.5 seconds later. Each trail is instantiated from smokeTrailType at
 * the offset explosion point and parented. It gets a random X and Z rotation, is configured
 * through its Object_SmokeTrail component, and is pushed along its up axis with a random force. It
 * is destroyed one second after its fade time.
 */
using System;
using UnityEngine;

[Serializable]
public class Action_Type_SmokeTrails : MonoBehaviour
{
    /// <summary>
    /// Public, so setting it from outside also launches a burst, provided no burst is currently
    /// latched.
    /// </summary>
    public bool detonate;
    public Vector2 numberOfTrails;
    public Vector2 initialEnergy;
    public Vector2 emitAngle;
    public float trailLife;
    public float burnTime;
    public Color colorBlend1;
    public Color colorBlend2;
    public Transform smokeTrailType;
    /// <summary>
    /// Optional parent for trails; when null they go under the scene object named _ExplMiscEffects.
    /// </summary>
    public Transform parentObject;
    private GameObject explosionModule;
    private GameObject effparentobj;
    private Explosion_Object explosionObject;
    private Explosion_Controller explosionControl;
    private float setInitEnergy;
    private bool hasDetonated;
    private float detTime;


    public Action_Type_SmokeTrails()
    {
        this.numberOfTrails = new Vector2(2, 10);
        // Force range. One value is drawn per trail and used both as Object_SmokeTrail.startForce
        // and for the AddForce impulse.
        this.initialEnergy = new Vector2(60000, 100000);
        this.emitAngle = new Vector2(-180, 180);
        this.trailLife = 1.25f;
        this.burnTime = .12f;
        this.colorBlend1 = new Color(.9f, .9f, .9f, 1);
        this.colorBlend2 = new Color(.6f, .6f, .6f, .9f);
    }

    public virtual void Start()
    {
        this.explosionObject = ((Explosion_Object)(this.gameObject.GetComponent(typeof(Explosion_Object))));
        this.explosionModule = GameObject.Find("EXPLOSION_Module");
        this.explosionControl = ((Explosion_Controller)(this.explosionModule.GetComponent(typeof(Explosion_Controller))));
        this.effparentobj = GameObject.Find("_ExplMiscEffects");
    }

    public virtual void Update()
    {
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

        if ((this.explosionObject != null))
        {
            // This branch has no else, so detonate is cleared only at the end of a burst or by the
            // 0.5 s reset.
            if (this.explosionObject.detonate && this.explosionObject.hasDetonated && !this.hasDetonated)
            {
                this.detonate = true;
            }
        }

        if (this.detonate && !this.hasDetonated)
        {
            this.hasDetonated = true;
            Vector3 faceDir = this.transform.up;
            Vector3 setPos = this.transform.position;
            setPos.x = (setPos.x + UnityEngine.Random.Range(0f, 5f));
            setPos.z = (setPos.z + UnityEngine.Random.Range(0f, 5f));
            if ((this.smokeTrailType != null))
            {
                // The count is one draw, the floor of a value in [2, 10) with defaults.
                float trailCount = Mathf.Floor(UnityEngine.Random.Range(this.numberOfTrails.x, this.numberOfTrails.y));
                // The fractional part of trailCount counts as one more pass, since i is compared
                // against the float.
                for (int i = 0; i < trailCount; i++)
                {
                    faceDir = this.transform.up;
                    setPos = this.transform.position;
                    if (this.explosionObject != null)
                    {
                        setPos.x = (setPos.x + this.explosionObject.positionOffset.x);
                        setPos.y = (setPos.y + this.explosionObject.positionOffset.y);
                        setPos.z = (setPos.z + this.explosionObject.positionOffset.z);
                    }

                    Transform newEff = ((Transform)(UnityEngine.Object.Instantiate(this.smokeTrailType, setPos, Quaternion.identity)));
                    if ((this.parentObject != null))
                    {
                        newEff.transform.parent = this.parentObject;
                    }
                    else
                    {
                        newEff.transform.parent = this.effparentobj.transform;
                    }

                    newEff.eulerAngles = this.transform.up;
                    // X and Z angles are drawn independently from emitAngle, -180 to 180 by
                    // default. They set the direction of newEff.up, which the force below follows.
                    float rX = UnityEngine.Random.Range(this.emitAngle.x, this.emitAngle.y);
                    Vector3 rotVal = newEff.eulerAngles;
                    rotVal.x = rX;
                    newEff.eulerAngles = rotVal;
                    rX = UnityEngine.Random.Range(this.emitAngle.x, this.emitAngle.y);
                    rotVal = newEff.eulerAngles;
                    rotVal.z = rX;
                    newEff.eulerAngles = rotVal;
                    ((Object_SmokeTrail)(newEff.gameObject.GetComponent(typeof(Object_SmokeTrail)))).fadeTime = this.trailLife;
                    ((Object_SmokeTrail)(newEff.gameObject.GetComponent(typeof(Object_SmokeTrail)))).stopTime = this.burnTime;
                    // Redrawn for every trail, so trails leave at different speeds.
                    this.setInitEnergy = UnityEngine.Random.Range(this.initialEnergy.x, this.initialEnergy.y);
                    ((Object_SmokeTrail)(newEff.gameObject.GetComponent(typeof(Object_SmokeTrail)))).startForce = this.setInitEnergy;
                    // A random mix of the two blends: with defaults, t = 0.5 gives grey 0.75 with
                    // alpha 0.95.
                    Color clrUse = Color.Lerp(this.colorBlend1, this.colorBlend2, UnityEngine.Random.Range(0f, 1f));
                    ((Object_SmokeTrail)(newEff.gameObject.GetComponent(typeof(Object_SmokeTrail)))).useColor = clrUse;
                    newEff.rigidbody.AddForce((newEff.up * this.setInitEnergy));
                    // Removed trailLife + 1 seconds after launch, which is 2.25 s with defaults.
                    UnityEngine.Object.Destroy(newEff.gameObject, (this.trailLife + 1));
                }
            }

            // Clears the trigger so the next frame does not fire again before the latch resets.
            this.detonate = false;
        }
    }
}
