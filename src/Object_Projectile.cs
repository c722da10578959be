/*
 * Drives one fired bullet from spawn to removal. Start looks up the scene's explosion controller,
 * the main camera's player controller and its current gun. It then aims the bullet along the
 * camera centre ray or the barrel, adds accuracy spread and variance, and sets the tracer timing.
 * Each Update raycasts ahead at a fixed rate. A hit snaps the bullet to the hit point, copies
 * per-target settings, and either bounces it through CalculateBounce or flags a detonation that
 * DetonateStart passes to the attached Explosion_Object and the controller's hit labels.
 * OnCollisionEnter handles physics collisions the same way, and flagged objects are destroyed half
 * a second later.
 */
using System;
using UnityEngine;

[Serializable]
public enum AmmunitionType
{
	custom,
	_22lr,
	_38special,
	_45acp,
	_9x19,
	_357magnum,
	_762x39,
	_223remington,
	_545x39,
	_556x45,
	_762x51
}

[Serializable]
public enum TracerType
{
	none,
	bright_tracer,
	subdued_tracer,
	dim_tracer
}

[Serializable]
public class Object_Projectile : MonoBehaviour
{
	public AmmunitionType usingAmmunitionType;

	public TracerType usingTracerType;

	/// <summary>
	/// Turns Rigidbody gravity on or off; Update reapplies it every frame.
	/// </summary>
	public bool simulateBulletDrop = true;

	public int projectilesPerShot = 1;

	public Vector2 directionalVariance = new Vector2(0f, 0f);

	public float recoilAmount = 0.75f;

	public float velocity = 720f;

	public float velocityLoss;

	/// <summary>
	/// Chance that a hit becomes a bounce, before scaling by the target's hardness; Update clamps
	/// it to 0–1.
	/// </summary>
	public float projectileBouncePercentage = 0.25f;

	public bool enableTracerLight = true;

	/// <summary>
	/// Hit count at which a bouncing bullet is removed and DetonateStart stops detonating again.
	/// </summary>
	public int maxDetonations = 2;

	/// <summary>
	/// Only raycast hits on layers in this mask count; -1 sets every bit.
	/// </summary>
	public LayerMask detectLayers = -1;

	private bool showHitLabels = true;

	private bool showHitEffects = true;

	/// <summary>
	/// Raycast length; Update clamps it to 0–100, so this 500 becomes 100 on the first frame.
	/// </summary>
	private float detectRange = 500f;

	/// <summary>
	/// Raycast checks per second: 40 gives one check every 0.025 s.
	/// </summary>
	private float detectSensitivity = 40f;

	/// <summary>
	/// Force for the first push, derived from velocity in Start.
	/// </summary>
	private float initialEnergy;

	private bool isATracer = true;

	/// <summary>
	/// Seconds after spawn before the trail and light appear; tracermaxSize is the width the trail
	/// grows towards.
	/// </summary>
	private float tracerStartTime;

	private float tracermaxSize = 4f;

	/// <summary>
	/// Energy for bounces, cut to 0.1–0.2% of itself on each bounce.
	/// </summary>
	private float currentEnergy;

	private bool isABouncer;

	private float projectLife;

	private TrailRenderer trailComponent;

	private Vector3 startPosition;

	private float actualVelocity;

	private float delayTime;

	private bool detonate;

	private GameObject explosionModule;

	private Explosion_Controller explosionControl;

	private Explosion_Object explosionObject;

	private GameObject camobj;

	private DemoPlayerController camControl;

	private Object_Gun gunComponent;

	private Transform gunObject;

	private int numDetonations;

	private bool hasCustomDetonation;

	private bool destroyObject;

	private float destroyTime;

	private bool hasBeenFired;

	private bool hasDetonated;

	/// <summary>
	/// OnCollisionEnter reacts unless a 0–1 roll exceeds this value, so at 1 it always reacts.
	/// </summary>
	private float hitDensity = 1f;

