/*
 * Turns a pointer press on this object into the player's jump input: true while pressed, false on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnGroundTouchTutorial : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public PlayerControllerTutorial player;

    public void OnPointerDown(PointerEventData ped)
    {
        player.SetJump(true);
    }

    public void OnPointerUp(PointerEventData ped)
    {
        player.SetJump(false);
    }
}
