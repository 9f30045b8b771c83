/*
 * Moves a meteorite toward z = 3 over TimeBeforeImpact seconds and then treats it as a hit. A hit
 * shows a cracked-glass effect, calls the display, places a bandage at a random spawn point, and
 * removes the meteorite from the GameManager's count. Start gives each instance its own generated
 * detail texture, and OnDestroy releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Meteorite : MonoBehaviour
{
    [SerializeField]
    [Range(1,60)]
    private float TimeBeforeImpact;

    [SerializeField]
    private GameObject BandagePrefab;

    [SerializeField]
    private GameObject SoundDestruction;
    [SerializeField]
    private GameObject DestructionAsteroide;

    float StartingTimeBeforeExplosion;

    private GameManager gm;

    [SerializeField]
    private GameObject BreakingGlass;
    // Start is called before the first frame update
    void Start()
    {
        transform.rotation = Quaternion.Euler(0 , 180 , 0);
        gm = FindObjectOfType<GameManager>();
        // Keeps the full duration, because Grow counts TimeBeforeImpact down and needs the
        // original value for its progress fraction.
        StartingTimeBeforeExplosion = TimeBeforeImpact;
        StartCoroutine(Grow());
        Texture tex = textureGenerator.TextureFromHeightMap(Noise.GenerateNoiseMap(50, 50, 32, 100, 8,4.5f, 1, new Vector2(0, 0)));
        tex.wrapMode = TextureWrapMode.Mirror;
        GetComponent<MeshRenderer>().material.SetTexture("_DetailMap", tex);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator Grow()
    {
        Vector3 startPoint = transform.position;
        Vector3 TargetPos = startPoint;
        TargetPos.z = 3;
        while (TimeBeforeImpact >= 0)
        {
            TimeBeforeImpact -= Time.deltaTime;

            // Progress is elapsed time over total time: with a 10 s total, the factor is 0.4 after
            // 4 s. The Range attribute keeps the total at 1 or more, so the division is defined.
            transform.position = Vector3.Lerp(startPoint, TargetPos, (StartingTimeBeforeExplosion - TimeBeforeImpact) / StartingTimeBeforeExplosion);
            yield return null;
        }
        Hall_8000_HeavyDuty_SuperDisplay.Instance.AsteroidHole();
        Vector3 crackPosition = TargetPos;
        crackPosition.z = -.1f;
        GameObject crack = Instantiate(BreakingGlass, crackPosition, Quaternion.identity);
        SpawnBandage();
        crack.transform.rotation = Quaternion.Euler(-90, 0, 0);
        // A meteorite shot by the laser is destroyed before it reaches this line, so each
        // meteorite is unregistered only once.
        gm.UnRegisterMeteorite();
        Instantiate(DestructionAsteroide);
        Destroy(gameObject);
    }

    public void SpawnBandage()
    {
        GameObject Points = GameObject.Find("BandagesSpawnPoints");

        GameObject bandage = Instantiate(BandagePrefab, Vector3.zero, Quaternion.identity);

        // The integer Range excludes its maximum, so the index runs from 0 to childCount - 1. The
        // spawn object needs at least one child.
        bandage.transform.localPosition = Points.transform.GetChild(Random.Range(0 , Points.transform.childCount)).transform.position;
    }


    private void OnDestroy()
    {
        Instantiate(SoundDestruction);
        // The detail texture and the material copy made in Start belong to this meteorite alone.
        Material material = GetComponent<MeshRenderer>().material;
        Destroy(material.GetTexture("_DetailMap"));
        Destroy(material);
    }

}
