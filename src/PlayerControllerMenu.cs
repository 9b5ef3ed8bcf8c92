/*
 * Drives the player figure on the main menu. It drops in from above the screen and, on each
 * landing, hops at random between the play, stats and shop button colliders. Once loading has
 * started, it jumps straight up and calls mainMenu.LoadGame after leaving the top of the screen.
 * onGround, gameIsLoading and currentBtn are read here but never assigned in this class. Pause
 * parks the figure above the screen with gravity off, and Resume drops it with gravity 2.
 */
using UnityEngine;

public class PlayerControllerMenu : MonoBehaviour {

	public MainMenu mainMenu;
	public PlayerAppearance playerAppearance;

	private Transform myTransform;
	public float movementSpeed;
	public float jumpPower;

	public GameObject btnPlayColl;
	public GameObject btnStatsColl;
	public GameObject btnShopColl;

	private bool jumpToRight = true;
	
	public bool gameIsLoading;
	public bool jumpBeforeGameLoading;

	public Rigidbody2D rb;
	private Animator anim;

	private GameObject fade;

	public bool onGround;

	public float previousVelocityY;

	public GameObject currentBtn;
	private GameObject targetBtnColl;

	private Vector3 screenInWorldPointMin;
	private Vector3 screenInWorldPointMax;

	//-------------------------------------------------------------------------------------------------
	private void Awake() {
		myTransform = transform;
		rb = GetComponent<Rigidbody2D>();
		
		screenInWorldPointMax = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height) );
		// Gravity starts off, so the figure hangs 2 units above the top edge until Resume turns it
		// on.
		rb.gravityScale = 0f;
		myTransform.position = new Vector2(0f, screenInWorldPointMax.y + 2f);
	}

	//-------------------------------------------------------------------------------------------------
	private void Start () {
		anim = GetComponent<Animator>();

		targetBtnColl = btnPlayColl;

		// Computed once here, while the top edge is recomputed every physics step.
		screenInWorldPointMin = Camera.main.ScreenToWorldPoint(Vector3.zero);
	}

	//-------------------------------------------------------------------------------------------------
	private void FixedUpdate () {
		screenInWorldPointMax = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height) );

		// After the loading jump, LoadGame is called once the body rises more than 2 units past
		// the top edge.
		if (gameIsLoading && jumpBeforeGameLoading) {
			if (rb.position.y > screenInWorldPointMax.y + 2f) {
				mainMenu.LoadGame();
			}
		}
		
		if ( onGround ) {
			// Loading overrides hopping: the figure faces right and is launched straight up at 30
			// units per second.
			if (gameIsLoading) {
				myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
				rb.velocity = new Vector2(0f, 30f);
				jumpBeforeGameLoading = true;
				return;
			}
			else {
				if (currentBtn == btnPlayColl) {
					// Random.Range with ints excludes the upper bound, so this picks 0, 1 or 2.
					// The choices are hop in place, hop left to stats, or hop right to shop; a y
					// rotation of 180 mirrors the figure to face left.
					switch (Random.Range (0, 3)) {
					case 0:
						rb.velocity = new Vector2 (0f, jumpPower);
						break;
					case 1:
						rb.velocity = new Vector2 (movementSpeed * -1f, jumpPower);
						myTransform.rotation = Quaternion.Euler (0f, 180f, 0f);
						targetBtnColl = btnStatsColl;
						jumpToRight = false;
						break;
					case 2:
						rb.velocity = new Vector2 (movementSpeed, jumpPower);
						myTransform.rotation = Quaternion.Euler (0f, 0f, 0f);
						targetBtnColl = btnShopColl;
						jumpToRight = true;
						break;
					}
				} else if (currentBtn == btnStatsColl) {
					// From stats or from shop there are two choices: hop in place, or hop back
					// toward play.
					switch (Random.Range (0, 2)) {
					case 0:
						rb.velocity = new Vector2 (0f, jumpPower);
						break;
					case 1:
						rb.velocity = new Vector2 (movementSpeed, jumpPower);
						myTransform.rotation = Quaternion.Euler (0f, 0f, 0f);
						targetBtnColl = btnPlayColl;
						jumpToRight = true;
						break;
					}
				} else if (currentBtn == btnShopColl) {
					switch (Random.Range (0, 2)) {
					case 0:
						rb.velocity = new Vector2 (0f, jumpPower);
						break;
					case 1:
						rb.velocity = new Vector2 (movementSpeed * -1f, jumpPower);
						myTransform.rotation = Quaternion.Euler (0f, 180f, 0f);
						targetBtnColl = btnPlayColl;
						jumpToRight = false;
						break;
					}
				}
			}
		}

		// && binds tighter than ||. Horizontal speed is therefore cut once the body reaches or
		// passes the target's x in its direction of travel, so it lands over that button.
		if (jumpToRight && rb.position.x >= targetBtnColl.transform.position.x
			|| !jumpToRight && rb.position.x <= targetBtnColl.transform.position.x) {
			rb.velocity = new Vector2 (0f, rb.velocity.y);
		}
		
		previousVelocityY = rb.velocity.y;

		// Check if player is out of bounds
		if (myTransform.position.y < screenInWorldPointMin.y - 2f) {
			// Falling 2 units below the bottom edge sends the figure back above the top with zero
			// velocity. Gravity is left unchanged, so it drops in again.
			ResetTransform();
		}
	}

	//-------------------------------------------------------------------------------------------------
	private void LateUpdate () {
		anim.SetBool("Ground", onGround);
		anim.SetFloat("vSpeed", rb.velocity.y);

		// SaveManager.Instance is read without a null check, so an instance must exist while this
		// runs.
		if ( SaveManager.Instance.state.activeWeapon == PlayerItems.SPEAR_ID ) {
			anim.SetBool("Spear", true);
		}
		else {
			anim.SetBool("Spear", false);
		}
	}

	//-------------------------------------------------------------------------------------------------
	public void Pause() {
		// Resets first and then turns gravity off, so the figure waits above the screen until
		// Resume.
		ResetTransform();
		rb.gravityScale = 0f;
	}

	//-------------------------------------------------------------------------------------------------
	public void Resume() {
		screenInWorldPointMax = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height) );
		myTransform.position = new Vector2(0f, screenInWorldPointMax.y + 2f);
		// Same spot as in Awake, but with gravity 2 the figure now falls onto the buttons.
		rb.gravityScale = 2f;
	}

	//-------------------------------------------------------------------------------------------------
	private void ResetTransform() {
		screenInWorldPointMax = Camera.main.ScreenToWorldPoint( new Vector3(Screen.width, Screen.height) );
		// Velocity and rotation are zeroed so the figure re-enters facing right with no leftover
		// motion.
		rb.velocity = Vector2.zero;
		myTransform.position = new Vector2(0f, screenInWorldPointMax.y + 2f);
		myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
	}
}
