using UnityEngine;

public static class textureGenerator
{
    /// <summary>
    /// A texture of the map's size whose pixel (x, y) is the map's value there as grey: black at
    /// 0, white at 1.
    /// </summary>
    public static Texture2D TextureFromHeightMap(float[,] heightMap)
    {
        int width = heightMap.GetLength(0);
        int height = heightMap.GetLength(1);
        Color[] colourMap = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                float grey = heightMap[x, y];
                colourMap[y * width + x] = new Color(grey, grey, grey);
            }
        }
        Texture2D texture = new Texture2D(width, height);
        texture.SetPixels(colourMap);
        texture.Apply();
        return texture;
    }
}
