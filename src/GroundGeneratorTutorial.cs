/*
 * Lays a row of ground copies across the main camera's view, one per frame, once the object pooler
 * reports loading done, then hands the row's edges to the player. The first piece's center sits 1
 * unit right of the screen's left edge plus half a piece's width. Each later piece goes one piece
 * width to the right until the next one's right edge would pass the screen's right edge.
 * groundsAreCreated turns true only after the player bounds are set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GroundGeneratorTutorial : MonoBehaviour
{
    public PlayerControllerTutorial player;
    public Renderer groundRend;

    private Vector3 screenInWorldPointMin;
    private Vector3 screenInWorldPointMax;

    private float groundPosX;

    public bool groundsAreCreated;

    public GameObject groundPrefab;

    private void Start()
    {
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(Vector3.zero);
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // Center x of the first piece, so its left edge is 1 unit inside the screen.
        groundPosX = screenInWorldPointMin.x + 1.0f + groundRend.bounds.extents.x;

        StartCoroutine(CreateGrounds());
    }

    IEnumerator CreateGrounds()
    {
        yield return new WaitUntil(() => ObjectPoolerScript.current.loadingObjectsDone == true);

        int i = 0;
        GameObject ground;

        // As a do-while, at least one piece is made even on a very narrow screen.
        do
        {
            ground = Instantiate(groundPrefab);

            // y is -2 unless the screen bottom is higher; a bottom of -5 gives -2, a bottom of -1
            // gives -1.
            ground.transform.position = new Vector2(groundPosX, Mathf.Clamp(-2.0f, screenInWorldPointMin.y, 0.0f));
            ground.SetActive(true);

            if (i == 0)
            {
                // The player's left limit is the first piece's left edge, moved in by half the
                // checkGround box width so the sensor stays over ground.
                player.leftBoundsX = ((ground.transform.position.x - groundRend.bounds.size.x / 2) + player.checkGround.GetComponent<BoxCollider2D>().size.x / 2);
            }

            groundPosX += groundRend.bounds.size.x;

            i++;
            yield return null;
        }
        while (groundPosX + groundRend.bounds.extents.x < screenInWorldPointMax.x);

        // The right limit mirrors the left one using the last piece placed; the enemy limits sit 1
        // unit left of its center and 2 units above it.
        player.rightBoundsX = ground.transform.position.x + groundRend.bounds.size.x / 2 - player.checkGround.GetComponent<BoxCollider2D>().size.x / 2;
        player.enemyBoundsX = ground.transform.position.x - 1;
        player.enemyPosY = ground.transform.position.y + 2;

        groundsAreCreated = true;
    }
}
