/*
 * Keeps fixed-size pools of cartridge, label, sound, effect and misc objects, all created once in
 * Start, and reuses them so explosions never instantiate anything at runtime. Sounds, labels,
 * cartridges and misc objects each have a cursor that advances round-robin and wraps to zero, so
 * the oldest entry is overwritten next. Effects are one particle system per registry prefab, fed
 * by AddEffect and nudged by wind on a repeating timer. Start must finish before any Add method
 * runs, because the pools and the scene parents it looks up are only set there.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Explosion_Controller : MonoBehaviour {
	public int  maxParticleEmission	= 5000;
	public bool allowLights	= true;
	public bool allowDistortion	= true;
	public bool useAdvancedSighting	= true;
	public bool playSounds	= true;
	public float maxVolume = 1.0f;
	public int maxSounds = 10;
	public int maxLabels = 50;
	public int maxCartridges = 50;
	public int maxObjects = 20;
	public Transform  explosionLabelObject;
	public Transform  explosionCartridgeObject;
	public AudioClip[]  defaultExplosionSound;
	public Transform  explosionSoundObject;
	public float speedOfSound = 340.29f;
	public Transform  audioListenerObject;
	public Transform[]  effectsRegistry;
	public Transform[]  objectsRegistry;
	public Shader[]  shaderRegistry;
	/// <summary>
	/// Rough load gauge: CountExplosion adds one per call and Update removes one roughly every 0.05
	/// seconds while it is above zero.
	/// </summary>
	public int concurrentExplosions;
	 string unityVersion;
	 bool isUnity3;
	Transform splash_rings;
	Transform splash_small;
	Transform splash_med;
	Transform splash_dirt;
	Transform splash_drops;
	float isPlayingTimer;
	float setvolumetarget = 0.65f;
	float setvolume = 0.65f;
	GameObject sndparentobj;
	sfx_Object_Wind windobj;
	Transform[] sndObjects;
	/// <summary>
	/// Index of the next sound slot; it advances on every AddSound that reaches the pool, even when
	/// the slot is still busy and nothing plays.
	/// </summary>
	int currentSound;
	GameObject lblparentobj;
	Transform[] lblObjects;
	int currentLabel;
	GameObject crtparentobj;
	Transform[] crtObjects;
	int currentCartridge;
	GameObject miscparentobj;
	Transform[] objObjects;
	int currentObject;
	GameObject effparentobj;
	Transform[] effectObjects;
	GameObject camObj;
	sfx_Camera_Shake camShakeObj;
	Shader DistortShader;
	GameObject defaultAudioListenerObject;
	float concurrentTimer;
	/// <summary>
	/// Depends on a main camera, a "WIND_CALCULATOR" object with an sfx_Object_Wind component, and
	/// the five "_Expl..." parent objects; a missing parent makes the reparenting below fail.
	/// </summary>
	public virtual void Start (){
		unityVersion = Application.unityVersion;
		// Only the first character of the version string is checked, so any 3.x version sets
		// isUnity3.
		if (unityVersion.Substring(0,1) == "3"){
			isUnity3 = true;
		}
		defaultAudioListenerObject = Camera.mainCamera.gameObject;
		camObj = Camera.mainCamera.gameObject;
		camShakeObj = (sfx_Camera_Shake)camObj.GetComponent(typeof(sfx_Camera_Shake));
		windobj = (sfx_Object_Wind)GameObject.Find("WIND_CALCULATOR").GetComponent(typeof(sfx_Object_Wind));
		crtparentobj = GameObject.Find("_ExplCartridges");
		lblparentobj = GameObject.Find("_ExplLabelEffects");
		sndparentobj = GameObject.Find("_ExplSoundEffects");
		effparentobj = GameObject.Find("_ExplEffects");
		miscparentobj = GameObject.Find("_ExplMiscEffects");
		// All pooled objects are created at this single offset point derived from the controller's
		// position, parked until an Add method moves them.
		Vector3 instCoords = transform.position;
		instCoords.x = instCoords.x + transform.position.x;
		instCoords.y = instCoords.y + (transform.position.y - 500);
		instCoords.z = instCoords.z + transform.position.z;
		crtObjects = new Transform[maxCartridges];
		for (int c=0; c<maxCartridges; c++){
			 //create instance
			Transform cartridgeObject = (Transform)Instantiate(explosionCartridgeObject, instCoords, transform.rotation);
			cartridgeObject.transform.parent = crtparentobj.transform;
			crtObjects[c] = cartridgeObject;
		}
		lblObjects = new Transform[maxLabels];
		for (int lc=0; lc<maxLabels; lc++){
			 //create instance
			Transform labelObject = (Transform)Instantiate(explosionLabelObject, instCoords, transform.rotation);
			labelObject.transform.parent = lblparentobj.transform;
			lblObjects[lc] = labelObject;
		}
		sndObjects = new Transform[maxSounds];
		for (int sc=0; sc<maxSounds; sc++){
			Transform soundObject = (Transform)Instantiate(explosionSoundObject, instCoords, transform.rotation);
			soundObject.transform.parent = sndparentobj.transform;
			sndObjects[sc] = soundObject;
		}
		// effectObjects is only allocated when the registry has entries; SetParticleWind and
		// AddEffect read it under the same length check.
		if (effectsRegistry.Length >= 1){
		 effectObjects = new Transform[effectsRegistry.Length];
			for (int ec=0; ec<effectsRegistry.Length; ec++){
				// Each effect starts from 270 degrees about X, and the controller's X, Y and Z
				// Euler angles are then added one axis at a time.
				Quaternion rotator = Quaternion.AngleAxis(270, Vector3.right);
				Vector3 rotatorAngles = rotator.eulerAngles;
				rotatorAngles.x = rotator.eulerAngles.x + transform.eulerAngles.x;
				rotator.eulerAngles = rotatorAngles;
				rotatorAngles = rotator.eulerAngles;
				rotatorAngles.y = rotator.eulerAngles.y + transform.eulerAngles.y;
				rotator.eulerAngles = rotatorAngles;
				rotatorAngles = rotator.eulerAngles;
				rotatorAngles.z = rotator.eulerAngles.z + transform.eulerAngles.z;
				rotator.eulerAngles = rotatorAngles;
				Transform effectObject = (Transform)Instantiate(effectsRegistry[ec], instCoords, rotator);
				effectObject.transform.parent = effparentobj.transform;
				effectObjects[ec] = effectObject;
			}
		}
		 objObjects = new Transform[maxObjects];
		for (int oc=0; oc<maxObjects; oc++){
			// Pool slots are split into equal runs per registry prefab, in order; with 20 objects
			// and 4 prefabs each run is 20/4 = 5, so slots 0-4 use prefab 0 and slots 15-19 use
			// prefab 3. The division is in floating point before Ceil, so 20 slots over 3 prefabs
			// give runs of 7 and the index stays inside the registry.
			int prefabIndex = (int)Mathf.Floor(oc / Mathf.Ceil((float)maxObjects / objectsRegistry.Length));
			Transform objectObject = (Transform)Instantiate(objectsRegistry[prefabIndex], instCoords, transform.rotation);
			objectObject.name = objectsRegistry[prefabIndex].name;
			objectObject.transform.parent = miscparentobj.transform;
			objObjects[oc] = objectObject;
		}
		// Wind is applied only when the wind component was found, first after 1 second and then
		// every 0.05 seconds.
		if (windobj != null){
			InvokeRepeating("SetParticleWind", 1.0f, 0.05f);
		}
	}
	public virtual void Update (){
		// Re-checked every frame, so clearing audioListenerObject makes the main camera the
		// distance reference for AddSound again.
		if (audioListenerObject == null){
			audioListenerObject = defaultAudioListenerObject.transform;
		}
		if (concurrentExplosions >= 1){
			concurrentTimer += Time.deltaTime;
			// With 3 counted explosions and steady frames, the count drops to 0 after a little
			// over 0.15 seconds.
			if (concurrentTimer > 0.05f){
				concurrentTimer = 0;
				concurrentExplosions--;
				if (concurrentExplosions < 0){
					concurrentExplosions = 0;
				}
			}
		}
	}
	public virtual void SetParticleWind (){
		if (effectsRegistry.Length >= 1){
			for (int c=0; c<effectsRegistry.Length; c++){
				// A fresh particle array is sized to the live count on each tick and written back
				// with that same count.
				ParticleSystem.Particle[] particles;
				int particleCount = effectObjects[c].particleSystem.particleCount;
				particles = new ParticleSystem.Particle[particleCount];
				effectObjects[c].particleSystem.GetParticles(particles);
				for (int p=0; p<particleCount; p++) {
					// startLifetime minus remaining lifetime is the particle's age; only particles
					// younger than 1 second take wind.
					float partLife = particles[p].startLifetime - particles[p].lifetime;
					if (partLife < 1){
					Vector3 partVelocity = particles[p].velocity;
					// Each axis gets its own random factor between 0.75 and 1.4, so a wind of
					// (2,0,0) adds between 1.5 and 2.8 to X velocity per tick.
					partVelocity.x = partVelocity.x + (windobj.windForce.x * Random.Range(0.75f, 1.4f));
					partVelocity.y = partVelocity.y + (windobj.windForce.y * Random.Range(0.75f, 1.4f));
					partVelocity.z = partVelocity.z + (windobj.windForce.z * Random.Range(0.75f, 1.4f));
					particles[p].velocity = partVelocity;
					}
				}
				effectObjects[c].particleSystem.SetParticles(particles, particleCount);
			}
		}
	}
	/// <summary>
	/// Runs as a coroutine, so callers must start it with StartCoroutine; addTime delays the whole
	/// effect, and addRot, addSpeed and addWind are not read.
	/// </summary>
	public virtual IEnumerator AddEffect (string effectName, Vector3  effectPos, Vector3  effectRot, float addRot, int addRate, float addSpeed, float addTime, Color  addTint, float addSize, float addLife, float addWind){
		if(addTime > 0){
			yield return new WaitForSeconds(addTime);
		}
		int effectIndex = -1;
		if (effectsRegistry.Length >= 1){
			// The loop does not break, so if two registry prefabs share a name the later one is
			// used.
			for (int c=0; c<effectsRegistry.Length; c++){
				if (effectsRegistry[c].name == effectName){
					effectIndex = c;
				}
			}
		}
		if(effectIndex >= 0){
			ParticleSystem.Particle[] particles;

			//Increase the number of particles in the system
			effectObjects[effectIndex].particleSystem.Emit(addRate);

			int particleCount = effectObjects[effectIndex].particleSystem.particleCount;
			particles = new ParticleSystem.Particle[particleCount];
			effectObjects[effectIndex].particleSystem.GetParticles(particles);

			// For all newly added particles, set position and velocity
			int newPart = Mathf.Max(particleCount - addRate, 0);
			while(newPart < particleCount){
				particles[newPart].position = effectPos;
				// A zero vector keeps the velocity the system gave the particle; size and lifetime
				// likewise change only for positive values, while the tint is always applied.
				if(effectRot != new Vector3(0, 0, 0)){
					particles[newPart].velocity = effectRot;
				}
				if(addSize > 0){
					particles[newPart].size = addSize;
				}
				if(addLife > 0){
					particles[newPart].startLifetime = addLife;
					particles[newPart].lifetime = addLife;
				}
				particles[newPart].color = addTint;
				newPart = newPart + 1;
			}
			effectObjects[effectIndex].particleSystem.SetParticles(particles, particleCount);
		}
	}
	/// <summary>
	/// Also a coroutine; sndVelocity carries volume in X and pitch in Y rather than a velocity, and
	/// the camera shake at the end runs even when playSounds is off.
	/// </summary>
	public virtual IEnumerator AddSound (bool calcDelay, float shakeAmt, Vector3  soundPos, Vector3  sndVelocity, AudioClip  sndFile, float maxSoundRange){
		AudioClip soundFile;
 float arrayLength;
 float arraySize;
 float distToListener;
 float distToEar = 0;
 float fadeRange;
 float sndPitch = 1.0f;
 float sndVol = 1.0f;
		if(playSounds){
		soundFile = null;
		sndPitch = 1.0f;
		sndVol = 1.0f;
		if(sndFile == null){
			// A null clip picks a random default sound, so defaultExplosionSound needs at least
			// one entry in that case.
			soundFile = defaultExplosionSound[Random.Range(0, defaultExplosionSound.Length)];
		}else{
			soundFile = sndFile;
		}
		sndVol = sndVelocity.x;
		sndPitch = sndVelocity.y;
		// A range of 0 means the default of 100 units.
		if (maxSoundRange == 0) {
			maxSoundRange = 100;
		}
		 arrayLength = 0;
		 arraySize = soundFile.length;
		 float sndRate = soundFile.frequency;
		 float sndSamples = soundFile.samples;
		float sRate = sndSamples / arraySize;
		if(calcDelay == true){
			distToListener = Vector3.Distance(soundPos, (audioListenerObject).transform.position);
			// The delay divides distance by 2.4 times the speed of sound: with 340.29, a listener
			// about 817 units away hears the sound after 1 second.
			distToEar = distToListener / (speedOfSound * 2.4f);
			fadeRange = 1.0f;
			// Volume and pitch fall linearly with raw distance; at 50 of a 100 range both are 0.5.
			sndVol = fadeRange - (distToListener / maxSoundRange);
			sndPitch = fadeRange - (distToListener / maxSoundRange);
			// Pitch is held at 0.55 or above, so far sounds deepen but do not drop further.
			if (sndPitch < 0.55f){
				sndPitch = 0.55f;
			}
		}
		// maxVolume caps volume from both sources, the computed fade and the value passed in
		// sndVelocity.x.
		if (sndVol > maxVolume){
			sndVol = maxVolume;
		}
			yield return new WaitForSeconds(distToEar);
		// A slot that is still playing is left alone and this sound is dropped, so more than
		// maxSounds overlapping sounds are not heard.
		if (!((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).isPlaying) {
		(sndObjects[currentSound]).transform.position = soundPos;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).ignoreListenerVolume = true;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).rolloffMode = AudioRolloffMode.Logarithmic;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).volume = sndVol * (1.0f / Time.timeScale * (1.0f - (1.0f - Time.timeScale)));
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).pitch = sndPitch * (Time.timeScale);
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).minDistance = 1.0f;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).maxDistance = 3000.0f;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).clip = soundFile;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).loop = false;
		((AudioSource)((sndObjects[currentSound]).GetComponent(typeof(AudioSource)))).Play();
		}
		currentSound = currentSound + 1;
		if(currentSound >= maxSounds){
			currentSound = 0;
		}
		}

		CameraShake(shakeAmt);
	}
	/// <summary>
	/// Shake accumulates on the camera component; zero, negative amounts or a missing component
	/// change nothing.
	/// </summary>
	public virtual void CameraShake (float shakeAmt){
		if(shakeAmt > 0 && camShakeObj != null){
			camShakeObj.cameraShake = camShakeObj.cameraShake + shakeAmt;
		}
	}
	public virtual void AddLabel (Vector3  lblPos, Vector3  lblRot, Transform  lblParent, Material  lblMaterial){
		Material mat;
		if(lblMaterial != null){
			mat = lblMaterial;
		}else{
			// Without a given material the label prefab's shared material is used.
			mat = explosionLabelObject.renderer.sharedMaterial;
		}
		// An empty slot is skipped but the cursor still advances.
		if(lblObjects[currentLabel] != null){
			lblObjects[currentLabel].renderer.material = mat;
			lblObjects[currentLabel].transform.position = lblPos;
			// Parenting to the pool root first lets position, rotation and scale be set in world
			// terms before the label moves under lblParent.
			lblObjects[currentLabel].transform.parent = lblparentobj.transform;
			lblObjects[currentLabel].transform.eulerAngles = lblObjects[currentLabel].transform.forward;
			lblObjects[currentLabel].transform.localScale = new Vector3(1, 1, 1);
			// The label's local +Z is turned to face lblRot, then pushed 0.02 units along it.
			lblObjects[currentLabel].transform.rotation = Quaternion.FromToRotation(new Vector3(0, 0, 1), lblRot);
			lblObjects[currentLabel].transform.Translate(new Vector3(0, 0, 1) * 0.02f);
			((Object_Label)lblObjects[currentLabel].gameObject.GetComponent(typeof(Object_Label))).labelParent = lblParent;
			lblObjects[currentLabel].transform.parent = lblParent;
			// A random spin about the label's own Z keeps repeated labels from looking identical.
			float randLbl = Random.Range(0f, 360f);
			Vector3 lblAngles = lblObjects[currentLabel].transform.localEulerAngles;
			lblAngles.z = randLbl;
			lblObjects[currentLabel].transform.localEulerAngles = lblAngles;
		}
		currentLabel++;
		if(currentLabel >= maxLabels){
			currentLabel = 0;
		}
	}
	public virtual void AddCartridge (Vector3  crtPos, Vector3  crtRot){
		// Clearing velocity and switching kinematic on and off resets the reused rigidbody before
		// it is moved and thrown again.
		crtObjects[currentCartridge].rigidbody.velocity = new Vector3(0, 0, 0);
		crtObjects[currentCartridge].rigidbody.isKinematic = true;
		crtObjects[currentCartridge].transform.position = crtPos;
		crtObjects[currentCartridge].transform.rotation = Quaternion.LookRotation(crtRot, Vector3.up);
		crtObjects[currentCartridge].rigidbody.isKinematic = false;
		Vector3 crtForce = crtObjects[currentCartridge].transform.forward;
		// Ejection direction is the cartridge's forward with a random upward lift of 0.7 to 0.85
		// and a small Z jitter, scaled by a force of 150 to 200.
		crtForce.y = crtForce.y + Random.Range(0.7f, 0.85f);
		crtForce.z = crtForce.z + Random.Range(-0.15f, 0.15f);
		crtObjects[currentCartridge].rigidbody.AddTorque(crtObjects[currentCartridge].transform.up * Random.Range(200f, 600f));
		crtObjects[currentCartridge].rigidbody.AddForce(crtForce * Random.Range(150f, 200f));
		currentCartridge++;
		if(currentCartridge >= maxCartridges){
			currentCartridge = 0;
		}
	}
	/// <summary>
	/// Returns a pooled object whose name matches objName, moved to objPos; objRot is not read.
	/// </summary>
	public virtual Transform AddObject (string objName, Vector3  objPos, Vector3  objRot){
		bool exists = false;
		int objIndex = -1;
		if (objectsRegistry.Length >= 1){
			for (int c=0; c<objectsRegistry.Length; c++){
				// Matching is by name against the registry, and slot names were set from the
				// prefab names in Start.
				if (objectsRegistry[c].name == objName){
					objIndex = c;
					exists = true;
				}
			}
		}
		 int startCounter;
		int returnObj = 0;
		if(exists){
			startCounter = currentObject;
			// The search starts at the cursor and wraps around; when a matching slot is found the
			// cursor jumps to it.
			for (int i=1; i<maxObjects; i++){
				if(((objObjects[startCounter]).transform).name == objName){
					currentObject = startCounter;
					break;
				}
				startCounter++;
				if(startCounter >= maxObjects){
					startCounter = 0;
				}
			}
	 		objObjects[currentObject].transform.position = objPos;
			returnObj = currentObject;
			currentObject++;
			if(currentObject >= maxObjects){
				currentObject = 0;
			}
		}
		// For an unknown name nothing moves and the cursor stays put, and slot 0 is returned as it
		// is.
		return objObjects[returnObj].transform;
	}
	/// <summary>
	/// Call once per explosion; Update drains the count over time.
	/// </summary>
	public virtual void CountExplosion (){
		concurrentExplosions++;
	}
}
