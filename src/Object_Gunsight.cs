/*
 * Places a sight marker each frame where the player is aiming, and shows it only while the linked
 * Object_Gun is targeting or firing and not using its sight. Base mode puts it 500 units down the
 * screen-center ray. Rear and forward modes put it 30 units out and shift it by offsetDirection,
 * scaled by the gun's gunAccuracy when Explosion_Controller's useAdvancedSighting is on. Forward
 * mode also pushes it by a mouse-movement value that decays over time.
 */
using UnityEngine;

[System.Serializable]
public enum gunsightPosition
{
    @base,
    rear,
    forward
}

[System.Serializable]
public class Object_Gunsight : MonoBehaviour
{
    
    
    public gunsightPosition setGunsightPosition;
    
    public float offsetAmount = 0.0F;
    
    /// <summary>
    /// Local x and y placed on the sight in rear and forward modes, multiplied by gunAccuracy under
    /// advanced sighting.
    /// </summary>
    public Vector2 offsetDirection = new Vector2(0.0F, 0.0F);
    
    /// <summary>
    /// Clamped to 0 to 1 each frame and written to the material's _Brightness value.
    /// </summary>
    public float brightness = 1;
    
    public float gunsightSize = 4.0F;
    
    public float gunAccuracy = 1.0F;
    
    public Transform gunObject;
    
    private GameObject gameobj;
    
    private GameObject camobj;
    
    private GameObject explosionModule;
    
    private Explosion_Controller explosionControl;
    
    private Object_Gun gunComponent;
    
    private bool useAdvancedSighting = true;
    
    private Texture2D sightTex;
    
    private float lastXPosition = 0.0F;
    
    private float lastYPosition = 0.0F;
    
    /// <summary>
    /// Sum of recent mouse movement, capped at 4 and decaying toward 0; used only as a push
    /// distance in forward mode.
    /// </summary>
    private float accuracyClock = 0.0F;
    
    public virtual void Start()
    {
        gameobj = GameObject.Find("_GAME");
        explosionModule = GameObject.Find("EXPLOSION_Module");
        explosionControl = ((Explosion_Controller)(explosionModule.GetComponent(typeof(Explosion_Controller))));
        camobj = Camera.main.gameObject;
    }
    