	private Vector3 hitPosition = new Vector3(0f, 0f, 0f);

	private Vector3 hitRotation = new Vector3(1f, 0f, 0f);

	private Transform hitParent;

	private Transform customHit;

	/// <summary>
	/// Scales both the bounce chance and the bounce deflection; reset to 1 on each hit unless the
	/// target supplies its own.
	/// </summary>
	private float targetHardness = 1f;

	/// <summary>
	/// Depends on a scene object named EXPLOSION_Module with an Explosion_Controller, and on a main
	/// camera whose DemoPlayerController has a current gun object holding Object_Gun.
	/// </summary>
	public virtual void Start()
	{
		// Stops colliders on layer 2 from colliding with each other.
		Physics.IgnoreLayerCollision(2, 2, true);
		explosionObject = (Explosion_Object)gameObject.GetComponent(typeof(Explosion_Object));
		explosionModule = GameObject.Find("EXPLOSION_Module");
		explosionControl = (Explosion_Controller)explosionModule.GetComponent(typeof(Explosion_Controller));
		camobj = Camera.main.gameObject;
		camControl = (DemoPlayerController)camobj.GetComponent("DemoPlayerController");
		gunObject = camControl.currentGunObject.transform;
		gunComponent = (Object_Gun)gunObject.gameObject.GetComponent(typeof(Object_Gun));
		// Ammunition presets replace the inspector velocity; custom keeps it.
		if (usingAmmunitionType != AmmunitionType.custom)
		{
			velocity = SetAmmoTypes().x;
		}
		// For example, velocity 720 gives 720*100+10000 = 82000, used for both the launch force
		// and the bounce energy pool.
		initialEnergy = velocity * 100f + 10000f;
		currentEnergy = initialEnergy;
		camobj = Camera.main.gameObject;
		Ray ray;
		// Aiming without the sight takes the aim point on the camera's centre ray; through the
		// sight, or not aiming, the projectile keeps the barrel's direction.
		if (gunComponent.isTargeting && !gunComponent.isUsingSight)
		{
			ray = camobj.camera.ScreenPointToRay(new Vector3((float)Screen.width * 0.5f, (float)Screen.height * 0.5f, 1f));
		}
		else
		{
			ray = new Ray(transform.position, transform.forward);
		}
		if (gunComponent != null)
		{
			// Looks at a point 5000 units down the ray, then shifts pitch and yaw each by a random
			// value within ±(gunAccuracy-1)*0.15 degrees, so gunAccuracy 1 adds no spread and 0.8
			// adds up to 0.03 degrees.
			Vector3 point = ray.GetPoint(5000f);
			transform.LookAt(point);
			Vector3 spreadAngles = transform.localEulerAngles;
			spreadAngles.x += UnityEngine.Random.Range(gunComponent.gunAccuracy - 1f, -(gunComponent.gunAccuracy - 1f)) * 0.15f;
			transform.localEulerAngles = spreadAngles;
			spreadAngles = transform.localEulerAngles;
			spreadAngles.y += UnityEngine.Random.Range(gunComponent.gunAccuracy - 1f, -(gunComponent.gunAccuracy - 1f)) * 0.15f;
			transform.localEulerAngles = spreadAngles;
		}
		// The start position is taken before the directionalVariance offset, which adds up to ±x
		// degrees of pitch and ±y degrees of yaw.
		startPosition = transform.position;
		Vector3 varianceAngles = transform.localEulerAngles;
		varianceAngles.x += UnityEngine.Random.Range(-directionalVariance.x, directionalVariance.x);
		transform.localEulerAngles = varianceAngles;
		varianceAngles = transform.localEulerAngles;
		varianceAngles.y += UnityEngine.Random.Range(-directionalVariance.y, directionalVariance.y);
		transform.localEulerAngles = varianceAngles;
		trailComponent = (TrailRenderer)gameObject.GetComponent(typeof(TrailRenderer));
		// Tracer presets: bright shows at once at width 4, subdued after 0.1 s at width 4.5, and
		// dim after 0.1 s at width 2.5 with its light forced off.
		isATracer = true;
		if (usingTracerType == TracerType.none)
		{
			isATracer = false;
		}
		if (isATracer)
		{
			if (usingTracerType == TracerType.bright_tracer)
			{
				tracerStartTime = 0f;
				tracermaxSize = 4f;
			}
			if (usingTracerType == TracerType.subdued_tracer)
			{
				tracerStartTime = 0.1f;
				tracermaxSize = 4.5f;
			}
			if (usingTracerType == TracerType.dim_tracer)
			{
				tracerStartTime = 0.1f;
				tracermaxSize = 2.5f;
				if (enableTracerLight)
				{
					enableTracerLight = false;
				}
			}
		}
	}

