/*
 * Drives a demo scene through a fixed immediate-mode GUI: an intro screen (section 0) and numbered
 * sections that each spawn their own prefab, reset the gun and show instructions. Navigation
 * buttons in OnGUI only write demoSection and start a fade-out. Update waits for that fade-out to
 * finish, then calls SetScene and starts a fade-in, and clicks are accepted only while neither
 * fade runs. Update also re-reads the current gun each frame, averages a frame-rate readout, swaps
 * to a far camera with F in section 2 and eases the time scale with Q through SlowTime. Section 1
 * is a seven-step tutorial whose progress flags are latched inside OnGUI from the gun's state.
 */
using System;
using UnityEngine;

[Serializable]
public class demo_UI : MonoBehaviour
{
	/// <summary>
	/// Section asked for by the GUI; Update copies it to currDemoSection once a fade-out has
	/// finished. 0 is the intro.
	/// </summary>
	public int demoSection;

	public bool showGUI = true;

	public bool showCoords;

	public GUISkin demoGUI;

	public Texture2D tex_box;

	public Texture2D tex_arrowr;

	public Texture2D tex_arrowl;

	public Texture2D tex_fade;

	public Texture2D tex_arrow_down;

	public Texture2D tex_arrow_up;

	public Texture2D tex_guiBottom;

	public Texture2D tex_introbg;

	public Texture2D tex_introbt1;

	public Texture2D tex_introbt2;

	public Texture2D tex_round;

	public Texture2D tex_roundTracer;

	public Texture2D tex_weapAK;

	public Texture2D tex_modeSingle;

	public Texture2D tex_modeBurst;

	public Texture2D tex_modeAuto;

	public Texture2D tex_mag1;

	public Texture2D tex_mag2;

	public Texture2D tex_mag3;

	/// <summary>
	/// Upper bound for the right arrow. With 5, pressing right on section 4 gives 5, which wraps to
	/// 0, so section 5 is reached from the intro's second button.
	/// </summary>
	public int maxSections = 5;

	/// <summary>
	/// Indexed by section number 1 to 5 in SetScene, so it needs at least six entries; entry 0 is
	/// not read here.
	/// </summary>
	public Transform[] spawnObjects;

	public float gunAccuracy = 1f;

	public Transform gunObject;

	public Transform farCameraObject;

	private GameObject explosionModule;

	private Explosion_Controller explosionControl;

	private GameObject gameobj;

	private GameObject mainCameraObject;

	private DemoPlayerController camControl;

	private Object_Gun gunComponent;

	private GameObject fpsTextObj;

	/// <summary>
	/// Length in seconds of each frame-rate averaging window; timeleft counts down from it while
	/// accum and frames collect samples.
	/// </summary>
	private float updateInterval = 0.3f;

	private string GuiMsg = "---";

	private float accum;

	private int frames;

	private float timeleft;

	private Color ColorOrange = new Color(0.925f, 0.447f, 0.0823f, 1f);

	public bool isFadeIn = true;

	public bool isFadeOut;

	/// <summary>
	/// fadeAmount is the alpha of the black overlay drawn last in OnGUI: 1 hides the scene and 0
	/// shows it; fadeTarget is the value it eases toward.
	/// </summary>
	private float fadeTarget = 1f;

	private float fadeAmount = 1f;

	/// <summary>
	/// Starts at -1 so it differs from demoSection 0 and an early Update calls SetScene(0).
	/// </summary>
	private int currDemoSection = -1;

	private bool buttonsActive;

	private bool changeTimeScale;

	/// <summary>
	/// Target for SlowTime. Q switches it between 0.2 and 1.1; both lie beyond SlowTime's clamps of
	/// 0.21 and 1, so the easing crosses a clamp and stops there.
	/// </summary>
	public float timeTgt = 1.1f;

	public float timesc = 1f;

	/// <summary>
	/// Easing speed for SlowTime; it becomes 2 once slow motion is reached and 10 once normal speed
	/// is back, so the next transition runs at that speed.
	/// </summary>
	public float timeCompression = 5f;

	private Texture2D sightTex;

	/// <summary>
	/// Seconds since the section began or since the last tutorial step was met; OnGUI delays hints
	/// until it passes 3, 5 or 10.
	/// </summary>
	private float demoTimer;

	/// <summary>
	/// Progress flags for tutorial 1, latched in order in OnGUI: each is set only after the one
	/// before it.
	/// </summary>
	private bool hasReloaded;

