/*
 * Forwards pointer presses on this UI element to the player as jump start and release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnGroundTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public PlayerController player;

	public void OnPointerDown (PointerEventData ped)
	{
		player.SetJump(true);
	}

	public void OnPointerUp (PointerEventData ped)
	{
		player.SetJump(false);
	}
}
