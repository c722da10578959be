/*
 * Describes one magazine: its round prefabs, round count and full or empty models, read by
 * Object_Gun when attaching, dropping and feeding rounds.
 */
using UnityEngine;

[System.Serializable]
public class Object_Magazine : MonoBehaviour
{
    
    
    public string label = "name";
    
    public int loadingAmount = 30;
    
    public Transform[] magazineLoading;
    
    public Transform magazinePrefabFull;
    
    public Transform magazinePrefabEmpty;
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        // Caps loadingAmount at the number of round prefabs.
        if (loadingAmount > magazineLoading.Length)
        {
            loadingAmount = magazineLoading.Length;
        }
        
    }
}