	private bool hasChambered;

	private bool hasAimed;

	private bool hasFired;

	private bool hasClearedJam;

	private bool hasChangedMode;

	private bool hasChangedMagazine;

	private int demoNumBullets;

	/// <summary>
	/// Root of each section's spawned prefab; SetScene destroys any that exist before spawning the
	/// one for the new section.
	/// </summary>
	private Transform sceneObjects01;

	private Transform sceneObjects02;

	private Transform sceneObjects03;

	private Transform sceneObjects04;

	private Transform sceneObjects05;

	public virtual void Start()
	{
		// The controller, main camera and player controller found here are used without null
		// checks in Update, SetScene and PlaySound.
		explosionModule = GameObject.Find("EXPLOSION_Module");
		explosionControl = (Explosion_Controller)explosionModule.GetComponent(typeof(Explosion_Controller));
		gameobj = GameObject.Find("_GAME");
		mainCameraObject = Camera.main.gameObject;
		camControl = (DemoPlayerController)mainCameraObject.GetComponent("DemoPlayerController");
		fpsTextObj = GameObject.Find("label_fps");
		// isFadeIn is also true by default, so the first Update clears isFadeOut inside the
		// fade-in branch, and the next Update loads section 0 while the overlay is already fading
		// from black.
		isFadeOut = true;
		fadeAmount = 1f;
		fadeTarget = 1f;
	}

	public virtual void Update()
	{
		// Re-read every frame so SetScene and OnGUI act on whatever gun the player controller
		// currently holds.
		gunObject = camControl.currentGunObject.transform;
		gunComponent = (Object_Gun)gunObject.gameObject.GetComponent(typeof(Object_Gun));
		demoTimer += Time.deltaTime;
		if (Input.GetKeyDown("f") && currDemoSection == 2)
		{
			// Holding F in section 2 raises the far camera above the main view and points the
			// explosion controller's audioListenerObject at it; releasing F restores the main
			// camera. In other sections F does nothing here.
			farCameraObject.camera.depth = 2;
			explosionControl.audioListenerObject = farCameraObject.transform;
			farCameraObject.camera.enabled = true;
		}
		if (Input.GetKeyUp("f") && currDemoSection == 2)
		{
			farCameraObject.camera.depth = -1;
			explosionControl.audioListenerObject = mainCameraObject.transform;
			farCameraObject.camera.enabled = false;
			mainCameraObject.camera.enabled = true;
		}
		// Q toggles the target between 0.2 and 1.1 and restarts the easing; if timeTgt holds any
		// other value the target is left unchanged. Q is ignored on the intro.
		if (Input.GetKeyUp("q") && currDemoSection > 0)
		{
			changeTimeScale = true;
			if (timeTgt == 0.2f)
			{
				timeTgt = 1.1f;
			}
			else if (timeTgt == 1.1f)
			{
				timeTgt = 0.2f;
			}
		}
		if (changeTimeScale)
		{
			SlowTime();
		}
		timesc = Time.timeScale;
		timeleft -= Time.deltaTime;
		// Sums Time.timeScale / Time.deltaTime each frame; when the window expires the mean over
		// its frames is shown, e.g. three frames adding 50, 50 and 62 give FPS:54.
		accum += Time.timeScale / Time.deltaTime;
		frames++;
		if (!(timeleft > 0f))
		{
			GuiMsg = "FPS:" + (accum / (float)frames).ToString("f0");
			timeleft = updateInterval;
			accum = 0f;
			frames = 0;
		}
		// Clicks are accepted only while neither fade runs, so a section cannot be requested
		// mid-fade.
		if (!isFadeOut && !isFadeIn)
		{
			buttonsActive = true;
		}
		else
		{
			buttonsActive = false;
		}
		// A requested change waits for the fade-out to finish, so the old section is swapped out
		// while the screen is black.
		if (currDemoSection != demoSection && !isFadeOut)
		{
			currDemoSection = demoSection;
			SetScene(currDemoSection);
			isFadeIn = true;
			buttonsActive = false;
		}
		if (isFadeIn)
		{
			isFadeOut = false;
			fadeTarget = 0f;
			// Eases toward clear at rate 1.75 and snaps to 0 once at or below 0.05; the fade-out
			// below eases faster, at 4, and snaps to 1 at 0.95.
			fadeAmount = Mathf.Lerp(fadeAmount, fadeTarget, Time.deltaTime * 1.75f);
			if (!(fadeAmount > 0.05f))
			{
				fadeAmount = 0f;
				isFadeIn = false;
			}
		}
		if (isFadeOut)
		{
			isFadeIn = false;
			fadeTarget = 1f;
			fadeAmount = Mathf.Lerp(fadeAmount, fadeTarget, Time.deltaTime * 4f);
			if (!(fadeAmount < 0.95f))
			{
				fadeAmount = 1f;
				isFadeOut = false;
			}
		}
	}

