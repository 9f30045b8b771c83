/*
 * Fills a width-by-height grid with layered Perlin noise rescaled to 0–1. A seeded random
 * generator places each octave at its own offset. Each cell sums all octaves, with frequency and
 * amplitude changing from one octave to the next. A second pass maps the observed minimum and
 * maximum onto 0 and 1.
 */
using UnityEngine;

public static class Noise
{
    public static float[,] GenerateNoiseMap(int mapWidth, int mapHeight, int seed, float scale, int octaves, float persistance, float lacunarity, Vector2 offset)
    {
        float[,] noiseMap = new float[mapWidth, mapHeight];

        // The same seed always yields the same offsets, so the map is reproducible.
        System.Random prng = new System.Random(seed);
        Vector2[] octaveOffsets = new Vector2[octaves];
        for (int i = 0; i < octaves; i++)
        {
            float offsetX = prng.Next(-100000, 100000) + offset.x;
            float offsetY = prng.Next(-100000, 100000) + offset.y;
            octaveOffsets[i] = new Vector2(offsetX, offsetY);
        }

        if (scale <= 0)
        {
            // Guards the division by scale in the sampling loop.
            scale = 0.0001f;
        }

        float maxLocalNoiseHeight = float.MinValue;
        float minLocalNoiseHeight = float.MaxValue;

        float halfWidth = mapWidth / 2f;
        float halfHeight = mapHeight / 2f;


        for (int y = 0; y < mapHeight; y++)
        {
            for (int x = 0; x < mapWidth; x++)
            {

                float amplitude = 1;
                float frequency = 1;
                float noiseHeight = 0;

                for (int i = 0; i < octaves; i++)
                {
                    // Subtracting half the size makes scale zoom around the map centre rather than
                    // its corner.
                    float sampleX = (x - halfWidth) / scale * frequency + octaveOffsets[i].x;
                    float sampleY = (y - halfHeight) / scale * frequency + octaveOffsets[i].y;

                    // *2 -1 : Unity Perlin return a value between 0 and 1
                    float perlinValue = Mathf.PerlinNoise(sampleX, sampleY) * 2 - 1;
                    // With persistance 4.5, the octave amplitudes run 1, 4.5, 20.25, so later
                    // octaves outweigh earlier ones.
                    noiseHeight += perlinValue * amplitude;

                    // Diminish amplitude
                    amplitude *= persistance;

                    // Increase frequency / zoom
                    frequency *= lacunarity;
                }

                if (noiseHeight > maxLocalNoiseHeight)
                {
                    maxLocalNoiseHeight = noiseHeight;
                }
                if (noiseHeight < minLocalNoiseHeight)
                {
                    minLocalNoiseHeight = noiseHeight;
                }
                noiseMap[x, y] = noiseHeight;

            }
        }

        // Normalize values -> [0-1]
        for (int y = 0; y < mapHeight; y++)
        {
            for (int x = 0; x < mapWidth; x++)
            {
                // Example: a minimum of -2, a maximum of 2 and a value of 0 give 0.5. If every
                // cell has the same height, the bounds are equal and InverseLerp returns 0 for all
                // cells.
                noiseMap[x, y] = Mathf.InverseLerp(minLocalNoiseHeight, maxLocalNoiseHeight, noiseMap[x, y]);
            }
        }
        return noiseMap;
    }
}
