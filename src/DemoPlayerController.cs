/*
 * Drives a third-person camera and aiming rig for a gun from mouse and keyboard input, once per
 * frame in Update. Input first toggles targeting, sight and extra-zoom flags and forwards fire,
 * clear and reload requests to currentGunObject. The targeting state then eases field of view,
 * follow offsets and axis sensitivity toward preset values. The camera is then orbited around
 * cameraTarget, and while targeting, cameraTarget is turned toward the screen centre. Finally the
 * view blends onto the gun's sight object and picks up sfx_Camera_Shake movement, which must sit
 * on the same GameObject and is read every frame.
 */
using UnityEngine;

[System.Serializable]
public class DemoPlayerController : MonoBehaviour {
	
	/// <summary>
	/// When false, mouse and key input are ignored and the camera is neither moved nor turned by
	/// this script; only the field of view and follow presets are set.
	/// </summary>
	public bool isControllable = true;
	public bool isTargeting = false;
	public bool isUsingSight = false;
	public bool isFiring = false;
	public bool isExtraZoom = false;
	public Transform cameraTarget;
	public float followDistance = 5;
	public float followHeight = 1;
	public float followLat = 0;
	public float followSensitivity = 2;
	public bool reverseYAxis = true;
	public bool reverseXAxis = false;
	public Vector2 yRotationLimits = new Vector2(71.04725f, 108.0562f);
	public Vector2 axisSensitivity = new Vector2(4, 4);
	
	private bool orbitView = false;
	public float camFOV = 35;
	public float camRotation = 0;
	public float camHeight = 0;
	public float camYDamp = 0;
	public float targetDistance = 0;
	
	public float targetingSkew = 7;
	public float targetingSpeed = 5;
	
	public bool followTgt = true;
	public float tgtZeroing = 100;
	
	public float projectileVelocity = 0;
	
	/// <summary>
	/// Copied from cameraTarget each controllable frame and shifted on z by followLat; the camera
	/// orbits this point.
	/// </summary>
	public Vector3 targetPosition;
	private Quaternion targetRotation;
	
	public Object_Gun currentGunObject;
	
	private float MouseScrollDistance = 0;
	
	private Transform playerObject;
	
	private sfx_Camera_Shake sfxShake;
	
	private float projEmitTimer = 0;
	
	public float MouseRotationDistance = 0;
	public float MouseVerticalDistance = 0;
	
	private float camVRotation;
	private float firingTime = 0;
	
	private float sightingTime = 0;
	
	/// <summary>
	/// Multiplier on every target field of view: 0.5 halves the zoomed angle while isExtraZoom is
	/// on.
	/// </summary>
	private float setFOV = 1;
	
	private float forwardAmt;
	private float sidewaysAmt;
	
	private float editorSensitivity = 1;
	
	/// <summary>
	/// Seconds the Fire3 or R key has been held; zero means not held, so a press starts it at a
	/// tiny positive value.
	/// </summary>
	private float button3time = 0;
	
	/// <summary>
	/// Needs cameraTarget assigned; its pose seeds the orbit point and rotation before the first
	/// Update.
	/// </summary>
	public virtual void Start () {
		sfxShake = (sfx_Camera_Shake)gameObject.GetComponent(typeof(sfx_Camera_Shake));
		
		targetPosition = cameraTarget.position;
		targetRotation = cameraTarget.rotation;
	}
	
