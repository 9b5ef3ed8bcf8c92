/*
 * Forwards every pointer press on this element to the tutorial player's Shoot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShootTouchTutorial : MonoBehaviour, IPointerDownHandler // Shoot, Attack
{
   public PlayerControllerTutorial player;

   public void OnPointerDown(PointerEventData ped)
   {
      player.Shoot();
   }
}