	public virtual void Update()
	{
		projectileBouncePercentage = Mathf.Clamp(projectileBouncePercentage, 0f, 1f);
		if (GetComponent<Rigidbody>() != null)
		{
			if (simulateBulletDrop)
			{
				GetComponent<Rigidbody>().useGravity = true;
			}
			else
			{
				GetComponent<Rigidbody>().useGravity = false;
			}
		}
		// The lifetime limit is rerolled each frame between 3.8 and 4.2 s, so removal is flagged
		// somewhere in that span.
		projectLife += Time.deltaTime;
		if (projectLife > UnityEngine.Random.Range(3.8f, 4.2f))
		{
			destroyObject = true;
		}
		// Measures average speed once, and only if a frame falls inside the 0.1–0.11 s window.
		if (projectLife > 0.1f && projectLife < 0.11f && actualVelocity == 0f)
		{
			actualVelocity = Vector3.Distance(startPosition, transform.position) / projectLife;
		}
		if (isATracer && projectLife < tracerStartTime && trailComponent != null)
		{
			trailComponent.startWidth = 0f;
			trailComponent.endWidth = 0f;
			light.enabled = false;
		}
		// While lights are allowed the tracer light follows enableTracerLight, and stays off
		// before tracerStartTime like the trail above.
		if (explosionControl.allowLights)
		{
			light.enabled = enableTracerLight && !(projectLife < tracerStartTime);
		}
		if (!explosionControl.allowLights)
		{
			light.enabled = false;
		}
		if (isATracer && projectLife > tracerStartTime && trailComponent != null)
		{
			// The trail widens towards tracermaxSize at 1.5×deltaTime per frame, with the tail
			// kept at 75% of the head's width.
			trailComponent.startWidth = Mathf.Lerp(trailComponent.startWidth, tracermaxSize, Time.deltaTime * 1.5f);
			trailComponent.endWidth = trailComponent.startWidth * 0.75f;
		}
		if (!isATracer)
		{
			if (trailComponent != null)
			{
				trailComponent.enabled = false;
			}
			light.enabled = false;
		}
		detectRange = Mathf.Clamp(detectRange, 0f, 100f);
		// Runs a detonation flagged on an earlier frame, by Update or OnCollisionEnter, before
		// this frame's raycast.
		DetonateStart();
		delayTime += Time.deltaTime;
		bool hitFound = false;
		float detectDelay = 1f / detectSensitivity;
		if (delayTime >= detectDelay)
		{
			delayTime = 0f;
			RaycastHit hitInfo = default(RaycastHit);
			// Hits are rejected on the bullet's own object and on layers outside detectLayers.
			if (Physics.Raycast(transform.position, transform.forward, out hitInfo, detectRange))
			{
				hitFound = true;
				if (hitInfo.transform.gameObject == gameObject)
				{
					hitFound = false;
				}
				if (hitInfo.distance > detectRange)
				{
					hitFound = false;
				}
				bool didHitLayerMask = false;
				// The layer number is masked to 0–31 and turned into a bit, so layer 8 gives 256,
				// which is then tested against the mask.
				int hitLayerBit = 1 << (hitInfo.transform.gameObject.layer & 0x1F);
				if ((detectLayers.value & hitLayerBit) > 0)
				{
					didHitLayerMask = true;
				}
				if (!didHitLayerMask)
				{
					hitFound = false;
				}
				if (hitFound)
				{
					showHitLabels = true;
					showHitEffects = true;
					// Target settings come from a Detonation_Type_Projectile on the hit object or,
					// failing that, on its direct children, where the last child holding one wins.
					Detonation_Type_Projectile detonation_Type_Projectile = (Detonation_Type_Projectile)hitInfo.transform.gameObject.GetComponent(typeof(Detonation_Type_Projectile));
					if (detonation_Type_Projectile == null)
					{
						foreach (Transform item in hitInfo.transform)
						{
							if (item.gameObject.GetComponent(typeof(Detonation_Type_Projectile)) != null)
							{
								detonation_Type_Projectile = (Detonation_Type_Projectile)item.transform.gameObject.GetComponent(typeof(Detonation_Type_Projectile));
							}
						}
					}
					targetHardness = 1f;
					if (detonation_Type_Projectile != null)
					{
						// Marks the target as hit with this bullet's direction, and overrides the
						// explosion's effect, sound, sound range and label material wherever the
						// target sets them.
						detonation_Type_Projectile.hit = true;
						detonation_Type_Projectile.hitVector = transform.forward;
						if (detonation_Type_Projectile.customHitEffect != null)
						{
							explosionObject.customExplosionType = detonation_Type_Projectile.customHitEffect;
						}
						if (detonation_Type_Projectile.customSound != null)
						{
							explosionObject.customSound = detonation_Type_Projectile.customSound;
						}
						if (detonation_Type_Projectile.customSoundRange > 0)
						{
							explosionObject.customSoundRange = detonation_Type_Projectile.customSoundRange;
						}
						if (detonation_Type_Projectile.customHitLabel != null)
						{
							customHit = detonation_Type_Projectile.customHitLabel;
						}
						targetHardness = detonation_Type_Projectile.targetHardness;
						showHitLabels = detonation_Type_Projectile.showHitLabels;
						showHitEffects = detonation_Type_Projectile.showHitEffects;
					}
					// Snaps to the hit point and freezes physics; the stored hit point, normal and
					// parent feed DetonateStart's label.
					transform.position = hitInfo.point;
					hitPosition = hitInfo.point;
					hitRotation = hitInfo.normal;
					hitParent = hitInfo.transform;
					GetComponent<Rigidbody>().isKinematic = true;
					numDetonations++;
					isABouncer = false;
					// Bounce roll: with bounce 0.25 and hardness 1 the threshold is 0.75, so about
					// a quarter of hits bounce; hardness 0 stops bouncing entirely.
					if (UnityEngine.Random.Range(0f, 1f) > 1f - projectileBouncePercentage * targetHardness)
					{
						isABouncer = true;
					}
					// A bounce carries on without detonating until numDetonations reaches
					// maxDetonations; any other hit detonates on the next frame and is removed.
					if (isABouncer)
					{
						CalculateBounce();
						if (numDetonations >= maxDetonations)
						{
							destroyObject = true;
						}
					}
					else
					{
						detonate = true;
						destroyObject = true;
					}
				}
			}
			if (!hitFound)
			{
				// The first force is applied only when a check finds nothing ahead to hit (no hit,
				// or one on a layer not in detectLayers), so a target closer than detectRange at
				// spawn is hit without the force ever being applied.
				if (!hasBeenFired)
				{
					hasBeenFired = true;
					GetComponent<Rigidbody>().AddForce(transform.forward * initialEnergy);
				}
			}
		}
		if (!destroyObject)
		{
			return;
		}
		// Once flagged, the light goes off and the object is destroyed after 0.5 s more.
		light.enabled = false;
		destroyTime += Time.deltaTime;
		if (!(destroyTime > 0.5f))
		{
			return;
		}
		destroyTime = 0f;
		UnityEngine.Object.Destroy(gameObject);
	}

