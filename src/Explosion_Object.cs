/*
 * Sets off one explosion when the public detonate flag is raised, then drives its aftermath frame
 * by frame. Update gates each request through a misfire roll and RunArmingCheck (arming component
 * plus underwater test), then starts one Detonate coroutine, which waits out a fuse before
 * RunDetonation spawns effects, pushes nearby rigidbodies and hands sound to the shared
 * Explosion_Controller found in Start. After a detonation, Update either clears all state one
 * second later so the object can fire again, or, with dieOnDetonation, hides and destroys it.
 */
using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class Explosion_Object : MonoBehaviour
{
	/// <summary>
	/// If left unset, Start picks this object when it has a collider, else a parent that has one,
	/// else this object.
	/// </summary>
	public Transform detonationObject;
	public bool detonate;
	public bool isPassive = true;
	public bool ignore_physics;
	public bool requireArming;
	public bool dieOnDetonation = true;
	public bool emitSound = true;
	public bool explodeUnderwater = true;
	public AudioClip[] explosionSounds;
	public Transform customExplosionType;
	public AudioClip customSound;
	public float customSoundRange;
	public float maxSoundRange = 800f;
	public float explosiveRadius = 35f;
	public float explosivePower = 1000f;
	public float randomVariance;
	/// <summary>
	/// Clamped to 0..1 at the start of every Update; 0.25 means a quarter of detonation attempts
	/// misfire.
	/// </summary>
	public float misfireChance;
	public float cameraShake = 1f;
	public float lightOnTime = 0.1f;
	public Vector3 positionOffset = new Vector3(0, 0, 0);
	public bool isUnderwater;
	/// <summary>
	/// Explosions nearby add their falloff force here when this object is a child of a rigidbody
	/// they hit.
	/// </summary>
	public float detonationFactor;
	public bool hasDetonated;
	private bool doDetonate;
	private GameObject audioListenerObject;
	private GameObject explosionModule;
	private Explosion_Controller explosionControl;
	private GameObject labelParentObject;
	private GameObject explParentObject;
	private float sndWaitTime = -1;
	private float fuzeTimer;
	private AudioClip useSoundFile;
	private bool playSound = true;
	private bool destroyObject;
	private float destroyTime;
	private bool waitingForSound = true;
	private float resetDetTime;
	private float detTime;
	private float lightTimer;
	private bool hasSounded;
	private bool ignoreForce;
	private bool isDetonating;

	public virtual void Start()
	{
		audioListenerObject = Camera.mainCamera.gameObject;
		explosionModule = GameObject.Find("EXPLOSION_Module");
		explosionControl = (Explosion_Controller)explosionModule.GetComponent(typeof(Explosion_Controller));
		labelParentObject = GameObject.Find("_ExplLabelEffects");
		explParentObject = GameObject.Find("_ExplMiscEffects");
		if (detonationObject == null)
		{
			if (collider != null)
			{
				detonationObject = transform;
			}
			else if (transform.parent != null && transform.parent.collider != null)
			{
				detonationObject = transform.parent.transform;
			}
			else
			{
				detonationObject = transform;
			}
		}
	}

	public virtual void Update()
	{
		bool misfired = false;
		misfireChance = Mathf.Clamp(misfireChance, 0, 1.0f);
		if (explosionControl.allowLights)
		{
			if (transform.light != null && transform.light.enabled)
			{
				lightTimer += Time.deltaTime;
				if (lightTimer > lightOnTime)
				{
					transform.light.enabled = false;
					lightTimer = 0;
				}
			}
		}
		else if (transform.light != null)
		{
			transform.light.enabled = false;
		}
		if (detonate && hasDetonated == false)
		{
			// On a misfire detonate stays set, so the roll is repeated on the next frame.
			if (misfireChance > 0)
			{
				if (UnityEngine.Random.Range(0.0f, 1.0f) < 1-misfireChance)
				{
					detonate = RunArmingCheck();
				}
				else
				{
					misfired = true;
				}
			}
			else
			{
				detonate = RunArmingCheck();
			}
		}
		// One Detonate coroutine runs per detonation, however many frames its fuse waits. A
		// misfire starts none.
		if (detonate && hasDetonated == false && !misfired && !isDetonating)
		{
			isDetonating = true;
			StartCoroutine(Detonate());
		}
		// One second after firing, everything is cleared so a surviving object (dieOnDetonation
		// false) can be detonated again.
		if (doDetonate)
		{
			resetDetTime += Time.deltaTime;
			if (resetDetTime > 1.0)
			{
				resetDetTime = 0;
				detTime = 0;
				fuzeTimer = 0;
				isDetonating = false;
				detonate = false;
				doDetonate = false;
				hasDetonated = false;
				hasSounded = false;
			}
		}
		if (destroyObject)
		{
			// Label children are moved under the shared label parent and parked far below the
			// scene each frame, so destroying the detonation object does not take them with it.
			foreach (Transform child in detonationObject.transform)
			{
				if ((Object_Label)child.gameObject.GetComponent(typeof(Object_Label)) != null)
				{
					child.transform.parent = labelParentObject.transform;
					child.transform.position = new Vector3(0, -1000, 0);
				}
			}
			destroyTime += Time.deltaTime;
			// The 0.5 s delay gives the hidden object a short life after the blast before it and
			// this component are destroyed.
			if (destroyTime >= 0.5f)
			{
				destroyTime = 0;
				if (detonationObject != transform)
				{
					UnityEngine.Object.Destroy(detonationObject.gameObject);
				}
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}

	public virtual IEnumerator Detonate()
	{
		float addTime;
		// With more than two explosions running, passive charges are staggered; for 5 concurrent
		// the delay is 0.5 to 1.5 s, and any draw of 3 s or more becomes 2 s.
		if (isPassive && explosionControl.concurrentExplosions > 2)
		{
			addTime = UnityEngine.Random.Range(0.1f * explosionControl.concurrentExplosions, 0.3f * explosionControl.concurrentExplosions);
			if (addTime >= 3f)
			{
				addTime = 2f;
			}
			fuzeTimer += addTime;
		}
		if (randomVariance > 0)
		{
			fuzeTimer += UnityEngine.Random.Range(0, randomVariance);
		}
		// fuzeTimer is only cleared by the one-second reset, so any fuse added before then carries
		// into this wait.
		if (fuzeTimer > 0)
		{
			yield return new WaitForSeconds(fuzeTimer);
		}
		doDetonate = true;
		RunDetonation();
		yield break;
	}

	public virtual bool RunArmingCheck()
	{
		// Without an arming component, requireArming leaves detonate false and the object never
		// fires.
		if (requireArming)
		{
			detonate = false;
			if ((Detonation_Type_Arming)gameObject.GetComponent(typeof(Detonation_Type_Arming)) != null)
			{
				if (((Detonation_Type_Arming)gameObject.GetComponent(typeof(Detonation_Type_Arming))).isArmed)
				{
					detonate = true;
				}
				else
				{
					detonate = false;
				}
			}
			else
			{
				Debug.Log("explosion object requires arming, but has no arming component...");
			}
		}
		else
		{
			detonate = true;
		}
		isUnderwater = false;
		RaycastHit[] hits = null;
		Vector3 pos = transform.position;
		if (detonationObject != null)
		{
			pos = detonationObject.transform.position;
		}
		// A ray cast down from 5000 units above the charge reaches it; a hit on layer 4, Unity's
		// default Water layer, anywhere along it counts as underwater.
		Vector3 raypos = new Vector3(pos.x, pos.y + 5000, pos.z);
		hits = Physics.RaycastAll(raypos, -Vector3.up, 5000f);
		for (int i = 0; i < hits.Length; i++)
		{
			RaycastHit h = hits[i];
			if (h.transform.gameObject.layer == 4)
			{
				isUnderwater = true;
			}
		}
		// Underwater charges that may not explode are vetoed here, overriding the arming result.
		if (isUnderwater && explodeUnderwater == false)
		{
			doDetonate = false;
			detonate = false;
		}
		return detonate;
	}

	public virtual void RunDetonation()
	{
		hasDetonated = true;
		explosionControl.CountExplosion();
		if (explosionControl.allowLights)
		{
			if (transform.light != null && lightOnTime > 0)
			{
				transform.light.enabled = true;
			}
		}
		else if (transform.light != null)
		{
			transform.light.enabled = false;
		}
		Transform clone;
		if (customExplosionType != null)
		{
			// Custom effect spawns at the object's own position, without positionOffset.
			clone = (Transform)Instantiate(customExplosionType, transform.position, Quaternion.identity);
			clone.transform.parent = explParentObject.transform;
		}
		if (emitSound)
		{
			playSound = true;
			if (explosionSounds.Length >= 1)
			{
				// The range stops just short of Length, so flooring yields 0..Length-1; with 3
				// clips the draw lies in 0..2.99 and picks index 0, 1 or 2.
				useSoundFile = explosionSounds[Mathf.FloorToInt(UnityEngine.Random.Range(0, explosionSounds.Length - 0.01f))];
			}
			else if (useSoundFile == null && explosionControl.defaultExplosionSound.Length >= 1)
			{
				useSoundFile = explosionControl.defaultExplosionSound[Mathf.FloorToInt(UnityEngine.Random.Range(0, explosionControl.defaultExplosionSound.Length - 0.01f))];
			}
			else
			{
				playSound = false;
			}
		}
		Vector3 where = transform.position;
		where.x = where.x + positionOffset.x;
		where.y = where.y + positionOffset.y;
		where.z = where.z + positionOffset.z;
		Collider[] hitColliders = Physics.OverlapSphere(where, explosiveRadius);
		float distance;
		float newforce;
		foreach (Collider hit in hitColliders)
		{
			if (!hit)
			{
				continue;
			}
			// muck with the colliders rigidbodies, yes/no?
			if (hit.rigidbody)
			{
				distance = Vector3.Distance(transform.position, hit.transform.position);
				// Linear falloff: power 1000, radius 35 and distance 14 give 1000 * 21/35 = 600;
				// colliders whose centre lies beyond the radius get 0.
				newforce = explosivePower * ((explosiveRadius - distance) / explosiveRadius);
				if (newforce < 0)
				{
					newforce = 0;
				}
				// Explosive children of the hit body take the force into their detonationFactor; the
				// body is pushed once, unless one of them ignores physics.
				ignoreForce = false;
				foreach (Transform child in hit.transform)
				{
					if ((Explosion_Object)child.gameObject.GetComponent(typeof(Explosion_Object)) != null)
					{
						((Explosion_Object)child.gameObject.GetComponent(typeof(Explosion_Object))).detonationFactor = ((Explosion_Object)child.gameObject.GetComponent(typeof(Explosion_Object))).detonationFactor + newforce;
						if (((Explosion_Object)child.gameObject.GetComponent(typeof(Explosion_Object))).ignore_physics)
						{
							ignoreForce = true;
						}
					}
				}
				if (ignoreForce == false)
				{
					// The last argument lifts the push point 3 units, throwing bodies upward.
					hit.rigidbody.AddExplosionForce(newforce, where, explosiveRadius, 3);
				}
			}
		}
		// Camera shake travels with the sound request, so a clip is still sent when emitSound is
		// false but shake is wanted; customSound replaces any drawn clip.
		if (emitSound || cameraShake > 0)
		{
			playSound = true;
			if (customSound != null)
			{
				useSoundFile = customSound;
			}
			RunSound(useSoundFile);
		}
		if (dieOnDetonation == true)
		{
			// Hidden now, destroyed later by Update once destroyObject is seen.
			if (detonationObject.renderer != null)
			{
				detonationObject.renderer.enabled = false;
			}
			destroyObject = true;
		}
	}

	public virtual void RunSound(AudioClip sndFile)
	{
		// hasSounded limits this to one request per detonation until the one-second reset clears
		// it.
		if (sndFile != null && playSound && !hasSounded)
		{
			float snd3drange = maxSoundRange;
			if (customSoundRange > 0)
			{
				snd3drange = customSoundRange;
			}
			// Runs on the controller, so the sound and shake outlive this object's destruction.
			explosionControl.StartCoroutine(explosionControl.AddSound(true, cameraShake, transform.position, new Vector3(1, 1, 0), sndFile, snd3drange));
			hasSounded = true;
			waitingForSound = false;
			playSound = false;
		}
	}
}
