/*
 * Runs one play session of a side-scrolling runner scene. On load it makes sure the object pool
 * and audio exist, asks for a banner ad, and fades out a loading screen once the pool and four
 * loading bits report ready. Several endless coroutines each wait until the player's travelled
 * distance passes a randomly drawn threshold. They then place enemies, hazards, diamonds or
 * power-ups on the nearest ground just beyond the right screen edge, which Update re-finds every
 * frame it is needed. A separate coroutine raises difficulty by picking random codes from a
 * shrinking list. The remaining code eases UI panels toward target positions held in fields, and
 * handles death, resurrection, purchases, flight tutorials and leaving the scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

/// <summary>
/// Other components get a reference to this instance in Awake: the save manager's purchaser for
/// purchase callbacks and the ads controller for its own use.
/// </summary>
public class GameController : MonoBehaviour 
{
    #region Public_Variables

    //main canvas
    public RectTransform canvas;
    /// <summary>
    /// Read once in Start. It serves as the hidden position of the diamonds panel and as the base
    /// of the death panel's open height, which is 0.875 of it.
    /// </summary>
    private float canvasHeight;
    //ingame
    public GameObject pauseButton;
    public Text scoreText;
    public Image diamondImage;
    public Text diamondText;
    public Image powerUpMagicScrollImage;
    public Text powerUpMagicScrollText;
    public Image powerUpWeaponImage;
    public Text powerUpWeaponText;
    /// <summary>
    /// SetUIPowerUpElementsPosition treats entries 0 and 1 as one row and entries 2 and 3 as the
    /// next, so at least four entries are required.
    /// </summary>
    public RectTransform[] powerUpElementsTransform;
    /// <summary>
    /// Indexed by the image id passed to the power-up UI and notification methods; an id outside
    /// the array throws.
    /// </summary>
    public Sprite[] powerUpImages;
    public Image armorExtraLifeImage;

    //prefab
    public GameObject objectPooler;

    //game controller
    private bool gameOver;
    /// <summary>
    /// Written only through UpdateScore. GameOverMenu reads it for the final texts, the stats and
    /// the ranking entry.
    /// </summary>
    private int score;

    //Colectables
    private int diamonds;

    //Player
    public PlayerController player;

    //GroundGenerator
    public GroundGenerator groundGenerator;

    //Game difficulty
    private Vector3 screenInWorldPointMin;
    /// <summary>
    /// Top-right screen corner in world units. It is recomputed right before each use because the
    /// camera moves.
    /// </summary>
    private Vector3 screenInWorldPointMax;
    /// <summary>
    /// Start refills it with codes 1 to 13, replacing any inspector value. IncreaseDifficulty draws
    /// a code at random, and several Increase methods remove their own code once their cap is hit,
    /// so later draws favour the categories that are still open.
    /// </summary>
    public List<int> difficultyList;
    /// <summary>
    /// Each LimitRange pair is an (x, y) interval of extra distance. The next limit is drawn from
    /// it and added to player.totalDistance: at distance 1000 with (200, 400), the next limit lands
    /// between 1200 and 1400 after int truncation.
    /// </summary>
    public Vector2 difficultyLimitRange;
    public Vector2 newEvilShamanLimitRange;
    public Vector2 newEnemyLimitRange;
    public Vector2 newDiamondLimitRange;
    public Vector2 newPowerUpMagicScrollLimitRange;
    public Vector2 newPowerUpWeaponLimitRange;
    /// <summary>
    /// These hold absolute totalDistance values, not offsets. A coroutine waiting on one of them
    /// resumes once the player has travelled that far.
    /// </summary>
    private int difficultyLimit;
    private int newEvilShamanLimit;
    private int newEnemyLimit;
    private int newDiamondLimit;
    private int newPowerUpMagicScrollLimit;
    private int newPowerUpWeaponLimit;
    /// <summary>
    /// The power-up flags are set to true here when one is placed and are never set back to false
    /// by this class, so spawning of that kind stays blocked until something else clears them.
    /// evilShamanIsActive is only read here.
    /// </summary>
    public bool evilShamanIsActive;
    public bool powerUpMagicScrollIsActive;
    public bool powerUpWeaponIsActive;
    /// <summary>
    /// Cached result of GetFirstGroundOutOfScreen, shared by every spawner. Update replaces it once
    /// the cached ground comes within 1 unit of the right screen edge.
    /// </summary>
    private Transform firstGroundOutOfScreen;
    /// <summary>
    /// Compared by reference so that a single ground receives at most one enemy or flight hazard
    /// before a new ground is chosen.
    /// </summary>
    private GameObject lastGroundWithEnemy;
    /// <summary>
    /// Kept separate from lastGroundWithEnemy, so one ground can carry both an enemy and a
    /// collectable.
    /// </summary>
    private GameObject lastGroundWithObject;
    /// <summary>
    /// Starts at 0 and is raised to at most 2 by the difficulty code; other code reads it through
    /// GetEvilShamanShieldLevel.
    /// </summary>
    private int evilShamanShieldLevel;

    //sec grounds
    public Vector2 hazardFlightModeLimitRange;
    public Renderer hazardFlightModeRend;
    /// <summary>
    /// Both factors scale the vertical clamp bounds for spawns. If the screen spans world Y -5 to
    /// 5, spawned Y is clamped to -4.5 to 4.5.
    /// </summary>
    private const float SCREEN_MIN_Y = 0.9f;
    private const float SCREEN_MAX_Y = 0.9f;
    /// <summary>
    /// Set by GetFirstGroundOutOfScreen to say whether the cached ground is a primary one. Diamonds
    /// and power-ups spawn only on primary grounds, and secondary grounds get a smaller enemy set.
    /// </summary>
    private bool primGroundsAreActive = true;

    //hazard wave
    private Vector2 hazardsCount = new Vector2(4, 4);
    /// <summary>
    /// The (min, max) ranges the hazard getters expose. Waves grow from a maximum of 2 to 4, and
    /// the pause time shrinks from 1.25 toward 0.75 on each end.
    /// </summary>
    private Vector2 hazardWavesCount = new Vector2(1, 2);
    private Vector2 hazardPauseTime = new Vector2(1.25f, 1.25f);

    //hazard mines
    private Vector2 hazardMinesCount = new Vector2(2, 4);

    //objects id's
    private int[] availableEnemiesId = {3,14,16,4,1,2}; //EvilShaman 16,SishGroundGroundEnemy 14, SecGo 4 ChainedInHands 3,WarriorDead 2, WarriorBoss 1
    /// <summary>
    /// Pool ids; CreateHazard picks one uniformly at random.
    /// </summary>
    private int[] availableHazards = {15,5}; //HazardWave 5, HazardMines 15 
    private int[] availablePowerUpMagicScrollsId = {23, 21, 24, 37}; //PowerUpMagicScroll 23, PowerUpMagicScrollLight 21, PowerUpMagicScrollDark 24, PowerUpFear 37
    private int[] availablePowerUpWeaponsId = {22, 25, 63, 65}; //PowerUpWeaponFire 22, PowerUpWeaponLightning 25, PowerUpWeaponShadow 63, PowerUpWeaponImmortal 65

    //audio controller
    public GameObject audioController;

    //loading
    public int loadingDone;
    /// <summary>
    /// Fades out in LoadingWait and back in in LoadMainMenuAsync. Its first child holds a Text
    /// shown only while the main menu loads. While the group is active, Escape does not pause the
    /// game.
    /// </summary>
    public CanvasGroup loadingGroup;

    //pause menu
    public GameObject pauseMenu;

    //death panel
    public Text scoreFinalText;
    public Text bestScoreFinalText;
    public Image diamondFinalImage;
    public Text diamondFinalText;
    public Sprite[] diamondImages;
    public Toggle soundsToggle;
    public Toggle musicToggle;

    /// <summary>
    /// Two stacked notification slots. A slot is shown by setting its target Y to 0 and hidden by
    /// setting it back to 100 or 200; Update eases each slot toward its target and deactivates it
    /// on arrival at the hidden value.
    /// </summary>
    public RectTransform powerUpNotification1;
    public RectTransform powerUpNotification2;
    /// <summary>
    /// Filled lazily from each slot's children: child 0 gives the Image and child 1 the Text.
    /// </summary>
    private Image powerUpNotification1Img;
    private Image powerUpNotification2Img;
    private Text powerUpNotification1Txt;
    private Text powerUpNotification2Txt;
    public RectTransform notification;
    public Text notificationText;
    /// <summary>
    /// Allows only one NotificationTimer at a time. Further ShowNotification calls just push
    /// notificationTime forward.
    /// </summary>
    private bool notificationTimerIsRunning;
    private float notificationTime;

    public GameObject deathPanel;
    /// <summary>
    /// Target height that Update eases the death panel container toward. 0 collapses the container
    /// and canvasHeight * 0.875 opens it.
    /// </summary>
    private float deathPanelContainerSizeY;
    public RectTransform deathPanelContainer;
    public RectTransform deathPanelBottomEdge;
    /// <summary>
    /// Once true, a full collapse of the container swaps the resurrection menu for the game-over
    /// menu and reopens the panel instead of hiding it.
    /// </summary>
    private bool showGameOverMenu;

    //resurrection menu
    public GameObject resurrectionMenu;
    public GameObject gameOverMenu;
    public GameObject purchaseButtonDoubleDiamonds;
    public GameObject purchaseButtonNoAds;
    /// <summary>
    /// Each resurrection decrements the count and doubles the price, for example 100, then 200,
    /// then 400.
    /// </summary>
    public int remainingResurrections;
    public int resurrectionPrice;
    public bool resurrectionMenuIsShowing;
    public Text remainingResurrectionsCountText;
    public Text purchaseResurrectionPriceText;
    public Button videoAdButton;
    /// <summary>
    /// CancelShowingVideoAdResurrection stops this coroutine when the field holds one.
    /// </summary>
    private Coroutine videoAdResurrectionLoadingCo;

    //screen overlay
    public Transform screenOverlay; 

    //dialog panel
    public RectTransform dialogPanel;
    public GameObject dialogAdLoading;
    public GameObject dialogPurchaseProduct;
    public GameObject dialogDoubleDiamonds;
    public GameObject dialogNoAds;

    //Diamonds panel
    public RectTransform diamondsPanel;
    public RectTransform diamondsPanelLeftEdge;
    public RectTransform diamondsPanelRightEdge;
    public RectTransform diamondsPanelMiddle;
    public GameObject diamondsPanelCloseBtn;

    //product reward panel
    public ProductRewardPanel productRewardPanel;

    //tutorial panel
    public GameObject tutorialPanel;
    public Text tutorialText;
    public Image tutorialImage;
    public Image tutorialLeftArrow;
    public Image tutorialRightArrow;
    public GameObject tutorialButtonNext;
    public Sprite[] tutorialSprites;
    private bool nextStep;

    #endregion


    #region Private_Variables

    //ingame
    private StringBuilder scoreBuilder = new StringBuilder();

    /// <summary>
    /// Target anchored Y for notification slot 1: 0 while shown, 100 while hidden. Slot 2 uses 0
    /// and 200.
    /// </summary>
    private float powerUpNotification1PosY = 100;
    private float powerUpNotification2PosY = 200;
    private float notificationPosY = 100;
    /// <summary>
    /// A value of 800 means the dialog is hidden or closing, and 0 means it is shown.
    /// </summary>
    private float dialogPanelPosY = 800;
    /// <summary>
    /// Start replaces this default with canvasHeight, which Update then treats as hidden; 0 means
    /// shown.
    /// </summary>
    private float diamondsPanelPosY = 800;
    /// <summary>
    /// Tells Update whether to widen or narrow the diamonds panel's middle section.
    /// </summary>
    private bool openDiamondsPanel = true;

    //yield instruction
    private YieldInstruction wait05 = new WaitForSeconds(0.5f);
    /// <summary>
    /// Cached so each yield does not allocate a new instruction. Both use scaled time, so they
    /// stall while Time.timeScale is 0.
    /// </summary>
    private YieldInstruction wait2 = new WaitForSeconds(2);

    /// <summary>
    /// Awake sets the group separator to a space, so the format "#,##0" renders 12345 as "12 345".
    /// </summary>
    private NumberFormatInfo numberFormat;
    #endregion

    #region Unity_Functions

    /// <summary>
    /// Losing focus freezes game time and writes any pending temporary stats. Regaining focus
    /// resumes time only when neither the pause menu nor the tutorial is open, so it never undoes
    /// those pauses.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == false)
        {
            Time.timeScale = 0;

            //save tempGameStats
            if (StatsController.instance.saveTempStatsData)
            {
                SaveManager.Instance.Save();
                StatsController.instance.saveTempStatsData = false;
            }

            return;
        }

        if(pauseMenu.activeSelf == false && tutorialPanel.activeInHierarchy == false)
        {
            Time.timeScale = 1;
        }
        
    }

    void Awake()
    {
        // OnDestroy puts the system setting back.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        loadingGroup.alpha = 1;
        numberFormat = new NumberFormatInfo();
        numberFormat.NumberGroupSeparator = " "; //space separator

        if (SaveManager.Instance != null)
        {
            soundsToggle.isOn = SaveManager.Instance.state.sounds;
            musicToggle.isOn = SaveManager.Instance.state.music;
            // Lets the purchaser call PurchaseCompleted on this scene's controller.
            SaveManager.Instance.purchaser.gameController = this;

            // CheckFlightTutorial starts a tutorial only while its flag is false. Once both are
            // done the sprites are no longer needed, so the reference is dropped and unused assets
            // are unloaded.
            if(SaveManager.Instance.state.tutorialRedDragonDone && SaveManager.Instance.state.tutorialLightningBirdDone)
            {
                tutorialSprites = null;
                Resources.UnloadUnusedAssets();
            }
        }

        // LoadingWait waits on ObjectPoolerScript.current, so the pool must exist and be loading
        // before that coroutine starts.
        if(ObjectPoolerScript.current == null)
        {
            Instantiate(objectPooler);
            ObjectPoolerScript.current.CreateObjects();
        }
        else if(ObjectPoolerScript.current.loadObjects == false)
        {
            ObjectPoolerScript.current.LoadObjects();
        }

        // Later code calls AudioController.instance without null checks, so an instance is created
        // here if none exists.
        if (AudioController.instance == null)
        {
            Instantiate(audioController);
        }

        //Ads
        if (AdsController.instance != null)
        {
            AdsController.instance.gameController = this;
            if(Application.internetReachability != NetworkReachability.NotReachable)
            {
                // Asks for a banner only when none is loaded or loading, which avoids duplicate
                // requests.
                if(AdsController.instance.bannerInGameIsLoaded == false && AdsController.instance.bannerInGameIsLoading == false)
                {
                    AdsController.instance.LoadInGameBanner();
                }
            }
        }
 
        // Started from Awake, so the loading sequence begins before Start sets up the spawners.
        StartCoroutine(LoadingWait());
    }

    void Start () 
    {
        canvasHeight = canvas.sizeDelta.y;
        // Replaces the 800 default with the canvas height, the value that Update and the Escape
        // handler treat as the hidden diamonds panel.
        diamondsPanelPosY = canvasHeight;

        difficultyList = new List<int>();
        //difficulty enum - list
        difficultyList.Add(1); //groundDistance
        // The codes must match the case labels in IncreaseDifficulty and the values passed to
        // difficultyList.Remove in the Increase methods.
        difficultyList.Add(2); //groundMovement
        difficultyList.Add(3); //groundType
        difficultyList.Add(4); //hazardsCount 
        difficultyList.Add(5); //hazardsWaves
        difficultyList.Add(6); //enemyLimitRange
        difficultyList.Add(7); //secGroundsCount
        difficultyList.Add(8); //secGroundLimitRange
        difficultyList.Add(9); //hazardPauseTime
        difficultyList.Add(10); //PowerUpMagicScrollLimitRange
        difficultyList.Add(11); //PowerUpWeaponLimitRange
        difficultyList.Add(12); //EvilShamanShield
        difficultyList.Add(13); //HazardMinesCount
       
        // The first limits are drawn from the raw ranges as absolute distances. Later limits are
        // drawn relative to the player's current distance.
        difficultyLimit = (int)Random.Range(difficultyLimitRange.x, difficultyLimitRange.y);
        newEvilShamanLimit =(int)Random.Range(newEvilShamanLimitRange.x, newEvilShamanLimitRange.y);
        newEnemyLimit = (int)Random.Range(newEnemyLimitRange.x, newEnemyLimitRange.y);
        newDiamondLimit = (int)Random.Range(newDiamondLimitRange.x, newDiamondLimitRange.y);
        // The first magic-scroll and weapon limits use fixed lower bounds of 350 and 150 together
        // with each range's upper end.
        newPowerUpMagicScrollLimit = (int) Random.Range(350, newPowerUpMagicScrollLimitRange.y);
        newPowerUpWeaponLimit = (int) Random.Range(150, newPowerUpWeaponLimitRange.y);
        
        // Each of these coroutines loops forever for the life of the scene, waiting on its own
        // distance limit.
        StartCoroutine(GameDifficulty());
        StartCoroutine(SpawnEvilShaman());
        StartCoroutine(SpawnEnemies());
        StartCoroutine(SpawnDiamonds());
        StartCoroutine(SpawnPowerUpMagicScrolls());
        StartCoroutine(SpawnPowerUpWeapons());
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does nothing while the product reward panel is open. Otherwise it closes the
            // topmost layer first: dialog, then diamonds panel, then pause toggling.
            if(productRewardPanel.gameObject.activeInHierarchy == false)
            {
                // A dialog counts as open only while its target is not 800, meaning it is not
                // already closing. Closing an ad-loading dialog also cancels that coroutine.
                if(dialogPanel.gameObject.activeInHierarchy == true && dialogPanelPosY != 800)
                {
                    if (dialogAdLoading.gameObject.activeInHierarchy == true)
                    {
                        CancelShowingVideoAdResurrection();
                    }

                    this.HideDialogPanel();
                }
                else if(diamondsPanel.gameObject.activeInHierarchy == true && diamondsPanelPosY != canvasHeight)
                {
                    this.HideDiamondsPanel();
                }
                else if (deathPanel.activeInHierarchy == false && loadingGroup.gameObject.activeInHierarchy == false && tutorialPanel.activeInHierarchy == false)
                {
                    // Reached only when the death panel, loading screen and tutorial are all
                    // inactive.
                    if (pauseMenu.activeSelf == true)
                    {
                        this.Resume();
                    }
                    else
                    {
                        this.Pause();
                    }
                }
            }
        }

        // The 1-unit margin mirrors the test GetFirstGroundOutOfScreen uses to accept a ground. A
        // ground stops counting as off screen once its x minus 1 reaches the right edge.
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        if(firstGroundOutOfScreen == null || firstGroundOutOfScreen.position.x - 1 <= screenInWorldPointMax.x)
        {
            firstGroundOutOfScreen = this.GetFirstGroundOutOfScreen();
        }

        if (powerUpNotification1.gameObject.activeInHierarchy == true)
        {
            // Lerp with 0.1 closes 10% of the remaining gap each frame, so the speed depends on
            // frame rate. Going from 0 to 100, Y runs 10, 19, 27.1 and so on.
            powerUpNotification1.anchoredPosition = Vector2.Lerp(powerUpNotification1.anchoredPosition, new Vector2(powerUpNotification1.anchoredPosition.x, powerUpNotification1PosY), 0.1f);
            // The slot is deactivated only while its target is the hidden value and it has come
            // within 1 unit of (0, 100). This check assumes the slot's anchored x is 0.
            if (Vector2.Distance(powerUpNotification1.anchoredPosition, new Vector2(0, 100)) < 1 && powerUpNotification1PosY == 100)
            {
                powerUpNotification1.gameObject.SetActive(false);
            }
        }

        if (powerUpNotification2.gameObject.activeInHierarchy == true)
        {
            // Slot 2 is shifted by how far slot 1 sits below its hidden Y. With slot 1 shown at 0
            // the offset is 100 and slot 2 eases to -100, just below it; with slot 1 hidden, slot
            // 2 eases to 0.
            float notification1Offset = 100 - powerUpNotification1.anchoredPosition.y;
            powerUpNotification2.anchoredPosition = Vector2.Lerp(powerUpNotification2.anchoredPosition, new Vector2(powerUpNotification2.anchoredPosition.x, powerUpNotification2PosY - notification1Offset), 0.1f);
            if (Vector2.Distance(powerUpNotification2.anchoredPosition, new Vector2(0, 200)) < 1 && powerUpNotification2PosY == 200)
            {
                powerUpNotification2.gameObject.SetActive(false);
            }
        }

        if(deathPanel.activeInHierarchy == true)
        {
            // The height closes 25% of the gap each frame, and the bottom edge follows it at 4
            // minus the height.
            deathPanelContainer.sizeDelta = Vector2.Lerp(deathPanelContainer.sizeDelta, new Vector2(deathPanelContainer.sizeDelta.x, deathPanelContainerSizeY), 0.25f);
            deathPanelBottomEdge.anchoredPosition = new Vector2(deathPanelBottomEdge.anchoredPosition.x, 4 - deathPanelContainer.sizeDelta.y);

            // After the collapse finishes, the game-over menu is swapped in and the panel reopens.
            // The new non-zero target keeps this branch from firing again.
            if(showGameOverMenu == true && deathPanelContainerSizeY == 0)
            {
                if(deathPanelContainer.sizeDelta.y < 5)
                {
                    resurrectionMenu.SetActive(false);
                    gameOverMenu.SetActive(true);
                    deathPanelContainerSizeY = canvasHeight * 0.875f;
                }
            }
            else if(deathPanelContainerSizeY == 0)
            {
                // A collapse with no game over pending, as after a resurrection, hides the panel.
                if (deathPanelContainer.sizeDelta.y < 5)
                {
                    deathPanel.SetActive(false);
                }
            }
        }

        if (diamondsPanel.gameObject.activeInHierarchy == true)
        {
            if (openDiamondsPanel == true)
            {
                // The middle widens only after the panel has slid within 20 units of (0, 0) with
                // an open target. The close button appears once the width passes 995 of 1000.
                if (Vector3.Distance(diamondsPanel.anchoredPosition, new Vector2(0, 0)) < 20 && diamondsPanelPosY == 0)
                {
                    diamondsPanelMiddle.sizeDelta = Vector2.Lerp(diamondsPanelMiddle.sizeDelta, new Vector2(1000, diamondsPanelMiddle.sizeDelta.y), 0.25f);
                    if (diamondsPanelMiddle.sizeDelta.x > 995)
                    {
                        diamondsPanelCloseBtn.SetActive(true);
                    }
                }
            }
            else
            {
                // Closing narrows the middle first, closing 50% of the gap per frame. Once it is
                // under 20 wide, the panel's target switches to the hidden Y and it slides away.
                diamondsPanelMiddle.sizeDelta = Vector2.Lerp(diamondsPanelMiddle.sizeDelta, new Vector2(10, diamondsPanelMiddle.sizeDelta.y), 0.5f);
                if (diamondsPanelMiddle.sizeDelta.x < 20)
                {
                    diamondsPanelPosY = canvasHeight;
                }
            }

            diamondsPanel.anchoredPosition = Vector2.Lerp(diamondsPanel.anchoredPosition, new Vector2(diamondsPanel.anchoredPosition.x, diamondsPanelPosY), 0.25f);
            // The edges sit at minus and plus (width / 2 - 2) so they hug the middle; a width of
            // 1000 puts them at -498 and 498.
            diamondsPanelLeftEdge.anchoredPosition = new Vector2(2 - diamondsPanelMiddle.sizeDelta.x / 2, diamondsPanelLeftEdge.anchoredPosition.y);
            diamondsPanelRightEdge.anchoredPosition = new Vector2(-2 + diamondsPanelMiddle.sizeDelta.x / 2, diamondsPanelRightEdge.anchoredPosition.y);

            // Deactivated once the panel is within 10 units of its hidden position and the target
            // is still hidden.
            if (Vector3.Distance(diamondsPanel.anchoredPosition, new Vector2(0, canvasHeight)) < 10 && diamondsPanelPosY == canvasHeight)
            {
                diamondsPanel.gameObject.SetActive(false);
            }
        }

        if (dialogPanel.gameObject.activeInHierarchy == true)
        {
            dialogPanel.anchoredPosition = Vector2.Lerp(dialogPanel.anchoredPosition, new Vector2(dialogPanel.anchoredPosition.x, dialogPanelPosY), 0.1f);
            // Both sub-dialogs are switched off here, so the next Show method starts from a known
            // state.
            if (Vector3.Distance(dialogPanel.anchoredPosition, new Vector2(0, 800)) < 10 && dialogPanelPosY == 800)
            {
                dialogPurchaseProduct.SetActive(false);
                dialogAdLoading.SetActive(false);
                dialogPanel.gameObject.SetActive(false);
            }
        }

        if(notification.gameObject.activeInHierarchy == true)
        {
            notification.anchoredPosition = Vector2.Lerp(notification.anchoredPosition, new Vector2(notification.anchoredPosition.x, notificationPosY), 0.1f);
            if (Vector2.Distance(notification.anchoredPosition, new Vector2(0, 100)) < 1 && notificationPosY == 100)
            {
                notification.gameObject.SetActive(false);
            }
        }

        // This runs every frame, so it settles the overlay's final state whatever other methods
        // set: it is active whenever a panel targets the shown position or the pause menu or
        // tutorial is open.
        if (diamondsPanelPosY == 0 || dialogPanelPosY == 0 || pauseMenu.activeInHierarchy == true || tutorialPanel.activeInHierarchy == true)
        {
            if (screenOverlay.gameObject.activeInHierarchy == false)
            {
                screenOverlay.gameObject.SetActive(true);
            }
        }
        else
        {
            if (screenOverlay.gameObject.activeInHierarchy == true)
            {
                screenOverlay.gameObject.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // Time.timeScale is global and survives scene loads, so a scene left while paused would
        // otherwise keep the next scene frozen.
        if(Time.timeScale != 1)
        {
            Time.timeScale = 1;
        }

        // Assumes a pool instance still exists at destruction time.
        ObjectPoolerScript.current.DisableObjects();
    }

    #endregion

    #region Spawning_Objects

    IEnumerator GameDifficulty()
    {
        // Built once and reused. Its lambda reads difficultyLimit each time it is checked, so the
        // limit redrawn below takes effect.
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance >= difficultyLimit);
        while (true)
        {
            yield return yieldLimit;

            // Ends the coroutine once every code has been removed. This class never removes codes
            // 1, 2, 3, 7 or 8.
            if(difficultyList == null || difficultyList.Count == 0)
            {
                break;
            }

            IncreaseDifficulty();

            // Drawn relative to the current distance; see the worked example at
            // difficultyLimitRange.
            difficultyLimit = (int)Random.Range(player.totalDistance + difficultyLimitRange.x, player.totalDistance + difficultyLimitRange.y);
        }
    }

    IEnumerator SpawnEvilShaman()
    {
        // newEvilShamanLimit is redrawn only by SetNewEvilShamanLimit. Until then the distance
        // condition stays met, and the loop retries whenever no shaman is active.
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance >= newEvilShamanLimit);
        WaitWhile wait = new WaitWhile(() => evilShamanIsActive == true);
        while (true)
        {
            yield return yieldLimit;
            // Skipped while the teleport power-up is active, when no off-screen ground is known,
            // or when that ground already has an enemy.
            if(firstGroundOutOfScreen != null && !ReferenceEquals(lastGroundWithEnemy, firstGroundOutOfScreen.gameObject) && evilShamanIsActive == false && player.powerUps.teleportIsActive == false)
            {
                // The pool id here differs from the evil shaman id in availableEnemiesId;
                // SetEnemyPosition handles both ids the same way.
                this.CreateEnemy(28, firstGroundOutOfScreen); //EvilShaman
            }
            yield return wait;
        }
    }

    IEnumerator SpawnEnemies()
    {
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance >= newEnemyLimit);
        while (true)
        {
            yield return yieldLimit;

            // When this test fails, the limit is not redrawn and the loop polls again every 0.5 s
            // of scaled time.
            if(firstGroundOutOfScreen != null && !ReferenceEquals(lastGroundWithEnemy, firstGroundOutOfScreen.gameObject))
            { 
                int newEnemyId;

                if (primGroundsAreActive == true)
                {
                    // The integer Random.Range excludes its upper bound, so this yields an index
                    // from 0 to Length - 1.
                    newEnemyId = availableEnemiesId[Random.Range(0, availableEnemiesId.Length)];
                }
                else
                {
                    // With six ids, the index runs 0 to 2, so secondary grounds only get the first
                    // three ids.
                    newEnemyId = availableEnemiesId[Random.Range(0, availableEnemiesId.Length - 3)]; //only ChainedInHands, SecGroundEnemy and EvilShaman on sec grounds
                }

                this.CreateEnemy(newEnemyId, firstGroundOutOfScreen);
                // Redrawn only after a successful spawn, relative to the current distance.
                newEnemyLimit = (int)Random.Range(player.totalDistance + newEnemyLimitRange.x, player.totalDistance + newEnemyLimitRange.y);
            }
            else
            {
                yield return wait05;
            }
        }
    }

    IEnumerator SpawnDiamonds()
    {
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance >= newDiamondLimit);
        while (true)
        {
            yield return yieldLimit;
            // Diamonds need a primary ground that has no collectable yet.
            if (primGroundsAreActive == true && firstGroundOutOfScreen != null && !ReferenceEquals(lastGroundWithObject, firstGroundOutOfScreen.gameObject))
            {
                this.CreateDiamond(firstGroundOutOfScreen);
                newDiamondLimit = (int)Random.Range(player.totalDistance + newDiamondLimitRange.x, player.totalDistance + newDiamondLimitRange.y);
            }
            else
            {
                yield return wait05;
            }
        }
    }

    IEnumerator SpawnPowerUpMagicScrolls()
    {
        // Blocks both on distance and on the active flag. Placing a scroll sets the flag, so the
        // next one waits until the flag is cleared elsewhere and the limit is redrawn by
        // SetNewPowerUpMagicScrollLimit.
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance >= newPowerUpMagicScrollLimit && powerUpMagicScrollIsActive == false);
        while (true)
        {
            yield return yieldLimit;
            if (primGroundsAreActive == true && firstGroundOutOfScreen != null && !ReferenceEquals(lastGroundWithObject, firstGroundOutOfScreen.gameObject) && powerUpMagicScrollIsActive == false)
            {
                int newPowerUpId = availablePowerUpMagicScrollsId[Random.Range(0, availablePowerUpMagicScrollsId.Length)];
                this.CreatePowerUp(firstGroundOutOfScreen, newPowerUpId);

                // The flag is set even when the pool had no free object and CreatePowerUp placed
                // nothing.
                powerUpMagicScrollIsActive = true;
            }
            else
            {
                yield return wait05;
            }
        }
    }

    IEnumerator SpawnPowerUpWeapons()
    {
        // Same scheme as magic scrolls, using the weapon flag and SetNewPowerUpWeaponLimit.
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance >= newPowerUpWeaponLimit && powerUpWeaponIsActive == false);
        while (true)
        {
            yield return yieldLimit;
            if (primGroundsAreActive == true && firstGroundOutOfScreen != null && !ReferenceEquals(lastGroundWithObject, firstGroundOutOfScreen.gameObject) && powerUpWeaponIsActive == false)
            {
                int newPowerUpId = availablePowerUpWeaponsId[Random.Range(0, availablePowerUpWeaponsId.Length)];
                this.CreatePowerUp(firstGroundOutOfScreen, newPowerUpId);

                powerUpWeaponIsActive = true;
            }
            else
            {
                yield return wait05;
            }
        }
    }
    
    #endregion

    #region Flight_Mode
    public IEnumerator FlightMode()
    {
        // Uses Time.time, which is scaled, so it counts game time rather than frames.
        float timeLimit = Time.time + Random.Range(1.5f, 3);
        // Runs only while a flight power-up is active; callers start it themselves, since the
        // method is public and returns an IEnumerator.
        while (player.powerUps.dragonIsActive == true || player.powerUps.lightningBirdIsActive == true)
        {
            if (Time.time >= timeLimit)
            {
                // Passes no ground, so lastGroundWithEnemy is not changed. For this id,
                // SetEnemyPosition uses the screen edge instead of a ground.
                this.CreateEnemy(3, null); //ChainedInHands
                // A new interval is drawn at once, so the next pass takes the else branch and
                // yields. Without a yield the loop would not give up the frame.
                timeLimit = Time.time + Random.Range(1.5f, 3);
            }
            else
            {
                yield return wait05;
            } 
        }
    }

    public IEnumerator HazardFlightMode()
    {
        // The first hazard comes after a random extra distance from hazardFlightModeLimitRange.
        int hazardFlightModeLimit = player.totalDistance + (int)Random.Range(hazardFlightModeLimitRange.x, hazardFlightModeLimitRange.y);
       
        WaitUntil yieldLimit = new WaitUntil(() => player.totalDistance > hazardFlightModeLimit);
        while (player.powerUps.dragonIsActive == true || player.powerUps.lightningBirdIsActive == true)
        {
            yield return yieldLimit;
            // The distance wait can end after flight mode has ended, so the condition is checked
            // again before spawning.
            if(player.powerUps.dragonIsActive == false && player.powerUps.lightningBirdIsActive == false)
            {
                break;
            }

            // Shares lastGroundWithEnemy with enemy spawning, so a ground never gets both a flight
            // hazard and an enemy.
            if (firstGroundOutOfScreen != null && !ReferenceEquals(lastGroundWithEnemy, firstGroundOutOfScreen.gameObject))
            {
                // For a ground at x 20 and renderer extents of 1.5, the hazard goes at x 21.5. Y
                // is fixed at 0.
                float hazardX = firstGroundOutOfScreen.position.x + hazardFlightModeRend.bounds.extents.x;
 
                GameObject newObj = ObjectPoolerScript.current.GetPooledObject(66); //HazardFlightMode
                newObj.transform.position = new Vector2(hazardX, 0);
                newObj.SetActive(true);

                lastGroundWithEnemy = firstGroundOutOfScreen.gameObject;
                hazardFlightModeLimit = player.totalDistance + (int)Random.Range(hazardFlightModeLimitRange.x, hazardFlightModeLimitRange.y);
            }
            else
            {
                yield return wait05;
            }
        }
    }
    #endregion
    #region Functions
    private void IncreaseDifficulty()
    {
        // Every remaining code is equally likely, so removing finished categories raises the odds
        // of the rest.
        switch(difficultyList[Random.Range(0, difficultyList.Count)])
        {
            case 1: //GroundDistance
                // Codes 1, 2, 3, 7 and 8 are passed to groundGenerator; this class never removes
                // them from the list.
                groundGenerator.IncreaseGroundDistanceDiff();
                break;

            case 2: //GroundMovement
                groundGenerator.IncreaseGroundMovementDiff();
                break;

            case 3: //GroundType
                groundGenerator.IncreaseGroundTypeDifficulty();
                break;

            case 4: //HazardsCount
                this.IncreaseHazardsCountDifficulty();
                break;

            case 5: //HazardWaves
                this.IncreaseHazardWavesCountDifficulty();
                break;

            case 6: //EnemyLimitRange
                this.IncreaseEnemyLimitRangeDifficulty();
                break;
           
            case 7: //SecGroundsCount
                groundGenerator.IncreaseSecGroundsCountDifficulty();
                break;
           
            case 8: //SecGroundsLimitRange
                groundGenerator.IncreaseSecGroundsLimitRangeDifficulty();
                break;
           
            case 9: //HazardPauseTime
                this.IncreaseHazardPauseTimeDifficulty();
                break;
            
            case 10: //PowerUpMagicScrollLimitRange
                this.IncreasePowerUpMagicScrollDifficulty();
                break;

            case 11: //PowerUpWeaponLimitRange
                this.IncreasePowerUpWeaponDifficulty();
                break;

            case 12: //EvilShamanShield
                this.IncreaseEvilShamanShieldDifficulty();
                break;
            
            case 13: //HazardMinesCount
                this.IncreaseHazardMinesCountDifficulty();
                break;
        }
    }

    private void IncreaseHazardsCountDifficulty()
    {
        // Starting from (4, 4): the first two calls raise y to 6 and then 8, the next two raise x
        // to 5 and then 6, and the code is removed after the fourth call, leaving (6, 8).
        if(hazardsCount.y != 8)
        {
            hazardsCount = new Vector2(hazardsCount.x, hazardsCount.y + 2); //max
        }
        else
        {
            hazardsCount = new Vector2(hazardsCount.x + 1, hazardsCount.y); //max 6
        }

        if (hazardsCount.x == 6)
        {
            difficultyList.Remove(4);
        }
    }

    private void IncreaseHazardWavesCountDifficulty()
    {
        // Starting from (1, 2), y reaches 4 after two calls, and the code is removed then.
        hazardWavesCount =  new Vector2(hazardWavesCount.x, hazardWavesCount.y + 1); //max 4

        if (hazardWavesCount.y == 4)
        {
            difficultyList.Remove(5);
        }
    }

    private void IncreaseHazardPauseTimeDifficulty()
    {
        // The first call lowers x to 0.75 and the second lowers y to 0.75 and removes the code.
        if(hazardPauseTime.x > 1)
        {
            hazardPauseTime = new Vector2(0.75f, hazardPauseTime.y); //min 0.75f
        }
        else if(hazardPauseTime.y > 1)
        {
            hazardPauseTime = new Vector2(hazardPauseTime.x, 0.75f); //min 0.75f
            difficultyList.Remove(9);
        }
       
    }

    private void IncreaseEnemyLimitRangeDifficulty()
    {
        // The exact comparisons need the starting x to be 50 plus a multiple of 20 and y to be 250
        // plus a multiple of 25. From (110, 300), successive calls give (90, 300), (70, 300), (50,
        // 300), (50, 275) and (50, 250), and the code is removed at the last one.
        if(newEnemyLimitRange.x != 50)
        {
            newEnemyLimitRange = new Vector2(newEnemyLimitRange.x - 20, newEnemyLimitRange.y); //min 50
        }
        else if(newEnemyLimitRange.y != 250)
        {
            newEnemyLimitRange = new Vector2(newEnemyLimitRange.x, newEnemyLimitRange.y - 25); //min 250
            if(newEnemyLimitRange.y == 250)
            {
                difficultyList.Remove(6);
            }
        }
    }

    private void IncreasePowerUpMagicScrollDifficulty()
    {
        // Widens the gaps between scrolls: x moves up in steps of 250 to 1500, then y to 2500. The
        // equality tests need starting values on those steps.
        if (newPowerUpMagicScrollLimitRange.x != 1500)
        {
            newPowerUpMagicScrollLimitRange = new Vector2(newPowerUpMagicScrollLimitRange.x + 250, newPowerUpMagicScrollLimitRange.y); //max 1500
        }
        else if (newPowerUpMagicScrollLimitRange.y != 2500)
        {
            newPowerUpMagicScrollLimitRange = new Vector2(newPowerUpMagicScrollLimitRange.x, newPowerUpMagicScrollLimitRange.y + 250); //max 2500
            if(newPowerUpMagicScrollLimitRange.y == 2500)
            {
                difficultyList.Remove(10);
            }
        }
    }

    private void IncreasePowerUpWeaponDifficulty()
    {
        // x grows in steps of 150 to 800, then y to 1800, with the same requirement on starting
        // values.
        if (newPowerUpWeaponLimitRange.x != 800)
        {
            newPowerUpWeaponLimitRange = new Vector2(newPowerUpWeaponLimitRange.x + 150, newPowerUpWeaponLimitRange.y);//max 800
        }
        else if (newPowerUpWeaponLimitRange.y != 1800)
        {
            newPowerUpWeaponLimitRange = new Vector2(newPowerUpWeaponLimitRange.x, newPowerUpWeaponLimitRange.y + 150); //max 1800
            if(newPowerUpWeaponLimitRange.y == 1800)
            {
                difficultyList.Remove(11);
            }
        }
        
    }

    private void IncreaseEvilShamanShieldDifficulty()
    {
        evilShamanShieldLevel += 1;
        // Removed on reaching 2, so this path never raises the level above 2.
        if(evilShamanShieldLevel == 2)
        {
            difficultyList.Remove(12);
        }
    }

    private void IncreaseHazardMinesCountDifficulty()
    {
        // Starting from (2, 4), the values become (4, 6) and then (6, 8), and the code is removed
        // after the second call.
        hazardMinesCount = new Vector2(hazardMinesCount.x + 2, hazardMinesCount.y + 2);
        if(hazardMinesCount.y == 8)
        {
            difficultyList.Remove(13);
        }
    }

    private Transform GetFirstGroundOutOfScreen()
    {
        // Among each ground list, keeps the ground with the smallest x that lies more than 1 unit
        // beyond the right edge. The nearer of the two winners is returned, or null when neither
        // list has one. On null, primGroundsAreActive keeps its last value.
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        Transform firstGroundOutOfScreen = null;
        Transform primGroundOutOfScreen = null;
        Transform secGroundOutOfScreen = null;

        bool primGroundFound = false;
        bool secGroundFound = false;

        if (groundGenerator.activePrimGrounds.Count > 0)
        {
            // Seeded with the first ground even if it is still on screen. The second half of the
            // test below lets any off-screen ground replace an on-screen seed.
            primGroundOutOfScreen = groundGenerator.activePrimGrounds[0];
            foreach (Transform ground in groundGenerator.activePrimGrounds)
            {
                if (ground.position.x - 1 > screenInWorldPointMax.x)
                {
                    if (ground.position.x < primGroundOutOfScreen.position.x || primGroundOutOfScreen.position.x - 1 <= screenInWorldPointMax.x)
                    {
                        primGroundOutOfScreen = ground;
                    }
                }
            }

            // If nothing qualified, the seed may still be on screen, so it is checked again before
            // being accepted.
            if (primGroundOutOfScreen.position.x - 1 > screenInWorldPointMax.x)
            {
                primGroundFound = true;
            }
        }

        if (groundGenerator.activeSecGrounds.Count > 0)
        {
            // Secondary entries wrap their ground in SecGroundData, and the ground transform is
            // read through GetGround.
            secGroundOutOfScreen = groundGenerator.activeSecGrounds[0].GetGround();
            foreach (SecGroundData secGroundData in groundGenerator.activeSecGrounds)
            {
                if (secGroundData.GetGround().position.x - 1 > screenInWorldPointMax.x)
                {
                    if (secGroundData.GetGround().position.x < secGroundOutOfScreen.position.x || secGroundOutOfScreen.position.x - 1 <= screenInWorldPointMax.x)
                    {
                        secGroundOutOfScreen = secGroundData.GetGround();
                    }
                }
            }

            if (secGroundOutOfScreen.position.x - 1 > screenInWorldPointMax.x)
            {
                secGroundFound = true;
            }
        }

        if (primGroundFound == true && secGroundFound == true)
        {
            // On equal x the secondary ground wins, because the test is strictly less-than.
            if (primGroundOutOfScreen.position.x < secGroundOutOfScreen.position.x)
            {
                firstGroundOutOfScreen = primGroundOutOfScreen;
                primGroundsAreActive = true;
            }
            else
            {
                firstGroundOutOfScreen = secGroundOutOfScreen;
                primGroundsAreActive = false;
            }
        }
        else if (primGroundFound == true && secGroundFound == false)
        {
            firstGroundOutOfScreen = primGroundOutOfScreen;
            primGroundsAreActive = true;
        }
        else if(primGroundFound == false && secGroundFound == true)
        {
            firstGroundOutOfScreen = secGroundOutOfScreen;
            primGroundsAreActive = false;
        }

        return firstGroundOutOfScreen;
    }
    #endregion

    #region Hazard_Functions
    //hazard
    public void CreateHazard()
    {
        // If the pool has no free object of the chosen kind, nothing is spawned and the call
        // returns quietly.
        int newHazardId = availableHazards[Random.Range(0, availableHazards.Length)];
        var newHazard = ObjectPoolerScript.current.GetPooledObject(newHazardId);
        if (newHazard == null)
            return;

        SetHazardPosition(newHazard, newHazardId);
        newHazard.SetActive(true);
    }

    void SetHazardPosition(GameObject obj, int hazardId)
    {
        // Only ids 5 and 15 get a position; any other id would be placed at (0, 0).
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)); 

        float x = 0;
        float y = 0;

        //HazardWave
        if(hazardId == 5)
        {
            // During flight the player moves faster, so the falling hazard starts 4 to 8 units
            // ahead instead of 0 to 3.
            if(player.powerUps.dragonIsActive == true || player.powerUps.lightningBirdIsActive == true)
            {
                x = Random.Range(player.myTransform.position.x + 4, player.myTransform.position.x + 8);
            }
            else
            {
                x = Random.Range(player.myTransform.position.x, player.myTransform.position.x + 3);
            }
            
            // Starts 2 units above the top edge.
            y = screenInWorldPointMax.y + 2;
        }

        //HazardMines
        if (hazardId == 15)
        {
            x = screenInWorldPointMax.x + 4;
            // With the player at y 4.5 and the top edge at 5, the random range 2.5 to 6.5 is
            // clamped to at most 4.5.
            y = Mathf.Clamp(Random.Range(player.myTransform.position.y - 2, player.myTransform.position.y + 2), screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y);
        }

        obj.transform.position = new Vector2(x, y);
    }
    #endregion

    #region Difficulty_Getter
    /// <summary>
    /// Vector2 is a struct, so callers get a copy and cannot change the stored range through it.
    /// </summary>
    public Vector2 GetHazardsCount()
    {
        return hazardsCount;
    }
    public Vector2 GetHazardWavesCount()
    {
        //min 1 max 4
        return hazardWavesCount;
    }
    public Vector2 GetHazardPauseTime()
    {
        return hazardPauseTime;
    }
    public int GetEvilShamanShieldLevel()
    {
        return evilShamanShieldLevel;
    }
    public Vector2 GetHazardMinesCount()
    {
        //min 2 max 8
        return hazardMinesCount;
    }
    #endregion

    #region EnemyFunctions
    public void SetNewEvilShamanLimit()
    {
        // Public so that code outside this class can schedule the next shaman; the interval is
        // measured from the current distance.
        newEvilShamanLimit = (int)Random.Range(player.totalDistance + newEvilShamanLimitRange.x, player.totalDistance + newEvilShamanLimitRange.y);
    }

    //enemy
    void CreateEnemy(int enemyId, Transform ground)
    {
        // lastGroundWithEnemy is updated only when a ground is given; flight-mode enemies pass
        // null.
        var newEnemy = ObjectPoolerScript.current.GetPooledObject(enemyId);
        if (newEnemy == null)
            return;

        SetEnemyPosition(newEnemy, enemyId, ground);
        newEnemy.SetActive(true);

        if(ground != null)
        {
            lastGroundWithEnemy = ground.gameObject;
        }
    }

    void SetEnemyPosition(GameObject obj, int enemyId, Transform ground)
    {
        // Ids 28, 3 and 16 are placed from the screen edge and the player's height and ignore the
        // ground. Ids 1, 2, 4 and 14 read the ground and need it to be non-null. Any other id ends
        // up at (0, 0).
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)); 

        float x = 0;
        float y = 0;

        if(enemyId == 28) //EvilShaman
        {
            x = screenInWorldPointMax.x + 2;
            y = Mathf.Clamp(Random.Range(player.myTransform.position.y - 2, player.myTransform.position.y + 2), screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y);
        }

        if(enemyId == 3) //ChainedInHands
        {
            // Both bounds are integers, so the offset is a whole number from 2 to 7.
            x = screenInWorldPointMax.x + Random.Range(2,8);
            y = Mathf.Clamp(Random.Range(player.myTransform.position.y - 2, player.myTransform.position.y + 2), screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y);
        }

        if (enemyId == 1) //WarriorBoss
        {
            x = ground.position.x;
            y = ground.position.y + 2;
        }


        if (enemyId == 2) //WarriorDead
        {
            x = ground.position.x;
            y = ground.position.y + 2; 
        }

        if (enemyId == 4) //SecGoundBoss
        {
            x = ground.position.x;
            y = ground.position.y + 2;  
        }

        if (enemyId == 14) //SecGroundEnemy
        {
            x = ground.position.x;
            // Hovers 1 to 2.5 units above the ground, within the same vertical clamp.
            y = Mathf.Clamp(Random.Range(ground.position.y + 1, ground.position.y + 2.5f), screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y);
        }

        if (enemyId == 16) //EvilShaman
        {
            x = screenInWorldPointMax.x + 2;
            y = Mathf.Clamp(Random.Range(player.myTransform.position.y - 2, player.myTransform.position.y + 2), screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y);
        }

        obj.transform.position = new Vector2(x, y);
    }
    #endregion

    #region ObjectFunctions
    //object
    void CreateDiamond(Transform ground)
    {
        // The integer range gives 1 to 3 diamonds, stacked 1, 2 and 3 units above the ground. If
        // the pool runs out partway, the method returns without marking the ground, leaving any
        // diamonds already placed.
        int rows = Random.Range(1, 4);
        for(int i = 0;i < rows;i++)
        {
            var newDiamond = ObjectPoolerScript.current.GetPooledObject(11); //Diamond
            if (newDiamond == null)
                return;

            SetDiamondPosition(newDiamond, i + 1, ground);
            newDiamond.SetActive(true);
        }

        lastGroundWithObject = ground.gameObject;
    }

    void SetDiamondPosition(GameObject obj, int index, Transform ground)
    {
        Transform tempTransform = obj.transform;
        // Parenting to the ground makes the object move with it. Setting localPosition after the
        // parent change places it relative to the ground.
        tempTransform.parent = ground;
        tempTransform.localRotation = Quaternion.Euler(0, 0, 0);
        tempTransform.localPosition = new Vector2(0, index);
    }

    void CreatePowerUp(Transform ground, int powerUpId)
    {
        var newPowerUp = ObjectPoolerScript.current.GetPooledObject(powerUpId);
        if (newPowerUp == null)
            return;

        SetPowerUpPosition(newPowerUp, ground);
        newPowerUp.SetActive(true);

        // Marking the ground stops diamonds and the other power-up type from being placed on it
        // too.
        lastGroundWithObject = ground.gameObject;
    }

    void SetPowerUpPosition(GameObject obj, Transform ground)
    {
        Transform tempTransform = obj.transform;
        tempTransform.parent = ground;
        tempTransform.localRotation = Quaternion.Euler(0, 0, 0);
        // Power-ups sit 2 units above the ground's origin.
        tempTransform.localPosition = new Vector2(0, 2);
    }

    public void SetNewPowerUpMagicScrollLimit()
    {
        // Public so that code outside this class can schedule the next scroll. The waiting
        // coroutine also needs powerUpMagicScrollIsActive cleared.
        newPowerUpMagicScrollLimit = (int)Random.Range(player.totalDistance + newPowerUpMagicScrollLimitRange.x, player.totalDistance + newPowerUpMagicScrollLimitRange.y);
    }

    public void SetNewPowerUpWeaponLimit()
    {
        newPowerUpWeaponLimit = (int)Random.Range(player.totalDistance + newPowerUpWeaponLimitRange.x, player.totalDistance + newPowerUpWeaponLimitRange.y);
    }
    #endregion

    #region Loading_UI
    private IEnumerator LoadingWait()
    {
        // LoadUI(true) shows the in-game UI for half a second of scaled time, and LoadUI(false)
        // then hides it again.
        this.LoadUI(true);

        yield return wait05;

        this.LoadUI(false);

        // Waits one frame before checking loading state.
        yield return null;

        // 15 is binary 1111, so CheckLoading must have been called with 0, 1, 2 and 3; any other
        // bit makes the value differ from 15.
        yield return new WaitUntil(() => ObjectPoolerScript.current.loadingObjectsDone && loadingDone == 15);

        yield return wait05;

        // The player's gravity scale is set to 2 only once loading is finished.
        player.rb.gravityScale = 2;

        AudioController.instance.SetStartMusic();
        AudioController.instance.PlayMainMusic();

        // The loading text is hidden before the fade starts.
        loadingGroup.transform.GetChild(0).GetComponent<Text>().gameObject.SetActive(false);

        while (loadingGroup.alpha > 0)
        {
            // Steps by 0.025 each frame, so the fade lasts about 40 frames. Yielding null keeps it
            // running even at timeScale 0.
            loadingGroup.alpha -= 0.025f;
            yield return null;
        }

        loadingGroup.gameObject.SetActive(false);
    }

    public void CheckLoading(int value)
    {
        // Shift binds tighter than |, so this sets bit value and leaves the others: value 2 adds
        // 4, and repeating a call changes nothing.
        loadingDone = loadingDone | 1 << value;
    }

    public void LoadUI(bool enable)
    {
        player.startText.gameObject.SetActive(enable);

        if (enable == true)
        {
            // When enabling, the slots are placed at their shown Y of 0. When disabling, they are
            // placed at their hidden Y and deactivated directly instead of eased.
            powerUpNotification1.anchoredPosition = new Vector2(powerUpNotification1.anchoredPosition.x, 0);
        }
        else
        {
            powerUpNotification1.anchoredPosition = new Vector2(powerUpNotification1.anchoredPosition.x, powerUpNotification1PosY);
        }
        powerUpNotification1.gameObject.SetActive(enable);

        if (enable == true)
        {
            powerUpNotification2.anchoredPosition = new Vector2(powerUpNotification2.anchoredPosition.x, 0);
        }
        else
        {
            powerUpNotification2.anchoredPosition = new Vector2(powerUpNotification2.anchoredPosition.x, powerUpNotification2PosY);
        }
        powerUpNotification2.gameObject.SetActive(enable);

        powerUpMagicScrollImage.gameObject.SetActive(enable);
        powerUpMagicScrollText.gameObject.SetActive(enable);
        powerUpWeaponImage.gameObject.SetActive(enable);
        powerUpWeaponText.gameObject.SetActive(enable);

        screenOverlay.gameObject.SetActive(enable);

        pauseMenu.SetActive(enable);
    }
    #endregion

    #region Score_and_Diamonds
    public void UpdateScore(int newScore)
    {
        score = newScore;
        // Reuses one builder instead of building a new string each call; a score of 1234 becomes
        // "1234m".
        scoreBuilder.Length = 0;
        scoreBuilder.Append(score);
        scoreBuilder.Append("m");
        scoreText.text = scoreBuilder.ToString();
    }

    public int GetScore()
    {
        return score;
    }
    
    public void UpdateDiamonds()
    {
        // Adds exactly one diamond per call.
        diamonds++;
        diamondText.text = diamonds.ToString();
    }

    public int GetDiamonds()
    {
        return diamonds;
    }
    #endregion

    #region PowerUp_UI
    public void UpdateArmorExtraLifeUI(bool enable)
    {
        armorExtraLifeImage.gameObject.SetActive(enable);
        // Showing or hiding the armor icon shifts the power-up rows below it.
        this.SetUIPowerUpElementsPosition();
    }

    public IEnumerator DisableArmorExtraLife()
    {
        // Blinks the icon twice, 0.1 s off and 0.1 s on each time in scaled time, then hides it:
        // about 0.4 s in total.
        YieldInstruction wait01 = new WaitForSeconds(0.1f);

        for (int i = 0; i < 2; i++)
        {
            armorExtraLifeImage.enabled = false;
            yield return wait01;
            armorExtraLifeImage.enabled = true;
            yield return wait01;
        }

        this.UpdateArmorExtraLifeUI(false);
    }

    public void UpdatePowerUpMagicScrollUI(bool enable, int image, string text)
    {
        // The sprite is swapped only when visibility changes, so calls that only update text keep
        // the current icon.
        if (powerUpMagicScrollImage.gameObject.activeInHierarchy != enable)
        {
            powerUpMagicScrollImage.sprite = powerUpImages[image];
            powerUpMagicScrollImage.gameObject.SetActive(enable);
            powerUpMagicScrollText.gameObject.SetActive(enable);
        }

        if (text != null)
        {
            powerUpMagicScrollText.text = text;
        }
        else
        {
            // A null text hides the label and leaves the icon as it is.
            powerUpMagicScrollText.gameObject.SetActive(false);
        }
    }

    public void UpdatePowerUpWeaponUI(bool enable, int image, string text)
    {
        if (powerUpWeaponImage.gameObject.activeInHierarchy != enable)
        {
            powerUpWeaponImage.sprite = powerUpImages[image];
            powerUpWeaponImage.gameObject.SetActive(enable);
            powerUpWeaponText.gameObject.SetActive(enable);
        }

        // Unlike the magic-scroll version, a null text here leaves the label untouched.
        if (text != null)
        {
            powerUpWeaponText.text = text;
        }
    }

    public void SetUIPowerUpElementsPosition()
    {
        // Rows step down 60 units from -120. With armor, scroll and weapon all shown, armor takes
        // -120, the scroll row -180 and the weapon row -240.
        float y = -120;

        if (armorExtraLifeImage.gameObject.activeInHierarchy == true)
        {
            y -= 60;
        }

        // Rows are skipped when inactive, so the visible ones close up without gaps.
        if (powerUpElementsTransform[0].gameObject.activeInHierarchy == true)
        {
            powerUpElementsTransform[0].anchoredPosition = new Vector2(powerUpElementsTransform[0].anchoredPosition.x, y);
            powerUpElementsTransform[1].anchoredPosition = new Vector2(powerUpElementsTransform[1].anchoredPosition.x, y);
            y -= 60;
        }

        if (powerUpElementsTransform[2].gameObject.activeInHierarchy == true)
        {
            powerUpElementsTransform[2].anchoredPosition = new Vector2(powerUpElementsTransform[2].anchoredPosition.x, y);
            powerUpElementsTransform[3].anchoredPosition = new Vector2(powerUpElementsTransform[3].anchoredPosition.x, y);
        }
    }

    public void ShowPowerUpNotification(string text, int imageId)
    {
        // Slot 1 is used whenever it is free. Otherwise slot 2 is filled, replacing whatever it
        // currently shows.
        if (powerUpNotification1.gameObject.activeInHierarchy == false)
        {
            powerUpNotification1PosY = 0;

            if (powerUpNotification1Img == null)
            {
                powerUpNotification1Img = powerUpNotification1.transform.GetChild(0).GetComponent<Image>();
            }

            if (powerUpNotification1Txt == null)
            {
                powerUpNotification1Txt = powerUpNotification1.transform.GetChild(1).GetComponent<Text>();
            }

            powerUpNotification1Img.sprite = powerUpImages[imageId];
            powerUpNotification1Txt.text = text;
            powerUpNotification1.gameObject.SetActive(true);
            // The timer only resets the target Y; Update then eases the slot out and deactivates
            // it.
            StartCoroutine(PowerUpNotificationTimer(1));
        }
        else
        {
            powerUpNotification2PosY = 0;

            if (powerUpNotification2Img == null)
            {
                powerUpNotification2Img = powerUpNotification2.transform.GetChild(0).GetComponent<Image>();
            }

            if (powerUpNotification2Txt == null)
            {
                powerUpNotification2Txt = powerUpNotification2.transform.GetChild(1).GetComponent<Text>();
            }

            powerUpNotification2Img.sprite = powerUpImages[imageId];
            powerUpNotification2Txt.text = text;
            powerUpNotification2.gameObject.SetActive(true);
            StartCoroutine(PowerUpNotificationTimer(2));
        }
    }

    IEnumerator PowerUpNotificationTimer(int id)
    {
        // The delay is two seconds of scaled time.
        yield return wait2;

        if (id == 1)
        {
            powerUpNotification1PosY = 100;
        }
        else
        {
            powerUpNotification2PosY = 200;
        }
    }
    #endregion

    #region Buttons_Menu_Functions
    public void Pause()
    {
        // Stopping time also halts every scaled-time wait, so spawning and difficulty coroutines
        // freeze until Resume.
        Time.timeScale = 0;

        screenOverlay.gameObject.SetActive(true);
        pauseMenu.SetActive(true);
        AudioController.instance.PauseMusic(true);

        if (AdsController.instance != null)
        {
            if (AdsController.instance.bannerInGameIsLoaded == false && AdsController.instance.bannerInGameIsLoading == false && Application.internetReachability != NetworkReachability.NotReachable)
            {
                AdsController.instance.LoadInGameBanner();
            }

            // The banner is shown even when it was only just requested.
            AdsController.instance.ShowInGameBanner();
        }
    }

    public void Resume()
    {
        screenOverlay.gameObject.SetActive(false);
        pauseMenu.SetActive(false);
        Time.timeScale = 1;
        AudioController.instance.PauseMusic(false);

        // The banner stays up if the resurrection menu was showing under the pause menu.
        if (AdsController.instance != null && resurrectionMenuIsShowing == false)
        {
            AdsController.instance.HideInGameBanner();
        }
    }

    public void Sounds()
    {
        // Guarded only by the audio check; SaveManager.Instance is assumed to exist here.
        if (AudioController.instance != null)
        {
            AudioController.instance.sounds = soundsToggle.isOn;
            SaveManager.Instance.state.sounds = soundsToggle.isOn;
            SaveManager.Instance.Save();
        }
    }

    public void Music()
    {
        if (AudioController.instance != null)
        {
            AudioController.instance.EnableMusic(musicToggle.isOn);
            SaveManager.Instance.state.music = musicToggle.isOn;
            SaveManager.Instance.Save();
        }
    }
    #endregion

    #region Resurrection_Menu_Functions
    public bool IsGameOver()
    {
        return gameOver;
    }

    public void GameOver(bool result)
    {
        gameOver = result;

        // Both power-up displays are hidden. The image indices only choose the sprite assigned
        // while hiding.
        if (result == true)
        {
            this.UpdatePowerUpMagicScrollUI(false, 0, null);
            this.UpdatePowerUpWeaponUI(false, 3, null);
        }
    }
    
    public void ResurrectionMenu()
    {
        pauseButton.SetActive(false);
        resurrectionMenuIsShowing = true;

        // With no resurrections left, this goes straight to the game-over menu.
        if (remainingResurrections > 0)
        {
            resurrectionMenu.SetActive(true);
            deathPanel.SetActive(true);
            deathPanelContainerSizeY = canvasHeight * 0.875f;

            remainingResurrectionsCountText.text = remainingResurrections.ToString();
            // Formatted with the space separator, so 1500 shows as "1 500".
            purchaseResurrectionPriceText.text = resurrectionPrice.ToString("#,##0", numberFormat);
        }
        else
        {
            this.GameOverMenu();
        }

        if(AdsController.instance != null)
        {
            if(AdsController.instance.bannerInGameIsLoaded == false && AdsController.instance.bannerInGameIsLoading == false && Application.internetReachability != NetworkReachability.NotReachable)
            {
                AdsController.instance.LoadInGameBanner();
            }
            
            AdsController.instance.ShowInGameBanner();
        }
    }

    public void PurchaseResurrection()
    {
        if(SaveManager.Instance != null)
        {
            // Compares saved diamonds, not the ones collected this run.
            if(SaveManager.Instance.state.diamonds >= resurrectionPrice)
            {
                pauseButton.SetActive(true);

                //delete temp stats data
                SaveManager.Instance.state.gameStatsTempSave = null;

                // Spends, records and saves before resurrecting, so the cost is stored even if
                // later steps fail.
                SaveManager.Instance.state.diamonds -= resurrectionPrice;
                SaveManager.Instance.SaveSpentDiamonds(resurrectionPrice);
                SaveManager.Instance.Save();

                remainingResurrections--;
                // The doubled price applies to the next resurrection in this run only.
                resurrectionPrice *= 2;
                player.Resurrection();

                // A zero target with no game over pending makes Update collapse the panel and then
                // hide it.
                deathPanelContainerSizeY = 0;
                resurrectionMenuIsShowing = false;

                if(AdsController.instance != null)
                {
                    AdsController.instance.HideInGameBanner();
                }
                
            }
            else
            {
                //show notification- notenough diamonds
                ShowNotification("NOT ENOUGH DIAMONDS");
                //open store here...
                ShowDiamondsPanel();
            }
        }
    }

    public void VideoAdResurrection()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            if (AdsController.instance.IsVideoAdReady() == true)
            {
                // The argument is passed through to the ads controller unchanged.
                AdsController.instance.ShowRewardBasedVideoAd(1);
            }
            else
            {
                ShowNotification("FAILED TO LOAD");
            }
        }
        else
        {
            ShowNotification("NO INTERNET CONNECTION");
        }
    }

    

    public void VideoAdResurrectionReward()
    {
        pauseButton.SetActive(true);

        //delete temp stats data
        SaveManager.Instance.state.gameStatsTempSave = null;
        // Clearing the temporary stats is saved straight away.
        SaveManager.Instance.Save();

        remainingResurrections--;
        resurrectionPrice *= 2;
        videoAdButton.enabled = false;
        // Looks the child up by name, so it needs a child named Locked under the button.
        videoAdButton.transform.Find("Locked").gameObject.SetActive(true);
        player.Resurrection();

        deathPanelContainerSizeY = 0;
        resurrectionMenuIsShowing = false;

        if (AdsController.instance != null)
        {
            AdsController.instance.HideInGameBanner();
        }
    }

    public void CancelShowingVideoAdResurrection()
    {
        this.HideDialogPanel();
        if (videoAdResurrectionLoadingCo != null)
        {
            StopCoroutine(videoAdResurrectionLoadingCo);
        }
    }

    /// <summary>
    /// The zero target together with showGameOverMenu makes Update collapse the panel and then
    /// reopen it showing the game-over menu.
    /// </summary>
    public void GameOverMenu()
    {
        showGameOverMenu = true;
        deathPanel.SetActive(true);
        deathPanelContainerSizeY = 0;
        pauseButton.SetActive(false);

        scoreText.gameObject.SetActive(false);
        diamondImage.gameObject.SetActive(false);
        diamondText.gameObject.SetActive(false);

        this.UpdateArmorExtraLifeUI(false);

        scoreFinalText.text = "SCORE: " + score.ToString("#,##0m", numberFormat);
        // Compared before the stats are saved below, so "NEW BEST" reflects the best score from
        // earlier runs.
        if (score > SaveManager.Instance.state.statisticalDataBestScore.score)
        {
            bestScoreFinalText.text = "NEW BEST: " + score.ToString("#,##0m", numberFormat);
        }
        else
        {
            bestScoreFinalText.text = "BEST: " + SaveManager.Instance.state.statisticalDataBestScore.score.ToString("#,##0m", numberFormat);
        }

        if (SaveManager.Instance.state.purchaseDoubleDiamonds == true)
        {
            purchaseButtonDoubleDiamonds.SetActive(false);
            diamondFinalImage.sprite = diamondImages[1];
            // With double diamonds owned, 37 diamonds show as "37 -> 74" and 74 is used for stats
            // and the saved total.
            diamondFinalText.text = diamonds.ToString("#,##0", numberFormat) + " -> " + (diamonds * 2).ToString("#,##0", numberFormat);

            diamonds *= 2;
        }
        else
        {
            diamondFinalImage.sprite = diamondImages[0];
            diamondFinalText.text = diamonds.ToString();
        }

        if (SaveManager.Instance.state.purchaseNoAds == true)
        {
            purchaseButtonNoAds.SetActive(false);
        }

        //save data
        StatsController.instance.score = score;
        // Stats are written before the diamonds are added to the saved total.
        StatsController.instance.diamonds = diamonds;
        StatsController.instance.SaveStatistics();
        StatsController.instance.SaveAchievements();

        this.SaveRankDataToSend();

        // The total is saved in the same Save call as the cleared temporary stats.
        SaveManager.Instance.state.diamonds += diamonds;
        //delete temp stats data
        SaveManager.Instance.state.gameStatsTempSave = null;
        SaveManager.Instance.Save();
    }

    private void SaveRankDataToSend()
    {
        // Uses local time in year-month-day form.
        string date = System.DateTime.Now.ToString("yyyy-MM-dd");

        // Entries are appended to a persisted list, created here on first use.
        if(SaveManager.Instance.state.onlineRankingDataToSendList == null)
        {
            SaveManager.Instance.state.onlineRankingDataToSendList = new List<RankData>();
        }

        RankData newData = new RankData();
        newData.score = score;
        newData.date = date;

        SaveManager.Instance.state.onlineRankingDataToSendList.Add(newData);
    }

    public void PurchaseCompleted(int id)
    {
        switch (id)
        {
            // This runs after GameOverMenu has already saved the undoubled diamonds, so adding the
            // same amount again doubles the saved gain. For example, 37 earned means 37 saved at
            // game over and 37 more here, for 74.
            case 7: //double diamonds
                purchaseButtonDoubleDiamonds.SetActive(false);
                diamondFinalImage.sprite = diamondImages[1];
                diamondFinalText.text = diamonds.ToString() + " -> " + (diamonds * 2);
                StatsController.instance.EditDiamondsStatsAndAchievementsAfterPurchase();
                SaveManager.Instance.state.diamonds += diamonds;
                SaveManager.Instance.Save();

                this.HideDialogPanel();
                break;
            case 8: //no ads
                // The reward panel below is shown for every id, including ids not listed here.
                purchaseButtonNoAds.SetActive(false);
                this.HideDialogPanel();
                break;
        }

        //show reward panel
        productRewardPanel.ShowRewardPanel(id);
    }

    public void ShowDiamondsPanel()
    {
        // Update slides the panel in first and then widens the middle.
        openDiamondsPanel = true;
        diamondsPanelPosY = 0;
        diamondsPanel.gameObject.SetActive(true);
    }

    public void HideDiamondsPanel()
    {
        // Only flips the mode; Update narrows the middle and then slides the panel out.
        openDiamondsPanel = false;
        diamondsPanelCloseBtn.SetActive(false);
    }

    private void ShowAdLoadingDialog()
    {
        // Moves the overlay within its parent's sibling order; HideDialogPanel moves it back.
        screenOverlay.SetSiblingIndex(15);
        dialogPurchaseProduct.SetActive(false);
        dialogAdLoading.SetActive(true);
        dialogPanel.gameObject.SetActive(true);
        dialogPanelPosY = 0;
    }

    public void ShowPurchaseDoubleDiamondsDialog()
    {
        dialogAdLoading.SetActive(false);
        dialogNoAds.SetActive(false);
        dialogDoubleDiamonds.SetActive(true);
        dialogPurchaseProduct.SetActive(true);
        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    public void ShowPurchaseNoAdsDialog()
    {
        dialogAdLoading.SetActive(false);
        dialogDoubleDiamonds.SetActive(false);
        dialogNoAds.SetActive(true);
        dialogPurchaseProduct.SetActive(true);
        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    public void HideDialogPanel()
    {
        screenOverlay.SetSiblingIndex(14);
        // Update eases the panel back to 800 and deactivates it on arrival.
        dialogPanelPosY = 800;

    }

    public void MainMenu()
    {
        // A session left from the pause menu still counts as played, and the running averages are
        // updated.
        if (IsGameOver() == false) //player touch pause => press main menu button
        {
            if(SaveManager.Instance != null)
            {
                SaveManager.Instance.state.gameStatsTempSave = null;
                SaveManager.Instance.state.statisticalDataArray[16]++; //totalgamesplayed
                SaveManager.Instance.state.statisticalDataTotalGameTime += Time.timeSinceLevelLoad;
                // The count was incremented just above, so each average uses the new total; 3000 s
                // over 4 games gives 750.
                SaveManager.Instance.state.statisticalDataArray[25] = (int)(SaveManager.Instance.state.statisticalDataTotalGameTime / SaveManager.Instance.state.statisticalDataArray[16]); //averagetimenightsession
                SaveManager.Instance.state.statisticalDataArray[24] = (int)(SaveManager.Instance.state.statisticalDataTotalDistance / SaveManager.Instance.state.statisticalDataArray[16]); //averagedistancenightsession
                SaveManager.Instance.Save();
            }
        }

        // Marks the session as over for code that asks IsGameOver while the scene loads.
        gameOver = true;
        StartCoroutine(LoadMainMenuAsync());
        AudioController.instance.StopMusic();

        if (AdsController.instance != null)
        {
            AdsController.instance.HideInGameBanner();
        }
    }

    public void PlayAgain()
    {
        // Reloads by build index; OnDestroy then resets timeScale and sleep settings.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        AudioController.instance.StopMusic();

        if (AdsController.instance != null)
        {
            AdsController.instance.HideInGameBanner();
        }
    }

    private IEnumerator LoadMainMenuAsync()
    {
        loadingGroup.gameObject.SetActive(true);

        // Steps by 0.1 each frame, so about 10 frames. Yielding null keeps this running even if
        // time is paused.
        while (loadingGroup.alpha < 1)
        {
            loadingGroup.alpha += 0.1f;
            yield return null;
        }

        loadingGroup.transform.GetChild(0).GetComponent<Text>().gameObject.SetActive(true);

        // Loads the scene by name and waits frame by frame until it finishes.
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("MainMenu");

        while (asyncLoad.isDone == false)
        {
            yield return null;
        }
    }
    #endregion

    #region Tutorial
    public void CheckFlightTutorial(int id)
    {
        //id 0-dragon, 1-lightningbird
        if (SaveManager.Instance != null)
        {
            // Each tutorial runs only until its saved flag is set, so it appears once per save.
            if (id == 0 && SaveManager.Instance.state.tutorialRedDragonDone == false)
            {
                StartCoroutine(FlightTutorial(0)); //0-red-dragon, 1-lightning-bird
            }
            else if (id == 1 && SaveManager.Instance.state.tutorialLightningBirdDone == false)
            {
                StartCoroutine(FlightTutorial(1)); //0-red-dragon, 1-lightning-bird
            }
        }
    }

    IEnumerator FlightTutorial(int id)
    {
        AudioController.instance.PauseMusic(true);
        // The overlay is darker during the tutorial and returns to 0.5 at the end.
        screenOverlay.GetComponent<CanvasGroup>().alpha = 0.75f;

        WaitUntil waitNextStep = new WaitUntil(() => nextStep == true);

        // This wait uses scaled time, so it happens before the freeze below; every wait after it
        // uses real time.
        yield return wait05;

        Time.timeScale = 0;

        screenOverlay.gameObject.SetActive(true);

        tutorialPanel.SetActive(true);
        tutorialImage.rectTransform.rotation = Quaternion.Euler(0, 0, 0);

        //step 1
        if(id == 0)
        {
            //tutorial red dragon
            SetTutorialUI("HOLD LEFT SIDE OF THE SCREEN TO FLY HIGHER", tutorialSprites[3]);
        }
        else if(id == 1)
        {
            //tutorial lightning bird
            SetTutorialUI("TOUCH QUICKLY LEFT SIDE OF THE SCREEN TO FLY HIGHER", tutorialSprites[0]);
        }
        
        // The Next button appears after one real second, so a step cannot be skipped instantly.
        yield return new WaitForSecondsRealtime(1);

        tutorialButtonNext.SetActive(true);

        yield return waitNextStep;
        // Reset after each step, so the reused wait blocks again at the next one.
        nextStep = false;

        //step 2
        if(id == 0)
        {
            //tutorial red dragon
            SetTutorialUI("TOUCH RIGHT SIDE OF THE SCREEN TO BREATHE FIRE", tutorialSprites[1]);
        }
        else if(id == 1)
        {
            //tutorial lightning bird
            SetTutorialUI("TOUCH RIGHT SIDE OF THE SCREEN TO SHOOT LIGHTNING BOLT", tutorialSprites[1]);
        }
        
        yield return new WaitForSecondsRealtime(1);

        tutorialButtonNext.SetActive(true);

        yield return waitNextStep;
        nextStep = false;

        //small arrow device direction
        tutorialRightArrow.sprite = tutorialSprites[5];
        // The sprite at index 5 serves as the arrow on both sides.
        tutorialRightArrow.gameObject.SetActive(true);

        //step 3
        SetTutorialUI("TILT DEVICE RIGHT TO FLY FASTER", tutorialSprites[2]);
        while (true)
        {
            // Turns the image toward -8 degrees by 10% of the remaining angle each frame. Once it
            // is within 0.1 degrees, the Next button appears after one second.
            tutorialImage.rectTransform.rotation = Quaternion.Lerp(tutorialImage.rectTransform.rotation, Quaternion.Euler(0, 0, -8), 0.1f);
            
            if(Quaternion.Angle(tutorialImage.rectTransform.rotation, Quaternion.Euler(0, 0, -8)) < 0.1f)
            {
                yield return new WaitForSecondsRealtime(1);

                tutorialButtonNext.SetActive(true);
                break;
            }
 
            yield return null;
        }

        yield return waitNextStep;
        nextStep = false;

        tutorialRightArrow.gameObject.SetActive(false);
        tutorialLeftArrow.sprite = tutorialSprites[5];
        tutorialLeftArrow.gameObject.SetActive(true);

        SetTutorialUI("TILT DEVICE LEFT TO FLY SLOWER", tutorialSprites[2]);
        while (true)
        {
            // Same animation toward +8 degrees, starting from the -8 left by the previous step.
            tutorialImage.rectTransform.rotation = Quaternion.Lerp(tutorialImage.rectTransform.rotation, Quaternion.Euler(0, 0, 8), 0.1f);

            if (Quaternion.Angle(tutorialImage.rectTransform.rotation, Quaternion.Euler(0, 0, 8)) < 0.1f)
            {
                yield return new WaitForSecondsRealtime(1);

                tutorialButtonNext.SetActive(true);
                break;
            }
     
            yield return null;
        }

        yield return waitNextStep;
        nextStep = false;

        tutorialLeftArrow.gameObject.SetActive(false);

        SetTutorialUI("AVOID THESE OBSTACLES", tutorialSprites[4]);
        yield return new WaitForSecondsRealtime(1);

        tutorialButtonNext.SetActive(true);

        yield return waitNextStep;
        nextStep = false;

        // The saved flag keeps CheckFlightTutorial from showing this tutorial again.
        if (SaveManager.Instance != null)
        {
            if (id == 0)
            {
                SaveManager.Instance.state.tutorialRedDragonDone = true;
            }
            else if (id == 1)
            {
                SaveManager.Instance.state.tutorialLightningBirdDone = true;
            }

            SaveManager.Instance.Save();
        }

        // Waits one more frame before time resumes.
        yield return null;

        Time.timeScale = 1;

        screenOverlay.gameObject.SetActive(false);
        tutorialPanel.SetActive(false);
        screenOverlay.GetComponent<CanvasGroup>().alpha = 0.5f;
        AudioController.instance.PauseMusic(false);
    }

    void SetTutorialUI(string text, Sprite image)
    {
        tutorialText.text = text;
        tutorialImage.sprite = image;
    }

    public void OnTutorialButtonNextClick()
    {
        // Sets the flag that the tutorial's shared wait checks, and hides the button until the
        // next step shows it.
        nextStep = true;
        tutorialButtonNext.SetActive(false);
    }
    #endregion

    #region Notification
    public void ShowNotification(string text)
    {
        // Each call restarts the two-second countdown, measured in scaled time.
        notificationTime = Time.time + 2;
        notificationPosY = 0;
        notificationText.text = text;
        notification.gameObject.SetActive(true);

        // If a timer is already running, it picks up the new deadline through notificationTime.
        if(notificationTimerIsRunning == false)
        {
            StartCoroutine(NotificationTimer());
        }
    }

    IEnumerator NotificationTimer()
    {
        // The banner is hidden while the notification is on screen.
        if (AdsController.instance != null)
            AdsController.instance.HideInGameBanner();
        notificationTimerIsRunning = true;
        yield return new WaitUntil(() => Time.time > notificationTime);

        notificationPosY = 100;
        notificationTimerIsRunning = false;

        // The banner comes back only if the death panel is open or the game-over menu is pending,
        // and the product reward panel is not showing.
        if(deathPanelContainerSizeY != 0 || showGameOverMenu == true)
        {
            if (productRewardPanel.gameObject.activeInHierarchy == false && AdsController.instance != null)
            {
                AdsController.instance.ShowInGameBanner();
            }
        }
    }
    #endregion
}
