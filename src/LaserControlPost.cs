/*
 * Links a push button to a laser. When activated while a meteorite is queued, it starts aiming and
 * fills a charging bar over TimeForShooting seconds, then keeps the weapon charged until
 * ShootFinished is called. Deactivate cancels a charge that has not yet finished.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LaserControlPost : MonoBehaviour, IActivable 
{
    [SerializeField]
    float TimeForShooting = 3;
    [SerializeField]
    LaserSight LaserToControl;
    [SerializeField]
    Image ChargingBar;
    [SerializeField]
    ButtonPush PushButton;

    GameManager gm;

    bool ChargedWeapon = false;
    // Use this for initialization
    void Start ()
    {
        gm = FindObjectOfType<GameManager>();
        ChargingBar.fillAmount = 0;
    }

    public void ChargingShoot()
    {
        StartCoroutine(ChargingShootDelegate());
    }

    public void Deactivate()
    {
        // Stopping the coroutine halts charging; if charging had already finished, the laser keeps
        // aiming and the bar stays full.
        StopAllCoroutines();
        if (!ChargedWeapon)
        {
            LaserToControl.StopAiming();
            ChargingBar.fillAmount = 0;
        }
    }

    void IActivable.Activate()
    {
        if(gm.NbrMeteorite() > 0)
            ChargingShoot();
    }

    IEnumerator ChargingShootDelegate()
    {
        float time = 0;
        LaserToControl.AimForTarget(TimeForShooting);
        while(time <= TimeForShooting)
        {
            if(!ChargedWeapon)
            {
                time += Time.deltaTime;
                ChargingBar.fillAmount = time / TimeForShooting;
            }
            yield return null;
        }
        // This stays true until ShootFinished clears it and empties the bar.
        ChargedWeapon = true;
    }

	// Update is called once per frame
	void Update ()
    {
        if( gm.NbrMeteorite() > 0)
        {
            // Lights the button only while there is a meteorite to aim at.
            PushButton.IsRdy(true);
        }
        else
        {
            PushButton.IsRdy(false);
        }
	}

    public void ShootFinished()
    {
        ChargedWeapon = false;
        ChargingBar.fillAmount = 0;
    }


}
