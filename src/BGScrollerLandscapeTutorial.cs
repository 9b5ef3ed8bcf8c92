using UnityEngine;

public class BGScrollerLandscapeTutorial : MonoBehaviour
{
    public PlayerControllerTutorial player;
    public Camera parallaxCam;
    public float speed;

    public Transform activeBg;

    private float lastPlayerPosX;

    private void Start()
    {
        Vector3 screenPointWorld = parallaxCam.ScreenToWorldPoint(new Vector3(0, 0, 0));

        //we get the height of the tile, in this case the background
        Renderer rend = activeBg.GetComponent<Renderer>();

        float height = rend.bounds.size.y;

        // Puts the background's bottom edge at the camera's bottom edge, lowered by 0.1 units; a
        // 4-unit-tall sprite with the screen bottom at -5 gets y = -3.1.
        float posY = screenPointWorld.y + height / 2 - 0.1f;
        activeBg.position = new Vector3(activeBg.position.x, posY, activeBg.position.z);
        lastPlayerPosX = player.myTransform.position.x;
    }
    private void Update()
    {
        // Positive when the player moved left since the last frame. The field starts at the
        // player's x from Start.
        float posX = (lastPlayerPosX - player.myTransform.position.x);
        // The background follows the player's motion scaled by speed; below 1 it lags behind the
        // camera, giving parallax.
        activeBg.position = new Vector3(activeBg.position.x + posX * speed * -1, activeBg.position.y, activeBg.position.z);

        lastPlayerPosX = player.myTransform.position.x;
    }
}
