/*
 * Drives the start-screen interface. It slides between a main view, a shop and a statistics view,
 * animates overlay panels and dialogs every frame, and turns shop clicks into purchases recorded
 * through the SaveManager singleton. Awake copies the item, statistics and achievement tables and
 * makes sure the save, audio and ads singletons exist. Start then runs the Initialization
 * coroutine, which builds the shop and statistics rows and sets the initialized flag that gates
 * all server traffic in Update. Show and Hide methods only change target values such as
 * dialogPanelPosY or settingsPanelMiddleSizeY; Update moves each panel toward its target and
 * deactivates it once it arrives.
 */
using System;
using System.Collections;
using System.Globalization;
using LitJson;
using StoreOperations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Public fields are scene references. The child names passed to Find throughout, such as
/// "Preview", "Title" or "Price Overlay", must match the row objects under each panel, or those
/// lookups fail.
/// </summary>
public class MainMenu : MonoBehaviour {
    // ##### FIELDS #####

    // AD: GENERAL VARIABLES >>
    private bool initialized;

    public RectTransform canvas;
    /// <summary>
    /// Canvas height in its own units, read once in Start. It is the off-screen y target of the
    /// diamonds panel and the base for the settings and extra panel heights.
    /// </summary>
    private float canvasHeight;
    /// <summary>
    /// Target anchored position of menuContainer: zero for the main view, 1280 to the left for the
    /// shop and 1280 to the right for statistics. Update lerps toward it.
    /// </summary>
    private Vector3 desiredMenuPosition;
    // << AD: GENERAL VARIABLES

    // AD: SHOP DATA >>
    private int[] skinIDs;
    /// <summary>
    /// The cost, name, description and image arrays of each category are indexed by item id, not by
    /// row position. The matching ID array maps a row's position in its shop panel to that id, so a
    /// row at position 2 that shows id 5 reads skinCosts[5].
    /// </summary>
    private int[] skinCosts;
    private string[] skinNames;
    private string[] skinDescriptions;
    public Sprite[] skinImages;

    private int[] armorIDs;
    private int[] armorCosts;
    private string[] armorNames;
    private string[] armorDescriptions;
    public Sprite[] armorImages;

    private int[] weaponIDs;
    private int[] weaponCosts;
    private string[] weaponNames;
    private string[] weaponDescriptions;
    public Sprite[] weaponImages;
    /// <summary>
    /// Indexed by weapon id, like the other weapon arrays.
    /// </summary>
    private int[] weaponDoubleShootCosts;

    /// <summary>
    /// Prices for upgrading a power-up from level 0, 1 and 2 respectively. Level 3 is the top and
    /// has no price. Power-up ids are plain row counts, skipping dividers.
    /// </summary>
    private int[] powerUpCosts1;
    private int[] powerUpCosts2;
    private int[] powerUpCosts3;
    private string[] powerUpNames;
    private string[] powerUpDescriptions;
    public Sprite[] powerUpImages;
    // << AD: SHOP DATA

    // AD: STATS DATA >>
    private int[] statistics;

    /// <summary>
    /// Indexed by achievement id, which the achievements array supplies for each row.
    /// </summary>
    private string[] achievementNames;
    private string[] achievementDescriptions;
    public Sprite[] achievementImages;
    /// <summary>
    /// A finished achievement's trophy value of 1 to 3 picks the row background from here and the
    /// preview image from achievementImages.
    /// </summary>
    public Sprite[] achievementsOverlays;
    /// <summary>
    /// Maps a row position in the achievements panel to an achievement id.
    /// </summary>
    private int[] achievements;
    // << AD: STATS DATA

    // AD: SHOP PANELS >>
    private const int SKINS_INDEX = 0;
    /// <summary>
    /// Positions in shopPanels and shopTopPanelButtons. The skins constant above uses position 0 in
    /// the same way.
    /// </summary>
    private const int ARMORS_INDEX = 1;
    private const int WEAPONS_INDEX = 2;
    private const int POWER_UPS_INDEX = 3;

    public Transform shopContainer;
    public Transform statsContainer;
    private ScrollRect shopContainerScroll;
    private ScrollRect statsContainerScroll;
    public Transform[] shopPanels;
    public Transform[] shopTopPanelButtons;
    // << AD: SHOP PANELS

    // AD: STATISTICS PANELS >>
    private const int STATISTICS_INDEX = 0;
    /// <summary>
    /// Positions in statsPanels and statsTopPanelButtons, following the statistics constant at 0.
    /// </summary>
    private const int ONLINE_RANKING_INDEX = 1;
    private const int ACHIEVEMENTS_INDEX = 2;

    public Transform[] statsPanels;
    public Transform[] statsTopPanelButtons;
    public RectTransform menuContainer;
    // << AD: STATISTICS PANELS

    // AD: MAIN PANEL >>
    public Text playerNameLabelText;
    public Text diamondsText;
    public GameObject[] diamondsShine;
    /// <summary>
    /// Row templates that InitStats clones: one achievement row per saved achievement and 100 rank
    /// rows.
    /// </summary>
    public Transform achievementRow;
    public GameObject rankRow;
    public PlayerControllerMenu player;
    public PlayerAppearance playerAppearance;
    public Sprite[] tabs;
    public Button[] mainButtons;
    /// <summary>
    /// Result label of the statistics row for stat id 19, kept so OnStatsClick can refresh it
    /// without rebuilding the panel. It stays null if no row has that id.
    /// </summary>
    private Text statisticsDiamondsSpent;
    public Text onlineRankingMainText;
    /// <summary>
    /// Sent to the ranking server as order_offset and also folded into that request's hash.
    /// </summary>
    private int onlineRankingOrderOffset;
    // << AD: MAIN PANEL

    // AD: SCREEN OVERLAY >> ##########################################################
    public CanvasGroup loadingGroup;
    public GameObject loadingText;
    public Transform screenOverlay;

    // === AD: SETTINGS PANEL >>
    public RectTransform settingsPanel;
    /// <summary>
    /// Target height of the settings panel's middle part. Nonzero means open and zero means
    /// closing; Update eases the real height toward it.
    /// </summary>
    private float settingsPanelMiddleSizeY;
    public RectTransform settingsPanelMiddle;
    public RectTransform settingsPanelBottomEdge;
    public GameObject settingsPanelCloseBtn;
    /// <summary>
    /// When true at close time, HideSetingsPanel saves the state, refreshes the name label and
    /// clears this flag.
    /// </summary>
    public bool saveSettings;
    // === << AD: SETTINGS PANEL

    // === AD: EXTRA PANEL >>
    public RectTransform extraPanel;
    private float extraPanelMiddleSizeY;
    public RectTransform extraPanelMiddle;
    public RectTransform extraPanelBottomEdge;
    public GameObject extraPanelCloseBtn;
    // === << AD: EXTRA PANEL

    // === AD: DIALOGS >>
    public RectTransform dialogPanel;
    /// <summary>
    /// 0 means the dialog is shown; 800 means it is sliding away or hidden. Update tests these
    /// exact values.
    /// </summary>
    private float dialogPanelPosY = 800;

    private GameObject dialog2BTNs;
    private Text dialog2BTNsText;

    private Button dialog2BTNsButton1;
    private Button dialog2BTNsButton2;

    private string dialogPurchaseText = "DO YOU WANT TO PURCHASE THIS ITEM?";
    private string dialogRateUsText = "DO YOU LIKE MONSTER NINJA? IF YES, YOUR RATING WILL BE MUCH APPRECIATED!";
    private string dialogExitText = "DO YOU WANT TO QUIT MONSTER NINJA?";

    private GameObject dialogAdLoading;
    private GameObject dialogPurchaseProduct;
    private GameObject dialogDoubleDiamonds;
    private GameObject dialogNoAds;
    // === << AD: DIALOGS

    // === AD: DIAMONDS PANEL >>
    public RectTransform diamondsPanel;
    public RectTransform diamondsPanelLeftEdge;
    public RectTransform diamondsPanelRightEdge;
    public RectTransform diamondsPanelMiddle;
    public GameObject diamondsPanelCloseBtn;
    /// <summary>
    /// 0 while the diamonds panel is open. It is set to canvasHeight in Start and once the closing
    /// panel has narrowed, which sends the panel up off-screen.
    /// </summary>
    private float diamondsPanelPosY = 800;

    public Text[] diamondsOfferPriceTexts;

    public Button diamondsVideoAdButton;
    public GameObject diamondsVideoAdButtonLocked;
    /// <summary>
    /// 28800 seconds is an 8-hour cooldown, added to the server time when the rewarded video is
    /// locked.
    /// </summary>
    private const int videoAdWaitTime = 28800; // IN SECONDS
    private Coroutine adLoadingCo;
    /// <summary>
    /// Becomes true after a server time check succeeds during this menu session.
    /// ShowDiamondsVideoAd requires it.
    /// </summary>
    private bool diamondsVideoAdTimeLimitChecked;
    /// <summary>
    /// These two flags are raised while the matching coroutine's request is pending, so Update does
    /// not start a duplicate request every frame.
    /// </summary>
    private bool checkDiamondsVideoAdIsActive;
    private bool setDiamondsVideoAdIsActive;
    /// <summary>
    /// Direction of the diamonds panel animation: true opens it (slide down, then widen) and false
    /// closes it (narrow, then slide up).
    /// </summary>
    private bool openDiamondsPanel = true;

    /// <summary>
    /// Child 1 of each button is the owned marker, turned on by InitShop and PurchaseCompleted.
    /// </summary>
    public Transform purchaseButtonDoubleDiamonds;
    public Transform purchaseButtonNoAds;
    // === << AD: DIAMONDS PANEL

    // === AD: NOTIFICATION >>
    public RectTransform notification;
    public Text notificationText;
    /// <summary>
    /// 0 is the shown position and 100 the hidden one.
    /// </summary>
    private float notificationPosY = 100;
    private bool notificationTimerIsRunning;
    /// <summary>
    /// Time.time at which NotificationTimer hides the notification. Each ShowNotification call
    /// pushes it two seconds ahead.
    /// </summary>
    private float notificationTime;
    // === << AD: NOTIFICATION

