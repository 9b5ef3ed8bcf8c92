/*
 * Turns a pointer press on this element into a player Shoot call.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShootTouch : MonoBehaviour, IPointerDownHandler 
{
    public PlayerController player;
    public void OnPointerDown(PointerEventData ped)
    {
        player.Shoot();
    }
}
