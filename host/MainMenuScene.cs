// The MainMenu scene: camera, a 1280x720 canvas (one canvas unit = 10/720 world units) with the main, shop and
// statistics panels, the overlay panels and dialogs, the menu player that hops on the Play, Stats and Shop buttons,
// and the MainMenu script with the prefabs it instantiates.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class MainMenuScene
	{
		/// <summary>
		/// There are 29 titles. The dividers in BuildStats split them by index: 0–2 distances, 3–5
		/// longest runs, 6–8 time and games, 9–19 kills and destroys, 20–23 deaths, 24–28 diamonds
		/// and items used.
		/// </summary>
		static readonly string[] statisticTitles = {
			"BEST SCORE", "TOTAL DISTANCE", "AVERAGE DISTANCE", "LONGEST RED DRAGON FLIGHT", "LONGEST LIGHTNING BIRD FLIGHT",
			"LONGEST SHADOW PROTECTION RUN", "TOTAL GAME TIME", "AVERAGE GAME TIME", "GAMES PLAYED", "ENEMIES KILLED",
			"EVIL SHAMANS KILLED", "KILLED BY JUMPING", "KILLED BY ROCKET LAUNCHER", "KILLED BY FLAMETHROWER",
			"KILLED BY FROST GUN", "KILLED BY LASER GUN", "KILLED BY RED DRAGON", "KILLED BY LIGHTNING BIRD",
			"BOMBS DESTROYED", "GEARS DESTROYED", "DEATHS BY ENEMY BULLET", "DEATHS BY ENEMY HIT", "DEATHS BY EVIL SHAMAN",
			"DEATHS BY FALLING", "MOST DIAMONDS IN ONE GAME", "DIAMONDS COLLECTED", "DIAMONDS SPENT", "POWER-UP WEAPONS USED",
			"MAGIC SCROLLS USED" };

		public static void Build()
		{
			// The camera sits at z -10, in front of the canvas and the player at z 0.
			GameObject cameraObject = Make.Obj("Main Camera");
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			cameraObject.transform.position = new Vector3(0f, 0f, -10f);

			MainMenu menu = Make.Add<MainMenu>("Main Menu");
			// SaveManager, AudioController and AdsController come from prefab factories.
			menu.saveManager = Prefabs.SaveManager();
			menu.audioController = Prefabs.AudioController();
			menu.adsController = Prefabs.AdsController();
			// The sprite counts (8 skins, 7 armors, 14 weapons, 8 power-ups) match the item counts
			// BuildShop creates.
			menu.skinImages = Make.Sprites("Skin", 8);
			menu.armorImages = Make.Sprites("Armor", 7);
			menu.weaponImages = Make.Sprites("Weapon", 14);
			menu.powerUpImages = Make.Sprites("Power-Up", 8);
			menu.achievementImages = Make.Sprites("Achievement", 4);
			menu.achievementsOverlays = Make.Sprites("Achievement Overlay", 4);
			menu.tabs = Make.Sprites("Tab", 2);

			RectTransform canvas = Make.Ui("Canvas", null, 0f, 0f, 1280f, 720f);
			// The scale maps 720 canvas units to 10 world units. A 1280-unit width therefore spans
			// 1280 × 10 / 720 ≈ 17.8 world units.
			canvas.localScale = Vector3.one * (10f / 720f);
			menu.canvas = canvas;

			// Menu container: 0 main panel, 1 shop (right), 2 statistics (left).
			menu.menuContainer = Make.Ui("Menu Container", canvas);
			RectTransform main = Make.Ui("Main Panel", menu.menuContainer);
			// The shop sits one canvas width to the right and the stats one to the left. Shifting
			// the container by ±1280 brings either panel to the centre.
			RectTransform shop = Make.Ui("Shop Panel", menu.menuContainer, 1280f, 0f);
			RectTransform stats = Make.Ui("Stats Panel", menu.menuContainer, -1280f, 0f);

			menu.playerNameLabelText = Make.Ui<Text>("Player Name Label", main, -450f, 300f);
			// Play, Stats and Shop share y -200 at x 0, -400 and 400. These are the buttons the
			// menu player's colliders track.
			RectTransform play = MenuButton(main, "Play Button", "PLAY", 0f, menu.OnPlayClick);
			RectTransform statsButton = MenuButton(main, "Stats Button", "STATS", -400f, menu.OnStatsClick);
			RectTransform shopButton = MenuButton(main, "Shop Button", "SHOP", 400f, menu.OnShopClick);
			// Settings sits bottom-left at (-560, -300) and Extra bottom-right at (560, -300).
			Button settingsButton = Make.Button("Settings Button", main, menu.ShowSettingsPanel);
			settingsButton.transform.localPosition = new Vector3(-560f, -300f, 0f);
			Button extraButton = Make.Button("Extra Button", main, menu.ShowExtraPanel);
			extraButton.transform.localPosition = new Vector3(560f, -300f, 0f);
			// The mainButtons order is Play, Stats, Shop, Settings, Extra.
			menu.mainButtons = new Button[] { play.GetComponent<Button>(), statsButton.GetComponent<Button>(), shopButton.GetComponent<Button>(), settingsButton, extraButton };

			// The shop and stats panels are filled before the overlay is made, so they come
			// earlier among the canvas children.
			BuildShop(menu, shop);
			BuildStats(menu, stats);

			// Overlay: the screen overlay's sibling index moves between 1 and 4 (above the diamonds panel).
			menu.screenOverlay = Make.Ui<Image>("Screen Overlay", canvas).transform;
			// Settings, Extra, Diamonds and the dialogs are created after the overlay, so they
			// come after it among the canvas's children.
			BuildSettings(menu, canvas);
			BuildExtra(menu, canvas);
			BuildDiamonds(menu, canvas);
			BuildDialogs(menu, canvas);

			menu.notification = Make.Ui("Notification", canvas, 0f, 100f);
			menu.notificationText = Make.Text("Text", menu.notification);
			Make.Inactive(menu.notification.gameObject);

			menu.productRewardPanel = Prefabs.RewardPanel(canvas);

			// The diamonds counter stays on screen over the menus and the overlay.
			Button diamonds = Make.Button("Diamonds Button", canvas, menu.ShowDiamondsPanel);
			// The diamonds button sits top-right at (450, 300) and holds the counter text and two
			// Shine objects.
			diamonds.transform.localPosition = new Vector3(450f, 300f, 0f);
			menu.diamondsText = Make.Text("Diamonds Text", diamonds.transform);
			menu.diamondsShine = new GameObject[] { Make.Obj("Shine 1", diamonds.transform), Make.Obj("Shine 2", diamonds.transform) };

			menu.loadingGroup = Make.Ui<CanvasGroup>("Loading Group", canvas);
			// Only the loading text's GameObject is stored, not its Text component.
			menu.loadingText = Make.Text("Loading Text", menu.loadingGroup.transform, "LOADING").gameObject;

			// The menu player and the colliders that follow the three buttons it lands on.
			GameObject player = Make.Obj("Player");
			// Freezing rotation keeps the menu player upright as it lands on buttons.
			Rigidbody2D rb = player.AddComponent<Rigidbody2D>();
			rb.freezeRotation = true;
			// The body is 0.6 by 1.2, so the ground check at y -0.6 sits at its bottom edge. The
			// 0.4 by 0.1 trigger there is narrower than the body.
			player.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 1.2f);
			player.AddComponent<Animator>();
			PlayerControllerMenu controller = player.AddComponent<PlayerControllerMenu>();
			controller.mainMenu = menu;
			controller.playerAppearance = PlayerRig.Build(player);
			controller.movementSpeed = 6f;
			controller.jumpPower = 10f;
			// Each button collider is a separate root object, not part of the canvas hierarchy.
			// Its ButtonCollider holds the button it belongs to.
			controller.btnPlayColl = ColliderFor(play);
			controller.btnStatsColl = ColliderFor(statsButton);
			controller.btnShopColl = ColliderFor(shopButton);
			CheckGroundMenu check = Make.Add<CheckGroundMenu>("Ground Check", player.transform, 0f, -0.6f);
			check.player = controller;
			BoxCollider2D feet = check.gameObject.AddComponent<BoxCollider2D>();
			feet.size = new Vector2(0.4f, 0.1f);
			feet.isTrigger = true;
			menu.player = controller;
			// The menu and the menu player share the same rig appearance object.
			menu.playerAppearance = controller.playerAppearance;
		}

		static RectTransform MenuButton(Transform parent, string name, string label, float x, UnityEngine.Events.UnityAction onClick)
		{
			Button b = Make.Button(name, parent, onClick);
			RectTransform rt = (RectTransform)b.transform;
			// Every menu button is 240 by 100 at y -200. Only x differs between them.
			rt.localPosition = new Vector3(x, -200f, 0f);
			rt.sizeDelta = new Vector2(240f, 100f);
			Make.Text("Text", rt, label);
			return rt;
		}

		static GameObject ColliderFor(RectTransform button)
		{
			// The collider is named after its button, for example "Play Button Collider". Its
			// BoxCollider2D keeps the default size.
			ButtonCollider coll = Make.Add<ButtonCollider>(button.name + " Collider");
			coll.gameObject.AddComponent<BoxCollider2D>();
			coll.button = button;
			return coll.gameObject;
		}

		static Button Labeled(string name, Transform parent, string label, UnityEngine.Events.UnityAction onClick = null)
		{
			// Labeled attaches onClick only when one is given. The default null suits dialog
			// buttons wired elsewhere.
			Button b = Make.Button(name, parent, onClick);
			Make.Text("Text", b.transform, label);
			return b;
		}

		// Top tabs: an icon (child 0) and a label with an outline (child 1).
		static Transform Tab(Transform parent, string label, UnityEngine.Events.UnityAction onClick)
		{
			Button b = Make.Button(label + " Tab", parent, onClick);
			Make.Ui<Image>("Icon", b.transform);
			Make.Text("Text", b.transform, label).gameObject.AddComponent<Outline>();
			return b.transform;
		}

		// A shop item: the button, preview, title, description, price overlay (icon, price) and the selected mark.
		static Transform Item(Transform panel, string name)
		{
			Transform item = Make.Button(name, panel).transform;
			Make.Ui<Image>("Preview", item);
			Make.Text("Title", item);
			Make.Text("Description", item);
			PriceOverlay(item);
			Make.Inactive(Make.Text("Selected", item, "EQUIPPED").gameObject);
			return item;
		}

		static Transform PriceOverlay(Transform parent)
		{
			Transform overlay = Make.Ui("Price Overlay", parent);
			Make.Ui<Image>("Diamond", overlay);
			Make.Text("Price Text", overlay);
			return overlay;
		}

		static void BuildShop(MainMenu menu, RectTransform shop)
		{
			// Back returns through OnBackClick. The tab row sits at y 280.
			Labeled("Back Button", shop, "BACK", menu.OnBackClick);
			RectTransform top = Make.Ui("Top Panel", shop, 0f, 280f);
			string[] tabs = { "SKINS", "ARMORS", "WEAPONS", "POWER-UPS" };
			menu.shopTopPanelButtons = new Transform[4];
			menu.shopPanels = new Transform[4];
			menu.shopContainer = Make.Ui<ScrollRect>("Shop Container", shop).transform;
			for (int i = 0; i < 4; i++)
			{
				// Copying i into index gives each tab listener its own value, 0 to 3. Capturing i
				// itself would leave every tab passing 4.
				int index = i;
				menu.shopTopPanelButtons[i] = Tab(top, tabs[i], () => menu.OnShopTopPanelButtonClick(index));
				menu.shopPanels[i] = Make.Ui(tabs[i], menu.shopContainer);
				// Only the first panel starts active, and the ScrollRect content is pointed at it
				// below.
				if (i > 0) Make.Inactive(menu.shopPanels[i].gameObject);
			}
			menu.shopContainer.GetComponent<ScrollRect>().content = (RectTransform)menu.shopPanels[0];
			for (int i = 0; i < 8; i++) Item(menu.shopPanels[0], "Skin " + i);
			for (int i = 0; i < 7; i++) Item(menu.shopPanels[1], "Armor " + i);
			for (int i = 0; i < 14; i++)
			{
				// Each weapon item also gets a "Double Shoot" button with a Locked image, an
				// inactive toggle and a second price overlay. This gives it two "Price Overlay"
				// children at different depths.
				Transform doubleShoot = Make.Button("Double Shoot", Item(menu.shopPanels[2], "Weapon " + i)).transform;
				Make.Ui<Image>("Locked", doubleShoot);
				Make.Inactive(Make.Ui<Toggle>("Enabled Toggle", doubleShoot).gameObject);
				PriceOverlay(doubleShoot);
			}
			// Power-ups: a divider before the four weapons (0-3) and one before the other four (4-7).
			for (int i = 0; i < 8; i++)
			{
				// The condition i % 4 == 0 is true for i = 0 and 4, so a divider comes before
				// power-up 0 and before power-up 4.
				if (i % 4 == 0) Make.Ui("Divider", menu.shopPanels[3]);
				Transform item = Item(menu.shopPanels[3], "Power-Up " + i);
				// Only power-ups get a Level Overlay with its own Text.
				Make.Text("Text", Make.Ui("Level Overlay", item));
			}
		}

		static void BuildStats(MainMenu menu, RectTransform stats)
		{
			Labeled("Back Button", stats, "BACK", menu.OnBackClick);
			RectTransform top = Make.Ui("Top Panel", stats, 0f, 280f);
			string[] tabs = { "STATISTICS", "ONLINE RANKING", "ACHIEVEMENTS" };
			menu.statsTopPanelButtons = new Transform[3];
			menu.statsPanels = new Transform[3];
			menu.statsContainer = Make.Ui<ScrollRect>("Stats Container", stats).transform;
			for (int i = 0; i < 3; i++)
			{
				// The copied index gives the three stats tabs 0, 1 and 2.
				int index = i;
				menu.statsTopPanelButtons[i] = Tab(top, tabs[i], () => menu.OnStatsTopPanelButtonClick(index));
				menu.statsPanels[i] = Make.Ui(tabs[i], menu.statsContainer);
				if (i > 0) Make.Inactive(menu.statsPanels[i].gameObject);
			}
			menu.statsContainer.GetComponent<ScrollRect>().content = (RectTransform)menu.statsPanels[0];

			// Statistics rows in StatisticsData order, dividers between the groups.
			for (int i = 0; i < statisticTitles.Length; i++)
			{
				// A divider goes in before rows 3, 6, 9, 20 and 24, which starts each new group in
				// the title list.
				if (i == 3 || i == 6 || i == 9 || i == 20 || i == 24) Make.Ui("Divider", menu.statsPanels[0]);
				RectTransform row = Make.Ui("Statistic " + i, menu.statsPanels[0]);
				Make.Text("Title", row, statisticTitles[i]);
				Make.Text("Result", row);
			}

			// Online ranking: 0 main text, 1 and 3 headers, 2 the player's own row; MainMenu adds 100 rows.
			Transform ranking = menu.statsPanels[1];
			menu.onlineRankingMainText = Make.Text("Main Text", ranking, "LOADING DATA");
			Make.Inactive(Make.Text("Your Rank", ranking, "YOUR RANK").gameObject);
			// The inactive RankRow here is the player's own row, placed between the two headers.
			Make.Inactive(RankRow(ranking));
			Make.Inactive(Make.Text("Top 100", ranking, "TOP 100").gameObject);
			// A parentless row is built and turned into the template, so the shown rows and the
			// copies have the same Name, Score, Date layout.
			menu.rankRow = Engine.Prefab(RankRow(null));

			// The achievement template is also built without a parent before becoming a prefab.
			Transform achievement = Make.Ui<Image>("Achievement Row", null).transform;
			Make.Ui<Image>("Preview", achievement);
			Make.Text("Title", achievement);
			Make.Text("Description", achievement);
			menu.achievementRow = Engine.Prefab(achievement.gameObject).transform;
		}

		static GameObject RankRow(Transform parent)
		{
			RectTransform row = Make.Ui("Rank Row", parent);
			Make.Text("Name", row);
			Make.Text("Score", row);
			Make.Text("Date", row);
			return row.gameObject;
		}

		// A panel that opens by growing its middle; the bottom edge follows it.
		static RectTransform Panel(string name, Transform canvas, out RectTransform middle, out RectTransform bottomEdge, out GameObject closeButton, UnityEngine.Events.UnityAction close)
		{
			// The panel sits at y 300 with a middle 800 wide and 0 tall. Its close button and the
			// panel itself start inactive.
			RectTransform panel = Make.Ui(name, canvas, 0f, 300f);
			Make.Ui<Image>("Top Edge", panel);
			middle = Make.Ui("Middle", panel, 0f, 0f, 800f, 0f);
			bottomEdge = Make.Ui<Image>("Bottom Edge", panel).rectTransform;
			closeButton = Make.Inactive(Labeled("Close Button", panel, "CLOSE", close).gameObject);
			Make.Inactive(panel.gameObject);
			return panel;
		}

		static void BuildSettings(MainMenu menu, RectTransform canvas)
		{
			// The out parameters write straight into the menu's settings fields. The Settings
			// component lives on the panel.
			menu.settingsPanel = Panel("Settings Panel", canvas, out menu.settingsPanelMiddle, out menu.settingsPanelBottomEdge, out menu.settingsPanelCloseBtn, menu.HideSetingsPanel);
			Settings settings = menu.settingsPanel.gameObject.AddComponent<Settings>();
			settings.mainMenu = menu;
			settings.settingsContainerScroll = Make.Ui<ScrollRect>("Settings Container", menu.settingsPanelMiddle);
			// All settings controls are parented to the ScrollRect object itself, each label
			// placed just before its control.
			Transform content = settings.settingsContainerScroll.transform;
			Make.Text("Sounds Label", content, "SOUNDS");
			settings.sounds = Make.Ui<Toggle>("Sounds", content);
			settings.sounds.onValueChanged.AddListener(on => settings.Sounds());
			Make.Text("Music Label", content, "MUSIC");
			settings.music = Make.Ui<Toggle>("Music", content);
			settings.music.onValueChanged.AddListener(on => settings.Music());
			Make.Text("Sensitivity Label", content, "SENSITIVITY");
			settings.sensitivityValue = Make.Text("Sensitivity Value", content);
			settings.sensitivitySlider = Make.Ui<Slider>("Sensitivity", content);
			// Sensitivity ranges from -5 to 5. The handler ignores the new value and calls
			// Sensitivity.
			settings.sensitivitySlider.minValue = -5f;
			settings.sensitivitySlider.maxValue = 5f;
			settings.sensitivitySlider.onValueChanged.AddListener(value => settings.Sensitivity());
			Labeled("Calibrate", content, "CALIBRATE", settings.Calibrate);
			Labeled("Reset Calibration", content, "RESET", settings.ResetCalibration);
			Make.Text("Player Name Label", content, "PLAYER NAME");
			settings.playerNameInput = Make.Ui<InputField>("Player Name", content);
			// The name is applied on end of edit, not on every keystroke.
			settings.playerNameInput.onEndEdit.AddListener(text => settings.ChangePlayerName());
			Labeled("Edit Name", content, "EDIT", settings.SelectPlayerNameInput);
			// inAppPurchases holds the restore button's GameObject.
			settings.inAppPurchases = Labeled("Restore Purchases", content, "RESTORE PURCHASES", settings.RestorePurchases).gameObject;
		}

		static void BuildExtra(MainMenu menu, RectTransform canvas)
		{
			menu.extraPanel = Panel("Extra Panel", canvas, out menu.extraPanelMiddle, out menu.extraPanelBottomEdge, out menu.extraPanelCloseBtn, menu.HideExtraPanel);
			string[] labels = { "FACEBOOK", "SHARE", "CREDITS", "CONTACT US" };
			for (int i = 0; i < labels.Length; i++)
			{
				// Copying i into id gives the four buttons IDs 0 to 3 in label order.
				int id = i;
				Labeled(labels[i], menu.extraPanelMiddle, labels[i], () => menu.OnExtraPanelButtonClick(id));
			}
		}

		static void BuildDiamonds(MainMenu menu, RectTransform canvas)
		{
			// The panel starts at y 720, the canvas height. Its middle is 10 wide and 500 tall.
			menu.diamondsPanel = Make.Ui("Diamonds Panel", canvas, 0f, 720f);
			menu.diamondsPanelLeftEdge = Make.Ui<Image>("Left Edge", menu.diamondsPanel).rectTransform;
			menu.diamondsPanelRightEdge = Make.Ui<Image>("Right Edge", menu.diamondsPanel).rectTransform;
			menu.diamondsPanelMiddle = Make.Ui("Middle", menu.diamondsPanel, 0f, 0f, 10f, 500f);
			menu.diamondsPanelCloseBtn = Make.Inactive(Labeled("Close Button", menu.diamondsPanel, "CLOSE", menu.HideDiamondsPanel).gameObject);
			// Diamond packs: the price from the store; the click buys through the SaveManager prefab's Purchaser.
			string[] packs = { Purchaser.PRODUCT_DIAMONDS_OFFER_1, Purchaser.PRODUCT_DIAMONDS_OFFER_2, Purchaser.PRODUCT_DIAMONDS_OFFER_3,
				Purchaser.PRODUCT_DIAMONDS_OFFER_4, Purchaser.PRODUCT_DIAMONDS_OFFER_5, Purchaser.PRODUCT_DIAMONDS_OFFER_6 };
			// There is one price text per pack. The packs use productId 0 to 5, while the upgrades
			// below use 6 and 7.
			menu.diamondsOfferPriceTexts = new Text[packs.Length];
			for (int i = 0; i < packs.Length; i++)
			{
				// Copying into product keeps each buy handler bound to its own ID. A captured i
				// would read 6 and index past packs.
				string product = packs[i];
				Button offer = Make.Button("Offer " + (i + 1), menu.diamondsPanelMiddle, () => global::SaveManager.Instance.purchaser.BuyProductID(product));
				menu.diamondsOfferPriceTexts[i] = Priced(offer, i);
			}
			menu.diamondsVideoAdButton = Labeled("Video Ad", menu.diamondsPanelMiddle, "FREE DIAMONDS", menu.ShowDiamondsVideoAd);
			// The Locked image and its Time Remaining text both start inactive.
			menu.diamondsVideoAdButtonLocked = Make.Inactive(Make.Ui<Image>("Locked", menu.diamondsVideoAdButton.transform).gameObject);
			Make.Inactive(Make.Text("Time Remaining", menu.diamondsVideoAdButtonLocked.transform).gameObject);
			// Double Diamonds uses product 6 with dialog 0, and No Ads uses product 7 with dialog
			// 1.
			menu.purchaseButtonDoubleDiamonds = Upgrade(menu.diamondsPanelMiddle, "Double Diamonds", 6, 0);
			menu.purchaseButtonNoAds = Upgrade(menu.diamondsPanelMiddle, "No Ads", 7, 1);
			Make.Inactive(menu.diamondsPanel.gameObject);
		}

		// PurchaseButton shows the store's price of productId on the button's first Text.
		static Text Priced(Button button, int productId)
		{
			// Priced adds the PurchaseButton, sets its productId and creates a "Price Text" child
			// to use as its price text.
			PurchaseButton purchase = button.gameObject.AddComponent<PurchaseButton>();
			purchase.productId = productId;
			purchase.priceText = Make.Text("Price Text", button.transform);
			return purchase.priceText;
		}

		// Double Diamonds and No Ads: child 0 the price, child 1 the purchased mark.
		static Transform Upgrade(Transform parent, string name, int productId, int index)
		{
			Button button = Make.Button(name, parent);
			Priced(button, productId);
			// The PurchaseButton is fetched when clicked. Priced has already added it, so
			// GetComponent finds it.
			button.onClick.AddListener(() => button.GetComponent<PurchaseButton>().OnButtonClick(index));
			Make.Inactive(Make.Text("Purchased", button.transform, "PURCHASED").gameObject);
			return button.transform;
		}

		static void BuildDialogs(MainMenu menu, RectTransform canvas)
		{
			menu.dialogPanel = Make.Ui("Dialog Panel", canvas, 0f, 800f);
			// The three dialogs are plain objects under the panel, each starting inactive.
			Transform twoButtons = Make.Inactive(Make.Obj("Dialog 2BTNs", menu.dialogPanel)).transform;
			Make.Text("Text", twoButtons);
			// Both buttons start with empty labels and no click handler.
			Labeled("Button 1", twoButtons, "");
			Labeled("Button 2", twoButtons, "");
			Transform adLoading = Make.Inactive(Make.Obj("Dialog Ad Loading", menu.dialogPanel)).transform;
			Make.Text("Text", adLoading, "LOADING AD");
			Labeled("Cancel", adLoading, "CANCEL", menu.CancelAdLoading);
			Transform product = Make.Inactive(Make.Obj("Dialog Purchase Product", menu.dialogPanel)).transform;
			Labeled("Close", product, "CLOSE", menu.HideDialogPanel);
			ProductDialog(product, "Double Diamonds", "ALL COLLECTED DIAMONDS IN GAME WILL BE DOUBLED!", 6, 0);
			ProductDialog(product, "No Ads", "REMOVE ALL ADS FROM THE GAME!", 7, 1);
			Make.Inactive(menu.dialogPanel.gameObject);
		}

		static void ProductDialog(Transform parent, string name, string text, int productId, int index)
		{
			// The product dialog is created active under its inactive parent. It shows only when
			// the parent does.
			Transform dialog = Make.Obj(name, parent).transform;
			Make.Text("Text", dialog, text);
			Button buy = Make.Button("Buy", dialog);
			Priced(buy, productId);
			// The buy button confirms the purchase by index: 0 for double diamonds, 1 for no ads.
			buy.onClick.AddListener(() => buy.GetComponent<PurchaseButton>().OnConfirmButtonClick(index));
		}
	}
}
