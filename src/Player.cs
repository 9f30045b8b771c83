/*
 * Moves a character through a CharacterController. Vertical input sets forward speed only while
 * grounded, horizontal input turns it, and gravity adds to the vertical speed every frame. While
 * grounded, it keeps a sound picked at random from the list playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Player : MonoBehaviour
{
    public float speed = 600.0f;
    public float turnSpeed = 400.0f;
    private Vector3 moveDirection = Vector3.zero;
    public float gravity = 20.0f;
    private Animator anim;
     [SerializeField]
    private List<AudioSource> audios = new List<AudioSource>();
    AudioSource  actualSound;
    CharacterController controller;

    void Start()
    {
        controller = GetComponent<CharacterController>();
        anim = gameObject.GetComponentInChildren<Animator>();
        actualSound = audios.ElementAt(Random.Range(0, audios.Count));
    }


    void Update()
    {

        if (Input.GetKey("w")) { anim.SetInteger("AnimationPar", 1); }
        else { anim.SetInteger("AnimationPar", 0); }

        if (controller.isGrounded)
        {
            // The assignment overwrites moveDirection on each grounded frame, which also clears
            // the fall speed gravity has built up.
            moveDirection = transform.forward * Input.GetAxis("Vertical") * speed;

            if (!actualSound.isPlaying)
            {
                actualSound = audios.ElementAt(Random.Range(0, audios.Count));
                actualSound.Play();
            }

        }
        float turn = Input.GetAxis("Horizontal");
        transform.Rotate(0, turn * turnSpeed * Time.deltaTime, 0);
        controller.Move(moveDirection * Time.deltaTime);
        // Gravity is applied after Move, so it takes effect on the next frame.
        moveDirection.y -= gravity * Time.deltaTime;

    }
}
