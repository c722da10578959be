/*
 * Each frame clamps detail and tree draw distances, then copies them and the base-map distance
 * onto this object's Terrain.
 */
using UnityEngine;

[System.Serializable]
public class demo_TerrainHack : MonoBehaviour {
	
	public int detailDistance = 250;
	public int treeDistance = 2000;
	public int baseMapDistance = 2000;
	
	private Terrain terrainObject;
	
	public virtual void Start () {
		terrainObject = (Terrain)GetComponent(typeof(Terrain));
	}
	
	public virtual void Update () {
		detailDistance = Mathf.Clamp(detailDistance, 0, 1000);
		treeDistance = Mathf.Clamp(treeDistance, 0, 15000);
		
		terrainObject.detailObjectDistance = detailDistance;
		terrainObject.treeDistance = treeDistance;
		terrainObject.basemapDistance = baseMapDistance;
	}
}