	/// <summary>
	/// Fires the attached Explosion_Object and, if labels are shown, asks the controller for a hit
	/// label at the stored point, parented to the hit transform and using the custom label's
	/// material or null. Detonations can repeat until numDetonations reaches maxDetonations, after
	/// which hasDetonated blocks them.
	/// </summary>
	public virtual void DetonateStart()
	{
		if (detonate && !hasDetonated)
		{
			explosionObject.detonate = true;
			if (numDetonations >= maxDetonations)
			{
				hasDetonated = true;
			}
			detonate = false;
			if (showHitLabels)
			{
				Material hitLabelMaterial = null;
				if (customHit != null)
				{
					hitLabelMaterial = customHit.renderer.sharedMaterial;
				}
				explosionControl.AddLabel(hitPosition, hitRotation, hitParent, hitLabelMaterial);
			}
		}
	}

	/// <summary>
	/// Unfreezes the body and zeroes its velocity, then keeps 0.1–0.2% of currentEnergy, so 82000
	/// becomes about 82–164. It turns pitch, yaw and roll each by up to ±15 degrees times
	/// targetHardness and pushes along the new forward axis. The energy cut compounds across
	/// bounces.
	/// </summary>
	public virtual void CalculateBounce()
	{
		GetComponent<Rigidbody>().isKinematic = false;
		GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
		currentEnergy *= UnityEngine.Random.Range(0.001f, 0.002f);
		Vector3 bounceAngles = transform.eulerAngles;
		bounceAngles.x += UnityEngine.Random.Range(-15f, 15f) * targetHardness;
		transform.eulerAngles = bounceAngles;
		bounceAngles = transform.eulerAngles;
		bounceAngles.y += UnityEngine.Random.Range(-15f, 15f) * targetHardness;
		transform.eulerAngles = bounceAngles;
		bounceAngles = transform.eulerAngles;
		bounceAngles.z += UnityEngine.Random.Range(-15f, 15f) * targetHardness;
		transform.eulerAngles = bounceAngles;
		GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * currentEnergy);
	}

	/// <summary>
	/// Physical contacts detonate at once: a bouncer then bounces again, and anything else is
	/// frozen. numDetonations is not raised here, so these detonations don't count toward
	/// maxDetonations.
	/// </summary>
	public virtual void OnCollisionEnter()
	{
		if (!(UnityEngine.Random.Range(0f, 1f) > hitDensity))
		{
			if (isABouncer)
			{
				detonate = true;
				DetonateStart();
				CalculateBounce();
			}
			else
			{
				GetComponent<Rigidbody>().isKinematic = true;
				detonate = true;
				DetonateStart();
			}
		}
	}

	/// <summary>
	/// Maps each preset to a speed in x only, leaving y and z at 0; custom falls through to a zero
	/// vector.
	/// </summary>
	public virtual Vector3 SetAmmoTypes()
	{
		Vector3 result = default(Vector3);
		if (usingAmmunitionType == AmmunitionType._22lr)
		{
			result = new Vector3(819f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._38special)
		{
			result = new Vector3(300f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._45acp)
		{
			result = new Vector3(457f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._9x19)
		{
			result = new Vector3(396f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._357magnum)
		{
			result = new Vector3(411f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._762x39)
		{
			result = new Vector3(720f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._223remington)
		{
			result = new Vector3(1082f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._545x39)
		{
			result = new Vector3(899f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._556x45)
		{
			result = new Vector3(914f, 0f, 0f);
		}
		if (usingAmmunitionType == AmmunitionType._762x51)
		{
			result = new Vector3(850f, 0f, 0f);
		}
		return result;
	}
}
