/*
 * A plate that adds 0.25 to the GameManager's electricity ratio each time the player pushes it
 * fully down. A 0..1 time value moves its parent between the rest and pressed positions, and each
 * frame the material's tilt is set from whether electricity is above 0.25.
 */
using UnityEngine;

public class ElectricityPushButton : MonoBehaviour
{
    GameManager gm = null;
    Vector3 OriginalPos;
    [SerializeField]
    Vector3 offsetPush;
    [SerializeField]
    float speedPush;
    [SerializeField]
    LayerMask mask;
    float time;
    bool isCollidingWithPlayer = false;
    Material mat;
    Transform parent;

    bool isReset = true;
    [SerializeField]
    AudioSource audio;
    bool SoundAlreadyPlayed = false;
    // Use this for initialization
    void Start ()
    {
        parent = transform.parent;
        gm = FindObjectOfType<GameManager>();
        OriginalPos = parent.transform.position;
        mat = GetComponentInParent<MeshRenderer>().material;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!isCollidingWithPlayer && time > 0)
        {
            SoundAlreadyPlayed = false;
            time -= Time.deltaTime * speedPush;
            parent.transform.position = Vector3.Lerp(OriginalPos, OriginalPos + offsetPush, time);
            if (time <= 0f)
            {
                isReset = true;
            }
        }
        // The _Tilt shader value is 0 while the ratio is above 0.25 and 1 at or below it.
        mat.SetFloat("_Tilt", gm.GetRatioElectricity() > 0.25 ? 0 : 1);
	}

    private void OnTriggerStay(Collider other)
    {
        // This sound check does not test the collider's layer, so any collider staying in the
        // trigger while time is under 1 plays it once; Update rearms it as the plate rises.
        if (time < 1 && !SoundAlreadyPlayed)
        {
            audio.Play();
            SoundAlreadyPlayed = true;
        }
        if (time < 1 && LayerMask.NameToLayer("Player") == other.gameObject.layer)
        {
            bool isUp = false;
            if (transform.position.y < other.transform.position.y)
            {
                isUp = true;
            }
            if (isUp)
            {
                isCollidingWithPlayer = true;
                time += Time.deltaTime * speedPush;
                parent.transform.position = Vector3.Lerp(OriginalPos, OriginalPos + offsetPush, time);
                // isReset limits the gain to one 0.25 per full press; it returns to true only
                // after time reaches 0 in Update.
                if (time >= 1 && isReset)
                {
                    gm.ModifyElectricityAmount(0.25f);
                    isReset = false;
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (LayerMask.NameToLayer("Player") == other.gameObject.layer)
        {
            isCollidingWithPlayer = false;
        }
    }
}
