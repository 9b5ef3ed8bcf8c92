/*
 * Keeps the camera following the player on x only, holding the horizontal gap measured at Start; y
 * and z stay where they were.
 */
using UnityEngine;

public class CameraControllerTutorial : MonoBehaviour
{
    public Transform player;
    private Transform myTransform;
    private float offsetX;

    private void Start()
    {
        myTransform = transform;

        offsetX = myTransform.position.x - player.position.x;
    }

    private void LateUpdate()
    {
        // Runs in LateUpdate so the player's movement for this frame is already applied before the
        // camera follows.
        myTransform.position = new Vector3(player.position.x + offsetX, myTransform.position.y, myTransform.position.z);
    }
}