    public virtual void Update()
    {
        // Follows the shared controller's setting each frame.
        useAdvancedSighting = explosionControl.useAdvancedSighting;
        if (gunObject != null)
        {
            // The gun component is looked up again every frame from gunObject.
            gunComponent = ((Object_Gun)(gunObject.gameObject.GetComponent(typeof(Object_Gun))));
        }
        
        transform.localScale = new Vector3(gunsightSize, gunsightSize, gunsightSize);
        if (useAdvancedSighting)
        {
            gunAccuracy = gunComponent.gunAccuracy;
            // Unlike Object_Gun, both axis changes are added here. Example: an X change of 1 and a
            // Y change of 2 add 0.3.
            if (Input.GetAxisRaw("Mouse X") != lastXPosition)
            {
                accuracyClock += Mathf.Abs(Input.GetAxisRaw("Mouse X") - lastXPosition) * 0.1F;
            }
            
            if (Input.GetAxisRaw("Mouse Y") != lastYPosition)
            {
                accuracyClock += Mathf.Abs(Input.GetAxisRaw("Mouse Y") - lastYPosition) * 0.1F;
            }
            
            if (!(accuracyClock <= 4F))
            {
                accuracyClock = 4F;
            }
            
            lastXPosition = Input.GetAxisRaw("Mouse X");
            lastYPosition = Input.GetAxisRaw("Mouse Y");
            // Eases toward 0 at 5 × deltaTime per frame, so the push fades soon after the mouse
            // stops.
            accuracyClock = Mathf.Lerp(accuracyClock, 0, Time.deltaTime * 5);
        }
        else
        {
            gunAccuracy = 1.0F;
        }
        
        brightness = Mathf.Clamp(brightness, 0, 1);
        if (renderer != null)
        {
            renderer.material.SetFloat("_Brightness", brightness);
        }
        
        // Hidden by default each frame; only the checks below show it.
        if (renderer != null)
        {
            renderer.enabled = false;
        }
        
        if (gunComponent.isTargeting || gunComponent.isFiring)
        {
            if (renderer != null)
            {
                renderer.enabled = true;
            }
            
            if (gunComponent.isUsingSight && renderer != null)
            {
                renderer.enabled = false;
            }
            
            Vector3 hit = new Vector3();
            if (setGunsightPosition == gunsightPosition.@base)
            {
                hit = camobj.camera.ScreenPointToRay(new Vector3((Screen.width * 0.5F), (Screen.height * 0.5F), 1)).GetPoint(500);
                transform.position = hit;
                transform.LookAt(camobj.transform.position, Vector3.up);
            }
            else
            {
                if (setGunsightPosition == gunsightPosition.rear)
                {
                    hit = camobj.camera.ScreenPointToRay(new Vector3((Screen.width * 0.5F), (Screen.height * 0.5F), 1)).GetPoint(30);
                    transform.position = hit;
                    transform.LookAt(camobj.transform.position, Vector3.up);
                    if (useAdvancedSighting)
                    {
                        // Overwrites the local x and y, keeping local z. Example: offset (0.2, 0)
                        // with gunAccuracy 3 gives x = 0.6.
                        Vector3 localPos = transform.localPosition;
                        localPos.x = offsetDirection.x * gunAccuracy;
                        transform.localPosition = localPos;
                        localPos = transform.localPosition;
                        localPos.y = offsetDirection.y * gunAccuracy;
                        transform.localPosition = localPos;
                    }
                    else
                    {
                        Vector3 localPos = transform.localPosition;
                        localPos.x = offsetDirection.x;
                        transform.localPosition = localPos;
                        localPos = transform.localPosition;
                        localPos.y = offsetDirection.y;
                        transform.localPosition = localPos;
                    }
                    
                }
                else
                {
                    if (setGunsightPosition == gunsightPosition.forward)
                    {
                        RaycastHit target = new RaycastHit();
                        Ray sightTarget = camobj.camera.ScreenPointToRay(new Vector3((Screen.width * 0.5F), (Screen.height * 0.5F), 1));
                        // The aim point 30 units along the barrel, used only for orientation.
                        hit = new Ray(gunComponent.barrelObject.transform.position, gunComponent.barrelObject.transform.forward).GetPoint(30);
                        if (useAdvancedSighting)
                        {
                            // The barrel position set here is replaced by the screen-ray point, so
                            // only the rotation toward the barrel's aim point carries over. Along
                            // it the sight moves by accuracyClock, then it turns to face the
                            // camera and moves 4 units toward it.
                            transform.position = gunComponent.barrelObject.transform.position;
                            transform.rotation = gunComponent.barrelObject.transform.rotation;
                            transform.LookAt(hit);
                            transform.Translate(Vector3.forward * 10);
                            transform.position = sightTarget.GetPoint(30);
                            transform.Translate(Vector3.forward * accuracyClock);
                            transform.LookAt(camobj.transform.position, Vector3.up);
                            transform.Translate(Vector3.forward * 4);
                        }
                        else
                        {
                            transform.position = sightTarget.GetPoint(30);
                            transform.LookAt(camobj.transform.position, Vector3.up);
                        }
                        
                        if (useAdvancedSighting)
                        {
                            Vector3 localPos = transform.localPosition;
                            localPos.x = offsetDirection.x * gunAccuracy;
                            transform.localPosition = localPos;
                            localPos = transform.localPosition;
                            localPos.y = offsetDirection.y * gunAccuracy;
                            transform.localPosition = localPos;
                        }
                        else
                        {
                            Vector3 localPos = transform.localPosition;
                            localPos.x = offsetDirection.x;
                            transform.localPosition = localPos;
                            localPos = transform.localPosition;
                            localPos.y = offsetDirection.y;
                            transform.localPosition = localPos;
                        }
                        
                    }
                    
                }
                
            }
            
        }
        
    }
}
