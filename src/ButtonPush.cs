/*
 * Moves a plate's parent down while the player stands on it, and once it is fully pressed
 * activates every IActivable component on a target object, deactivating them when the plate has
 * risen back. One time value in 0..1 drives both the position lerp and the thresholds.
 * OnTriggerStay raises it while the player is on top, OnTriggerExit clears the contact flag, and
 * Update lowers it while there is no contact. Start must run before the triggers fire, since it
 * caches the material, the parent and the rest position.
 */
using UnityEngine;

public class ButtonPush : MonoBehaviour
{
    Vector3 OriginalPos;
    [SerializeField]
    Vector3 offsetPush;
    [SerializeField]
    float speedPush;
    [SerializeField]
    LayerMask mask;
    [SerializeField]
    GameObject ObjectToActivate;
    Material mat;
    float time;
    [SerializeField]
    AudioSource PompeSound;
    bool SoundAlreadyPlayed = false;
    bool isCollidingWithPlayer = false;

    Transform parent;

    bool isReset = true;

    public void IsRdy(bool isrdy)
    {
        // LaserControlPost calls this each frame; it lights the plate through the shader's
        // emission amount, 2 when ready and 0 otherwise.
        mat.SetFloat("_EmissionAmount", isrdy ? 2 : 0);
    }

    // Use this for initialization
    void Start ()
    {
        mat = GetComponentInParent<MeshRenderer>().material;
        mat.SetFloat("_EmissionAmount", 0f);
        parent = transform.parent;
        OriginalPos = parent.transform.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if(!isCollidingWithPlayer && time >0 )
        {
            SoundAlreadyPlayed = false;
            time -= Time.deltaTime * speedPush;
            // Vector3.Lerp clamps time to 0..1, so a slightly negative time after the last step
            // still puts the parent exactly at OriginalPos.
            parent.transform.position = Vector3.Lerp(OriginalPos, OriginalPos + offsetPush, time);
            if(time <= 0f)
            {
                var behaviours = ObjectToActivate.gameObject.GetComponents<MonoBehaviour>();
                foreach (var m in behaviours)
                {
                    if(m is IActivable)
                    {
                        (m as IActivable).Deactivate();
                        isReset = false;
                    }
                }
                isReset = true;
            }
            
        }
	}

    private void OnTriggerStay(Collider other)
    {
        if(time < 1 && LayerMask.NameToLayer("Player") == other.gameObject.layer)
        {
            bool isUp = false;
                     
            // The player counts as on top when above the button in both branches; they differ only
            // when the two heights are equal.
            if (transform.position.y < 0f)
            {
                if (other.transform.position.y < transform.position.y)
                {
                    isUp = false;
                }
                else
                {
                    isUp = true;
                }

            }
            else
            {
                if (other.transform.position.y > transform.position.y)
                {
                    isUp = true;
                }
                else
                {
                   isUp = false;
                }
            }

            
           if(isUp)
            {
                isCollidingWithPlayer = true;
                time += Time.deltaTime * speedPush;
                parent.transform.position = Vector3.Lerp(OriginalPos, OriginalPos + offsetPush, time);
                // The sound plays once per press; Update clears SoundAlreadyPlayed as soon as the
                // plate starts rising.
                if(time >=1 && !SoundAlreadyPlayed)
                {
                    PompeSound.Play();
                    SoundAlreadyPlayed = true;
                }
                // isReset keeps Activate from firing every frame while the plate is held down;
                // Update sets it back to true only after the plate has fully returned.
                if (time >= 1 && isReset)
                {
                    var behaviours = ObjectToActivate.gameObject.GetComponents<MonoBehaviour>();
                    foreach (var m in behaviours)
                    {
                        if (m is IActivable)
                        {
                            (m as IActivable).Activate();
                            isReset = false;
                        }
                    }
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
