using UnityEngine;

public class AutoDestroySound : MonoBehaviour
{
    AudioSource sound;
    // Use this for initialization
    void Start ()
    {
        sound = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	    // Also destroys on the first frame if the source is not already playing.
	    if (!sound.isPlaying)
        {
            Destroy(gameObject);
        }
	}
}
