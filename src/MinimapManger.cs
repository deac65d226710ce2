/*
 * Keeps a top-down minimap in step with the world. Each LateUpdate copies every target's local x
 * and z onto its indicator while keeping the indicator's own height. buildMiniMap centres and
 * scales the map object to a given track size. It then puts a fresh copy of that level's map
 * texture on the object's shared material.
 */
using UnityEngine;

public class MinimapManger : MonoBehaviour {

	[System.Serializable]
	public struct MinimapItem
	{
		public GameObject target;
		public GameObject indicator;
	}
	public GameObject miniMap;
	public MinimapItem[] minimapItems;
	private Texture mapTexture;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void LateUpdate () {
		for (int i = 0; i < minimapItems.Length; i++) {
			Transform targetTransform=minimapItems[i].target.transform;
			Vector3 updatedPosition=new Vector3(targetTransform.localPosition.x,minimapItems[i].indicator.transform.localPosition.y,targetTransform.localPosition.z);
			minimapItems[i].indicator.transform.localPosition=updatedPosition;
		}
	}

	public void buildMiniMap(Vector2 trackSize,int level){
		Vector3 miniMapPos = miniMap.transform.localPosition;
		// A 200 by 100 track gives the map position x = 100, z = 50 and scale x = 20, z = 10; y is
		// left unchanged.
		miniMapPos.x = trackSize.x / 2;
		miniMapPos.z = trackSize.y / 2;
		miniMap.transform.localPosition = miniMapPos;
		Vector3 miniMapScale = miniMap.transform.localScale;
		miniMapScale.x = trackSize.x / 10;
		miniMapScale.z = trackSize.y / 10;
		miniMap.transform.localScale = miniMapScale;

		if (miniMap.GetComponent<Renderer>().sharedMaterial != null) {
			// Level indices are zero-based but asset names start at 1, so level 0 loads
			// ingame/maps/level_1.
			Object mapAsset = Resources.Load("ingame/maps/level_"+(level+1),typeof(Texture));
			Texture m_PlayerMapAsset = mapAsset != null ? Instantiate(mapAsset) as Texture : null;
			if (m_PlayerMapAsset != null) {
				if (miniMap.GetComponent<Renderer>() != null) {
					if (miniMap.GetComponent<Renderer>().sharedMaterial != null) {
						// The previous level's copy is released before its replacement is shown.
						DestroyObject(mapTexture);
						// mapTexture keeps the instantiated copy so the next build can destroy it.
						mapTexture = m_PlayerMapAsset;
						// Changing the shared material affects every renderer that uses that
						// material, not just this one.
						miniMap.GetComponent<Renderer>().sharedMaterial.mainTexture = m_PlayerMapAsset;
					} else {
						Debug.Log ("shared material not found");
					}
				} else {
					Debug.Log ("Render not found");
				}
			} else {
				Debug.Log ("material texure not found");
			}
		} else {
			Debug.Log ("Material not found");
		}



	}
}
