using UnityEngine;

public class ChangeTex : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Material[] mats = GetComponent<Renderer>().sharedMaterials;
        // The material property returns an instanced copy, so only this renderer gets the texture.
        Material mat = GetComponent<Renderer>().material;
		Texture t = Resources.Load<Texture2D>("Textures/AllQuakeTex/+2butnn");
        mat.mainTexture = t;

        Mesh mesh = new Mesh();
        
        Debug.Log(">>>" + mesh.GetIndexCount(0));
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
