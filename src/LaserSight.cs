/*
 * Turns a laser toward the nearest meteorite reported by the GameManager and destroys that
 * meteorite when activated. AimForTarget starts a timed turn that ends in a charged state. Once
 * charged, the laser tracks the target every frame. Activate fires only while the laser is charged
 * and has a live target. StopAiming cancels a turn that has not charged yet. AimForTarget and
 * StopAiming stop all coroutines first, since every coroutine here writes the same transform.
 * Update keeps the push button's ready flag in step with the charge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaserSight : MonoBehaviour, IActivable
{
    private GameManager gm;

    private Transform Target;

    private LineRenderer lineRenderer;

    [SerializeField]
    private LaserControlPost ControlPost;

    [SerializeField]
    private GameObject ChargedParticle;

    [SerializeField]
    private ButtonPush PushButton;
    [SerializeField]
    private AudioSource SonTir;

    /// <summary>
    /// True from the end of a full aiming turn until a shot, and gates both Activate and the
    /// button's ready state.
    /// </summary>
    private bool isCharged;

    private void Start() {
        gm = FindObjectOfType<GameManager>();
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.widthMultiplier = .3f;
        // With both ends at the muzzle, the beam has zero length and stays invisible until ShootFx
        // moves it.
        lineRenderer.SetPosition(0, ChargedParticle.transform.position);
        lineRenderer.SetPosition(1, ChargedParticle.transform.position);
    }

    IEnumerator LaserAiming( float lerpTime , Vector3 Dir)
    {
        Vector3 startRotation = transform.forward;

        float time = 0;

        while (time <= lerpTime)
        {

            time += Time.deltaTime;

            // With lerpTime 0 the factor becomes infinite and Lerp clamps it, so the turn
            // completes in a single frame.
            transform.forward = Vector3.Lerp(startRotation , Dir , time / lerpTime);
            yield return null;
        }

        ChargedParticle.GetComponent<ParticleSystem>().Play();
        StartCoroutine(LookAtMeteorite());
        isCharged = true;
    }

    IEnumerator StopShooting()
    {

        Vector3 startRotation = transform.forward;

        float time = 0;

        while (time <= 1)
        {

            time += Time.deltaTime;

            // The factor is the raw elapsed time, so the return to world forward takes one second.
            transform.forward = Vector3.Lerp(startRotation, Vector3.forward , time);
            ChargedParticle.GetComponent<ParticleSystem>().Stop();
            yield return null;
        }
    }

    public void AimForTarget( float _Time)
    {
        

        if (gm.NbrMeteorite() > 0)
        {
            Target = gm.GetClosestMeteorite().transform;
            Vector3 Dir = Target.position - transform.position;
            // Zeroing the height difference keeps the turn in the horizontal plane.
            Dir.y = 0;
            StopAllCoroutines();
            StartCoroutine(LaserAiming(_Time, Dir));
        }
    }

    private void Update() {

        // A meteorite that reaches impact destroys itself, and Unity's null check then reports
        // Target as null. The charged laser then swings to the next closest meteorite.
        if (Target == null && isCharged)
        {
            Target = null;
            if (gm.NbrMeteorite() > 0)
            {
                Target = gm.GetClosestMeteorite().transform;
            }

            if(Target != null)
            transform.forward = new Vector3(Target.position.x - transform.position.x , 0 , Target.position.z - transform.position.z);
        }

        if (isCharged)
            PushButton.IsRdy(true);
        else
            PushButton.IsRdy(false);

    }

    public void StopAiming()
    {
        StopAllCoroutines();
        if (!isCharged)
        {
            StartCoroutine(StopShooting()); 
            
            
        }
    }

    void shoot()
    {
        ChargedParticle.GetComponent<ParticleSystem>().Stop();

        // ShootFx reads Target.position before its first yield. It must therefore start before the
        // target is destroyed two lines below.
        StartCoroutine(ShootFx());
        gm.UnRegisterMeteorite();
        Destroy(Target.gameObject);
        Target = null;
        ControlPost.ShootFinished();
        StartCoroutine(StopShooting());
        isCharged = false;
        SonTir.Play();

    }

    public void Activate()
    {
        if (isCharged && Target != null)
        {
            shoot();
        }
    }

    public void Deactivate()
    {
        
    }

    IEnumerator ShootFx()
    {
        Vector3 positionTarget = Target.position;

        lineRenderer.SetPositions(new Vector3[] { ChargedParticle.transform.position, positionTarget });
        float time = 0;
        while (time <= .2f)
        {
            time += Time.deltaTime;

            lineRenderer.SetPosition(0, Vector3.Lerp(ChargedParticle.transform.position, positionTarget, time / .2f));
            yield return null;
        }

        lineRenderer.SetPositions(new Vector3[] { ChargedParticle.transform.position, ChargedParticle.transform.position });
    }

    IEnumerator LookAtMeteorite()
    {
        while (Target != null)
        {
            transform.LookAt(Target);
            yield return null;
        }
    }
}
