/*
 * Finds the _ExplLabelEffects object at start and keeps it; the per-frame Update does nothing.
 */
using UnityEngine;

[System.Serializable]
public class Object_Label : MonoBehaviour
{
    
    
    public Transform labelParent;
    
    public float labelScale = 1.0F;
    
    private GameObject baseParentObject;
    
    public virtual void Start()
    {
        baseParentObject = GameObject.Find("_ExplLabelEffects");
    }
    
    public virtual void Update()
    {
    }
}
