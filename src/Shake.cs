/*
 * Rocks the object back and forth about z: each frame it eases rotation toward targetRotationZ and
 * flips that target's sign whenever the angle sits in a band on either side of zero.
 */
using UnityEngine;

public class Shake : MonoBehaviour {

    public float speed;
    public float targetRotationZ;
    Transform myTransform;
    
    void Start() {
        myTransform = transform;
    }

    void Update () {
        Quaternion myRotation = myTransform.rotation;

        if (myRotation.eulerAngles.z > 4 && myRotation.eulerAngles.z < 10) {
            targetRotationZ = targetRotationZ * -1;
        }

        // eulerAngles.z runs 0 to 360, so this band covers tilts of about -4 to -10 degrees.
        if (myRotation.eulerAngles.z < 356 && myRotation.eulerAngles.z > 350) {
            targetRotationZ = targetRotationZ * -1;
        }

        // The lerp factor is Time.deltaTime * speed, so a higher speed closes more of the gap each
        // frame.
        myTransform.rotation = Quaternion.Lerp(myTransform.rotation, Quaternion.Euler(myRotation.eulerAngles.x, myRotation.eulerAngles.y, targetRotationZ), Time.deltaTime * speed);
    }
}