    // === AD: PRODUCT REWARD >>
    public ProductRewardPanel productRewardPanel;
    // == << AD: PRODUCT REWARD
    // << AD: SCREEN OVERLAY ##########################################################

    // AD: BUTTONS >>
    private int menuIndex;
    /// <summary>
    /// Set by MenuNavigator and cleared by Update once the slide is within 10 units of its target.
    /// At that point the other views are deactivated.
    /// </summary>
    private bool switchMenuState;
    // << AD: BUTTONS

    public GameObject saveManager;
    public GameObject audioController;
    public GameObject adsController;

    /// <summary>
    /// Groups thousands with a space, so 1234567 formatted with "#,##0" becomes "1 234 567".
    /// </summary>
    private NumberFormatInfo numberFormat;
    /// <summary>
    /// Shared yield instances reused by every wait. As scaled waits, they stall while
    /// Time.timeScale is 0.
    /// </summary>
    private YieldInstruction wait05 = new WaitForSeconds(0.5f);
    private YieldInstruction wait1 = new WaitForSeconds(1f);


    // ##### METHODS #####

    void OnApplicationFocus(bool hasFocus) {
        // Losing focus sets timeScale to 0. That freezes Time.time, the cached WaitForSeconds and
        // the notification's WaitUntil, so the ad cooldown countdown and notification timer pause.
        // The Lerp animations in Update use fixed per-frame factors and are not affected.
        if (!hasFocus) {
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }

    // AD: GENERAL METHODS >>
    void Awake() {
        // The loading cover starts fully opaque and is faded out at the end of Initialization.
        loadingGroup.alpha = 1;

        numberFormat = new NumberFormatInfo();
        numberFormat.NumberGroupSeparator = " ";
        
        // The data objects are created fresh and only their arrays are kept in fields.
        ShopData shopData = new ShopData();
        skinIDs = shopData.skinIDs;
        skinCosts = shopData.skinCosts;
        skinNames = shopData.skinNames;
        skinDescriptions = shopData.skinDescriptions;

        armorIDs = shopData.armorIDs;
        armorCosts = shopData.armorCosts;
        armorNames = shopData.armorNames;
        armorDescriptions = shopData.armorDescriptions;

        weaponIDs = shopData.weaponIDs;
        weaponCosts = shopData.weaponCosts;
        weaponNames = shopData.weaponNames;
        weaponDescriptions = shopData.weaponDescriptions;
        weaponDoubleShootCosts = shopData.weaponDoubleShootCosts;

        powerUpCosts1 = shopData.powerUpCosts1;
        powerUpCosts2 = shopData.powerUpCosts2;
        powerUpCosts3 = shopData.powerUpCosts3;
        powerUpNames = shopData.powerUpNames;
        powerUpDescriptions = shopData.powerUpDescriptions;

        StatisticsData statsData = new StatisticsData();
        statistics = statsData.statistics;

        AchievementsData achievementData = new AchievementsData();
        achievementNames = achievementData.achievementNames;
        achievementDescriptions = achievementData.achievementDescriptions;
        achievements = achievementData.achievements;

        // Creates each persistent singleton from its prefab when no instance exists yet. The
        // following lines rely on SaveManager.Instance and AdsController.instance being set by
        // that instantiation.
        if (SaveManager.Instance == null) {
            Instantiate(saveManager);
        }
        // Gives the purchaser and the ads controller a reference to this menu instance, replacing
        // any earlier value.
        SaveManager.Instance.purchaser.mainMenu = this;

        if (AudioController.instance == null) {
            Instantiate(audioController);
        }

        if (AdsController.instance == null) {
            Instantiate(adsController);
        }
        AdsController.instance.mainMenu = this;
        // Requests the in-game banner only when online and when it is neither loaded nor loading,
        // so re-entering the menu does not request it again.
        if (Application.internetReachability != NetworkReachability.NotReachable && !AdsController.instance.bannerInGameIsLoaded && !AdsController.instance.bannerInGameIsLoading) {
            AdsController.instance.LoadInGameBanner();
        }
    }

    void Start() {
        AudioController.instance.PlayMainMenuMusic();
        // diamondsPanelPosY is set to the canvas height so the panel starts in the hidden state
        // that Update's overlay check expects.
        canvasHeight = canvas.sizeDelta.y;
        diamondsPanelPosY = canvasHeight;
        UpdatePlayerNameText();
        UpdateDiamondsText();
        StartCoroutine(Initialization());
    }

    void Update() {
        // UPDATE MENU >>
        menuContainer.anchoredPosition = Vector3.Lerp(menuContainer.anchoredPosition, desiredMenuPosition, 0.1f);
        if (switchMenuState) {
            if (Vector3.Distance(menuContainer.anchoredPosition, desiredMenuPosition) < 10) {
                // Other views are hidden only after the slide ends, so the view being left stays
                // visible while it moves out.
                DisablePreviousMenuStates(menuIndex);
                switchMenuState = false;
            }
        }
        // << UPDATE MENU

        // UPDATE OVERLAY >>
        // SETTINGS PANEL >>
        if (settingsPanel.gameObject.activeInHierarchy) {
            // Eases the middle height 25% per frame and keeps the bottom edge attached below it at
            // y = 4 - height. With canvasHeight 720, the open target is 585.
            settingsPanelMiddle.sizeDelta = Vector2.Lerp(settingsPanelMiddle.sizeDelta, new Vector2(settingsPanelMiddle.sizeDelta.x, settingsPanelMiddleSizeY), 0.25f);
            settingsPanelBottomEdge.anchoredPosition = new Vector2(settingsPanelBottomEdge.anchoredPosition.x, 4 - settingsPanelMiddle.sizeDelta.y);
            if (settingsPanelMiddleSizeY != 0) {
                // The close button appears once the height is within 10 units of the open target.
                if (settingsPanelMiddle.sizeDelta.y > settingsPanelMiddleSizeY - 10) {
                    settingsPanelCloseBtn.SetActive(true);
                }
            }
            // While closing, the panel is deactivated once its height drops under 20.
            if (settingsPanelMiddleSizeY == 0) {
                if (settingsPanelMiddle.sizeDelta.y < 20) {
                    settingsPanel.gameObject.SetActive(false);
                }
            }
        } else {
            // A pending user name change is sent only while the settings panel is closed, after
            // initialization, when online and once a user id exists. The changingUserName flag
            // prevents a second request while one is running.
            if (initialized && Application.internetReachability != NetworkReachability.NotReachable && SaveManager.Instance.state.changeUserName && SaveManager.Instance.state.userIdCreated && !SaveManager.Instance.changingUserName) {
                StartCoroutine(SaveManager.Instance.ChangeUserName(SaveManager.Instance.state.userName));
            }
        }
        // << SETTINGS PANEL

        // EXTRA PANEL >>
        if (extraPanel.gameObject.activeInHierarchy) {
            // Same open and close animation as the settings panel, driven by
            // extraPanelMiddleSizeY.
            extraPanelMiddle.sizeDelta = Vector2.Lerp(extraPanelMiddle.sizeDelta, new Vector2(extraPanelMiddle.sizeDelta.x, extraPanelMiddleSizeY), 0.25f);
            extraPanelBottomEdge.anchoredPosition = new Vector2(extraPanelBottomEdge.anchoredPosition.x, 4 - extraPanelMiddle.sizeDelta.y);
            if (extraPanelMiddleSizeY != 0) {
                if (extraPanelMiddle.sizeDelta.y > extraPanelMiddleSizeY - 10) {
                    extraPanelCloseBtn.SetActive(true);
                }
            }
            if (extraPanelMiddleSizeY == 0) {
                if (extraPanelMiddle.sizeDelta.y < 20) {
                    extraPanel.gameObject.SetActive(false);
                }
            }
        }
        // << EXTRA PANEL

        // DIAMONDS PANEL >>
        if (diamondsPanel.gameObject.activeInHierarchy) {
            if (openDiamondsPanel) {
                // Opening has two phases. The panel first slides to y 0, and only within 20 units
                // of it does the middle widen toward 1000. The close button appears past 995.
                if (Vector3.Distance(diamondsPanel.anchoredPosition, new Vector2(0, 0)) < 20 && diamondsPanelPosY == 0) {
                    diamondsPanelMiddle.sizeDelta = Vector2.Lerp(diamondsPanelMiddle.sizeDelta, new Vector2(960 + 40, diamondsPanelMiddle.sizeDelta.y), 0.25f);
                    if (diamondsPanelMiddle.sizeDelta.x > 955 + 40) {
                        diamondsPanelCloseBtn.SetActive(true);
                    }
                }
            } else {
                // Closing reverses the order: the middle narrows toward 10 at 50% per frame, and
                // once it is under 20 wide the y target becomes canvasHeight so the panel slides
                // away.
                diamondsPanelMiddle.sizeDelta = Vector2.Lerp(diamondsPanelMiddle.sizeDelta, new Vector2(10, diamondsPanelMiddle.sizeDelta.y), 0.5f);
                if (diamondsPanelMiddle.sizeDelta.x < 20) {
                    diamondsPanelPosY = canvasHeight;
                }
            }
            diamondsPanel.anchoredPosition = Vector2.Lerp(diamondsPanel.anchoredPosition, new Vector2(diamondsPanel.anchoredPosition.x, diamondsPanelPosY), 0.25f);
            // Each side edge follows the middle width, 2 units inside its half width. At width
            // 1000 the edges sit at -498 and 498.
            diamondsPanelLeftEdge.anchoredPosition = new Vector2(2 - diamondsPanelMiddle.sizeDelta.x / 2, diamondsPanelLeftEdge.anchoredPosition.y);
            diamondsPanelRightEdge.anchoredPosition = new Vector2(-2 + diamondsPanelMiddle.sizeDelta.x / 2, diamondsPanelRightEdge.anchoredPosition.y);
            if (Vector3.Distance(diamondsPanel.anchoredPosition, new Vector2(0, canvasHeight)) < 10 && diamondsPanelPosY == canvasHeight) {
                diamondsPanel.gameObject.SetActive(false);
            }
        }
        // << DIAMONDS PANEL

        // DIALOG PANEL >>
        if (dialogPanel.gameObject.activeInHierarchy) {
            dialogPanel.anchoredPosition = Vector2.Lerp(dialogPanel.anchoredPosition, new Vector2(dialogPanel.anchoredPosition.x, dialogPanelPosY), 0.1f);
            // Once the dialog is back at 800, every variant is deactivated so the next Show call
            // starts from a known state.
            if (Vector3.Distance(dialogPanel.anchoredPosition, new Vector2(0, 800)) < 10 && dialogPanelPosY == 800) {
                dialog2BTNs.SetActive(false);
                dialogAdLoading.SetActive(false);
                dialogPurchaseProduct.SetActive(false);
                dialogPanel.gameObject.SetActive(false);
            }
        }
        // << DIALOG PANEL

        // OVERLAY STATE >>
        if (diamondsPanelPosY == canvasHeight && dialogPanelPosY == 800 && settingsPanelMiddleSizeY == 0 && extraPanelMiddleSizeY == 0) {
            screenOverlay.gameObject.SetActive(false);
            if (!productRewardPanel.gameObject.activeInHierarchy) {
                EnableDiamondsShine(true);
            } else {
                EnableDiamondsShine(false);
            }
        } else {
            screenOverlay.gameObject.SetActive(true);
            EnableDiamondsShine(false);
        }
        // << OVERLAY STATE

        // NOTIFICATION >>
        if (notification.gameObject.activeInHierarchy) {
            notification.anchoredPosition = Vector2.Lerp(notification.anchoredPosition, new Vector2(notification.anchoredPosition.x, notificationPosY), 0.1f);
            // The notification is deactivated once it is within 1 unit of its hidden position.
            if (Vector2.Distance(notification.anchoredPosition, new Vector2(0, 100)) < 1 && notificationPosY == 100) {
                notification.gameObject.SetActive(false);
            }
        }
        // << NOTIFICATION
        // << UPDATE OVERLAY

        // UPDATE SERVER DATA >>
        if (initialized && Application.internetReachability != NetworkReachability.NotReachable) {
            if (!SaveManager.Instance.state.userIdCreated) {
                if (!SaveManager.Instance.creatingUserId) {
                    StartCoroutine(SaveManager.Instance.CreateNewUserId());
                }
            } else {
                if (!SaveManager.Instance.insertingOnlineRankingData) {
                    CheckRankDataToSend();
                }

                // A failed request leaves these flags as they were, so the same request starts
                // again on a following frame.
                if (!SaveManager.Instance.state.diamondsVideoAdTimeLimitSet && !setDiamondsVideoAdIsActive) {
                    StartCoroutine(SetDiamondsVideoAdTimeLimit());
                } else if (!diamondsVideoAdTimeLimitChecked && !checkDiamondsVideoAdIsActive) {
                    StartCoroutine(CheckDiamondsVideoAdTimeLimit());
                }
            }
        }
        // << UPDATE SERVER DATA

        if (Input.GetKeyDown(KeyCode.Escape) && !productRewardPanel.gameObject.activeInHierarchy) {
            if (dialogPanel.gameObject.activeInHierarchy && dialogPanelPosY != 800) {
                // If the ad loading dialog is up, the pending ad wait is cancelled together with
                // the dialog.
                if (dialogAdLoading.activeInHierarchy) {
                    CancelAdLoading();
                }
                HideDialogPanel();
            } else if (diamondsPanel.gameObject.activeInHierarchy && diamondsPanelPosY != canvasHeight) {
                HideDiamondsPanel();
            } else if (settingsPanel.gameObject.activeInHierarchy && settingsPanelMiddleSizeY != 0) {
                HideSetingsPanel();
            } else if (extraPanel.gameObject.activeInHierarchy && extraPanelMiddleSizeY != 0) {
                HideExtraPanel();
            } else {
                if (!loadingGroup.gameObject.activeInHierarchy && !player.gameIsLoading) {
                    ShowExitDialog();
                }
            }
        }
    }

    IEnumerator Initialization() {
        initialized = false;
        // load saved stats if exists
        if (SaveManager.Instance.state.gameStatsTempSave != null) {
            SaveManager.Instance.LoadTempSavedStats();
            UpdateDiamondsText();
            yield return wait1;
        }

        // get all panels
        InitDialogs();
        yield return null;
        InitShop();
        yield return null;
        InitStats();
        yield return null;

        // set saved items
        SetSkin(SaveManager.Instance.state.activeSkin);
        SetArmor(SaveManager.Instance.state.activeArmor);
        SetWeapon(SaveManager.Instance.state.activeWeapon);

        yield return null;
        // When a cooldown is already stored, it is checked here too. The
        // checkDiamondsVideoAdIsActive flag stops Update from starting a second check meanwhile.
        if (SaveManager.Instance.state.diamondsVideoAdTimeLimitSet && Application.internetReachability != NetworkReachability.NotReachable) {
            StartCoroutine(CheckDiamondsVideoAdTimeLimit());
        }

        yield return null;
        // The shop and statistics views are hidden unless menuIndex already points at them.
        if (menuIndex != 1 && menuContainer.GetChild(1).gameObject.activeInHierarchy) {
            menuContainer.GetChild(1).gameObject.SetActive(false);
        }

        yield return null;
        if (menuIndex != 2 && menuContainer.GetChild(2).gameObject.activeInHierarchy) {
            menuContainer.GetChild(2).gameObject.SetActive(false);
        }

        yield return wait05;
        // The menu player's gravity is set only at the end, just before the cover fades.
        player.rb.gravityScale = 2;
        loadingText.SetActive(false);
        loadingGroup.blocksRaycasts = false;
        // Fades out by 0.025 per frame, about 40 frames. Raycasts are already unblocked, so the
        // menu accepts input during the fade.
        while (loadingGroup.alpha > 0) {
            loadingGroup.alpha -= 0.025f;
            yield return null;
        }
        loadingGroup.gameObject.SetActive(false);

        // From here on, Update starts server requests and pending user name changes.
        initialized = true;

        // The rating request appears only when online, when it has not been answered before or
        // shown in this run, and on launch counts of at least 5 that are multiples of 3, so 6, 9,
        // 12 and so on.
        if (!SaveManager.Instance.state.feedback && Application.internetReachability != NetworkReachability.NotReachable && SaveManager.Instance.state.launchCounter >= 5 && SaveManager.Instance.state.launchCounter % 3 == 0 && !SaveManager.Instance.feedbackShown) {
            ShowFeedbackDialog();
        }
    }

    void InitDialogs() {
        // Caches the dialog variants by child name. The names must match the hierarchy under
        // dialogPanel.
        dialog2BTNs = dialogPanel.transform.Find("Dialog 2BTNs").gameObject;
        dialog2BTNsText = dialogPanel.transform.Find("Dialog 2BTNs").Find("Text").GetComponent<Text>();

        dialog2BTNsButton1 = dialogPanel.transform.Find("Dialog 2BTNs").Find("Button 1").GetComponent<Button>();
        dialog2BTNsButton2 = dialogPanel.transform.Find("Dialog 2BTNs").Find("Button 2").GetComponent<Button>();

        dialogAdLoading = dialogPanel.transform.Find("Dialog Ad Loading").gameObject;

        dialogPurchaseProduct = dialogPanel.transform.Find("Dialog Purchase Product").gameObject;
        dialogDoubleDiamonds = dialogPurchaseProduct.transform.Find("Double Diamonds").gameObject;
        dialogNoAds = dialogPurchaseProduct.transform.Find("No Ads").gameObject;
    }

    void InitShop() {
        // Owned non-consumables show their owned marker from the start.
        if (SaveManager.Instance.state.purchaseDoubleDiamonds) {
            purchaseButtonDoubleDiamonds.GetChild(1).gameObject.SetActive(true);
        }

        if (SaveManager.Instance.state.purchaseNoAds) {
            purchaseButtonNoAds.GetChild(1).gameObject.SetActive(true);
        }

        shopContainerScroll = shopContainer.GetComponent<ScrollRect>();
        // SKINS PANEL >>
        int index = 0;
        // id is a new local on each pass, so each row's listener keeps its own item id.
        foreach (Transform child in shopPanels[SKINS_INDEX]) {
            int id = skinIDs[index];
            Button buttonPanel = child.GetComponent<Button>();
            buttonPanel.onClick.AddListener(() => OnSkinSelect(id));

            child.Find("Preview").GetComponent<Image>().sprite = skinImages[id];
            child.Find("Title").GetComponent<Text>().text = skinNames[id];
            child.Find("Description").GetComponent<Text>().text = skinDescriptions[id];

            GameObject priceOverlay = child.Find("Price Overlay").gameObject;
            priceOverlay.transform.GetChild(1).GetComponent<Text>().text = skinCosts[id].ToString("#,##0", numberFormat);
            // The price overlay stays visible only for items not yet owned.
            priceOverlay.SetActive(!SaveManager.Instance.IsSkinOwned(id));

            index++;
        }
        // << SKINS PANEL

        // ARMORS PANEL >>
        index = 0;
        foreach (Transform child in shopPanels[ARMORS_INDEX]) {
            int id = armorIDs[index];
            Button buttonPanel = child.GetComponent<Button>();
            buttonPanel.onClick.AddListener(() => OnArmorSelect(id));

            child.Find("Preview").GetComponent<Image>().sprite = armorImages[id];
            child.Find("Title").GetComponent<Text>().text = armorNames[id];
            child.Find("Description").GetComponent<Text>().text = armorDescriptions[id];

            GameObject priceOverlay = child.Find("Price Overlay").gameObject;
            priceOverlay.transform.GetChild(1).GetComponent<Text>().text = armorCosts[id].ToString("#,##0", numberFormat);
            priceOverlay.SetActive(!SaveManager.Instance.IsArmorOwned(id));

            index++;
        }
        // << ARMORS PANEL

        // WEAPONS PANEL >>
        index = 0;
        foreach (Transform child in shopPanels[WEAPONS_INDEX]) {
            int id = weaponIDs[index];
            Button buttonPanel = child.GetComponent<Button>();
            buttonPanel.onClick.AddListener(() => OnWeaponSelect(id));

            // Double shoot stays locked, with its button disabled, until the weapon itself is
            // owned.
            bool isOwned = SaveManager.Instance.IsWeaponOwned(id);

            child.Find("Preview").GetComponent<Image>().sprite = weaponImages[id];
            child.Find("Title").GetComponent<Text>().text = weaponNames[id];
            child.Find("Description").GetComponent<Text>().text = weaponDescriptions[id];

            GameObject priceOverlay = child.Find("Price Overlay").gameObject;
            priceOverlay.transform.GetChild(1).GetComponent<Text>().text = weaponCosts[id].ToString("#,##0", numberFormat);
            priceOverlay.SetActive(!isOwned);

            Button buttonDoubleShoot = child.Find("Double Shoot").GetComponent<Button>();
            buttonDoubleShoot.onClick.AddListener(() => OnWeaponDoubleShootSelect(id));
            buttonDoubleShoot.enabled = isOwned;
            buttonDoubleShoot.transform.Find("Locked").gameObject.SetActive(!isOwned);

            // An owned double shoot shows its toggle in the saved state without equipping the
            // weapon (setWeapon false); otherwise its price is filled in.
            if (SaveManager.Instance.IsWeaponDoubleShootOwned(id)) {
                if (SaveManager.Instance.state.activeWeaponsDoubleShoot[id] == 0) {
                    DisableWeaponDoubleShoot(id, false);
                } else if (SaveManager.Instance.state.activeWeaponsDoubleShoot[id] == 1) {
                    EnableWeaponDoubleShoot(id, false);
                }
            } else {
                buttonDoubleShoot.transform.Find("Price Overlay").Find("Price Text").GetComponent<Text>().text = weaponDoubleShootCosts[id].ToString("#,##0", numberFormat);
            }

            index++;
        }
        // << WEAPONS PANEL

        // POWERUPS PANEL >>
        index = 0;
        foreach (Transform child in shopPanels[POWER_UPS_INDEX]) {
            // Dividers are skipped without advancing index, so index counts only power-up rows and
            // serves directly as the power-up id.
            if (child.name.Equals("Divider")) {
                continue;
            }
            int id = index;
            Button buttonPanel = child.GetComponent<Button>();
            buttonPanel.onClick.AddListener(() => OnPowerUpSelect(id));

            child.Find("Preview").GetComponent<Image>().sprite = powerUpImages[id];
            child.Find("Title").GetComponent<Text>().text = powerUpNames[id];
            child.Find("Description").GetComponent<Text>().text = powerUpDescriptions[id];

            int level = SaveManager.Instance.GetPowerUpLevel(id);
            GameObject levelOverlay = child.Find("Level Overlay").gameObject;
            // Levels 0 to 3 display as 1/4 to 4/4. The price shown is for the next level, and at
            // level 3 the price overlay is hidden. Unknown levels fall back to the first price.
            levelOverlay.transform.GetChild(0).GetComponent<Text>().text = "LEVEL " + (level + 1) + "/4";

            GameObject priceOverlay = child.Find("Price Overlay").gameObject;
            switch (level) {
                case 0:
                default:
                    priceOverlay.transform.GetChild(1).GetComponent<Text>().text = powerUpCosts1[id].ToString("#,##0", numberFormat);
                    break;
                case 1:
                    priceOverlay.transform.GetChild(1).GetComponent<Text>().text = powerUpCosts2[id].ToString("#,##0", numberFormat);
                    break;
                case 2:
                    priceOverlay.transform.GetChild(1).GetComponent<Text>().text = powerUpCosts3[id].ToString("#,##0", numberFormat);
                    break;
                case 3:
                    priceOverlay.SetActive(false);
                    break;
            }

            index++;
        }
        // << POWERUPS PANEL
    }

    void InitStats() {
        statsContainerScroll = statsContainer.GetComponent<ScrollRect>();
        // STATISTICS PANEL >>
        int index = 0;
        // Divider and spacer rows are skipped, so index counts stat rows only and
        // statistics[index] gives the stat id to show.
        foreach (Transform child in statsPanels[STATISTICS_INDEX]) {
            if (child.name.Contains("Divider") || child.name.Contains("Space Separator")) {
                continue;
            }

            // Stat id 28 comes from the best score record, 26 from the total distance and 27 from
            // the total game time. Id 25 comes from the statistics array but is shown as a time.
            // Every other id reads statisticalDataArray directly.
            if (statistics[index] == 28) {
                int result = SaveManager.Instance.state.statisticalDataBestScore.score;
                child.Find("Result").GetComponent<Text>().text = result.ToString("#,##0m", numberFormat);
            } else if (statistics[index] == 26) {
                float result = SaveManager.Instance.state.statisticalDataTotalDistance;
                // Distances of 100000 or more switch to kilometres: 123456 becomes 123.456 and
                // prints as "123.46km".
                if (result >= 100000) {
                    result /= 1000;
                    child.Find("Result").GetComponent<Text>().text = result.ToString("#,##.##km", numberFormat);
                } else {
                    child.Find("Result").GetComponent<Text>().text = result.ToString("#,##0m", numberFormat);
                }
            } else if (statistics[index] == 27 || statistics[index] == 25) {
                float result = 0;
                if (statistics[index] == 27) {
                    result = SaveManager.Instance.state.statisticalDataTotalGameTime;
                } else if (statistics[index] == 25) {
                    result = SaveManager.Instance.state.statisticalDataArray[statistics[index]];
                }
                // Splits seconds into hours, minutes and seconds, so 3725 prints as "01:02:05".
                int hours = (int)(result / 3600);
                int minutes = (int)((result % 3600) / 60);
                int seconds = (int)((result % 3600) % 60);
                child.Find("Result").GetComponent<Text>().text = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
            } else {
                int result = SaveManager.Instance.state.statisticalDataArray[statistics[index]];
                // The first six stat rows get an m suffix; the rest are plain counts.
                if (index <= 5) {
                    child.Find("Result").GetComponent<Text>().text = result.ToString("#,##0m", numberFormat);
                } else {
                    child.Find("Result").GetComponent<Text>().text = result.ToString("#,##0", numberFormat);
                    if (statistics[index] == 19) {
                        statisticsDiamondsSpent = child.Find("Result").GetComponent<Text>();
                    }
                }
            }

            index++;
        }
        // << STATISTICS PANEL

        // ONLINE RANKING PANEL >>
        for (int i = 0; i < 100; i++) {
            GameObject rank = Instantiate(rankRow);
            rank.transform.SetParent(statsPanels[ONLINE_RANKING_INDEX], false);
            rank.SetActive(false);
        }
        // << ONLINE RANKING PANEL

        // ACHIEVEMENTS PANEL >>
        for (int i = 0; i < SaveManager.Instance.state.achievementDataArray.Length; i++) {
            Transform newRow = Instantiate(achievementRow);
            newRow.SetParent(statsPanels[ACHIEVEMENTS_INDEX], false);
            newRow.gameObject.SetActive(true);
        }
        // << ACHIEVEMENTS PANEL
    }
    // << AD: GENERAL METHODS

    // AD: OVERLAY METHODS >>
    public void ShowDiamondsPanel() {
        openDiamondsPanel = true;
        // Setting the y target to 0 also makes Update show the overlay.
        diamondsPanelPosY = 0;
        diamondsPanel.gameObject.SetActive(true);
    }

    public void HideDiamondsPanel() {
        // Closing only flips the direction; Update narrows the panel and then moves it off-screen.
        openDiamondsPanel = false;
        diamondsPanelCloseBtn.SetActive(false);
    }

    public void ShowSettingsPanel() {
        // The open height is 13/16 of the canvas height. A nonzero target also makes Update show
        // the overlay.
        settingsPanelMiddleSizeY = canvasHeight * 13 / 16;
        settingsPanel.gameObject.SetActive(true);
    }

    public void HideSetingsPanel() {
        settingsPanelMiddleSizeY = 0;
        settingsPanelCloseBtn.SetActive(false);
        // Settings are saved on close, and only if something marked them as changed.
        if (saveSettings) {
            SaveManager.Instance.Save();
            UpdatePlayerNameText();
            saveSettings = false;
        }
    }

    public void ShowExtraPanel() {
        // The open height is 12/16 of the canvas height.
        extraPanelMiddleSizeY = canvasHeight * 12 / 16;
        extraPanel.gameObject.SetActive(true);
    }

    public void HideExtraPanel() {
        extraPanelMiddleSizeY = 0;
        extraPanelCloseBtn.SetActive(false);
    }
    // << AD: OVERLAY METHODS

    void ShowExitDialog() {
        // The other variants are hidden first because every dialog shares one panel.
        dialogAdLoading.SetActive(false);
        dialogPurchaseProduct.SetActive(false);
        dialog2BTNs.SetActive(true);
        dialog2BTNsText.text = dialogExitText;
        // The two buttons are reused by every dialog, so old listeners are removed before new ones
        // are added. Otherwise a click would also run the previous dialog's action.
        dialog2BTNsButton1.onClick.RemoveAllListeners();
        dialog2BTNsButton1.onClick.AddListener(() => Application.Quit());
        dialog2BTNsButton1.transform.GetChild(0).GetComponent<Text>().text = "QUIT";
        dialog2BTNsButton2.onClick.RemoveAllListeners();
        dialog2BTNsButton2.onClick.AddListener(() => HideDialogPanel());
        dialog2BTNsButton2.transform.GetChild(0).GetComponent<Text>().text = "CANCEL";

        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    void ShowFeedbackDialog() {
        dialogAdLoading.SetActive(false);
        dialogPurchaseProduct.SetActive(false);
        dialog2BTNs.SetActive(true);
        dialog2BTNsText.text = dialogRateUsText;
        dialog2BTNsButton1.onClick.RemoveAllListeners();
        dialog2BTNsButton1.onClick.AddListener(() => DialogFeedbackButtonListener(true));
        dialog2BTNsButton1.transform.GetChild(0).GetComponent<Text>().text = "I LIKE";
        dialog2BTNsButton2.onClick.RemoveAllListeners();
        dialog2BTNsButton2.onClick.AddListener(() => DialogFeedbackButtonListener(false));
        dialog2BTNsButton2.transform.GetChild(0).GetComponent<Text>().text = "NO, THANKS";

        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);

        // Prevents the rating request from showing again during this run.
        SaveManager.Instance.feedbackShown = true;
    }

    // id -> 0 = skins, 1 = armors, 2 = weapons, 3 = doubleshoot, 4 = powerups
    void ShowPurchaseDialog(int id, int index) {
        dialogAdLoading.SetActive(false);
        dialogPurchaseProduct.SetActive(false);
        dialog2BTNs.SetActive(true);
        dialog2BTNsText.text = dialogPurchaseText;
        dialog2BTNsButton1.onClick.RemoveAllListeners();
        switch (id) {
            case 0:
            default:
                dialog2BTNsButton1.onClick.AddListener(() => BuySkin(index));
                break;
            case 1:
                dialog2BTNsButton1.onClick.AddListener(() => BuyArmor(index));
                break;
            case 2:
                dialog2BTNsButton1.onClick.AddListener(() => BuyWeapon(index));
                break;
            case 3:
                dialog2BTNsButton1.onClick.AddListener(() => BuyWeaponDoubleShoot(index));
                break;
            case 4:
                dialog2BTNsButton1.onClick.AddListener(() => BuyPowerUp(index));
                break;
        }
        dialog2BTNsButton1.transform.GetChild(0).GetComponent<Text>().text = "YES";
        dialog2BTNsButton2.onClick.RemoveAllListeners();
        dialog2BTNsButton2.onClick.AddListener(() => HideDialogPanel());
        dialog2BTNsButton2.transform.GetChild(0).GetComponent<Text>().text = "NO";

        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    void ShowAdLoadingDialog() {
        // Raises the overlay in its parent's sibling order while the ad dialog is up.
        // HideDialogPanel moves it back to 1.
        screenOverlay.SetSiblingIndex(4);
        dialog2BTNs.SetActive(false);
        dialogPurchaseProduct.SetActive(false);
        dialogAdLoading.SetActive(true);

        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the purchase dialog with only its double diamonds content visible.
    /// </summary>
    public void ShowPurchaseDoubleDiamondsDialog() {
        dialog2BTNs.SetActive(false);
        dialogAdLoading.SetActive(false);
        dialogNoAds.SetActive(false);
        dialogDoubleDiamonds.SetActive(true);
        dialogPurchaseProduct.SetActive(true);

        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the purchase dialog with only its no-ads content visible.
    /// </summary>
    public void ShowPurchaseNoAdsDialog() {
        dialog2BTNs.SetActive(false);
        dialogAdLoading.SetActive(false);
        dialogDoubleDiamonds.SetActive(false);
        dialogNoAds.SetActive(true);
        dialogPurchaseProduct.SetActive(true);

        dialogPanelPosY = 0;
        dialogPanel.gameObject.SetActive(true);
    }

    public void HideDialogPanel() {
        // Restores the overlay's sibling order and sets the hidden target. Update slides the panel
        // out and deactivates it.
        screenOverlay.SetSiblingIndex(1);
        dialogPanelPosY = 800;
    }

    void DialogFeedbackButtonListener(bool openStore) {
        if (openStore) {
            // Only the positive answer opens the store page, but either answer sets feedback so
            // the request is not shown again.
            Application.OpenURL("market://details?id=com.example.game");
        }
        SaveManager.Instance.state.feedback = true;
        SaveManager.Instance.Save();
        HideDialogPanel();
    }

    public void OnPlayClick() {
        // Marks the game as loading and disables the five main buttons. LoadGame starts the scene
        // change only if this flag is set.
        player.gameIsLoading = true;
        mainButtons[0].interactable = false;
        mainButtons[1].interactable = false;
        mainButtons[2].interactable = false;
        mainButtons[3].interactable = false;
        mainButtons[4].interactable = false;
    }

    public void LoadGame() {
        // Clearing the flag right after starting the coroutine makes repeat calls do nothing.
        if (player.gameIsLoading) {
            StartCoroutine(LoadGameAsync());
            player.gameIsLoading = false;
            AudioController.instance.StopMusic();
        }
    }

    IEnumerator LoadGameAsync() {
        // Blocks input and fades the cover in by 0.1 per frame, about 10 frames, before starting
        // the asynchronous scene load.
        loadingGroup.blocksRaycasts = true;
        loadingGroup.gameObject.SetActive(true);
        while (loadingGroup.alpha < 1) {
            loadingGroup.alpha += 0.1f;
            yield return null;
        }
        loadingText.SetActive(true);

        AsyncOperation async = SceneManager.LoadSceneAsync("PreGameLoader");
        while (!async.isDone) {
            yield return null;
        }
    }

    // AD: MENU BUTTONS >>
    public void OnShopClick() {
        MenuNavigator(1);
    }

    public void OnStatsClick() {
        MenuNavigator(2);
        // The diamonds-spent stat and the achievement rows are refreshed each time the view opens,
        // because InitStats filled them only once.
        if (statisticsDiamondsSpent != null) {
            statisticsDiamondsSpent.text = SaveManager.Instance.state.statisticalDataArray[19].ToString("#,##0", numberFormat);
        }
        InsertAchievementsData();
    }

    public void OnBackClick() {
        MenuNavigator(0);
    }

    void MenuNavigator(int menuIndex) {
        // Stores the target view and activates it so it is visible while sliding in, and pauses
        // the menu player for the shop and statistics. Update hides the other views later. Unknown
        // indexes act as 0.
        this.menuIndex = menuIndex;

        switch (menuIndex) {
            case 0:
            default:
                desiredMenuPosition = Vector3.zero;
                menuContainer.GetChild(0).gameObject.SetActive(true);
                break;
            case 1:
                desiredMenuPosition = Vector3.left * 1280;
                menuContainer.GetChild(1).gameObject.SetActive(true);
                player.Pause();
                break;
            case 2:
                desiredMenuPosition = Vector3.right * 1280;
                menuContainer.GetChild(2).gameObject.SetActive(true);
                player.Pause();
                break;
        }
        switchMenuState = true;
    }

    void DisablePreviousMenuStates(int menuIndex) {
        // Called by Update after a slide ends. Returning to the main view also resumes the player.
        switch (menuIndex) {
            case 0:
            default:
                player.Resume();
                menuContainer.GetChild(1).gameObject.SetActive(false);
                menuContainer.GetChild(2).gameObject.SetActive(false);
                break;
            case 1:
                menuContainer.GetChild(0).gameObject.SetActive(false);
                menuContainer.GetChild(2).gameObject.SetActive(false);
                break;
            case 2:
                menuContainer.GetChild(0).gameObject.SetActive(false);
                menuContainer.GetChild(1).gameObject.SetActive(false);
                break;
        }
    }
    // << AD: MENU BUTTONS

    void UpdatePlayerNameText() {
        playerNameLabelText.text = SaveManager.Instance.state.userName;
    }

    // AD: MORE MENU BUTTONS >>
    public void OnShopTopPanelButtonClick(int index) {
        // Shows the chosen panel and gives its tab the active sprite, with text and outline
        // colours swapped against the inactive tabs. All other panels are hidden.
        for (int i = 0; i < shopPanels.Length; i++) {
            if (i == index) {
                shopPanels[i].gameObject.SetActive(true);
                shopTopPanelButtons[i].GetComponent<Image>().sprite = tabs[0];
                shopTopPanelButtons[i].GetChild(1).GetComponent<Text>().color = new Color(137f / 255, 14f / 255, 6f / 255);
                shopTopPanelButtons[i].GetChild(1).GetComponent<Outline>().effectColor = Color.white;
            } else {
                shopPanels[i].gameObject.SetActive(false);
                shopTopPanelButtons[i].GetComponent<Image>().sprite = tabs[1];
                shopTopPanelButtons[i].GetChild(1).GetComponent<Text>().color = Color.white;
                shopTopPanelButtons[i].GetChild(1).GetComponent<Outline>().effectColor = new Color(137f / 255, 14f / 255, 6f / 255);
            }
        }

        // Scroll inertia is stopped before the content is swapped, so the new panel does not
        // inherit the old movement.
        shopContainerScroll.StopMovement();
        switch (index) {
            case 0:
            default:
                shopContainerScroll.content = (RectTransform)shopPanels[SKINS_INDEX];
                break;
            case 1:
                shopContainerScroll.content = (RectTransform)shopPanels[ARMORS_INDEX];
                break;
            case 2:
                shopContainerScroll.content = (RectTransform)shopPanels[WEAPONS_INDEX];
                break;
            case 3:
                shopContainerScroll.content = (RectTransform)shopPanels[POWER_UPS_INDEX];
                break;
        }
    }

    public void OnStatsTopPanelButtonClick(int index) {
        for (int i = 0; i < statsPanels.Length; i++) {
            if (i == index) {
                statsPanels[i].gameObject.SetActive(true);
                statsTopPanelButtons[i].GetComponent<Image>().sprite = tabs[0];
                statsTopPanelButtons[i].GetChild(1).GetComponent<Text>().color = new Color(137f / 255, 14f / 255, 6f / 255);
                statsTopPanelButtons[i].GetChild(1).GetComponent<Outline>().effectColor = Color.white;
            } else {
                statsPanels[i].gameObject.SetActive(false);
                statsTopPanelButtons[i].GetComponent<Image>().sprite = tabs[1];
                statsTopPanelButtons[i].GetChild(1).GetComponent<Text>().color = Color.white;
                statsTopPanelButtons[i].GetChild(1).GetComponent<Outline>().effectColor = new Color(137f / 255, 14f / 255, 6f / 255);
            }
        }

        statsContainerScroll.StopMovement();
        switch (index) {
            case 0:
            default:
                statsContainerScroll.content = (RectTransform)statsPanels[STATISTICS_INDEX];
                break;
            case 1:
                statsContainerScroll.content = (RectTransform)statsPanels[ONLINE_RANKING_INDEX];
                // The ranking scrolls to the top and is fetched anew each time the tab opens.
                // Offline, every child after index 0 is hidden and the message is shown.
                statsContainerScroll.verticalNormalizedPosition = 1;
                if (Application.internetReachability != NetworkReachability.NotReachable) {
                    StartCoroutine(GetOnlineRankingData());
                } else {
                    onlineRankingMainText.text = "NO INTERNET CONNECTION";
                    onlineRankingMainText.gameObject.SetActive(true);
                    for (int i = 1; i < statsPanels[ONLINE_RANKING_INDEX].childCount; i++) {
                        statsPanels[ONLINE_RANKING_INDEX].GetChild(i).gameObject.SetActive(false);
                    }
                }
                break;
            case 2:
                statsContainerScroll.content = (RectTransform)statsPanels[ACHIEVEMENTS_INDEX];
                break;
        }
    }
    // << AD: MORE MENU BUTTONS

    // AD: SHOP >>
    void SetSkin(int index) {
        // Finds the row positions of the currently active id and the new id; an id missing from
        // skinIDs leaves its position at 0. The old marker is turned off before the new one is
        // turned on, so reselecting the active skin leaves its marker on.
        int last = 0;
        int selected = 0;
        for (int i = 0; i < skinIDs.Length; i++) {
            if (SaveManager.Instance.state.activeSkin == skinIDs[i]) {
                last = i;
            }
            if (index == skinIDs[i]) {
                selected = i;
            }
        }
        shopPanels[SKINS_INDEX].GetChild(last).Find("Selected").gameObject.SetActive(false);
        shopPanels[SKINS_INDEX].GetChild(selected).Find("Selected").gameObject.SetActive(true);

        // The new id is stored and saved, then the player's look is refreshed.
        SaveManager.Instance.state.activeSkin = index;
        SaveManager.Instance.Save();
        playerAppearance.SetSkin();
    }

    void BuySkin(int index) {
        int selected = 0;
        for (int i = 0; i < skinIDs.Length; i++) {
            if (index == skinIDs[i]) {
                selected = i;
            }
        }
        // Costs are read by id, while selected is the row position used to hide the price overlay.
        // The purchase is then equipped and the dialog closed.
        SaveManager.Instance.BuySkin(index, skinCosts[index]);
        shopPanels[SKINS_INDEX].GetChild(selected).Find("Price Overlay").gameObject.SetActive(false);
        SetSkin(index);
        UpdateDiamondsText();
        HideDialogPanel();
    }

    void OnSkinSelect(int index) {
        // Clicking the active item does nothing and an owned item is equipped. Otherwise
        // AllowItemBuy decides between the confirm dialog and a not-enough-diamonds message that
        // also opens the diamonds panel.
        if (SaveManager.Instance.state.activeSkin == index) {
            return;
        }
        if (SaveManager.Instance.IsSkinOwned(index)) {
            SetSkin(index);
        } else {
            if (SaveManager.Instance.AllowItemBuy(skinCosts[index])) {
                ShowPurchaseDialog(0, index);
            } else {
                ShowNotification("NOT ENOUGH DIAMONDS");
                ShowDiamondsPanel();
            }
        }
    }

    /// <summary>
    /// Same flow as SetSkin, using the armor rows and activeArmor.
    /// </summary>
    void SetArmor(int index) {
        int last = 0;
        int selected = 0;
        for (int i = 0; i < armorIDs.Length; i++) {
            if (SaveManager.Instance.state.activeArmor == armorIDs[i]) {
                last = i;
            }
            if (index == armorIDs[i]) {
                selected = i;
            }
        }
        shopPanels[ARMORS_INDEX].GetChild(last).Find("Selected").gameObject.SetActive(false);
        shopPanels[ARMORS_INDEX].GetChild(selected).Find("Selected").gameObject.SetActive(true);

        SaveManager.Instance.state.activeArmor = index;
        SaveManager.Instance.Save();
        playerAppearance.SetArmor();
    }

    /// <summary>
    /// Same flow as BuySkin, using armor costs and rows.
    /// </summary>
    void BuyArmor(int index) {
        int selected = 0;
        for (int i = 0; i < armorIDs.Length; i++) {
            if (index == armorIDs[i]) {
                selected = i;
            }
        }
        SaveManager.Instance.BuyArmor(index, armorCosts[index]);
        shopPanels[ARMORS_INDEX].GetChild(selected).Find("Price Overlay").gameObject.SetActive(false);
        SetArmor(index);
        UpdateDiamondsText();
        HideDialogPanel();
    }

    /// <summary>
    /// Same decision flow as OnSkinSelect, for armor.
    /// </summary>
    void OnArmorSelect(int index) {
        if (SaveManager.Instance.state.activeArmor == index) {
            return;
        }
        if (SaveManager.Instance.IsArmorOwned(index)) {
            SetArmor(index);
        } else {
            if (SaveManager.Instance.AllowItemBuy(armorCosts[index])) {
                ShowPurchaseDialog(1, index);
            } else {
                ShowNotification("NOT ENOUGH DIAMONDS");
                ShowDiamondsPanel();
            }
        }
    }

    /// <summary>
    /// Same flow as SetSkin, using the weapon rows and activeWeapon.
    /// </summary>
    void SetWeapon(int index) {
        int last = 0;
        int selected = 0;
        for (int i = 0; i < weaponIDs.Length; i++) {
            if (SaveManager.Instance.state.activeWeapon == weaponIDs[i]) {
                last = i;
            }
            if (index == weaponIDs[i]) {
                selected = i;
            }
        }

        shopPanels[WEAPONS_INDEX].GetChild(last).Find("Selected").gameObject.SetActive(false);
        shopPanels[WEAPONS_INDEX].GetChild(selected).Find("Selected").gameObject.SetActive(true);

        SaveManager.Instance.state.activeWeapon = index;
        SaveManager.Instance.Save();
        playerAppearance.SetWeapon();
    }

    void BuyWeapon(int index) {
        int selected = 0;
        for (int i = 0; i < weaponIDs.Length; i++) {
            if (index == weaponIDs[i]) {
                selected = i;
            }
        }
        SaveManager.Instance.BuyWeapon(index, weaponCosts[index]);
        shopPanels[WEAPONS_INDEX].GetChild(selected).Find("Price Overlay").gameObject.SetActive(false);
        SetWeapon(index);
        // Buying a weapon also unlocks its double shoot button, matching what InitShop does for
        // owned weapons.
        shopPanels[WEAPONS_INDEX].GetChild(selected).Find("Double Shoot").Find("Locked").gameObject.SetActive(false);
        shopPanels[WEAPONS_INDEX].GetChild(selected).Find("Double Shoot").GetComponent<Button>().enabled = true;
        UpdateDiamondsText();
        HideDialogPanel();
    }

    void OnWeaponSelect(int index) {
        if (SaveManager.Instance.state.activeWeapon == index) {
            return;
        }
        if (SaveManager.Instance.IsWeaponOwned(index)) {
            SetWeapon(index);
        } else {
            if (SaveManager.Instance.AllowItemBuy(weaponCosts[index])) {
                ShowPurchaseDialog(2, index);
            } else {
                ShowNotification("NOT ENOUGH DIAMONDS");
                ShowDiamondsPanel();
            }
        }
    }

    /// <summary>
    /// Shows the toggle as on and hides the price. With setWeapon true, as on a click or a
    /// purchase, the weapon is equipped first. The flag in activeWeaponsDoubleShoot is indexed by
    /// weapon id, not row position.
    /// </summary>
    void EnableWeaponDoubleShoot(int index, bool setWeapon) {
        int selected = 0;
        for (int i = 0; i < weaponIDs.Length; i++) {
            if (index == weaponIDs[i]) {
                selected = i;
            }
        }

        Transform doubleShoot = shopPanels[WEAPONS_INDEX].GetChild(selected).Find("Double Shoot");
        doubleShoot.Find("Enabled Toggle").GetComponent<Toggle>().isOn = true;
        doubleShoot.Find("Enabled Toggle").gameObject.SetActive(true);
        doubleShoot.Find("Price Overlay").gameObject.SetActive(false);

        if (setWeapon) {
            SetWeapon(index);
        }

        SaveManager.Instance.state.activeWeaponsDoubleShoot[index] = 1;
        SaveManager.Instance.Save();
        playerAppearance.SetWeapon();
    }

    /// <summary>
    /// Mirror of EnableWeaponDoubleShoot that shows the toggle as off and stores 0.
    /// </summary>
    void DisableWeaponDoubleShoot(int index, bool setWeapon) {
        int selected = 0;
        for (int i = 0; i < weaponIDs.Length; i++) {
            if (index == weaponIDs[i]) {
                selected = i;
            }
        }

        Transform doubleShoot = shopPanels[WEAPONS_INDEX].GetChild(selected).Find("Double Shoot");
        doubleShoot.Find("Enabled Toggle").GetComponent<Toggle>().isOn = false;
        doubleShoot.Find("Enabled Toggle").gameObject.SetActive(true);
        doubleShoot.Find("Price Overlay").gameObject.SetActive(false);

        if (setWeapon) {
            SetWeapon(index);
        }

        SaveManager.Instance.state.activeWeaponsDoubleShoot[index] = 0;
        SaveManager.Instance.Save();
        playerAppearance.SetWeapon();
    }

    /// <summary>
    /// After the purchase, double shoot is switched on and its weapon equipped.
    /// </summary>
    void BuyWeaponDoubleShoot(int index) {
        SaveManager.Instance.BuyWeaponDoubleShoot(index, weaponDoubleShootCosts[index]);
        EnableWeaponDoubleShoot(index, true);
        UpdateDiamondsText();
        HideDialogPanel();
    }

    void OnWeaponDoubleShootSelect(int index) {
        // An owned double shoot toggles between 0 and 1; any other stored value does nothing.
        if (SaveManager.Instance.IsWeaponDoubleShootOwned(index)) {
            if (SaveManager.Instance.state.activeWeaponsDoubleShoot[index] == 0) {
                EnableWeaponDoubleShoot(index, true);
            } else if (SaveManager.Instance.state.activeWeaponsDoubleShoot[index] == 1) {
                DisableWeaponDoubleShoot(index, true);
            }
        } else {
            if (SaveManager.Instance.AllowItemBuy(weaponDoubleShootCosts[index])) {
                ShowPurchaseDialog(3, index);
            } else {
                ShowNotification("NOT ENOUGH DIAMONDS");
                ShowDiamondsPanel();
            }
        }
    }

    void BuyPowerUp(int index) {
        // Converts the power-up index into its row position. The first four rows sit after one
        // extra child and the rest after two, matching the Divider rows InitShop skips, so index 2
        // is child 3 and index 5 is child 7.
        int selected = index;
        if (selected <= 3) {
            selected += 1;
        } else {
            selected += 2;
        }
        // Branches on the level before buying, rereads the level for the label, and shows the next
        // tier's price. At level 3 nothing is bought and the dialog stays open.
        switch (SaveManager.Instance.GetPowerUpLevel(index)) {
            case 0:
            default:
                SaveManager.Instance.BuyPowerUp(index, powerUpCosts1[index]);
                shopPanels[POWER_UPS_INDEX].GetChild(selected).Find("Level Overlay").GetChild(0).GetComponent<Text>().text = "LEVEL " + (SaveManager.Instance.GetPowerUpLevel(index) + 1) + "/4";
                shopPanels[POWER_UPS_INDEX].GetChild(selected).Find("Price Overlay").GetChild(1).GetComponent<Text>().text = powerUpCosts2[index].ToString("#,##0", numberFormat);
                break;
            case 1:
                SaveManager.Instance.BuyPowerUp(index, powerUpCosts2[index]);
                shopPanels[POWER_UPS_INDEX].GetChild(selected).Find("Level Overlay").GetChild(0).GetComponent<Text>().text = "LEVEL " + (SaveManager.Instance.GetPowerUpLevel(index) + 1) + "/4";
                shopPanels[POWER_UPS_INDEX].GetChild(selected).Find("Price Overlay").GetChild(1).GetComponent<Text>().text = powerUpCosts3[index].ToString("#,##0", numberFormat);
                break;
            case 2:
                // Buying the last level sets bit index in entry 34's value, so index 2 sets 4. The
                // entry is marked done once the value equals limitValue.
                if (!SaveManager.Instance.state.achievementDataArray[34].done) {
                    SaveManager.Instance.state.achievementDataArray[34].value |= 1 << index;
                    if (SaveManager.Instance.state.achievementDataArray[34].value == SaveManager.Instance.state.achievementDataArray[34].limitValue) {
                        SaveManager.Instance.state.achievementDataArray[34].done = true;
                    }
                }

                SaveManager.Instance.BuyPowerUp(index, powerUpCosts3[index]);
                shopPanels[POWER_UPS_INDEX].GetChild(selected).Find("Level Overlay").GetChild(0).GetComponent<Text>().text = "LEVEL " + (SaveManager.Instance.GetPowerUpLevel(index) + 1) + "/4";
                shopPanels[POWER_UPS_INDEX].GetChild(selected).Find("Price Overlay").gameObject.SetActive(false);
                break;
            case 3:
                return;
        }
        UpdateDiamondsText();
        HideDialogPanel();
    }

    void OnPowerUpSelect(int index) {
        // Checks only the cost of the next level; level 3 has nothing to buy.
        switch (SaveManager.Instance.GetPowerUpLevel(index)) {
            case 0:
            default:
                if (SaveManager.Instance.AllowItemBuy(powerUpCosts1[index])) {
                    ShowPurchaseDialog(4, index);
                } else {
                    ShowNotification("NOT ENOUGH DIAMONDS");
                    ShowDiamondsPanel();
                }
                break;
            case 1:
                if (SaveManager.Instance.AllowItemBuy(powerUpCosts2[index])) {
                    ShowPurchaseDialog(4, index);
                } else {
                    ShowNotification("NOT ENOUGH DIAMONDS");
                    ShowDiamondsPanel();
                }
                break;
            case 2:
                if (SaveManager.Instance.AllowItemBuy(powerUpCosts3[index])) {
                    ShowPurchaseDialog(4, index);
                } else {
                    ShowNotification("NOT ENOUGH DIAMONDS");
                    ShowDiamondsPanel();
                }
                break;
            case 3:
                return;
        }
    }
    // << AD: SHOP

    // AD: ADS >>
    public void CancelAdLoading() {
        // Hides the dialog, then stops the stored ad loading coroutine.
        HideDialogPanel();
        StopCoroutine(adLoadingCo);
    }

    public void ShowDiamondsVideoAd() {
        // A video is offered only when online and after the cooldown check has succeeded this
        // session. When offline, the check is cleared so Update repeats it once the connection
        // returns.
        if (Application.internetReachability != NetworkReachability.NotReachable && diamondsVideoAdTimeLimitChecked) {
            if (AdsController.instance.IsVideoAdReady()) {
                AdsController.instance.ShowRewardBasedVideoAd(2);
            } else {
                ShowNotification("FAILED TO LOAD");
            }
        } else {
            ShowNotification("NO INTERNET CONNECTION");
            diamondsVideoAdTimeLimitChecked = false;
        }
    }
    // << AD: ADS

    // AD: SERVER >>

    // CHECK IF SET DIAMONDS VIDEO AD TIME LIMIT
    IEnumerator CheckDiamondsVideoAdTimeLimit() {
        // Signs the request with an MD5 of the user id, the SaveManager secret key and the user id
        // again. The response body is read as the server's current time in whole seconds.
        checkDiamondsVideoAdIsActive = true;
        var hash = SaveManager.Instance.Md5Sum(SaveManager.Instance.state.userId.ToString() + SaveManager.Instance.secretKey + SaveManager.Instance.state.userId.ToString());
        WWW www = new WWW(SaveManager.Instance.getCurrentTimeUrl + "?user_id=" + WWW.EscapeURL(SaveManager.Instance.state.userId.ToString()) + "&hash=" + hash);
        yield return www;

        if (www.error == null) {

            int currentTime;
            // A body that does not parse leaves the check unset, so Update retries. If the stored
            // limit is still ahead, the countdown starts; otherwise the button is left as it is.
            if (int.TryParse(www.text, out currentTime)) {
                diamondsVideoAdTimeLimitChecked = true;
                if (currentTime < SaveManager.Instance.state.diamondsVideoAdTimeLimit) {
                    StartCoroutine(DiamondsVideoAdTimer(currentTime));
                }
            }
        }
        checkDiamondsVideoAdIsActive = false;
    }

    // SET DIAMONDS VIDEO AD TIME LIMIT
    IEnumerator SetDiamondsVideoAdTimeLimit() {
        // Sets the cooldown end to server time plus 28800 and saves it, then runs the countdown
        // from the full 8 hours. With currentTime 1000, the limit is 29800.
        setDiamondsVideoAdIsActive = true;
        var hash = SaveManager.Instance.Md5Sum(SaveManager.Instance.state.userId.ToString() + SaveManager.Instance.secretKey + SaveManager.Instance.state.userId.ToString());
        WWW www = new WWW(SaveManager.Instance.getCurrentTimeUrl + "?user_id=" + WWW.EscapeURL(SaveManager.Instance.state.userId.ToString()) + "&hash=" + hash);
        yield return www;

        if (www.error == null) {

            int currentTime;
            if (int.TryParse(www.text, out currentTime)) {
                SaveManager.Instance.state.diamondsVideoAdTimeLimitSet = true;
                SaveManager.Instance.state.diamondsVideoAdTimeLimit = currentTime + videoAdWaitTime;
                SaveManager.Instance.Save();
                StartCoroutine(DiamondsVideoAdTimer(currentTime));
            }
        }
        setDiamondsVideoAdIsActive = false;
    }

    /// <summary>
    /// Locks the button and shows the remaining hours and minutes, ticking once per second: 5430
    /// seconds show as "1H 30MIN ". The text changes only when the minute changes and while the
    /// diamonds panel is active. At 0 the button is unlocked.
    /// </summary>
    IEnumerator DiamondsVideoAdTimer(int currentTime) {
        diamondsVideoAdButton.enabled = false;
        diamondsVideoAdButtonLocked.SetActive(true);
        Text timerText = diamondsVideoAdButtonLocked.transform.Find("Time Remaining").GetComponent<Text>();
        timerText.gameObject.SetActive(true);

        int remainingTime = (int)(SaveManager.Instance.state.diamondsVideoAdTimeLimit - currentTime);
        int hours = remainingTime / 3600;
        int minutes = (remainingTime % 3600) / 60;
        timerText.text = hours + "H " + minutes + "MIN ";
        int lastMinutes = minutes;

        yield return wait1;
        remainingTime -= 1;
        while (remainingTime > 0) {
            if (diamondsPanel.gameObject.activeInHierarchy) {
                hours = remainingTime / 3600;
                minutes = (remainingTime % 3600) / 60;
                if (minutes != lastMinutes) {
                    timerText.text = hours + "H " + minutes + "MIN ";
                    lastMinutes = minutes;
                }
            }
            yield return wait1;
            remainingTime -= 1;
        }
        diamondsVideoAdButton.enabled = true;
        diamondsVideoAdButtonLocked.SetActive(false);
    }

    public void DiamondsVideoAdReward(int diamonds) {
        // A reward that is already showing blocks a second grant.
        if (productRewardPanel.gameObject.activeInHierarchy) {
            return;
        }

        // Update does not start a second request for the cleared flag, because the coroutine
        // started below raises setDiamondsVideoAdIsActive before its first yield.
        SaveManager.Instance.state.diamondsVideoAdTimeLimitSet = false;
        
        SaveManager.Instance.state.diamonds += diamonds;
        SaveManager.Instance.Save();
        UpdateDiamondsText();
        StartCoroutine(SetDiamondsVideoAdTimeLimit());

        productRewardPanel.ShowRewardPanel(0);
    }

    public void PurchaseCompleted(int id) {
        // Diamond packs only refresh the balance. The two non-consumables show their owned marker
        // and close the purchase dialog. Every id, matched or not, opens the reward panel.
        switch (id) {
            case (int)Products.DIAMOND_LVL_1:
            case (int)Products.DIAMOND_LVL_2:
            case (int)Products.DIAMOND_LVL_3:
            case (int)Products.DIAMOND_LVL_4:
            case (int)Products.DIAMOND_LVL_5:
            case (int)Products.DIAMOND_LVL_6:
                UpdateDiamondsText();
                break;
            case (int)Products.NON_CONSUMABLE_DOUBLE_DIAMONDS:
                purchaseButtonDoubleDiamonds.GetChild(1).gameObject.SetActive(true);
                HideDialogPanel();
                break;
            case (int)Products.NON_CONSUMABLE_NO_ADS:
                purchaseButtonNoAds.GetChild(1).gameObject.SetActive(true);
                HideDialogPanel();
                break;
        }
        productRewardPanel.ShowRewardPanel(id);
    }

    void UpdateDiamondsText() {
        // Formats the current balance with the space-grouped number format.
        diamondsText.text = SaveManager.Instance.state.diamonds.ToString("#,##0", numberFormat);
    }

    void EnableDiamondsShine(bool enable) {
        for (int i = 0; i < diamondsShine.Length; i++) {
            diamondsShine[i].SetActive(enable);
        }
    }

    // GET ONLINE RANKING DATA
    IEnumerator GetOnlineRankingData() {
        // Shows the loading message, then requests the ranking with the order offset included in
        // both the query and the hash.
        onlineRankingMainText.text = "LOADING DATA";
        onlineRankingMainText.gameObject.SetActive(true);
        var hash = SaveManager.Instance.Md5Sum(SaveManager.Instance.state.userId.ToString() + onlineRankingOrderOffset.ToString() + SaveManager.Instance.secretKey + SaveManager.Instance.state.userId.ToString());
        WWW www = new WWW(SaveManager.Instance.getOnlineRankingUrl + "?user_id=" + WWW.EscapeURL(SaveManager.Instance.state.userId.ToString()) + "&order_offset=" + WWW.EscapeURL(onlineRankingOrderOffset.ToString()) + "&hash=" + hash);
        yield return www;

        // On failure, every child after index 0 is hidden so no stale rows remain.
        if (www.error != null) {
            onlineRankingMainText.text = "NO INTERNET CONNECTION";
            for (int i = 1; i < statsPanels[ONLINE_RANKING_INDEX].childCount; i++) {
                statsPanels[ONLINE_RANKING_INDEX].GetChild(i).gameObject.SetActive(false);
            }
        } else {
            onlineRankingMainText.gameObject.SetActive(false);
            InsertOnlineRankingData(www.text);
        }
    }

    void InsertOnlineRankingData(string data) {
        // Walks children 1 to 103. Children 1 and 3 are always shown, child 2 gets result entry 0
        // (the player's own position), and children from 4 onward get entries 1 upward. Children
        // beyond the data are hidden. InitStats adds the 100 rank rows this fills.
        JsonData jsonData = JsonMapper.ToObject(data);

        int dataIndex = 0;
        for (int i = 1; i < 104; i++) {
            if (i == 1 || i == 3) {
                statsPanels[ONLINE_RANKING_INDEX].GetChild(i).gameObject.SetActive(true);
            } else if (dataIndex < jsonData["result_data"].Count) {
                if (dataIndex == 0) {
                    int myPosition = 0;
                    int.TryParse(jsonData["result_data"][dataIndex]["my_position"].ToString(), out myPosition);
                    int rankLimit = 0;
                    int.TryParse(jsonData["result_data"][dataIndex]["rank_limit"].ToString(), out rankLimit);
                    GameObject rank = statsPanels[ONLINE_RANKING_INDEX].GetChild(i).gameObject;
                    // A position of 0 means the player is not ranked. With no best score the row
                    // shows dashes; otherwise it shows the local best score with rank ">
                    // rankLimit", so a limit of 1000 prints as "> 1 000. " before the name.
                    if (myPosition == 0) {
                        if (SaveManager.Instance.state.statisticalDataBestScore.score == 0) {
                            rank.transform.Find("Name").GetComponent<Text>().text = "-. -";
                            rank.transform.Find("Score").GetComponent<Text>().text = "-";
                            rank.transform.Find("Date").GetComponent<Text>().text = "-";
                        } else {
                            rank.transform.Find("Name").GetComponent<Text>().text = "> " + rankLimit.ToString("#,##0", numberFormat) + ". " + SaveManager.Instance.state.userName;
                            rank.transform.Find("Score").GetComponent<Text>().text = SaveManager.Instance.state.statisticalDataBestScore.score.ToString("#,##0m", numberFormat);
                            rank.transform.Find("Date").GetComponent<Text>().text = SaveManager.Instance.state.statisticalDataBestScore.date;
                        }
                    } else {
                        string name = jsonData["result_data"][dataIndex]["name"].ToString();
                        int score = 0;
                        int.TryParse(jsonData["result_data"][dataIndex]["score"].ToString(), out score);
                        string date = jsonData["result_data"][dataIndex]["date"].ToString();
                        rank.transform.Find("Name").GetComponent<Text>().text = myPosition.ToString("#,##0", numberFormat) + ". " + name;
                        rank.transform.Find("Score").GetComponent<Text>().text = score.ToString("#,##0m", numberFormat);
                        rank.transform.Find("Date").GetComponent<Text>().text = date;
                    }
                    rank.SetActive(true);
                } else {
                    string name = jsonData["result_data"][dataIndex]["name"].ToString();
                    int score = 0;
                    int.TryParse(jsonData["result_data"][dataIndex]["score"].ToString(), out score);
                    string date = jsonData["result_data"][dataIndex]["date"].ToString();
                    GameObject rank = statsPanels[ONLINE_RANKING_INDEX].GetChild(i).gameObject;
                    // The entry index itself is the rank, so entry 3 prints as "3. " before its
                    // name.
                    rank.transform.Find("Name").GetComponent<Text>().text = (dataIndex + ". " + name);
                    rank.transform.Find("Score").GetComponent<Text>().text = score.ToString("#,##0m", numberFormat);
                    rank.transform.Find("Date").GetComponent<Text>().text = date;
                    rank.SetActive(true);
                }
                dataIndex++;
            } else {
                statsPanels[ONLINE_RANKING_INDEX].GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Takes the lowest score in the pending list, but sends the stored best score record instead
    /// if that is higher. One upload starts per call, and Update calls again whenever no insert is
    /// running.
    /// </summary>
    void CheckRankDataToSend() {
        if (SaveManager.Instance.state.onlineRankingDataToSendList != null && SaveManager.Instance.state.onlineRankingDataToSendList.Count > 0) {
            RankData rd = SaveManager.Instance.state.onlineRankingDataToSendList[0];
            for (int i = 0; i < SaveManager.Instance.state.onlineRankingDataToSendList.Count; i++) {
                if (rd.score > SaveManager.Instance.state.onlineRankingDataToSendList[i].score) {
                    rd = SaveManager.Instance.state.onlineRankingDataToSendList[i];
                }
            }
            if (rd.score < SaveManager.Instance.state.statisticalDataBestScore.score) {
                rd = SaveManager.Instance.state.statisticalDataBestScore;
            }
            StartCoroutine(SaveManager.Instance.AddToOnlineRanking(rd.score.ToString(), rd.date));
        }
    }
    // << AD: SERVER

    void InsertAchievementsData() {
        // Rows are counted by save entries but read achievements[i] for the id, so row order
        // follows that array. Finished entries use trophy 1 to 3 for the background and image;
        // others get image 0 and keep their background.
        for (int i = 0; i < SaveManager.Instance.state.achievementDataArray.Length; i++) {
            int index = achievements[i];
            Transform child = statsPanels[ACHIEVEMENTS_INDEX].GetChild(i);
            if (SaveManager.Instance.state.achievementDataArray[index].done) {
                switch (SaveManager.Instance.state.achievementDataArray[index].trophy) {
                    case 1:
                    default:
                        child.GetComponent<Image>().sprite = achievementsOverlays[1];
                        child.Find("Preview").GetComponent<Image>().sprite = achievementImages[1];
                        break;
                    case 2:
                        child.GetComponent<Image>().sprite = achievementsOverlays[2];
                        child.Find("Preview").GetComponent<Image>().sprite = achievementImages[2];
                        break;
                    case 3:
                        child.GetComponent<Image>().sprite = achievementsOverlays[3];
                        child.Find("Preview").GetComponent<Image>().sprite = achievementImages[3];
                        break;
                }
            } else {
                child.Find("Preview").GetComponent<Image>().sprite = achievementImages[0];
            }

            child.Find("Title").GetComponent<Text>().text = achievementNames[index];
            child.Find("Description").GetComponent<Text>().text = achievementDescriptions[index];
        }
    }

    public void OnExtraPanelButtonClick(int id) {
        // Ids 0, 2 and 3 open fixed web pages; id 1 returns without doing anything.
        switch (id) {
            case 0:
                Application.OpenURL("https://www.facebook.com/examplegamepage/");
                break;
            case 1:
                return;
            case 2:
                Application.OpenURL("http://elbenia.example/monster-ninja?credits/");
                break;
            case 3:
                Application.OpenURL("http://elbenia.example/contact-us/");
                break;
        }
    }

    public void ShowNotification(string text) {
        // Each call restarts the two-second window and replaces the text. A timer that is already
        // running keeps waiting for the new deadline, so quick repeats extend one notification.
        notificationTime = Time.time + 2;
        notificationPosY = 0;
        notificationText.text = text;
        notification.gameObject.SetActive(true);
        if (!notificationTimerIsRunning) {
            StartCoroutine(NotificationTimer());
        }
    }

    IEnumerator NotificationTimer() {
        notificationTimerIsRunning = true;
        // Waits on scaled Time.time, then sets the hidden target. Update slides the notification
        // back to y 100 and deactivates it there.
        yield return new WaitUntil(() => Time.time > notificationTime);
        notificationPosY = 100;
        notificationTimerIsRunning = false;
    }
}
