using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CamPostProcess : MonoBehaviour {

    public List<Material> glassMaterial = new List<Material>();
    RenderTexture tempTex;

	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Each frame renders into a fresh screen-sized temporary texture and passes it to every glass
    /// material as _RenderTarget.
    /// </summary>
    void OnPreRender()
    {
        
        // Detaches the previous texture before releasing it, so the camera never targets a
        // released texture.
        if (tempTex != null)
        {
            GetComponent<Camera>().targetTexture = null;
            RenderTexture.ReleaseTemporary(tempTex);
        }
        tempTex = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
        GetComponent<Camera>().targetTexture = tempTex;
        
        foreach (var mat in glassMaterial)
        {
            mat.SetTexture("_RenderTarget", tempTex);
        }
    }



    // Releases the last texture when the camera goes, as on a scene change.
    void OnDestroy()
    {
        if (tempTex != null)
        {
            RenderTexture.ReleaseTemporary(tempTex);
        }
    }

    // Update is called once per frame
    void Update () {
	
	}
}
