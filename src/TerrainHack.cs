/*
 * Copies inspector-set draw distances onto this object's Terrain every frame, clamping detail and
 * tree distances first; Start caches the Terrain, so Update depends on it having run.
 */
using System;
using UnityEngine;
[Serializable]
public class TerrainHack : MonoBehaviour
{
    public int detailDistance = 250;
    public int treeDistance = 2000;
    public int baseMapDistance = 2000;
    private Terrain terrainObject;
    public virtual void Start()
    {
        terrainObject = (Terrain)GetComponent(typeof(Terrain));
    }
    public virtual void Update()
    {
        // clamp values to performance acceptable values
        detailDistance = Mathf.Clamp(detailDistance, 0, 10000);
        // Clamping writes back into the public fields, so a value set out of range is overwritten,
        // e.g. 20000 becomes 15000.
        treeDistance = Mathf.Clamp(treeDistance, 0, 15000);
        // set terrain settings
        terrainObject.detailObjectDistance = (float)detailDistance;
        terrainObject.treeDistance = (float)treeDistance;
        terrainObject.basemapDistance = (float)baseMapDistance;
    }
}
