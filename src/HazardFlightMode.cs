/*
 * A hazard that picks a random size each time it is enabled and enters from the top or bottom edge
 * of the screen. It stays only while the dragon or lightning bird power-up is active; otherwise
 * Update swaps it for a pooled cloud.
 */
using UnityEngine;

public class HazardFlightMode : MonoBehaviour
{
    private PlayerController player;
    private Transform myTransform;
    private Animator anim;

    void OnEnable()
    {
        if (player == null)
        {
            player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        }
        if (myTransform == null)
        {
            myTransform = transform;
        }
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        Vector3 screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0));
        Vector3 screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));

        float randomSize = Random.Range(0.75f, 1f);
        float yPos;
        float xRot;

        if (Random.Range(0, 2) == 1)
        {
            // A 180-degree turn about x flips it upside down for the top-edge entry. The x
            // position stays where it was placed.
            xRot = 180;
            yPos = screenInWorldPointMax.y;
            anim.SetTrigger("Down");
        }
        else
        {
            xRot = 0;
            yPos = screenInWorldPointMin.y;
            anim.SetTrigger("Up");
        }

        myTransform.localScale = new Vector3(randomSize, randomSize, 1f);
        myTransform.rotation = Quaternion.Euler(xRot, 0f, 0f);
        myTransform.position = new Vector2(myTransform.position.x, yPos);
    }

    void Update()
    {
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }

        if (!player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive)
        {
            GameObject cloud = ObjectPoolerScript.current.GetPooledObject(67);
            // If no cloud is free in the pool, the hazard stays and tries again next frame.
            if (cloud == null)
            {
                return;
            }
            // The cloud is placed 1.5 units toward the middle: at y = -4 it goes to -2.5, and at y
            // = 3 it goes to 1.5.
            if (myTransform.position.y < 0f)
            {
                cloud.transform.position = new Vector2(myTransform.position.x, myTransform.position.y + 1.5f);
            }
            else
            {
                cloud.transform.position = new Vector2(myTransform.position.x, myTransform.position.y - 1.5f);
            }
            cloud.SetActive(true);

            gameObject.SetActive(false);
        }
    }
}
