/*
 * Plays random clips from SoundFile through the scene's Explosion_Controller in one of three
 * modes. Near plays when the listener is within minimumDistance, bullet plays when the object
 * rushes toward the listener, and collision plays on impacts. Each mode stops after
 * maxNumberOfPlays plays, and the listener object is kept in step with the controller's every
 * frame. PlaySound turns distance into volume and hands the clip to the controller's AddSound
 * coroutine.
 */
using System;
using UnityEngine;

[Serializable]
public enum SoundActionType
{
	near,
	bullet,
	collision
}

[Serializable]
public class sfx_Object_Sound : MonoBehaviour
{
	public SoundActionType currentSoundActionType;

	public float useVolume = 1f;

	public float maxSoundRange = 15f;

	public Vector2 variablePitch = new Vector2(1f, 1f);

	public AudioClip[] SoundFile;

	public int maxNumberOfPlays = 1;

	public float minimumDistance = 60f;

	public float minimumSpeed = 20000f;

	private GameObject explosionModule;

	private Explosion_Controller explosionControl;

	private GameObject audioListenerObject;

	private int playNum;

	private float startTime;

	private Vector3 lastBulletPos;

	private float collisionTimer;

	public virtual void Start()
	{
		explosionModule = GameObject.Find("EXPLOSION_Module");
		explosionControl = (Explosion_Controller)explosionModule.GetComponent(typeof(Explosion_Controller));
		audioListenerObject = Camera.mainCamera.gameObject;
	}

	public virtual void Update()
	{
		collisionTimer += Time.deltaTime;
		startTime += Time.deltaTime;
		if (explosionControl.audioListenerObject != audioListenerObject)
		{
			audioListenerObject = explosionControl.audioListenerObject.transform.gameObject;
		}
		// A value of 0 means practically unlimited and is stored as 10000.
		if (maxNumberOfPlays == 0)
		{
			maxNumberOfPlays = 10000;
		}
		useVolume = Mathf.Clamp(useVolume, 0f, 1f);
		// Near mode plays on every frame in range until the play cap is reached, so the default
		// cap of 1 plays once.
		if (currentSoundActionType == SoundActionType.near && startTime > 0.1f && SoundFile.Length > 0 && playNum < maxNumberOfPlays)
		{
			float listenerDistance = Vector3.Distance(audioListenerObject.transform.position, transform.position);
			if (!(listenerDistance > minimumDistance))
			{
				// The index is the floor of a value from 0 to Length-0.1: three clips give 0–2.9,
				// so index 0, 1 or 2.
				PlaySound(SoundFile[(int)Mathf.Floor(UnityEngine.Random.Range(0f, (float)SoundFile.Length - 0.1f))]);
				playNum++;
			}
		}
		if (currentSoundActionType == SoundActionType.bullet && startTime > 0.1f && SoundFile.Length > 0 && playNum < maxNumberOfPlays)
		{
			// lastBulletPos is the world origin until the first checked frame. With minimumSpeed
			// 20000 at 60 frames per second, the bullet must close about 333 units in one frame.
			float lastDistance = Vector3.Distance(audioListenerObject.transform.position, lastBulletPos);
			float distance = Vector3.Distance(audioListenerObject.transform.position, transform.position);
			// Plays only when the bullet is getting closer, at a closing speed (distance gained
			// over the frame time) of at least minimumSpeed, and is within minimumDistance.
			if (distance < lastDistance && (lastDistance - distance) / Time.deltaTime >= minimumSpeed && distance <= minimumDistance)
			{
				PlaySound(SoundFile[(int)Mathf.Floor(UnityEngine.Random.Range(0f, (float)SoundFile.Length - 0.1f))]);
				playNum++;
			}
			lastBulletPos = transform.position;
		}
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		// Impacts need a relative speed above 1 and at least 0.2 s since the last played impact.
		if (currentSoundActionType == SoundActionType.collision && !(collisionTimer <= 0.2f) && SoundFile.Length > 0 && playNum < maxNumberOfPlays && collision.relativeVelocity.magnitude > 1f)
		{
			PlaySound(SoundFile[(int)Mathf.Floor(UnityEngine.Random.Range(0f, (float)SoundFile.Length - 0.1f))]);
			playNum++;
			collisionTimer = 0f;
		}
	}

	public virtual void PlaySound(AudioClip useSound)
	{
		if (useSound != null)
		{
			float pitch = UnityEngine.Random.Range(variablePitch.x, variablePitch.y);
			float distance = Vector3.Distance(transform.position, audioListenerObject.transform.position);
			// Volume falls linearly with distance: useVolume 1 at 6 units with range 15 gives 0.6,
			// and beyond the range it goes negative. Volume and pitch travel as the x and y of the
			// vector.
			float volume = useVolume - distance / maxSoundRange;
			StartCoroutine(explosionControl.AddSound(true, 0f, transform.position, new Vector3(volume, pitch, 0f), useSound, maxSoundRange));
		}
	}
}
