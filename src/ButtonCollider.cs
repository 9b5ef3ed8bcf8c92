/*
 * Keeps this object's BoxCollider2D lined up with a UI button's world-space rectangle, so physics
 * can collide with the button. Start sizes and places the collider once; Update moves it after the
 * button each frame.
 */
using UnityEngine;

public class ButtonCollider : MonoBehaviour
{
    public RectTransform button;

    BoxCollider2D coll;

    Vector3[] buttonCorners = new Vector3[4];

    private void Start()
    {
        coll = GetComponent<BoxCollider2D>();

        button.GetWorldCorners(buttonCorners);
        // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners 0 and 3
        // give the width and 0 and 1 the height. The size is never recomputed, so later button
        // resizes are not followed.
        Vector3 center = new Vector3((buttonCorners[0].x + buttonCorners[3].x) / 2, (buttonCorners[0].y + buttonCorners[1].y) / 2);
        float sizeX = buttonCorners[3].x - buttonCorners[0].x;
        float sizeY = buttonCorners[1].y - buttonCorners[0].y;

        transform.position = center;
        coll.size = new Vector2(sizeX, sizeY);
    }

    private void Update()
    {
        button.GetWorldCorners(buttonCorners);
        Vector3 center = new Vector3((buttonCorners[0].x + buttonCorners[3].x) / 2, (buttonCorners[0].y + buttonCorners[1].y) / 2);
        transform.position = center;
    }
}
