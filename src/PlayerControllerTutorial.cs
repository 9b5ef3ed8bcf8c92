/*
 * Runs the player during a scripted tutorial. Awake and LoadingWait hold the player above the
 * screen until pools, ground and appearance are ready. After that, FixedUpdate sets velocity from
 * accelerometer tilt, and touch input reaches SetJump and Shoot. Step1 through Step4 chain into
 * each other: each sets Time.timeScale to 0 and shows an instruction panel until the player acts
 * or presses Next. Shared flags such as nextStep, skipFixedUpdate, onGround and the stepIsDone
 * fields coordinate these coroutines with FixedUpdate. Stomping an enemy starts TutorialCompleted;
 * the play button then sets loadGame, which launches the player upward and loads the next scene
 * once it is off screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerControllerTutorial : MonoBehaviour
{
   // TUTORIAL

   public PlayerAppearance playerAppearance;
   public GroundGeneratorTutorial groundGenerator;

   /// <summary>
   /// Its GameObject is switched off for most of a somersault turn and back on when the rotation is
   /// near upright; step resets and respawn also switch it on.
   /// </summary>
   public Transform checkGround;

   private Rigidbody2D rb;

   // Movement
   public float speed;
   public float jumpPower;
   public float doubleJumpPower;

   /// <summary>
   /// FixedUpdate clamps horizontal velocity to this range on every physics step while loadGame is
   /// false.
   /// </summary>
   public float velocityXMin;
   public float velocityXMax;

   private bool gameStarted;

   // Shooting
   public Transform shootSpawnL;
   public Transform shootSpawnR;
   private Transform shootSpawn;
   /// <summary>
   /// Added to shootSpawn for the second projectile of a double shot; it stays zero when double
   /// shot is off.
   /// </summary>
   private Vector3 shootSpawnDoubleShootOffset;
   public float shootDelay;

   public Transform myTransform;

   private Animator anim;

   /// <summary>
   /// In this file it is only ever assigned true, by the step resets and the respawn; FixedUpdate,
   /// the help timers and the WaitWhile read it.
   /// </summary>
   public bool onGround;
   /// <summary>
   /// Holds the last value passed to SetJump; FixedUpdate and waitJump poll it.
   /// </summary>
   private bool jump;
   private bool somersault;
   public float somersaultSpeed;
   /// <summary>
   /// Armed by a ground jump, the Step1 jump or an enemy stomp; SetJump consumes it for one
   /// somersault jump while airborne.
   /// </summary>
   private bool doubleJump;

   /// <summary>
   /// World position of the top-right screen corner, computed once in Awake. It is used for the
   /// spawn height, the ceiling clamp and the load trigger.
   /// </summary>
   private Vector3 screenInWorldPointMax;

   private Vector2 movement;
   //============ACCELEROMETR KONTROL============
   private Vector3 inputDirection;
   private bool calibration;
   private Matrix4x4 calibrationMatrix;
   //============

   //============STRELJANJE============

   private float nextShootTime;
   /// <summary>
   /// Vertical velocity saved at the end of every FixedUpdate, including skipped ones, so
   /// OnTriggerEnter2D can judge whether the player was falling before the contact.
   /// </summary>
   public float previousVelocityY;

   private int activeWeapon;
   private bool weaponDoubleShoot;

   private int weaponPoolId;
   private string weaponAnimTrigger;

   private GameObject mainWeapon;
   private GameObject secondaryWeapon;

   private SpriteRenderer mainWeaponSpriteRend;
   private Sprite[] mainWeaponShootingSprites;

   public CanvasGroup loadingGroup;

   /// <summary>
   /// Cached and reused by several coroutines. They count scaled time, so they stall while
   /// Time.timeScale is 0; paused panels use WaitForSecondsRealtime instead.
   /// </summary>
   private YieldInstruction wait01 = new WaitForSeconds(0.1f);
   private YieldInstruction wait05 = new WaitForSeconds(0.5f);
   private YieldInstruction wait2 = new WaitForSeconds(2f);

   public float leftBoundsX;
   public float rightBoundsX;
   public float enemyBoundsX;
   public float enemyPosY;

   /// <summary>
   /// Captured by Step1 at the first landing; every reset and respawn returns the player to (0,
   /// initialPosY).
   /// </summary>
   private float initialPosY;

   /// <summary>
   /// While true, FixedUpdate only records previousVelocityY, so a teleport done by a coroutine is
   /// not overwritten by a velocity write in the same step.
   /// </summary>
   private bool skipFixedUpdate;

   public GameObject screenOverlay;

   public GameObject step1;
   public GameObject step2;
   public GameObject step3;
   public GameObject step4;
   public GameObject step5;
   public GameObject tutorialCompleted;

   public Text step3Text;
   public RectTransform step3Image;

   public GameObject step3ImageArrowLeft;
   public GameObject step3ImageArrowRight;

   public GameObject helpTouch;
   public GameObject helpTouchTouchArea;
   public Text helpTouchText;
   private string helpTouchJumpText = "TOUCH";
   private string helpTouchDoubleJumpText = "TOUCH AGAIN";

   public GameObject helpTilt;
   public RectTransform helpTiltImage;
   public GameObject helpTiltArrowLeft;
   public GameObject helpTiltArrowRight;
   /// <summary>
   /// Keeps FixedUpdate from starting a second HelpTiltTimer while one is still running.
   /// </summary>
   private bool helpTiltTimerIsRunning;

   private bool step1IsDone;
   private bool step2IsDone;
   private bool step3IsDone;
   public bool step4IsDone;
   private bool tutorialIsCompleted;
   private bool playerRespawnIsActive;

   public GameObject buttonNext;
   /// <summary>
   /// Set by OnButtonNextClick and awaited through waitNextStep. Each waiter clears it afterwards;
   /// without that, the next waitNextStep would return at once.
   /// </summary>
   private bool nextStep;

   /// <summary>
   /// Once set by the play button, FixedUpdate switches to launch mode; gameIsLoading ensures
   /// LoadGameAsync starts only once.
   /// </summary>
   private bool loadGame;
   private bool gameIsLoading;

   /// <summary>
   /// WaitUntil and WaitWhile test their predicates once per frame, so they still resolve while
   /// Time.timeScale is 0.
   /// </summary>
   private WaitUntil waitNextStep;
   private WaitUntil waitJump;
   private WaitWhile waitIsOnGround;
   private WaitForFixedUpdate waitFixedUpdate;

   public GameObject enemyCreepySoulPrefab;
   public GameObject enemySkullguardPrefab;

   public GameObject objectPooler;
   public GameObject audioController;

   /// <summary>
   /// Ceiling as a fraction of the screen-top world Y; for example, a top of 5 gives a ceiling of
   /// 4.5.
   /// </summary>
   const float SCREEN_MAX_Y = 0.9f;
   //============

   void Awake()
   {
      // The loading overlay starts fully opaque; LoadingFadeOut removes it after LoadingWait
      // finishes.
      loadingGroup.alpha = 1;

      myTransform = transform;
      rb = GetComponent<Rigidbody2D>();

      // With no pooler present, one is instantiated and asked to create its objects with
      // loadObjects off; the next line relies on the new instance having set
      // ObjectPoolerScript.current.
      if (ObjectPoolerScript.current == null)
      {
         Instantiate(objectPooler);
         ObjectPoolerScript.current.loadObjects = false;
         ObjectPoolerScript.current.CreateObjects();
      }

      if (AudioController.instance == null)
      {
         Instantiate(audioController);
      }

      screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
      // Starts 2 units above the visible top, so the player falls into view once gravity is
      // restored.
      myTransform.position = new Vector2(0, screenInWorldPointMax.y + 2);

      // Zero gravity and velocity keep the player hovering off screen until LoadingWait sets
      // gravityScale to 2.
      rb.gravityScale = 0;
      rb.velocity = Vector2.zero;

      waitNextStep = new WaitUntil(() => nextStep);
      waitJump = new WaitUntil(() => jump);
      waitIsOnGround = new WaitWhile(() => onGround);
      waitFixedUpdate = new WaitForFixedUpdate();
   }

   void Start()
   {
      anim = GetComponent<Animator>();

      if (SaveManager.Instance != null)
      {
         // Sensitivity is added to speed, which scales the tilt x in AccelerometerControl; the
         // calibration matrix is copied only when calibration is on.
         speed += SaveManager.Instance.state.accelerometerSettings.sensitivity;
         calibration = SaveManager.Instance.state.accelerometerSettings.calibration;
         if (calibration) calibrationMatrix = SaveManager.Instance.state.accelerometerSettings.calibrationMatrix;
      }

      StartCoroutine(LoadingWait());
   }

   /// <summary>
   /// Disabling the component stops FixedUpdate and LateUpdate while this coroutine keeps running.
   /// It waits for the appearance component to disable itself, the pools to load and the ground to
   /// exist. Weapons are then set up, and the rest waits for the weapon pool before gravity and
   /// updates return.
   /// </summary>
   IEnumerator LoadingWait()
   {
      enabled = false;
      yield return new WaitUntil(() => playerAppearance.enabled == false && ObjectPoolerScript.current.loadingObjectsDone && groundGenerator.groundsAreCreated);
      SetWeapon();
      SetShootSpawn();
      AudioController.instance.SetWeaponSound();
      yield return new WaitUntil(() => ObjectPoolerScript.current.loadingWeaponsDone);
      rb.gravityScale = 2;
      enabled = true;
      StartCoroutine(LoadingFadeOut());
   }

   /// <summary>
   /// Hides the loading text first, then lowers alpha by 0.025 per frame, which takes about 40
   /// frames from 1.
   /// </summary>
   IEnumerator LoadingFadeOut()
   {
      loadingGroup.transform.GetChild(0).GetComponent<Text>().gameObject.SetActive(false);

      while (loadingGroup.alpha > 0)
      {
         loadingGroup.alpha -= 0.025f;
         yield return null;
      }

      loadingGroup.gameObject.SetActive(false);
   }

   /// <summary>
   /// Picks the projectile pool id and the animation trigger for the active weapon and asks the
   /// pooler for projectiles. Thrown weapons get 3 and bows get 2, doubled with double shot; for
   /// example, a kunai with double shot calls CreateWeapons(41, 6). Unknown ids fall to the default
   /// pool 12. Without SaveManager it uses pool 12 with 3 projectiles.
   /// </summary>
   private void SetWeapon() // Poziva se iz LoadingWait Type da bi sačekalo da se objekti učitaju pa tek onda da se kreiraju oružja
   {
      mainWeapon = playerAppearance.mainWeapon;
      secondaryWeapon = playerAppearance.secondaryWeapon;

      if (SaveManager.Instance == null)
      {
         ObjectPoolerScript.current.CreateWeapons(12, 3);
         weaponPoolId = 12;
         weaponAnimTrigger = "Shoot1";
      }
      else
      {
         int coefWeapon = 1;

         activeWeapon = SaveManager.Instance.state.activeWeapon;

         // A stored value of exactly 1 for the active weapon enables the double shot and the
         // Shoot2 trigger; bows and the spear override the trigger below.
         if (SaveManager.Instance.state.activeWeaponsDoubleShoot[activeWeapon] == 1)
         {
            coefWeapon = 2;
            weaponDoubleShoot = true;
            weaponAnimTrigger = "Shoot2";
         }
         else
         {
            weaponAnimTrigger = "Shoot1";
         }

         switch (activeWeapon)
         {
            case PlayerItems.SHURIKEN_ID:
            default:
               ObjectPoolerScript.current.CreateWeapons(12, 3 * coefWeapon);
               weaponPoolId = 12;
               break;
            case PlayerItems.KUNAI_ID:
               ObjectPoolerScript.current.CreateWeapons(41, 3 * coefWeapon);
               weaponPoolId = 41;
               break;
            case PlayerItems.SANBAN_SHAKEN_ID:
               ObjectPoolerScript.current.CreateWeapons(42, 3 * coefWeapon);
               weaponPoolId = 42;
               break;
            case PlayerItems.CYCLONE_SHURIKEN_ID:
               ObjectPoolerScript.current.CreateWeapons(43, 3 * coefWeapon);
               weaponPoolId = 43;
               break;
            case PlayerItems.HATCHET_ID:
               ObjectPoolerScript.current.CreateWeapons(51, 3 * coefWeapon);
               weaponPoolId = 51;
               break;
            case PlayerItems.BATTLE_AXE_ID:
               ObjectPoolerScript.current.CreateWeapons(49, 3 * coefWeapon);
               weaponPoolId = 49;
               break;
            case PlayerItems.SAI_ID:
               ObjectPoolerScript.current.CreateWeapons(44, 3 * coefWeapon);
               weaponPoolId = 44;
               break;
            case PlayerItems.KAMA_ID:
               ObjectPoolerScript.current.CreateWeapons(52, 3 * coefWeapon);
               weaponPoolId = 52;
               break;

            case PlayerItems.WOODEN_BOW_ID:
               ObjectPoolerScript.current.CreateWeapons(45, 2 * coefWeapon);
               weaponPoolId = 45;

               weaponAnimTrigger = "Shoot3";
               // Bows cache the renderer and the shooting sprites that ShootingAnimStart and
               // ShootingAnimEnd swap between.
               mainWeaponSpriteRend = mainWeapon.GetComponent<SpriteRenderer>();
               mainWeaponShootingSprites = playerAppearance.mainWeaponShootingSprites;
               break;
            case PlayerItems.LONGBOW_ID:
               ObjectPoolerScript.current.CreateWeapons(46, 2 * coefWeapon);
               weaponPoolId = 46;

               weaponAnimTrigger = "Shoot3";
               mainWeaponSpriteRend = mainWeapon.GetComponent<SpriteRenderer>();
               mainWeaponShootingSprites = playerAppearance.mainWeaponShootingSprites;
               break;
            case PlayerItems.STEEL_BOW_ID:
               ObjectPoolerScript.current.CreateWeapons(47, 2 * coefWeapon);
               weaponPoolId = 47;

               weaponAnimTrigger = "Shoot3";
               mainWeaponSpriteRend = mainWeapon.GetComponent<SpriteRenderer>();
               mainWeaponShootingSprites = playerAppearance.mainWeaponShootingSprites;
               break;
            case PlayerItems.CROSSBOW_ID:
               ObjectPoolerScript.current.CreateWeapons(50, 2 * coefWeapon);
               weaponPoolId = 50;

               weaponAnimTrigger = "Shoot3";
               mainWeaponSpriteRend = mainWeapon.GetComponent<SpriteRenderer>();
               mainWeaponShootingSprites = playerAppearance.mainWeaponShootingSprites;
               break;

            case PlayerItems.SPEAR_ID:
               ObjectPoolerScript.current.CreateWeapons(48, 3 * coefWeapon);
               weaponPoolId = 48;

               weaponAnimTrigger = "Shoot4";
               anim.SetBool("Spear", true);
               break;

            case PlayerItems.KATANA_ID:
               ObjectPoolerScript.current.CreateWeapons(53, 3 * coefWeapon);
               weaponPoolId = 53;
               break;
         }
      }
   }

   /// <summary>
   /// Must run after SetWeapon, because it reads activeWeapon and weaponDoubleShoot. Bows shoot
   /// from the left spawn point and every other weapon from the right; the offset is set only for a
   /// double shot.
   /// </summary>
   private void SetShootSpawn()
   {
      switch (activeWeapon)
      {
         default: //range weapons
            shootSpawn = shootSpawnR;
            if (weaponDoubleShoot)
            {
               shootSpawnDoubleShootOffset = new Vector2(0.2f, 0.15f);
            }
            break;
         case PlayerItems.WOODEN_BOW_ID:
         case PlayerItems.LONGBOW_ID:
         case PlayerItems.STEEL_BOW_ID:
         case PlayerItems.CROSSBOW_ID:
            shootSpawn = shootSpawnL;
            if (weaponDoubleShoot)
            {
               shootSpawnDoubleShootOffset = new Vector2(0, 0.2f);
            }
            break;
         case PlayerItems.SPEAR_ID:
            shootSpawn = shootSpawnR;
            if (weaponDoubleShoot)
            {
               shootSpawnDoubleShootOffset = new Vector2(0, 0.2f);
            }
            break;
      }
   }

   private void FixedUpdate()
   {
      if (skipFixedUpdate)
      {
         previousVelocityY = rb.velocity.y;
         return;
      }

      // Sets movement.x from tilt and movement.y from the current vertical velocity; the branches
      // below overwrite parts of it.
      AccelerometerControl();

      if (loadGame == false)
      {
         if (onGround)
         {
            // The first landing starts Step1, and gameStarted ensures that happens only once.
            if (gameStarted == false)
            {
               gameStarted = true;
               StartCoroutine(Step1());
            }

            if (helpTouch.activeInHierarchy)
            {
               helpTouchText.text = helpTouchJumpText;
            }

            doubleJump = false;

            // A held jump on the ground launches with jumpPower and re-arms doubleJump. After
            // Step3, the first such jump switches the hint to TOUCH AGAIN and starts the tilt
            // help.
            if (jump)
            {
               if (helpTiltTimerIsRunning == false && step3IsDone)
               {
                  helpTouchText.text = helpTouchDoubleJumpText;
                  StartCoroutine(HelpTiltTimer());
               }

               movement = new Vector2(Mathf.Clamp(movement.x, velocityXMin, velocityXMax), jumpPower);
               doubleJump = true;
            }
            else
            {
               // Standing without jumping keeps the rigidbody's own clamped x velocity, so tilt
               // has no effect on the ground.
               movement = new Vector2(Mathf.Clamp(rb.velocity.x, velocityXMin, velocityXMax), movement.y);
            }
         }
         else
         {
            movement = new Vector2(Mathf.Clamp(movement.x, velocityXMin, velocityXMax), movement.y);
         }
      }
      else
      {
         // In load mode x is zeroed, a grounded player is launched at 30 and an airborne one keeps
         // its vertical speed. Loading starts once the player is 2 units above the screen top.
         if (onGround)
         {
            movement = new Vector2(0, 30);
         }
         else
         {
            movement = new Vector2(0, rb.velocity.y);
         }

         if (myTransform.position.y > screenInWorldPointMax.y + 2 && !gameIsLoading)
         {
            StartCoroutine(LoadGameAsync());
         }
      }

      // Until Step1 has applied the first jump, velocity is never written here, so only gravity
      // moves the player.
      if (gameStarted == false || step1IsDone == false) return;

      //============JUMP============
      rb.velocity = movement;
      //============SOMERSAULT============
      if (somersault == true)
      {
         // Turns by somersaultSpeed degrees per physics step; at 360 or more ResetRotation ends
         // the somersault.
         rb.MoveRotation(rb.rotation + somersaultSpeed);

         if (rb.rotation >= 360) ResetRotation();

         if (rb.rotation >= -30 && rb.rotation <= 60)
         {
            checkGround.gameObject.SetActive(true);
         }
         else
         {
            checkGround.gameObject.SetActive(false);
         }
      }
      //============KEEP ON SCREEN============
      if (loadGame == false)
      {
         CheckOutOfScreenPos();
      }
      else
      {
         // In load mode only x is clamped, with no ceiling, so the player can leave through the
         // top.
         rb.position = new Vector2(Mathf.Clamp(rb.position.x, leftBoundsX, rightBoundsX), rb.position.y);

      }

      previousVelocityY = rb.velocity.y;
   }

   void LateUpdate()
   {
      SetAnimation();
   }

   private void OnDestroy()
   {
      // Every tutorial pause sets the global Time.timeScale to 0; restoring it here keeps the next
      // scene from starting frozen.
      if (Time.timeScale != 1f)
      {
         Time.timeScale = 1f;
      }
   }

   void OnTriggerEnter2D(Collider2D other) // Enemy handle
   {
      if (other.CompareTag("Enemy"))
      {
         // A stomp counts only if the player was not rising in the previous step and is above the
         // enemy's origin; otherwise the hit panel opens unless a respawn is already in progress.
         if (previousVelocityY <= 0f && myTransform.position.y > other.transform.position.y)
         {
            JumpFromEnemy(other);
         }
         else
         {
            if (playerRespawnIsActive == false)
            {
               StartCoroutine(Step5EnemyHit());
            }
         }
      }
   }

   void KeyboardControl()
   {
      // Scales the horizontal axis by speed and keeps the current vertical velocity.
      float h = Input.GetAxis("Horizontal");

      movement = new Vector2(h * speed, rb.velocity.y);
   }

   void AccelerometerControl()
   {
      if (calibration == false)
      {
         inputDirection = Input.acceleration;
      }
      else
      {
         inputDirection = CalibratedAccelerometer(Input.acceleration);
      }

      movement = new Vector2(inputDirection.x * speed, rb.velocity.y);
   }

   Vector3 CalibratedAccelerometer(Vector3 accelerator)
   {
      // MultiplyVector ignores the matrix translation, so only rotation and scale from calibration
      // reach the tilt vector.
      return calibrationMatrix.MultiplyVector(accelerator);
   }

   /// <summary>
   /// Stores the pressed state. A press while airborne with doubleJump armed does the somersault
   /// jump, but only once the step2 panel is showing or done, so earlier double jumps are ignored.
   /// If the step2 panel is open, this press closes it, resumes time and starts Step3.
   /// </summary>
   public void SetJump(bool jump)
   {
      this.jump = jump;

      if (jump && doubleJump && !onGround)
      {
         if (step2IsDone || step2.activeInHierarchy)
         {
            if (step2.activeInHierarchy)
            {
               screenOverlay.SetActive(false);
               step2.SetActive(false);
               step2IsDone = true;

               Time.timeScale = 1f;

               StartCoroutine(Step3());
            }

            helpTouchTouchArea.SetActive(false);
            helpTouchText.gameObject.SetActive(false);
            helpTouchText.text = helpTouchJumpText;

            doubleJump = false;
            somersault = true;
            // Unfreezing rotation lets FixedUpdate turn the body; ResetRotation freezes it again.
            rb.freezeRotation = false;

            movement = new Vector2(movement.x, doubleJumpPower);
            rb.velocity = movement;

            AudioController.instance.PlaySound(4);
         }
      }
   }

   private void JumpFromEnemy(Collider2D other)
   {
      // If pool 10 has no free effect, the whole stomp is skipped: the enemy stays and the player
      // does not bounce.
      GameObject effect = ObjectPoolerScript.current.GetPooledObject(10);

      if (effect == null) return;

      effect.transform.position = other.transform.position;
      effect.SetActive(true);
      other.gameObject.SetActive(false);

      // The bounce re-arms doubleJump, and the first stomp starts TutorialCompleted.
      rb.velocity = new Vector2(rb.velocity.x, jumpPower);
      doubleJump = true;

      if (!tutorialIsCompleted)
      {
         StartCoroutine(TutorialCompleted());
      }
   }

   public void Shoot()
   {
      // Before the step4 panel has appeared, every press is ignored; the first press while it is
      // open closes it and resumes time.
      if (Time.time >= nextShootTime)
      {
         if (step4.activeInHierarchy)
         {
            screenOverlay.SetActive(false);
            step4.SetActive(false);
            step4IsDone = true;
            Time.timeScale = 1f;
         }
         else
         {
            if (step4IsDone == false)
            {
               return;
            }
         }

         GameObject weapon = ObjectPoolerScript.current.GetPooledObject(weaponPoolId);

         if (weapon == null) return;

         weapon.transform.position = shootSpawn.position;
         weapon.SetActive(true);

         if (weaponDoubleShoot)
         {
            weapon = ObjectPoolerScript.current.GetPooledObject(weaponPoolId);

            // If the second projectile is unavailable, the method returns before the cooldown and
            // animation are set; the first projectile still flies.
            if (weapon == null) return;

            weapon.transform.position = shootSpawn.position + shootSpawnDoubleShootOffset;
            weapon.SetActive(true);
         }

         // Example: with shootDelay 0.4 and a shot at time 10, presses before 10.4 do nothing.
         nextShootTime = Time.time + shootDelay;

         anim.SetTrigger(weaponAnimTrigger);
         AudioController.instance.PlaySound(3);
      }
   }

   /// <summary>
   /// Hides the held weapons for thrown weapons and the spear; bows instead switch to sprite 1
   /// drawn at sorting order 79. ShootingAnimEnd reverses this with sprite 0 at order 12.
   /// </summary>
   public void ShootingAnimStart()
   {
      switch (activeWeapon)
      {
         default:
            mainWeapon.SetActive(false);
            if (weaponDoubleShoot) secondaryWeapon.SetActive(false);
            break;
         case PlayerItems.SPEAR_ID:
            mainWeapon.SetActive(false);
            if (weaponDoubleShoot) secondaryWeapon.SetActive(false);
            anim.SetBool("Spear", false);
            break;
         case PlayerItems.WOODEN_BOW_ID:
         case PlayerItems.LONGBOW_ID:
         case PlayerItems.STEEL_BOW_ID:
         case PlayerItems.CROSSBOW_ID:
            mainWeaponSpriteRend.sortingOrder = 79;
            mainWeaponSpriteRend.sprite = mainWeaponShootingSprites[1];
            break;
      }
   }

   public void ShootingAnimEnd()
   {
      switch (activeWeapon)
      {
         default:
            mainWeapon.SetActive(true);
            if (weaponDoubleShoot) secondaryWeapon.SetActive(true);
            break;
         case PlayerItems.SPEAR_ID:
            mainWeapon.SetActive(true);
            if (weaponDoubleShoot) secondaryWeapon.SetActive(true);
            anim.SetBool("Spear", true);
            break;
         case PlayerItems.WOODEN_BOW_ID:
         case PlayerItems.LONGBOW_ID:
         case PlayerItems.STEEL_BOW_ID:
         case PlayerItems.CROSSBOW_ID:
            mainWeaponSpriteRend.sortingOrder = 12;
            mainWeaponSpriteRend.sprite = mainWeaponShootingSprites[0];
            break;
      }
   }

   void SetAnimation()
   {
      // Runs in LateUpdate, after physics has set this frame's velocity.
      anim.SetBool("Ground", onGround);
      anim.SetFloat("vSpeed", rb.velocity.y);
   }

   /// <summary>
   /// Also called from FixedUpdate when a somersault passes 360 degrees.
   /// </summary>
   public void ResetRotation()
   {
      rb.rotation = 0;
      rb.freezeRotation = true;
      somersault = false;
   }

   void CheckOutOfScreenPos()
   {
      // The ceiling is screenInWorldPointMax.y times SCREEN_MAX_Y, and x is then clamped to the
      // side bounds.
      if (rb.position.y >= screenInWorldPointMax.y * SCREEN_MAX_Y)
      {
         rb.position = new Vector2(rb.position.x, screenInWorldPointMax.y * SCREEN_MAX_Y);
      }

      rb.position = new Vector2(Mathf.Clamp(rb.position.x, leftBoundsX, rightBoundsX), rb.position.y);
   }

   /// <summary>
   /// Waits one physics step and one frame after landing before pausing. Since FixedUpdate does not
   /// run at timeScale 0, this coroutine applies the first jump itself once waitJump sees input.
   /// </summary>
   IEnumerator Step1()
   {
      yield return waitFixedUpdate;
      yield return null;

      Time.timeScale = 0f;

      initialPosY = myTransform.position.y;
      screenOverlay.SetActive(true);
      step1.SetActive(true);

      yield return waitJump;

      movement = new Vector2(Mathf.Clamp(movement.x, velocityXMin, velocityXMax), jumpPower);
      rb.velocity = movement;
      doubleJump = true;

      screenOverlay.SetActive(false);
      step1.SetActive(false);

      step1IsDone = true;

      Time.timeScale = 1f;

      StartCoroutine(Step2());
   }

   IEnumerator Step2()
   {

      // Pauses near the top of the jump, when vertical speed falls below 1, to show the
      // double-jump panel; SetJump closes it.
      yield return new WaitUntil(() => rb.velocity.y < 1f);

      Time.timeScale = 0f;

      screenOverlay.SetActive(true);
      step2.SetActive(true);
   }

   /// <summary>
   /// Lerps the panel image 10% per frame toward -8 degrees until it is within 0.1 degree, then
   /// shows Next after a realtime second. It repeats toward +8 degrees with the left-tilt text.
   /// After the second Next it resumes time and starts the tilt help and Step4.
   /// </summary>
   IEnumerator Step3()
   {
      yield return wait05;

      Time.timeScale = 0f;

      screenOverlay.SetActive(true);
      step3.SetActive(true);

      while (true)
      {
         step3Image.rotation = Quaternion.Lerp(step3Image.rotation, Quaternion.Euler(new Vector3(0, 0, -8f)), 0.1f);
         if (Quaternion.Angle(step3Image.rotation, Quaternion.Euler(new Vector3(0, 0, -8f))) < 0.1f)
         {
            yield return new WaitForSecondsRealtime(1f);
            buttonNext.SetActive(true);

            break;
         }
         yield return null;
      }
      yield return waitNextStep;

      nextStep = false;
      step3Text.text = "OR TILT DEVICE LEFT TO MOVE BACKWARD";
      step3ImageArrowRight.SetActive(false);
      step3ImageArrowLeft.SetActive(true);

      while (true)
      {
         step3Image.rotation = Quaternion.Lerp(step3Image.rotation, Quaternion.Euler(new Vector3(0, 0, 8f)), 0.1f);
         if (Quaternion.Angle(step3Image.rotation, Quaternion.Euler(new Vector3(0, 0, 8f))) < 0.1f)
         {
            yield return new WaitForSecondsRealtime(1f);
            buttonNext.SetActive(true);

            break;
         }
         yield return null;
      }
      yield return waitNextStep;

      nextStep = false;
      Time.timeScale = 1f;

      screenOverlay.SetActive(false);
      step3.SetActive(false);

      step3IsDone = true;

      StartCoroutine(HelpTiltTimer());

      StartCoroutine(Step4());
   }

   /// <summary>
   /// After 2 scaled seconds it freezes FixedUpdate, resets the player to the start pose, lets one
   /// physics step and one frame pass, and then pauses with the first enemy spawned. Enemy x is 8
   /// clamped to [0, enemyBoundsX]; for example, enemyBoundsX 6 gives x 6. Shoot closes this panel.
   /// </summary>
   IEnumerator Step4()
   {
      yield return wait2;

      skipFixedUpdate = true;
      yield return waitFixedUpdate;

      onGround = true;
      doubleJump = false;
      ResetRotation();
      checkGround.gameObject.SetActive(true);
      rb.velocity = Vector2.zero;
      myTransform.position = new Vector2(0, initialPosY);
      myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
      anim.Play("Idle");

      yield return waitFixedUpdate;
      yield return null;

      onGround = true;
      skipFixedUpdate = false;

      Time.timeScale = 0f;

      GameObject enemy = Instantiate(enemyCreepySoulPrefab);
      enemy.transform.position = new Vector2(Mathf.Clamp(8, 0, enemyBoundsX), enemyPosY);
      enemy.SetActive(true);

      screenOverlay.SetActive(true);
      step4.SetActive(true);
   }

   /// <summary>
   /// Same reset and pause as Step4 but with the second enemy and a Next button. After Next it
   /// resumes time and starts the blinking touch hint.
   /// </summary>
   public IEnumerator Step5()
   {
      yield return wait2;

      skipFixedUpdate = true;
      yield return waitFixedUpdate;

      onGround = true;
      doubleJump = false;
      ResetRotation();
      checkGround.gameObject.SetActive(true);
      rb.velocity = Vector2.zero;
      myTransform.position = new Vector2(0, initialPosY);
      myTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
      anim.Play("Idle");

      yield return waitFixedUpdate;
      yield return null;

      onGround = true;
      skipFixedUpdate = false;

      Time.timeScale = 0f;

      GameObject enemy = Instantiate(enemySkullguardPrefab);
      enemy.transform.position = new Vector2(Mathf.Clamp(8, 0, enemyBoundsX), enemyPosY);
      enemy.SetActive(true);

      screenOverlay.SetActive(true);
      step5.SetActive(true);

      yield return new WaitForSecondsRealtime(1f);
      buttonNext.SetActive(true);

      yield return waitNextStep;

      nextStep = false;
      screenOverlay.SetActive(false);
      step5.SetActive(false);

      Time.timeScale = 1f;

      StartCoroutine(HelpTouchTimer());
   }

   /// <summary>
   /// Setting playerRespawnIsActive first blocks repeated hits while the panel is open. After Next,
   /// time resumes and skipFixedUpdate spans the respawn teleport for one physics step and one
   /// frame.
   /// </summary>
   IEnumerator Step5EnemyHit()
   {
      helpTouch.SetActive(false);
      helpTilt.SetActive(false);

      playerRespawnIsActive = true;

      Time.timeScale = 0f;

      screenOverlay.SetActive(true);
      step5.SetActive(true);
      step5.transform.GetChild(0).GetComponent<Text>().text = "OOPS, ENEMY HIT YOU, TRY TO JUMP ON HIM AGAIN";

      yield return new WaitForSecondsRealtime(1f);
      buttonNext.SetActive(true);

      yield return waitNextStep;

      nextStep = false;
      screenOverlay.SetActive(false);
      step5.SetActive(false);

      Time.timeScale = 1f;

      skipFixedUpdate = true;
      yield return waitFixedUpdate;

      StartCoroutine(PlayerRespawn());

      yield return waitFixedUpdate;
      yield return null;

      onGround = true;
      skipFixedUpdate = false;

      helpTouch.SetActive(true);
      helpTouchText.text = helpTouchJumpText;
   }

   /// <summary>
   /// Runs until tutorialIsCompleted. While the player is airborne with the double jump spent, the
   /// hint is hidden; otherwise the touch area blinks for 0.5 seconds on and 0.5 off in scaled
   /// time.
   /// </summary>
   IEnumerator HelpTouchTimer()
   {
      helpTouch.SetActive(true);

      while (tutorialIsCompleted == false)
      {
         if (onGround == false && doubleJump == false)
         {
            helpTouchTouchArea.SetActive(false);
            helpTouchText.gameObject.SetActive(false);
            yield return null;
         }
         else
         {
            helpTouchTouchArea.SetActive(true);
            helpTouchText.gameObject.SetActive(true);
            yield return wait05;
            helpTouchTouchArea.SetActive(false);
            yield return wait05;
         }
      }
   }

   /// <summary>
   /// Waits until the player leaves the ground, then swings the image between -8 and +8 degrees,
   /// switching target within 1 degree and flipping the arrows. On landing it hides itself and
   /// clears the running flag.
   /// </summary>
   IEnumerator HelpTiltTimer()
   {
      helpTiltTimerIsRunning = true;

      helpTilt.SetActive(true);
      helpTiltArrowRight.SetActive(true);
      helpTiltArrowLeft.SetActive(false);

      yield return waitIsOnGround;

      float rotationZ = -8f;

      while (onGround == false)
      {
         helpTiltImage.rotation = Quaternion.Lerp(helpTiltImage.rotation, Quaternion.Euler(new Vector3(0, 0, rotationZ)), 0.1f);

         if (Quaternion.Angle(helpTiltImage.rotation, Quaternion.Euler(new Vector3(0, 0, -8f))) < 1f && rotationZ != 8f)
         {
            helpTiltArrowRight.SetActive(false);
            helpTiltArrowLeft.SetActive(true);
            rotationZ = 8f;
         }
         else if (Quaternion.Angle(helpTiltImage.rotation, Quaternion.Euler(new Vector3(0, 0, 8f))) < 1f && rotationZ != -8f)
         {

            helpTiltArrowRight.SetActive(true);
            helpTiltArrowLeft.SetActive(false);
            rotationZ = -8f;
         }

         yield return null;
      }

      helpTilt.SetActive(false);
      helpTiltTimerIsRunning = false;
   }

   IEnumerator PlayerRespawn()
   {
      // Cleared at the start, so a new enemy contact can start another hit sequence straight away.
      // The four blinks at 0.1 seconds each take 0.8 scaled seconds.
      playerRespawnIsActive = false;

      onGround = true;
      doubleJump = false;
      ResetRotation();
      checkGround.gameObject.SetActive(true);
      rb.velocity = Vector2.zero;
      myTransform.position = new Vector2(0, initialPosY);

      for (int i = 0; i < 4; i++)
      {
         playerAppearance.SetPlayerAlpha(0.2f);
         yield return wait01;

         playerAppearance.SetPlayerAlpha(1f);
         yield return wait01;
      }
   }

   IEnumerator TutorialCompleted()
   {
      helpTouch.SetActive(false);
      helpTilt.SetActive(false);
      // Setting this flag ends the HelpTouchTimer loop; after 2 seconds the game pauses on the
      // completion panel.
      tutorialIsCompleted = true;

      yield return wait2;

      screenOverlay.SetActive(true);
      tutorialCompleted.SetActive(true);

      Time.timeScale = 0f;
   }

   public void OnButtonNextClick()
   {
      nextStep = true;
      buttonNext.SetActive(false);
   }

   public void OnPlayGameButtonClick()
   {
      screenOverlay.SetActive(false);
      tutorialCompleted.SetActive(false);
      // Resumes time and enters load mode in FixedUpdate; it also saves that the tutorial is done.
      loadGame = true;
      Time.timeScale = 1f;

      SaveManager.Instance.state.tutorialMainDone = true;
      SaveManager.Instance.Save();
   }

   public void OnRestartButtonClick()
   {
      // Reloads the current scene; OnDestroy restores Time.timeScale when this object goes away.
      SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
   }

   IEnumerator LoadGameAsync()
   {
      gameIsLoading = true;

      loadingGroup.gameObject.SetActive(true);

      // Raises alpha by 0.1 per frame, about 10 frames from 0, then shows the loading text and
      // yields until the async load of PreGameLoader finishes.
      while (loadingGroup.alpha < 1)
      {
         loadingGroup.alpha += 0.1f;
         yield return null;
      }

      loadingGroup.transform.GetChild(0).GetComponent<Text>().gameObject.SetActive(true);

      AsyncOperation async = SceneManager.LoadSceneAsync("PreGameLoader");

      while (async.isDone == false)
      {
         yield return null;
      }
   }
}
