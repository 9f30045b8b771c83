/*
 * Runs the trip home. Start launches coroutines that, each frame, lower the distance, electricity
 * and oxygen, check for a win or a loss, and spawn meteorites and fires. These share state through
 * fields: electricity chooses SpeedMultiplier, which sets how fast KM falls, and KM/KmAtStart sets
 * the meteorite and fire pacing. Other scripts change the ratios through the public methods, and
 * meteorites go into a FIFO queue that spawning fills and UnRegisterMeteorite drains from the
 * front. The per-frame loops stop once state leaves Playing, while the spawn loops have no exit
 * condition.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    private GameObject winUI;

    /// <summary>
    /// Speed multipliers by electricity band, from full (index 0) to empty (index 4);
    /// ElectricityDelegate reads indexes 0 to 4, so the array needs five entries, as does
    /// gradientColorElectricity.
    /// </summary>
    [SerializeField]
    [Tooltip("Speed multipliers thresholds for the electricity")]
    [Range(0, 500)]
    int[] RatioSpeed = new int[5];

    [SerializeField]
    [Tooltip("How much KM from Earth")]
    [Range(0, 60000)]
    float KM;
    [SerializeField]
    [Tooltip("Base speed, will be multiplied by electricity level (12, 10, etc)")]
    [Range(1, 100)]
    int BaseSpeed;
    [SerializeField]
    [Tooltip("Seconds until player out of electricity")]
    [Range(1, 500)]
    float ElectricityDuration = 60;
    [SerializeField]
    [Tooltip("Seconds until player out of oxygen")]
    [Range(1, 50000)]
    float OxygenDuration = 60;
    [SerializeField]
    [Tooltip("Boost to oxygen depletation rate because of incident (33 = 33% boost for each incident)")]
    float OxygenIncidentPercent = 33;

    int NbrIncident = 0;
    /// <summary>
    /// The divisor of every progress ratio; a KM of 0 in the inspector would make those ratios NaN.
    /// </summary>
    float KmAtStart;

    float ElectricityRatio = 1;
    float OxygenRatio = 1;
    int engineFactor = 1;
    int SpeedMultiplier;

    [SerializeField]
    Text kmText;
    [SerializeField]
    Slider ElectricityBar;
    [SerializeField]
    Slider OxygenBar;
    [SerializeField]
    Text VictoryDefeatText;
    [SerializeField]
    Text TimerOxygen;


    [SerializeField]
    Color[] gradientColorElectricity = new Color[5];
    Image sliderImage;

    [SerializeField]
    List<GameObject> Meteorite = new List<GameObject>();
    [SerializeField]
    GameObject FireSpawnPoints;
    [SerializeField]
    GameObject FirePrefab;
    [SerializeField]
    Vector2 FirePhase1;
    [SerializeField]
    Vector2 FirePhase2;
    [SerializeField]
    Vector2 FirePhase3;
    [SerializeField]
    [Tooltip("How much time to spawn At the worst case in the game")]
    Vector2 MinMaxSpawnMeteore;
    [SerializeField]
    AnimationCurve DificultyCurve;
    Hall_8000_HeavyDuty_SuperDisplay TheOneAndOnlyOne;
    /// <summary>
    /// Edge flags that make the display calls ElectricityAtMax and ElectricityStopped happen once
    /// per crossing rather than every frame.
    /// </summary>
    bool ElectricityWasBelow90;
    bool ElectricityWasAboveZero = true;

    [SerializeField]
    List<Transform> MeteoriteStartingPoint = new List<Transform>();

    enum State
    {
        Playing,
        Defeat,
        Victory
    }
    State state;

	// Use this for initialization
	void Start ()
    {
        KmAtStart = KM;
        sliderImage = ElectricityBar.GetComponentInChildren<Image>();
        TheOneAndOnlyOne = Hall_8000_HeavyDuty_SuperDisplay.Instance;
        TimerOxygen.text = "";
        VictoryDefeatText.text = "";

        StartCoroutine(KMDelegate());
        StartCoroutine(ElectricityDelegate());
        StartCoroutine(OxygenDelegate());
        StartCoroutine(CheckDefeat());
        StartCoroutine(CheckVictory());
        StartCoroutine(SpawnMeteorite());
        StartCoroutine(SpawnFire());
        StartCoroutine(BreakEngine());

    }
	
	// Update is called once per frame
	void Update ()
    {

    }

    IEnumerator SpawnMeteorite()
    {
        while(true)
        {
            float timer = 0;
            // Both bounds are scaled by 1 plus the difficulty curve at the remaining-distance
            // ratio; e.g. MinMax (10, 20) with a curve value of 0.5 gives a wait between 15 and 30
            // seconds.
            float timeBeforeSpawn = Random.Range(MinMaxSpawnMeteore.x + MinMaxSpawnMeteore.x * DificultyCurve.Evaluate(KM / KmAtStart), MinMaxSpawnMeteore.y + MinMaxSpawnMeteore.y * DificultyCurve.Evaluate(KM / KmAtStart));
            while (timer < timeBeforeSpawn)
            {
                timer += Time.deltaTime;
                yield return null;
            }
            // Spawns at a random starting point pushed 400 units along z, then enqueues the
            // meteorite, so GetClosestMeteorite returns the oldest queued one.
            var point = MeteoriteStartingPoint.ElementAt(Random.Range(0, MeteoriteStartingPoint.Count)).position;
            point.z += 400;
            var currentMeteo = Instantiate(Meteorite.ElementAt(Random.Range(0, Meteorite.Count)), point, Quaternion.identity);
            meteoriteList.Enqueue(currentMeteo);
            TheOneAndOnlyOne.AsteroidIncoming();
        }
        
    }

    IEnumerator SpawnFire()
    {
        while(true)
        {
            // Fire pacing follows the remaining distance: above 75% it uses FirePhase1, above 50%
            // FirePhase2, and FirePhase3 otherwise, each read as a min/max wait in seconds.
            if(KM/KmAtStart > 0.75f)
            {
                yield return new WaitForSeconds(Random.Range(FirePhase1.x, FirePhase1.y));
            }
            else if(KM / KmAtStart > 0.5f)
            {
                yield return new WaitForSeconds(Random.Range(FirePhase2.x, FirePhase2.y));
            }
            else
            {
                yield return new WaitForSeconds(Random.Range(FirePhase3.x, FirePhase3.y));
            }
            Instantiate(FirePrefab, FireSpawnPoints.transform.GetChild(Random.Range(0, FireSpawnPoints.transform.childCount)).position, Quaternion.identity);

        }
        
        
    }

    IEnumerator BreakEngine()
    {
        yield return null;
    }


    IEnumerator KMDelegate()
    {
        while (state == State.Playing)
        {
            // ElectricityDelegate sets SpeedMultiplier; this loop's first pass runs before it,
            // with a multiplier of 0, so KM starts falling from the second frame.
            KM -= (BaseSpeed * SpeedMultiplier) * Time.deltaTime;
            // The clamp stops KM at 0, so CheckVictory's threshold is always reached instead of
            // being overshot.
            KM = Mathf.Clamp(KM, 0, 1000000000000f);
            kmText.text = KM.ToString("F0");
            yield return null;
        }
    }

    IEnumerator ElectricityDelegate()
    {
        while (state == State.Playing)
        {
            // Drains 1/ElectricityDuration per second, so a full bar empties in
            // ElectricityDuration seconds without refills; the clamp also pulls back values pushed
            // above 1 by ModifyElectricityAmount.
            ElectricityRatio -= ((1 / ElectricityDuration) * Time.deltaTime);
            ElectricityRatio = Mathf.Clamp(ElectricityRatio, 0, 1);
            ElectricityBar.value = ElectricityRatio;
            // The bands are >=0.9 → 0, >=0.5 → 1, >=0.25 → 2, >=0.001 → 3, else 4; e.g. a ratio of
            // 0.3 picks RatioSpeed[2] and colour 2.
            if (ElectricityRatio >= 0.9f)
            {
                if (ElectricityWasBelow90)
                {
                    TheOneAndOnlyOne.ElectricityAtMax();
                    ElectricityWasBelow90 = false;
                }
                SpeedMultiplier = RatioSpeed[0] * engineFactor;
                sliderImage.color = gradientColorElectricity[0];
            }
            else if (ElectricityRatio >= 0.5f)
            {
                SpeedMultiplier = RatioSpeed[1] * engineFactor;
                sliderImage.color = gradientColorElectricity[1];
                ElectricityWasBelow90 = true;
            }
            else if (ElectricityRatio >= 0.25f)
            {
                SpeedMultiplier = RatioSpeed[2] * engineFactor;
                sliderImage.color = gradientColorElectricity[2];
            }
            else if (ElectricityRatio >= 0.001f)
            {
                SpeedMultiplier = RatioSpeed[3] * engineFactor;
                sliderImage.color = gradientColorElectricity[3];
                ElectricityWasAboveZero = true;
            }
            else
            {
                SpeedMultiplier = RatioSpeed[4] * engineFactor;
                sliderImage.color = gradientColorElectricity[4];
                if (ElectricityWasAboveZero)
                {
                    TheOneAndOnlyOne.ElectricityStopped();
                    ElectricityWasAboveZero = false;
                }
            }
            yield return null;
        }
    }

    IEnumerator OxygenDelegate()
    {
        while(state == State.Playing)
        {
            // The base drain is 1/OxygenDuration per second, plus OxygenIncidentPercent% of that
            // for each open incident; e.g. a duration of 60 with two incidents at 33 drains
            // 1.66/60 per second, about 36 seconds from full.
            OxygenRatio -= ((1 / OxygenDuration) * Time.deltaTime + ((1/OxygenDuration) * (OxygenIncidentPercent/100f * NbrIncident ) * Time.deltaTime));
            OxygenRatio = Mathf.Clamp(OxygenRatio, 0, 1);
            OxygenBar.value = OxygenRatio;
            yield return null;
        }
    }

    IEnumerator CheckDefeat()
    {
        while (state == State.Playing)
        {
            // Running out of oxygen starts a 30-second grace timer instead of an immediate defeat;
            // the loop then ends, so the timer starts only once.
            if (OxygenRatio <= 0.001f)
            {
                StartCoroutine(TimerDeathOxygen());
                yield break;
            }
            yield return null;
        }
    }

    IEnumerator TimerDeathOxygen()
    {
        float Timer = 0;
        // The countdown also stops if state leaves Playing, as on a victory, and then no defeat
        // follows because Timer is still under 30.
        while (Timer < 30 && state == State.Playing)
        {
            Timer += Time.deltaTime;
            TimerOxygen.text = "No Oxygen ! Death in : " + (30 - Timer).ToString("F0");
            yield return null;
        }
        if (Timer >= 30)
        {
            state = State.Defeat;
            TimerOxygen.text = "You ran out of oxygen !";
            VictoryDefeatText.text = "Defeat :'(";
            // Defeat loads build index 3; CheckVictory loads index 4.
            SceneManager.LoadScene(3);
            TheOneAndOnlyOne.EndingLose();
        }
    }

    IEnumerator CheckVictory()
    {
        while (state == State.Playing)
        {
            if (KM <= 0.001f)
            {
                state = State.Victory;
                VictoryDefeatText.text = "Victory !!!";
                TimerOxygen.text = "WelcomHome !";
                TheOneAndOnlyOne.EndingWin();
                SceneManager.LoadScene(4);
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Adds with no bound here; the next OxygenDelegate frame clamps the ratio back into 0..1.
    /// </summary>
    public void ModifyOxygenAmount(float _amount)
    {
        OxygenRatio += _amount;
    }

    /// <summary>
    /// Each false call raises NbrIncident and each true call lowers it, and the oxygen drain scales
    /// linearly with that count.
    /// </summary>
    public void OxygenIncident(bool _fixed)
    {
        if(_fixed)
        {
            Debug.Log("Aie");
            NbrIncident--;
        }
        else
        {
            Debug.Log("Fix");
            NbrIncident++;
        }
    }

    public void ModifyElectricityAmount(float _amount)
    {
        // Not clamped here; ElectricityDelegate clamps it on its next frame.
        ElectricityRatio += _amount;
    }

    public float GetRatioElectricity()
    {
        return ElectricityRatio;
    }

    public float RatioToEarth()
    {
        return KM / KmAtStart;
    }

    /// <summary>
    /// Removes the oldest entry whichever object calls it; Queue.Dequeue throws
    /// InvalidOperationException on an empty queue.
    /// </summary>
    public void UnRegisterMeteorite()
    {
        meteoriteList.Dequeue();
    }

    public void IsEngineDown(bool _down)
    {
        // A factor of 0 zeroes SpeedMultiplier from the next electricity frame on, so KM stops
        // falling.
        engineFactor = _down ? 0 : 1;
    }

    #region Queueing

    Queue<GameObject> meteoriteList = new Queue<GameObject>();

    /// <summary>
    /// Peek throws on an empty queue, which is why LaserControlPost checks NbrMeteorite first.
    /// </summary>
    public GameObject GetClosestMeteorite() { return meteoriteList.Peek(); }
    public int NbrMeteorite() { return meteoriteList.Count; }

    #endregion Queueing
}