	public virtual void Update () {
		float lastFrameMouseRotationDistance = 0;
		float lastFrameMouseVerticalDistance = 0;
		
		if(isControllable) {
			
			// Re-read every frame so the orbit follows a moving target.
			targetPosition = cameraTarget.position;
			targetPosition.z += followLat;
			
			lastFrameMouseRotationDistance = MouseRotationDistance;
			lastFrameMouseVerticalDistance = MouseVerticalDistance;
			
			if(Input.GetButtonDown("Fire2") || Input.GetKeyDown("space")) {
				isTargeting = !isTargeting;
			}
			
			if(currentGunObject != null) {
				// A tap released before 0.4 s sets isClearing; holding to 0.4 s sets isReloading
				// at once without waiting for release. Example: press, hold 0.2 s, release gives
				// clearing; holding 0.5 s gives reload at 0.4 s, and the later release finds
				// button3time at 0, so nothing else fires.
				if(button3time > 0) button3time += Time.deltaTime;
				
				if(Input.GetButtonDown("Fire3") || Input.GetKeyDown("r")) {
					button3time = 0.000001f;
				}
				
				if(Input.GetButtonUp("Fire3") || Input.GetKeyUp("r") || button3time >= 0.4f) {
					if(button3time > 0 && button3time < 0.4f) {
						currentGunObject.isClearing = true;
					}
					
					if(button3time >= 0.4f) {
						currentGunObject.isReloading = true;
					}
					
					button3time = 0;
				}
				
			}
			
			isFiring = false;
			
			// Firing is only possible while targeting; the gun receives this value below.
			if(Input.GetAxisRaw("Fire1") != 0 && isTargeting) isFiring = true;
			else isFiring = false;
			
			if(Input.GetButtonUp("Fire1") && currentGunObject != null) {
				currentGunObject.ResetTrigger();
			}
			
			if(currentGunObject != null) {
				currentGunObject.isFiring = isFiring;
			}
			
			if(isFiring) {
				firingTime += Time.deltaTime;
				if(firingTime >= 0.001f) {
					isFiring = false;
					firingTime = 0;
				}
			}
			
			
			if(Input.GetKeyDown("s") && isTargeting) {
				isUsingSight = !isUsingSight;
			}
			
			if(Input.GetKeyDown("left shift")) {
				isExtraZoom = !isExtraZoom;
			}
			
			
			if(isExtraZoom) setFOV = 0.5f;
			else setFOV = 1;
			
			MouseRotationDistance = Input.GetAxisRaw("Mouse X");
			
			MouseVerticalDistance = Input.GetAxisRaw("Mouse Y");
			MouseScrollDistance = Input.GetAxisRaw("Mouse ScrollWheel");
			 
			// Inversion re-reads the raw axis and negates it.
			if (reverseYAxis) {
				MouseVerticalDistance = -Input.GetAxisRaw("Mouse Y");
			}
				
			if (reverseXAxis) {
				MouseRotationDistance = -Input.GetAxisRaw("Mouse X");
			}
			
		}
		
		
		// Outside player control the field of view jumps straight to 63.2 and offsets ease toward
		// a fixed framing.
		if(!isControllable) {
			camFOV = 63.2f;
			followLat = Mathf.Lerp(followLat, -0.85f, Time.deltaTime*4);
			followHeight = Mathf.Lerp(followHeight, 4.5f, Time.deltaTime*4);
			followDistance = Mathf.Lerp(followDistance, 9, Time.deltaTime*4);
			
			axisSensitivity.x = Mathf.Lerp(axisSensitivity.x, 4, Time.deltaTime*4);
			axisSensitivity.y = Mathf.Lerp(axisSensitivity.y, 10, Time.deltaTime*4);
		
			camera.fieldOfView = camFOV;
		}
		
		
		if(isTargeting) {
			Screen.lockCursor = true;
			sfxShake.cameraBreathe = 1;
			
			if(currentGunObject != null) currentGunObject.isTargeting = isTargeting;
			
			if(currentGunObject != null) currentGunObject.isUsingSight = isUsingSight;
			
			if(currentGunObject != null) {
				if(currentGunObject.sightViewObject == null) isUsingSight = false;
				
				if(currentGunObject.isClearing) isUsingSight = false;
				if(currentGunObject.isReloading) isUsingSight = false;
			}
			
			// Each Lerp moves deltaTime*4 of the remaining gap, about 6.7% per frame at 60 fps, so
			// values glide rather than snap.
			if(isUsingSight) {
				camFOV = Mathf.Lerp(camFOV, 14.5f*setFOV, Time.deltaTime*4);
				followLat = Mathf.Lerp(followLat, -0.85f, Time.deltaTime*4);
				followHeight = Mathf.Lerp(followHeight, 4.5f, Time.deltaTime*4);
				followDistance = Mathf.Lerp(followDistance, 9, Time.deltaTime*4);
				
				axisSensitivity.x = Mathf.Lerp(axisSensitivity.x, 8, Time.deltaTime*4);
				axisSensitivity.y = Mathf.Lerp(axisSensitivity.y, 8, Time.deltaTime*4);
			} else {
				camFOV = Mathf.Lerp(camFOV, 17f*setFOV, Time.deltaTime*4);
				followLat = Mathf.Lerp(followLat, -0.85f, Time.deltaTime*4);
				followHeight = Mathf.Lerp(followHeight, 4.5f, Time.deltaTime*4);
				followDistance = Mathf.Lerp(followDistance, 9, Time.deltaTime*4);
				
				axisSensitivity.x = Mathf.Lerp(axisSensitivity.x, 4, Time.deltaTime*4);
				axisSensitivity.y = Mathf.Lerp(axisSensitivity.y, 4, Time.deltaTime*4);
			}
		} else {
			// Zeroing the mouse distances here means the orbit below does not turn or rise while
			// not targeting.
			Screen.lockCursor = false;
			sfxShake.cameraBreathe = 0;
			MouseRotationDistance = 0;
			MouseVerticalDistance = 0;
			MouseScrollDistance = 0;
			
			isUsingSight = false;
			
			if(currentGunObject != null) currentGunObject.isTargeting = isTargeting;
			camFOV = Mathf.Lerp(camFOV, 35f*setFOV, Time.deltaTime*2);
			followLat = Mathf.Lerp(followLat, -0.4f, Time.deltaTime*4);
			followHeight = Mathf.Lerp(followHeight, 4, Time.deltaTime*2);
			followDistance = Mathf.Lerp(followDistance, 10, Time.deltaTime*2);
			
			axisSensitivity.x = Mathf.Lerp(axisSensitivity.x, 4, Time.deltaTime*4);
			axisSensitivity.y = Mathf.Lerp(axisSensitivity.y, 10, Time.deltaTime*4);
		}
		
		if(isControllable) {
			//Input camRotations
			camRotation = Mathf.Lerp(lastFrameMouseRotationDistance, MouseRotationDistance, Time.deltaTime*axisSensitivity.x);
				
			//Change the followDistance value based on the Scroll wheel on the mouse:
			followDistance -= MouseScrollDistance*2;
			// Each scroll unit shortens the distance by 2, kept between 4.25 and 20.
			followDistance = Mathf.Clamp(followDistance, 4.25f, 20);
			
			//Interpolate the camHeight between mouse positions.
			camHeight = Mathf.Lerp(camHeight, camHeight + MouseVerticalDistance, Time.deltaTime*axisSensitivity.y);
			// Height above the target is limited to 0.1 to 12 units.
			camHeight = Mathf.Clamp(camHeight, 0.1f, 12);
			
			//Set the target's height
			Vector3 newTargetPosition = targetPosition;
			// The look-at point sits followHeight above the orbit point, while the camera itself
			// rises by camHeight.
			newTargetPosition.y = targetPosition.y + followHeight;
				
			//Connect the target's rotation to the mouse:
			targetRotation.eulerAngles = targetRotation.eulerAngles + new Vector3(0, camRotation, 0);
			
			if(followTgt) {
				// eulerAngles.y is read in 0 to 360, so a turn that leaves 18 to 168 degrees,
				// including one wrapping below zero to about 359, is undone by subtracting the
				// same step.
				if(targetRotation.eulerAngles.y < 18) {
					targetRotation.eulerAngles = targetRotation.eulerAngles - new Vector3(0, camRotation, 0);
				}
				
				if(targetRotation.eulerAngles.y > 168) {
					targetRotation.eulerAngles = targetRotation.eulerAngles - new Vector3(0, camRotation, 0);
				}
			}
			
			//Set the position of the camera:
			transform.position = targetPosition;
			
			//Set the height of the camera based on the interpolated camHeight variable.
			transform.position = new Vector3(transform.position.x, transform.position.y + camHeight, transform.position.z);
			
			// Order matters: place at the orbit point, rotate, then move back along the rotated
			// forward axis, then look at the raised point.
			transform.eulerAngles = targetRotation.eulerAngles;
			
			//Now that the camera is rotated, you can shorter the distance between the target and the camera:
			transform.Translate(-Vector3.forward*followDistance);
			
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, transform.eulerAngles.z + Mathf.Sin(50*(Time.deltaTime*0.1f)));
			
			//Have the camera look at the target each frame.
			transform.LookAt(newTargetPosition);
			
			//Target looking based on the raycast:
			
			if(isTargeting || isFiring) {
				Vector3 bulletTgt3D = new Vector3();
				
				RaycastHit hit = new RaycastHit();
				
				Ray r = 
					camera.ScreenPointToRay(new Vector3(Screen.width*0.5f, Screen.height*0.5f, 1));
				
				if(Physics.Raycast(r, out hit, 5000)) {
					targetDistance = hit.distance;
					bulletTgt3D = hit.point;
				} else {
					targetDistance = 5000;
					bulletTgt3D = r.GetPoint(targetDistance);
				}
				
				targetDistance = 5000;
				bulletTgt3D = r.GetPoint(5000);
				
				if(followTgt) {
					// With targetDistance 5000 and targetingSkew 7 the aim point is pulled about
					// 714 units toward negative z.
					bulletTgt3D.z -= targetDistance/targetingSkew;
					
					Quaternion currentRotation = new Quaternion();
					Quaternion newFacingRotation = new Quaternion();
					
					currentRotation = cameraTarget.transform.rotation;
					// LookAt gives the full facing; Slerp then sets cameraTarget only part of the
					// way from its previous rotation, at a rate of targetingSpeed.
					cameraTarget.transform.LookAt(bulletTgt3D);
					newFacingRotation = cameraTarget.transform.rotation;
					
					cameraTarget.rotation = Quaternion.Slerp(currentRotation, newFacingRotation, Time.deltaTime*targetingSpeed);
				}
			}
			
			Vector3 newSightPos = transform.position;
			Quaternion newSightRot = transform.rotation;
			
			if(currentGunObject != null && currentGunObject.sightViewObject != null) {
				newSightPos = currentGunObject.sightViewObject.transform.position;
				newSightRot = currentGunObject.sightViewObject.transform.rotation;
			}
			
			
			// sightingTime ramps between 0 and 1 at one unit per second.
			if(isUsingSight) {
				sightingTime += Time.deltaTime;
				if(sightingTime > 1) sightingTime = 1;
			} else {
				sightingTime -= Time.deltaTime;
				if(sightingTime < 0) sightingTime = 0;
			}
			
			
			// Lerp caps its factor at 1, so the camera reaches the sight pose after 0.25 s of
			// sighting; with no sight object it stays where it is.
			transform.position = Vector3.Lerp(transform.position, newSightPos, sightingTime*4);
			transform.rotation = Quaternion.Lerp(transform.rotation, newSightRot, sightingTime*4);
			
		}
		
		//FOV lock!
		
		if(isControllable) {
			// Shake is added after all placement so it is not overwritten, and is left out while
			// looking through the sight.
			camera.fieldOfView = camFOV; 
			if(sfxShake != null && !isUsingSight) {
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x + sfxShake.movement.x, transform.localEulerAngles.y, transform.localEulerAngles.z);
				transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y + sfxShake.movement.y, transform.localEulerAngles.z);
			}
		}
	}
}
