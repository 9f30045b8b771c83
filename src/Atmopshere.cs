using UnityEngine;

public class Atmopshere : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // A larger 500x500 map with 16 octaves gives the mask finer detail than the meteorite
        // texture.
        Texture tex = textureGenerator.TextureFromHeightMap(Noise.GenerateNoiseMap(500, 500, 32, 50, 16, 4.5f, 1, new Vector2(0, 0)));
        GetComponent<MeshRenderer>().material.SetTexture("_MaskAtmosphere", tex);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
