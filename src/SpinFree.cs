/*
 * Rotates this object or its parent around the vertical axis at speed degrees per second, scaled
 * by direction. The clockwise flag chooses up or down as the axis.
 */
using UnityEngine;

public class SpinFree : MonoBehaviour
{
    [Tooltip("Spin: Yes or No")]
    public bool spin;
    [Tooltip("Spin the parent object instead of the object this script is attached to")]
    public bool spinParent;
    public float speed = 10;
    [HideInInspector]
    public bool clockwise = true;
    [HideInInspector]
    public float direction = 1;
    [HideInInspector]
    public float directionChangeSpeed = 2;

    void Update()
    {
        if (direction < 1)
        {
            // direction climbs toward 1 at 2/directionChangeSpeed per second; e.g. with a value of
            // 2 it goes from -1 to 1 in 2 seconds, and it can pass 1 slightly on the last step.
            direction += (Time.deltaTime / (directionChangeSpeed / 2));
        }
        if (spin)
        {
            if (clockwise)
            {
                if (spinParent)
                {
                    transform.parent.transform.Rotate((Vector3.up) * speed * direction * Time.deltaTime);
                }
                else
                {
                    transform.Rotate((Vector3.up) * speed * direction * Time.deltaTime);
                }

            }
            else
            {
				if (spinParent)
                {
                    transform.parent.transform.Rotate((Vector3.down) * speed * direction * Time.deltaTime);
                }
                else
                {
                    transform.Rotate((Vector3.down) * speed * direction * Time.deltaTime);
                }
            }
        }
    }
}
