/*
 * Spins the object about its local Z axis, starting at a random angle between -360 and 360 and
 * turning by speed per unit of modMath.RDT_delta.
 */
using UnityEngine;

public class farolight : MonoBehaviour
{
    public float speed;
    float angle;

    void Start()
    {
        angle = Random.Range(-360f, 360f);
    }

    // Update is called once per frame
    void Update()
    {
        float tmpspeed = speed * modUtilities.modMath.RDT_delta;
        angle = modUtilities.modMath.incangle(angle, tmpspeed);
        transform.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