	/// <summary>
	/// Eases Time.timeScale toward timeTgt by a deltaTime-scaled step until a clamp is hit.
	/// Example: from 1 with target 0.2 the scale falls until below 0.21, is pinned at 0.21 and
	/// timeCompression becomes 2; toggling to 1.1 it rises until past 1, is pinned at 1 and the
	/// factor becomes 10.
	/// </summary>
	public virtual void SlowTime()
	{
		changeTimeScale = true;
		Time.timeScale = Mathf.Lerp(Time.timeScale, timeTgt, Time.deltaTime * timeCompression);
		if (!(Time.timeScale >= 0.21f))
		{
			changeTimeScale = false;
			Time.timeScale = 0.21f;
			timeCompression = 2f;
		}
		if (!(Time.timeScale <= 1f))
		{
			changeTimeScale = false;
			Time.timeScale = 1f;
			timeCompression = 10f;
		}
	}

	/// <summary>
	/// Clears every spawned section root, sets camera and character for intro or play, then applies
	/// per-section gun state and spawns that section's prefab at the origin. Resetting demoTimer
	/// makes timed hints count from the section's start.
	/// </summary>
	public virtual void SetScene(int sceneNum)
	{
		demoTimer = 0f;
		if (sceneObjects01 != null)
		{
			UnityEngine.Object.Destroy(sceneObjects01.gameObject);
		}
		if (sceneObjects02 != null)
		{
			UnityEngine.Object.Destroy(sceneObjects02.gameObject);
		}
		if (sceneObjects03 != null)
		{
			UnityEngine.Object.Destroy(sceneObjects03.gameObject);
		}
		if (sceneObjects04 != null)
		{
			UnityEngine.Object.Destroy(sceneObjects04.gameObject);
		}
		if (sceneObjects05 != null)
		{
			UnityEngine.Object.Destroy(sceneObjects05.gameObject);
		}
		if (sceneNum == 0)
		{
			// The intro restores normal speed, locks player control, puts the character in its
			// intro state and places the camera at a fixed pose.
			Time.timeScale = 1f;
			camControl.isControllable = false;
			((demo_characterAnimation)camControl.cameraTarget.gameObject.GetComponent(typeof(demo_characterAnimation))).isIntro = true;
			camControl.cameraTarget.eulerAngles = new Vector3(camControl.cameraTarget.eulerAngles.x, 310f, camControl.cameraTarget.eulerAngles.z);
			camControl.transform.position = new Vector3(-2.27f, 3.69f, 8.72f);
			camControl.transform.eulerAngles = new Vector3(357.07f, 115f, 0.7f);
		}
		else
		{
			// Any playable section hands control back and turns the character to yaw 90.
			camControl.isControllable = true;
			((demo_characterAnimation)camControl.cameraTarget.gameObject.GetComponent(typeof(demo_characterAnimation))).isIntro = false;
			camControl.cameraTarget.eulerAngles = new Vector3(camControl.cameraTarget.eulerAngles.x, 90f, camControl.cameraTarget.eulerAngles.z);
		}
		// Section 1 starts with an empty gun of the first magazine type and no chambered round, so
		// the tutorial begins at the reload step. All step flags are cleared as well.
		if (sceneNum == 1)
		{
			gunComponent.ammoIsChambered = false;
			gunComponent.magazineRounds = 0;
			gunComponent.currentMagazine = 0;
			gunComponent.currentFiringMode = 0;
			hasReloaded = false;
			hasChambered = false;
			hasAimed = false;
			hasFired = false;
			hasClearedJam = false;
			hasChangedMode = false;
			hasChangedMagazine = false;
			if (sceneObjects01 == null)
			{
				sceneObjects01 = (Transform)UnityEngine.Object.Instantiate(spawnObjects[1], new Vector3(0f, 0f, 0f), Quaternion.identity);
			}
		}
		if (sceneNum == 2)
		{
			// Section 2 loads magazine index 2 with 30 rounds; section 3 below refills 30 rounds
			// and selects firing mode 0.
			gunComponent.currentMagazine = 2;
			gunComponent.magazineRounds = 30;
			if (sceneObjects02 == null)
			{
				sceneObjects02 = (Transform)UnityEngine.Object.Instantiate(spawnObjects[2], new Vector3(0f, 0f, 0f), Quaternion.identity);
			}
		}
		if (sceneNum == 3)
		{
			gunComponent.magazineRounds = 30;
			gunComponent.currentFiringMode = 0;
			if (sceneObjects03 == null)
			{
				sceneObjects03 = (Transform)UnityEngine.Object.Instantiate(spawnObjects[3], new Vector3(0f, 0f, 0f), Quaternion.identity);
			}
		}
		if (sceneNum == 4 && sceneObjects04 == null)
		{
			sceneObjects04 = (Transform)UnityEngine.Object.Instantiate(spawnObjects[4], new Vector3(0f, 0f, 0f), Quaternion.identity);
		}
		if (sceneNum == 5 && sceneObjects05 == null)
		{
			sceneObjects05 = (Transform)UnityEngine.Object.Instantiate(spawnObjects[5], new Vector3(0f, 0f, 0f), Quaternion.identity);
		}
	}

