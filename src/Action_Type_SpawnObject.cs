/*
 * Spawns several objects around an explosion when the attached Explosion_Object detonates. Objects
 * come either from instantiating prefabs or from named objects requested from the
 * Explosion_Controller cache. Update turns the explosion's detonate and hasDetonated flags into a
 * single trigger, latched by hasDetonated for 0.5 seconds. Each spawn gets a random entry of
 * spawnObject and a random position around and above the offset explosion point. It then gets a
 * parent and, optionally, an explosion force pushing out from this component's own position.
 */
using System;
using UnityEngine;

[Serializable]
public enum objectSpawnType
{
    /// <summary>
    /// Instantiates a fresh copy of the chosen prefab.
    /// </summary>
    newObject,
    /// <summary>
    /// Asks Explosion_Controller.AddObject for an object by the prefab's name instead of
    /// instantiating it.
    /// </summary>
    cacheObject
}

[Serializable]
public class Action_Type_SpawnObject : MonoBehaviour
{
    public bool detonate;
    public objectSpawnType spawnType;
    public bool applyInitialForce;
    /// <summary>
    /// When true and an Explosion_Object exists, applyForceAmount is replaced every frame by its
    /// explosivePower.
    /// </summary>
    public bool inheritForceFromExplosion;
    public float applyForceAmount;
    public int minSpawns;
    public int maxSpawns;
    public Transform[] spawnObject;
    /// <summary>
    /// Horizontal jitter is ±radius on x and z. Vertical jitter is 0 to 1.25 × radius, so with a
    /// positive radius spawns sit at or above the offset point.
    /// </summary>
    public float randomSpawnRadius;
    public Transform parentObject;
    private GameObject explosionModule;
    private Explosion_Object explosionObject;
    private Explosion_Controller explosionControl;
    private GameObject effparentobj;
    /// <summary>
    /// Counts spawns since the explosion last stopped detonating; the else branch below resets it
    /// to 0.
    /// </summary>
    private int numSpawns;
    private bool hasDetonated;
    private float detTime;


    public Action_Type_SpawnObject()
    {
        this.applyInitialForce = true;
        this.inheritForceFromExplosion = true;
        this.applyForceAmount = 200;
        this.minSpawns = 2;
        this.maxSpawns = 6;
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
        if (this.inheritForceFromExplosion && this.explosionObject != null)
        {
            this.applyForceAmount = this.explosionObject.explosivePower;
        }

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
                if (this.explosionObject.detonate && this.explosionObject.hasDetonated && !this.hasDetonated)
                {
                    this.detonate = true;
                }
                else
                {
                    this.detonate = false;
                    this.numSpawns = 0;
                }
            }
        }

        if (this.detonate && !this.hasDetonated)
        {
            // Blocks a further burst only if the explosion has kept detonating past the 0.5 s
            // reset and earlier bursts spawned more than maxSpawns. numSpawns drops back to 0 as
            // soon as the explosion stops detonating.
            if (this.numSpawns <= this.maxSpawns)
            {
                this.hasDetonated = true;
                Vector3 faceDir = this.transform.up;
                Vector3 setPos = this.transform.position;
                if (this.spawnObject.Length > 0)
                {
                    // The integer overload excludes the maximum, so the defaults 2 and 6 give 2 to
                    // 5 spawns. Equal values give exactly that count.
                    int numSpawn = ((int)(Mathf.Floor(UnityEngine.Random.Range(this.minSpawns, this.maxSpawns))));
                    for (int i = 0; i < numSpawn; i++)
                    {
                        setPos = this.transform.position;
                        if (this.explosionObject != null)
                        {
                            setPos.x = (setPos.x + this.explosionObject.positionOffset.x);
                            setPos.y = (setPos.y + this.explosionObject.positionOffset.y);
                            setPos.z = (setPos.z + this.explosionObject.positionOffset.z);
                        }

                        setPos.x = (setPos.x + UnityEngine.Random.Range(-this.randomSpawnRadius, this.randomSpawnRadius));
                        setPos.y = (setPos.y + UnityEngine.Random.Range(0, (this.randomSpawnRadius * 1.25f)));
                        setPos.z = (setPos.z + UnityEngine.Random.Range(-this.randomSpawnRadius, this.randomSpawnRadius));
                        // The float overload is used here. With three entries the draw lies in [0,
                        // 2.99], and flooring gives index 0, 1 or 2.
                        int rVal = ((int)(Mathf.Floor(UnityEngine.Random.Range(0, (this.spawnObject.Length - 0.01f)))));
                        if (this.spawnType == objectSpawnType.newObject)
                        {
                            Transform newEff = ((Transform)(UnityEngine.Object.Instantiate(this.spawnObject[rVal], setPos, Quaternion.identity)));
                            if ((this.parentObject != null))
                            {
                                newEff.transform.parent = this.parentObject;
                            }
                            else
                            {
                                newEff.transform.parent = this.effparentobj.transform;
                            }

                            this.numSpawns++;
                            // Force starts at this transform's position without positionOffset,
                            // with radius 180 and upward modifier 2. It is scaled by a random
                            // factor from 1 to 1.1.
                            if ((this.applyInitialForce && (((Rigidbody)(newEff.gameObject.GetComponent(typeof(Rigidbody)))) != null)))
                            {
                                ((Rigidbody)(newEff.gameObject.GetComponent(typeof(Rigidbody)))).AddExplosionForce((this.applyForceAmount 
                                                * UnityEngine.Random.Range(1, 1.1f)), this.transform.position, 180, 2);
                            }
                        }
                        else if (this.spawnType == objectSpawnType.cacheObject)
                        {
                            // The controller receives the prefab's name and the up vector, and the
                            // returned Transform is reparented and pushed like an instantiated
                            // one.
                            Transform newObj = this.explosionControl.AddObject(this.spawnObject[rVal].transform.name, setPos, Vector3.up);
                            if ((this.parentObject != null))
                            {
                                newObj.transform.parent = this.parentObject;
                            }
                            else
                            {
                                newObj.transform.parent = this.effparentobj.transform;
                            }

                            this.numSpawns++;
                            if ((this.applyInitialForce && (((Rigidbody)(newObj.gameObject.GetComponent(typeof(Rigidbody)))) != null)))
                            {
                                ((Rigidbody)(newObj.gameObject.GetComponent(typeof(Rigidbody)))).AddExplosionForce((this.applyForceAmount 
                                                * UnityEngine.Random.Range(1, 1.1f)), this.transform.position, 180, 2);
                            }
                        }
                    }
                }

                this.hasDetonated = true;
            }

            this.detonate = false;
        }
    }
}