	public virtual void OnGUI()
	{
		// When hidden, nothing is drawn, including the fade overlay.
		if (!showGUI)
		{
			return;
		}
		if (demoGUI != null)
		{
			GUI.skin = demoGUI;
		}
		if (showCoords)
		{
			GUI.color = new Color(0f, 0f, 0f, 1f);
			// Input.mousePosition counts y from the bottom and GUI counts from the top, so y is
			// flipped to place the readout beside the cursor.
			Rect position = new Rect(Input.mousePosition.x + 10f, (float)Screen.height - Input.mousePosition.y - 10f, 150f, 30f);
			GUI.Label(position, ":" + Input.mousePosition.x.ToString() + "," + ((float)Screen.height - Input.mousePosition.y).ToString());
		}
		GUI.color = ColorOrange;
		// Rectangles below are fixed pixel positions in a 960 by 600 layout; only the fade overlay
		// uses the real screen size.
		GUI.Label(new Rect(880f, 6f, 150f, 30f), GuiMsg);
		GUI.color = new Color(0.4f, 0.4f, 0.57f, 1f);
		GUI.Label(new Rect(20f, 0f, 150f, 30f), "ver 1.12");
		if (currDemoSection == 0)
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.DrawTexture(new Rect(0f, 0f, 960f, 600f), tex_introbg, ScaleMode.StretchToFill, true, 1f);
			// Zero alpha makes the following buttons invisible, so clicks land on the intro
			// artwork; the first goes to section 1, the second to section 5.
			GUI.color = new Color(1f, 1f, 1f, 0f);
			if (buttonsActive && GUI.Button(new Rect(40f, 505f, 204f, 54f), string.Empty))
			{
				demoSection = 1;
				isFadeOut = true;
			}
			if (buttonsActive && GUI.Button(new Rect(285f, 505f, 293f, 54f), string.Empty))
			{
				demoSection = 5;
				isFadeOut = true;
			}
		}
		if (currDemoSection > 0)
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.DrawTexture(new Rect(0f, 15f, 960f, 106f), tex_box, ScaleMode.StretchToFill, true, 1f);
		}
		if (currDemoSection > 0)
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			if (tex_arrowl != null)
			{
				GUI.DrawTexture(new Rect(255f, 38f, 58f, 58f), tex_arrowl, ScaleMode.StretchToFill, true, 1f);
			}
			GUI.color = new Color(1f, 1f, 1f, 0f);
			if (buttonsActive && GUI.Button(new Rect(255f, 38f, 58f, 58f), string.Empty))
			{
				// Left arrow steps back and stops at the intro; a fade-out starts only if the
				// section really changes.
				demoSection--;
				if (demoSection < 0)
				{
					demoSection = 0;
				}
				if (demoSection != currDemoSection)
				{
					isFadeOut = true;
				}
			}
		}
		if (currDemoSection < maxSections && currDemoSection > 0)
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			if (tex_arrowr != null)
			{
				GUI.DrawTexture(new Rect(890f, 38f, 58f, 58f), tex_arrowr, ScaleMode.StretchToFill, true, 1f);
			}
			GUI.color = new Color(1f, 1f, 1f, 0f);
			if (buttonsActive && GUI.Button(new Rect(890f, 38f, 58f, 58f), string.Empty))
			{
				demoSection++;
				if (demoSection >= maxSections)
				{
					demoSection = 0;
				}
				if (demoSection > maxSections - 1)
				{
					demoSection = maxSections - 1;
				}
				if (demoSection != currDemoSection)
				{
					isFadeOut = true;
				}
			}
		}
		if (currDemoSection == 1)
		{
			GUI.color = new Color(0.4f, 0f, 0f, 1f);
			GUI.Label(new Rect(330f, 35f, 700f, 30f), "TUTORIAL 1 - FIREARM HANDLING");
			GUI.color = new Color(0.5f, 0.1f, 0.1f, 0.7f);
			GUI.Label(new Rect(330f, 55f, 550f, 100f), "Many aspects of real firearms are simulated in Tatakai, including magazine loading, bolt management and  periodic jamming, as well as variable rate-of-fire.");
			// Tutorial progress is read from the gun on each GUI call; because each flag needs the
			// one before it, firing before aiming does not count.
			if (gunComponent.isReloading)
			{
				hasReloaded = true;
			}
			if (hasReloaded && gunComponent.ammoIsChambered)
			{
				hasChambered = true;
			}
			if (hasChambered && gunComponent.isTargeting)
			{
				hasAimed = true;
			}
			if (hasAimed && !hasFired && gunComponent.isFiring)
			{
				hasFired = true;
				demoTimer = 0f;
			}
			// Three seconds after the first shot a jam is forced if none has happened, so step 5
			// can be shown.
			if (hasFired && !hasClearedJam && !gunComponent.gunIsJammed && !(demoTimer <= 3f))
			{
				gunComponent.gunIsJammed = true;
			}
			if (hasFired && !hasClearedJam && gunComponent.gunIsJammed && gunComponent.isClearing)
			{
				hasClearedJam = true;
				demoTimer = 0f;
			}
			if (hasClearedJam && !hasChangedMode && gunComponent.currentFiringMode != 0)
			{
				hasChangedMode = true;
				demoTimer = 0f;
			}
			if (hasChangedMode && !hasChangedMagazine && gunComponent.currentMagazine != 0)
			{
				hasChangedMagazine = true;
				demoTimer = 0f;
			}
			// While the jam step is pending the jam rate is raised to 0.08; otherwise it is
			// 0.0005.
			if (hasFired && !hasClearedJam)
			{
				gunComponent.gunJamRate = 0.08f;
			}
			else
			{
				gunComponent.gunJamRate = 0.0005f;
			}
			GUI.color = new Color(1f, 1f, 1f, 1f);
			// Counts the chambered round too, so 29 in the magazine plus one chambered gives 30.
			int rounds = gunComponent.magazineRounds;
			if (gunComponent.ammoIsChambered)
			{
				rounds++;
			}
			if (!hasReloaded && !(demoTimer <= 3f))
			{
				// Button results are ignored here, so these act as styled hint boxes, not
				// controls.
				GUI.Button(new Rect(460f, 415f, 90f, 22f), "STEP 1 of 7");
				GUI.Button(new Rect(460f, 440f, 250f, 50f), "Your Gun is empty, reload it by holding down the middle mouse button for 1/2 a second.");
			}
			if (!hasReloaded || rounds == 0)
			{
				// PingPong bobs the hint and its arrow between 0 and 5 pixels.
				GUI.Button(new Rect(550f, 500f + Mathf.PingPong(Time.time * 10f, 5f), 80f, 25f), "reload gun");
				GUI.DrawTexture(new Rect(578f, 521f + Mathf.PingPong(Time.time * 10f, 5f), 23f, 19f), tex_arrow_down, ScaleMode.StretchToFill, true, 1f);
			}
			if (hasReloaded && !hasChambered && !gunComponent.isReloading)
			{
				GUI.Button(new Rect(320f, 415f, 90f, 22f), "STEP 2 of 7");
				GUI.Button(new Rect(320f, 440f, 300f, 50f), "Your gun is loaded, but you haven't chambered a round! Press the middle mouse button quickly to cycle the bolt and seat a round in the chamber.");
			}
			if (hasReloaded && rounds > 0 && !gunComponent.ammoIsChambered)
			{
				GUI.Button(new Rect(402f, 500f + Mathf.PingPong(Time.time * 10f, 5f), 120f, 25f), "chamber a round");
				GUI.DrawTexture(new Rect(448f, 521f + Mathf.PingPong(Time.time * 10f, 5f), 23f, 19f), tex_arrow_down, ScaleMode.StretchToFill, true, 1f);
			}
			if (hasChambered && !hasAimed && gunComponent.ammoIsChambered)
			{
				GUI.Button(new Rect(340f, 415f, 90f, 22f), "STEP 3 of 7");
				GUI.Button(new Rect(340f, 440f, 250f, 50f), "You are ready to fire, press the right mouse button to aim.");
			}
			if (hasAimed && !hasFired)
			{
				GUI.Button(new Rect(340f, 415f, 90f, 22f), "STEP 4 of 7");
				GUI.Button(new Rect(340f, 440f, 250f, 50f), "Now aim at the Target and press the left mouse button to fire.");
			}
			if (hasFired && !hasClearedJam && gunComponent.gunIsJammed)
			{
				GUI.Button(new Rect(340f, 415f, 90f, 22f), "STEP 5 of 7");
				GUI.Button(new Rect(340f, 440f, 250f, 50f), "Your Gun is jammed press the middle mouse button to cycle the bolt and clear the jam.");
			}
			if (gunComponent.gunIsJammed)
			{
				GUI.Button(new Rect(414f, 500f + Mathf.PingPong(Time.time * 10f, 5f), 90f, 25f), "clear the jam");
				GUI.DrawTexture(new Rect(448f, 521f + Mathf.PingPong(Time.time * 10f, 5f), 23f, 19f), tex_arrow_down, ScaleMode.StretchToFill, true, 1f);
			}
			// Steps 6 and 7 appear 3 seconds after the prior step, because demoTimer was reset
			// when that step was met; the next-tutorial hint waits 5 seconds.
			if (hasClearedJam && !(demoTimer <= 3f) && !hasChangedMode)
			{
				GUI.Button(new Rect(160f, 385f, 90f, 22f), "STEP 6 of 7");
				GUI.Button(new Rect(160f, 410f, 225f, 50f), "Multiple Firing Modes are available.  click the icon below to cycle through the available firing modes.");
				GUI.Button(new Rect(204f, 470f + Mathf.PingPong(Time.time * 10f, 5f), 115f, 25f), "cycle firing mode");
				GUI.DrawTexture(new Rect(248f, 491f + Mathf.PingPong(Time.time * 10f, 5f), 23f, 19f), tex_arrow_down, ScaleMode.StretchToFill, true, 1f);
			}
			if (hasChangedMode && !(demoTimer <= 3f) && !hasChangedMagazine)
			{
				GUI.Button(new Rect(240f, 385f, 90f, 22f), "STEP 7 of 7");
				GUI.Button(new Rect(240f, 410f, 300f, 50f), "a magazine's ammunition type and sequence can be customized.  click the icon below to load a different type of magazine.");
				GUI.Button(new Rect(325f, 470f + Mathf.PingPong(Time.time * 10f, 5f), 135f, 25f), "cycle magazine type");
				GUI.DrawTexture(new Rect(382f, 491f + Mathf.PingPong(Time.time * 10f, 5f), 23f, 19f), tex_arrow_down, ScaleMode.StretchToFill, true, 1f);
			}
			if (hasChangedMagazine && !(demoTimer <= 5f))
			{
				GUI.Button(new Rect(860f, 110f + Mathf.PingPong(Time.time * 10f, 5f), 90f, 25f), "Next Tutorial");
				GUI.DrawTexture(new Rect(897f, 94f + Mathf.PingPong(Time.time * 10f, 5f), 23f, 19f), tex_arrow_up, ScaleMode.StretchToFill, true, 1f);
			}
		}
		if (currDemoSection == 2)
		{
			GUI.color = new Color(0.4f, 0f, 0f, 1f);
			GUI.Label(new Rect(330f, 35f, 700f, 30f), "TUTORIAL 2 - SOUND MORPHING");
			GUI.color = new Color(0.5f, 0.1f, 0.1f, 0.7f);
			GUI.Label(new Rect(330f, 55f, 550f, 100f), "Tatakai simulates speed-of-sound and doppler effects by automatically changing volume, pitch, and delay over distance.");
		}
		if (currDemoSection == 2 && !(demoTimer <= 3f))
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.Button(new Rect(435f, 410f, 300f, 70f), "Target and destroy the objects in the distance. Notice how the sound volume changes as you switch between the near view and far view.");
			GUI.Button(new Rect(310f, 410f, 115f, 70f), "hold the F key to cycle between near and far view as you shoot.");
		}
		if (currDemoSection == 3)
		{
			GUI.color = new Color(0.4f, 0f, 0f, 1f);
			GUI.Label(new Rect(330f, 35f, 700f, 30f), "TUTORIAL 3 - EXPLOSION EFFECTS");
			GUI.color = new Color(0.5f, 0.1f, 0.1f, 0.7f);
			GUI.Label(new Rect(330f, 55f, 550f, 100f), "Tatakai utilizes a component based system in order to create complex explosion effects. A range of smaller effects can be combined to create a large and complex explosive system.");
		}
		if (currDemoSection == 3 && !(demoTimer <= 3f))
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.Button(new Rect(285f, 430f, 400f, 40f), "Shoot the barrels from left to right and see how different small effects can combine to create one complete explosion effect.");
		}
		if (currDemoSection == 3 && !(demoTimer <= 10f))
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.Button(new Rect(285f, 480f, 400f, 40f), "The barrel on the far right shows all these explosive effects combined into one.");
		}
		if (currDemoSection == 4)
		{
			GUI.color = new Color(0.4f, 0f, 0f, 1f);
			GUI.Label(new Rect(330f, 35f, 700f, 30f), "TUTORIAL 4 - CHAIN REACTIONS");
			GUI.color = new Color(0.5f, 0.1f, 0.1f, 0.7f);
			GUI.Label(new Rect(330f, 55f, 550f, 100f), "Explosions can implement external actions, such as shrapnel, force physics, and local detonations... allowing you to combine multiple explosions into giant chain-reactions.");
		}
		if (currDemoSection == 5)
		{
			GUI.color = new Color(0.4f, 0f, 0f, 1f);
			GUI.Label(new Rect(330f, 35f, 700f, 30f), "GUN RANGE: FREE SHOOT");
			GUI.color = new Color(0.5f, 0.1f, 0.1f, 0.7f);
			GUI.Label(new Rect(330f, 55f, 550f, 100f), "See all the different aspects of Tatakai in practice on the shooting range.");
		}
		if (currDemoSection > 0)
		{
			GUI.color = new Color(1f, 1f, 1f, 1f);
			GUI.DrawTexture(new Rect(0f, 401f, 960f, 199f), tex_guiBottom, ScaleMode.StretchToFill, true, 1f);
			if (gunComponent != null)
			{
				if (gunComponent.gunIsJammed)
				{
					GUI.color = ColorOrange;
					GUI.Label(new Rect(443f, 211f, 150f, 30f), "GUN IS JAMMED");
				}
				GUI.color = new Color(1f, 1f, 1f, 1f);
				if (gunComponent.label == "AK47")
				{
					GUI.DrawTexture(new Rect(10f, 532f, 165f, 62f), tex_weapAK, ScaleMode.StretchToFill, true, 1f);
				}
				GUI.color = new Color(1f, 1f, 1f, 1f);
				// An entry of 1 shows the single icon, above 1 the burst icon with that count, and
				// 0 the automatic icon; other values draw no icon.
				if (gunComponent.firingModes[gunComponent.currentFiringMode] == 1)
				{
					GUI.DrawTexture(new Rect(215f, 532f, 101f, 62f), tex_modeSingle, ScaleMode.StretchToFill, true, 1f);
					GUI.Label(new Rect(285f, 528f, 150f, 30f), "x " + gunComponent.firingModes[gunComponent.currentFiringMode]);
				}
				else if (gunComponent.firingModes[gunComponent.currentFiringMode] > 1)
				{
					GUI.DrawTexture(new Rect(215f, 532f, 101f, 62f), tex_modeBurst, ScaleMode.StretchToFill, true, 1f);
					GUI.Label(new Rect(285f, 528f, 150f, 30f), "x " + gunComponent.firingModes[gunComponent.currentFiringMode]);
				}
				else if (gunComponent.firingModes[gunComponent.currentFiringMode] == 0)
				{
					GUI.DrawTexture(new Rect(215f, 532f, 101f, 62f), tex_modeAuto, ScaleMode.StretchToFill, true, 1f);
					GUI.Label(new Rect(285f, 528f, 150f, 30f), "auto");
				}
				GUI.color = new Color(1f, 1f, 1f, 0f);
				// Invisible button over the mode icon advances currentFiringMode and wraps to 0
				// after the last entry of firingModes.
				if (buttonsActive && GUI.Button(new Rect(215f, 532f, 101f, 62f), string.Empty))
				{
					gunComponent.currentFiringMode++;
					if (gunComponent.currentFiringMode > gunComponent.firingModes.Length - 1)
					{
						gunComponent.currentFiringMode = 0;
					}
				}
				GUI.color = new Color(1f, 1f, 1f, 1f);
				if (gunComponent.currentMagazine == 0)
				{
					GUI.DrawTexture(new Rect(338f, 532f, 111f, 62f), tex_mag1, ScaleMode.StretchToFill, true, 1f);
				}
				else if (gunComponent.currentMagazine == 1)
				{
					GUI.DrawTexture(new Rect(338f, 532f, 111f, 62f), tex_mag2, ScaleMode.StretchToFill, true, 1f);
				}
				else if (gunComponent.currentMagazine == 2)
				{
					GUI.DrawTexture(new Rect(338f, 532f, 111f, 62f), tex_mag3, ScaleMode.StretchToFill, true, 1f);
				}
				GUI.color = new Color(1f, 1f, 1f, 0f);
				// Cycling the magazine wraps at magazineLoading.Length and sets isReloading, which
				// tutorial 1 also counts as its reload step; icons exist only for indexes 0 to 2.
				if (buttonsActive && GUI.Button(new Rect(338f, 532f, 111f, 62f), string.Empty))
				{
					gunComponent.currentMagazine++;
					if (gunComponent.currentMagazine > gunComponent.magazineLoading.Length - 1)
					{
						gunComponent.currentMagazine = 0;
					}
					gunComponent.isReloading = true;
				}
				// At most 30 icons are drawn; icon i is dimmed when i exceeds the rounds in the
				// magazine. The chambered round at x 455 turns orange while jammed, and magazine
				// icons start at x 469.
				int roundIcons = Mathf.Clamp(gunComponent.magazineCapacity, 0, 30);
				int i = 1;
				int loadedRounds = 0;
				for (; i <= roundIcons; i++)
				{
					GUI.color = new Color(1f, 1f, 1f, 0.8f);
					loadedRounds = gunComponent.magazineRounds;
					if (loadedRounds < i)
					{
						GUI.color = new Color(1f, 1f, 1f, 0.25f);
					}
					if (gunComponent.gunIsJammed)
					{
						GUI.color = ColorOrange;
					}
					if (gunComponent.ammoIsChambered)
					{
						GUI.DrawTexture(new Rect(455f, 550f, 8f, 36f), tex_round, ScaleMode.StretchToFill, true, 1f);
					}
					GUI.color = new Color(1f, 1f, 1f, 0.8f);
					if (loadedRounds < i)
					{
						GUI.color = new Color(1f, 1f, 1f, 0.25f);
					}
					GUI.DrawTexture(new Rect((float)(460 + 9 * i), 550f, 8f, 36f), tex_round, ScaleMode.StretchToFill, true, 1f);
				}
				GUI.color = new Color(1f, 1f, 1f, 1f);
				// If the loop did not run, because magazineCapacity is 0 or less, loadedRounds is
				// still 0 and the count shows only the chambered round.
				if (gunComponent.ammoIsChambered)
				{
					loadedRounds++;
				}
				// After the loop, i equals roundIcons + 1, so the count label sits just past the last
				// icon. For example, with 30 rounds it is at x = 744.
				GUI.Label(new Rect((float)(465 + 9 * i), 570f, 60f, 20f), "x " + loadedRounds);
			}
		}
		if (tex_fade != null)
		{
			// Drawn last so the black overlay covers the whole GUI and scene at alpha fadeAmount.
			GUI.color = new Color(0f, 0f, 0f, fadeAmount);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), tex_fade, ScaleMode.StretchToFill, true, 1f);
		}
	}

	/// <summary>
	/// Plays a clip by starting the explosion controller's AddSound coroutine at the main camera's
	/// position; the coroutine runs on this component.
	/// </summary>
	public virtual void PlaySound(AudioClip soundfile)
	{
		StartCoroutine(explosionControl.AddSound(true, 0f, mainCameraObject.transform.position, new Vector3(1f, 1f, 0f), soundfile, 0f));
	}
}
