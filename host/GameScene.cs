// The Game scene (build index 4): the player and its rig, the cameras and bounds, the ground generator, the
// parallax background, and the game UI that GameController reads.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static class GameScene
	{
		public static void Build()
		{
			Make.Add<StatsController>("Stats Controller");

			// The main camera with the flight bounds and the hazard floor it carries.
			CameraController cameraController = Make.Add<CameraController>("Main Camera", null, 5f);
			// Both the "MainCamera" tag and the Camera component are set on this object. The
			// bounds objects made next are its children, so they move with it.
			cameraController.tag = "MainCamera";
			cameraController.gameObject.AddComponent<Camera>();
			// Make.Inactive hands back the GameObject it is given, which lets each call chain
			// straight into a field assignment. Both bounds therefore start inactive, and these
			// same GameObjects are later copied into the player.
			cameraController.topBounds = Make.Inactive(Make.Add<BoxCollider2D>("Top Bounds", cameraController.transform).gameObject);
			cameraController.bottomBounds = Make.Inactive(Make.Add<BoxCollider2D>("Bottom Bounds", cameraController.transform).gameObject);
			SpriteRenderer hazardFloor = Make.Add<SpriteRenderer>("Hazard Bottom Bounds", cameraController.transform);
			// The floor gets its own tag, "HazardBottomBounds", separate from the two bounds
			// colliders above.
			hazardFloor.tag = "HazardBottomBounds";
			// Its collider spans the screen, as the tiled sprite's collider does once SetBounds widens it.
			BoxCollider2D floorBox = hazardFloor.gameObject.AddComponent<BoxCollider2D>();
			// A trigger reports overlaps without pushing anything, so the player can fall into the
			// floor and not land on it.
			floorBox.isTrigger = true;
			floorBox.size = new Vector2(22f, 1f);
			// The camera keeps only the floor's Transform, and the floor starts inactive like the
			// other bounds.
			cameraController.hazardBottomBounds = Make.Inactive(hazardFloor.gameObject).transform;

			// The player: body, ground sensor, spawn points, the rig and the power-up parts PowerUps finds.
			PlayerController player = Make.Add<PlayerController>("Player");
			player.tag = "Player";
			// Freezing rotation keeps the body upright when collisions strike it off-centre.
			player.gameObject.AddComponent<Rigidbody2D>().freezeRotation = true;
			// The box is 0.8 wide and 1.8 tall, so its bottom edge sits at half the height: 1.8 /
			// 2 = 0.9 below the player's origin. The ground sensor is placed at exactly that
			// offset.
			player.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.8f);
			Animator anim = player.gameObject.AddComponent<Animator>();
			// The loop runs i = 1 to 4, giving clips "Shoot1" to "Shoot4". Each clip gets
			// ShootingAnimStart at 0.05 and then ShootingAnimEnd at 0.25, so the start event
			// always comes before the end event.
			for (int i = 1; i <= 4; i++)
			{
				anim.AddEvent("Shoot" + i, 0.05f, "ShootingAnimStart");
				anim.AddEvent("Shoot" + i, 0.25f, "ShootingAnimEnd");
			}
			// The death and resurrection clips each get one event at 1f, calling MoveSoul and
			// FinishResurrection.
			anim.AddEvent("Die", 1f, "MoveSoul");
			anim.AddEvent("Resurrect", 1f, "FinishResurrection");
			// The weapons holder below is looked up as a child named "Doe" of the player. That
			// child must come from this rig, since Transform.Find returns null when no such child
			// exists.
			player.playerAppearance = PlayerRig.Build(player.gameObject);
			// The sensor sits at y -0.9, the player box's bottom edge. Its 0.6 by 0.2 trigger
			// therefore straddles the feet and is narrower than the 0.8 body.
			CheckGround sensor = Make.Add<CheckGround>("Check Ground", player.transform, 0f, -0.9f);
			sensor.player = player;
			BoxCollider2D sensorBox = sensor.gameObject.AddComponent<BoxCollider2D>();
			sensorBox.size = new Vector2(0.6f, 0.2f);
			sensorBox.isTrigger = true;
			// The ground check is given its own layer, Scenes.GroundCheckLayer.
			sensor.gameObject.layer = Scenes.GroundCheckLayer;
			player.checkGround = sensor.transform;
			// Every spawn point is a child of the player, so these offsets are local and follow
			// the player as it moves. The right and left shoot spawns share x 0.8 and differ only
			// in height, 0.2 against 0.4.
			player.shootSpawnR = Make.Obj("Shoot Spawn R", player.transform, 0.8f, 0.2f).transform;
			player.shootSpawnL = Make.Obj("Shoot Spawn L", player.transform, 0.8f, 0.4f).transform;
			player.dragonFireSpawn = Make.Obj("Dragon Fire Spawn", player.transform, 2f, 0.5f).transform;
			player.rocketShootSpawn = Make.Obj("Rocket Shoot Spawn", player.transform, 1f, 0.3f).transform;
			player.lightningBoltSpawn = Make.Obj("Lightning Bolt Spawn", player.transform, 1.5f).transform;
			player.fireballSpawn = Make.Obj("Fireball Spawn", player.transform, 1f, 0.2f).transform;
			player.frostboltSpawn = Make.Obj("Frostbolt Spawn", player.transform, 1f, 0.2f).transform;
			player.laserBeamSpawn = Make.Obj("Laser Beam Spawn", player.transform, 1f, 0.2f).transform;
			Transform weapons = Make.Obj("Weapons", player.transform.Find("Doe")).transform;
			// All four weapons start inactive under "Weapons". Only the Rocket Launcher carries an
			// Animator, and it also gets a SpriteRenderer.
			Make.Inactive(Make.Add<Animator>("Rocket Launcher", weapons).gameObject).AddComponent<SpriteRenderer>();
			// The Flamethrower is an empty inactive parent. Parts gives it two sprite children,
			// "Tank" and "Weapon".
			Parts(Make.Inactive(Make.Obj("Flamethrower", weapons)).transform, "Tank", "Weapon");
			Make.Inactive(Make.Add<SpriteRenderer>("Frost Gun", weapons).gameObject);
			Make.Inactive(Make.Add<SpriteRenderer>("Laser Gun", weapons).gameObject);
			// The dragon is an inactive child of the player. Its "Body" sprite holds the head,
			// both wings and the tail.
			Transform dragon = Make.Inactive(Make.Obj("Dragon", player.transform)).transform;
			Transform body = Make.Add<SpriteRenderer>("Body", dragon).transform;
			Parts(body, "Head", "Left Wing", "Right Wing", "Tail");
			// body.Find("Tail") works only because the Parts call just before it created "Tail".
			// Swapping these two calls would pass null as the parent.
			Parts(body.Find("Tail"), "Lower Tail");
			// The Lightning Bird is an inactive Animator object directly under the player, with
			// five sprite parts of its own.
			Parts(Make.Inactive(Make.Add<Animator>("Lightning Bird", player.transform).gameObject).transform, "Head", "Body", "Left Wing", "Right Wing", "Tail");
			Make.Inactive(Make.Obj("Teleport", player.transform));
			// These are movement tuning values. The horizontal velocity band runs from
			// velocityXMin 3 to velocityXMax 8, below the base speed of 10. Jump power is 12, and
			// a double jump is slightly weaker at 10.
			player.speed = 10f;
			player.jumpPower = 12f;
			player.doubleJumpPower = 10f;
			player.velocityXMin = 3f;
			player.velocityXMax = 8f;
			player.somersaultSpeed = 15f;
			player.posXSceneLimit = 1000;
			player.shootDelay = 0.35f;
			// The player and the camera share the same two bounds GameObjects, so activating one
			// of them affects both holders.
			player.topBounds = cameraController.topBounds;
			player.bottomBounds = cameraController.bottomBounds;
			// The camera tracks the player's Transform.
			cameraController.player = player.transform;

			// The shockwave that clears the screen when a flight ends or the player comes back.
			BoxCollider2D shockwave = Make.Add<BoxCollider2D>("Global Shockwave");
			shockwave.tag = "GlobalShockwave";
			shockwave.isTrigger = true;
			// The shockwave is a 20 by 12 trigger covering roughly the visible play area.
			shockwave.size = new Vector2(20f, 12f);
			// The kinematic body lets the trigger raise contact events while gravity and forces
			// never move it.
			shockwave.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
			// With stopAction set to Disable, Unity deactivates this GameObject when the particle
			// system finishes. The shockwave therefore switches itself off after each burst.
			shockwave.gameObject.AddComponent<ParticleSystem>().stopAction = ParticleSystemStopAction.Disable;
			player.globalShockwave = Make.Inactive(shockwave.gameObject);

			GroundGenerator generator = Make.Add<GroundGenerator>("Ground Generator");
			generator.tag = "GroundGenerator";
			// Each Vector2 pairs a lower bound (x) with an upper bound (y). For example,
			// groundHeightRange puts ground heights between -4 and -1.5. Where both a Range and a
			// Max/Min field exist, they hold separate pairs: distance 0.5–1.5 against 1.5–2.5, and
			// the secondary-ground limit 400–700 against 150–300.
			generator.groundDistanceRange = new Vector2(0.5f, 1.5f);
			generator.groundDistanceMax = new Vector2(1.5f, 2.5f);
			generator.groundMoveSpeedRange = new Vector2(1f, 1.5f);
			generator.groundMoveSpeedMax = new Vector2(2f, 3f);
			// These counts are whole numbers kept in a Vector2, so they are stored as floats.
			generator.secGroundsCountRange = new Vector2(3, 4);
			generator.secGroundsCountMax = new Vector2(6, 8);
			generator.secGroundsLimitRange = new Vector2(400, 700);
			generator.secGroundsLimitMin = new Vector2(150, 300);
			generator.secGroundDistanceRange = new Vector2(1.5f, 2.5f);
			generator.groundHeightRange = new Vector2(-4f, -1.5f);
			player.groundGenerator = generator;

			// The score counter reads the player, and the player keeps only the counter's
			// Transform.
			ScoreCounter score = Make.Add<ScoreCounter>("Score Counter");
			score.player = player;
			player.scoreCounter = score.transform;

			// The parallax world, far above the game, seen by its own camera: sky, landscapes and props.
			Camera parallaxCam = Make.Add<Camera>("Parallax Camera", null, 0f, 100f);
			// The player holds the parallax camera that the two scrollers below share.
			player.parallaxCam = parallaxCam;
			// The moon sits at x 6 and y 100, the same height as the rest of the parallax world.
			player.moon = Make.Add<SpriteRenderer>("Moon", null, 6f, 100f).transform;
			// Sized places both clouds at its default x of 0 and y 100, each 6 by 2 and tagged
			// "Untagged".
			player.clouds = new Transform[] { Sized("Cloud 1", null, 6f, 2f, "Untagged").transform, Sized("Cloud 2", null, 6f, 2f, "Untagged").transform };
			// These strings are used both as object names and as tags. Each must be a tag defined
			// in the project, because assigning an undefined tag fails in Unity.
			string[] regions = { "MountainValley", "WinterMountains", "Desert", "LavaValley" };
			BGScrollerLandscape landscape = Make.Add<BGScrollerLandscape>("BG Landscape");
			landscape.player = player;
			landscape.parallaxCam = parallaxCam;
			// The props scroll at -0.4, twice the landscape's -0.2. The layers therefore move at
			// different rates.
			landscape.speed = -0.2f;
			// All scroller lists start empty here and are filled by the two loops below.
			landscape.activeLandscapes = new List<Transform>();
			landscape.availableLandscapes = new List<Transform>();
			BGScrollerObjects props = Make.Add<BGScrollerObjects>("BG Objects");
			props.bgLandscape = landscape;
			props.player = player;
			props.parallaxCam = parallaxCam;
			props.speed = -0.4f;
			props.activeObjects = new List<Transform>();
			props.availableObjectsMountainValley = new List<Transform>();
			props.availableObjectsWinterMountains = new List<Transform>();
			props.availableObjectsDesert = new List<Transform>();
			props.availableObjectsLavaValley = new List<Transform>();
			// The regionProps array refers to the four prop lists in the same order as regions.
			// Index i then pairs a region name with its own list, for example 2 pairs "Desert"
			// with availableObjectsDesert.
			List<Transform>[] regionProps = { props.availableObjectsMountainValley, props.availableObjectsWinterMountains, props.availableObjectsDesert, props.availableObjectsLavaValley };
			// Two landscapes and two props start active, all tagged with the first region. The
			// landscapes are 20 wide and placed at x 0 and 20, so they sit edge to edge. The props
			// are 6 wide and placed at x 0 and 6.
			for (int i = 0; i < 2; i++)
			{
				landscape.activeLandscapes.Add(Sized("Landscape " + i, landscape.transform, 20f, 4f, regions[0], i * 20f).transform);
				props.activeObjects.Add(Sized("Prop " + i, props.transform, 6f, 3f, regions[0], i * 6f).transform);
			}
			// For each of the four regions, the loop makes one inactive landscape and four
			// inactive props. That gives 4 landscapes and 16 props, with names such as "Desert
			// Prop 2".
			for (int i = 0; i < 4; i++)
			{
				landscape.availableLandscapes.Add(Make.Inactive(Sized(regions[i], landscape.transform, 20f, 4f, regions[i]).gameObject).transform);
				for (int j = 0; j < 4; j++) regionProps[i].Add(Make.Inactive(Sized(regions[i] + " Prop " + j, props.transform, 6f, 3f, regions[i]).gameObject).transform);
			}
			player.bgLandscape = landscape;
			player.bgObjects = props;

			// Made after the scene objects it wakes the pooler for.
			GameController gc = Make.Add<GameController>("Game Controller");
			gc.tag = "GameController";
			// The pooler object comes from Pool.ObjectPooler, and the audio controller from a
			// prefab.
			gc.objectPooler = Pool.ObjectPooler();
			gc.audioController = Prefabs.AudioController();
			// This reads entry 66 of the pooler's pooledObjects. The list must already hold at
			// least 67 objects when this line runs, or the index is out of range.
			gc.hazardFlightModeRend = gc.objectPooler.GetComponent<ObjectPoolerScript>().pooledObjects[66].GetComponent<Renderer>();
			// Like the generator fields, each limit range pairs a lower bound (x) with an upper
			// bound (y), for example 300 to 600 for difficultyLimitRange.
			gc.difficultyLimitRange = new Vector2(300, 600);
			gc.newEvilShamanLimitRange = new Vector2(2000, 4000);
			gc.newEnemyLimitRange = new Vector2(110, 300);
			gc.newDiamondLimitRange = new Vector2(50, 150);
			gc.newPowerUpMagicScrollLimitRange = new Vector2(750, 1500);
			gc.newPowerUpWeaponLimitRange = new Vector2(350, 600);
			gc.hazardFlightModeLimitRange = new Vector2(150, 300);
			// The run allows 3 resurrections at a price of 100 each.
			gc.remainingResurrections = 3;
			gc.resurrectionPrice = 100;

			// The back references are set only after every object exists. This gives
			// GameController, the player, the generator and the score counter links to one
			// another.
			gc.player = player;
			gc.groundGenerator = generator;
			player.gameController = gc;
			generator.gameController = gc;
			score.gameController = gc;
			// The UI is built last because it writes into both gc and player.
			BuildUi(gc, player);
		}

		static void BuildUi(GameController gc, PlayerController player)
		{
			// The canvas uses a 1920 by 1080 layout. The x and y arguments below are positions
			// within it.
			RectTransform canvas = Make.Ui("Canvas", null, 0f, 0f, 1920f, 1080f);
			gc.canvas = canvas;
			// The jump touch area sits left of centre at x -480 and the shoot touch area right of
			// centre at x 480. Each writes its player reference directly.
			Make.Ui<OnGroundTouch>("Jump Touch", canvas, -480f).player = player;
			Make.Ui<ShootTouch>("Shoot Touch", canvas, 480f).player = player;
			// The score starts at "0m" and the diamond count at "0".
			gc.scoreText = Make.Text("Score Text", canvas, "0m");
			gc.diamondImage = Make.Ui<Image>("Diamond Image", canvas);
			gc.diamondText = Make.Text("Diamond Text", canvas, "0");
			gc.powerUpMagicScrollImage = Make.Ui<Image>("Magic Scroll Image", canvas);
			gc.powerUpMagicScrollText = Make.Text("Magic Scroll Text", canvas);
			gc.powerUpWeaponImage = Make.Ui<Image>("Weapon Image", canvas);
			gc.powerUpWeaponText = Make.Text("Weapon Text", canvas);
			// The power-up elements are stored in this fixed order: scroll image, scroll text,
			// weapon image, weapon text.
			gc.powerUpElementsTransform = new RectTransform[] { gc.powerUpMagicScrollImage.rectTransform, gc.powerUpMagicScrollText.rectTransform, gc.powerUpWeaponImage.rectTransform, gc.powerUpWeaponText.rectTransform };
			// Eight "Power Up" sprites are loaded for the images above.
			gc.powerUpImages = Make.Sprites("Power Up", 8);
			gc.armorExtraLifeImage = Make.Ui<Image>("Armor Extra Life", canvas);
			Make.Inactive(gc.armorExtraLifeImage.gameObject);
			// The "GO!" text gets a CanvasGroup, which gives it one alpha for the whole element.
			player.startText = Make.Text("Start Text", canvas, "GO!");
			player.startText.gameObject.AddComponent<CanvasGroup>();
			gc.pauseButton = Make.Button("Pause Button", canvas, gc.Pause).gameObject;
			// Two notification slots sit at y 100 and y 200. Both start inactive.
			gc.powerUpNotification1 = Notification("Power Up Notification 1", canvas, 100f);
			gc.powerUpNotification2 = Notification("Power Up Notification 2", canvas, 200f);
			gc.screenOverlay = Make.Ui<CanvasGroup>("Screen Overlay", canvas).transform;
			// The overlay is set to half alpha and then hidden until needed.
			gc.screenOverlay.GetComponent<CanvasGroup>().alpha = 0.5f;
			Make.Inactive(gc.screenOverlay.gameObject);

			gc.pauseMenu = Make.Inactive(Make.Ui("Pause Menu", canvas).gameObject);
			Make.Text("Pause Title", gc.pauseMenu.transform, "PAUSED");
			Make.Button("Resume Button", gc.pauseMenu.transform, gc.Resume);
			Make.Button("Main Menu Button", gc.pauseMenu.transform, gc.MainMenu);
			gc.soundsToggle = Make.Ui<Toggle>("Sounds Toggle", gc.pauseMenu.transform);
			// The toggle's new value is discarded. Sounds, and Music below, are called with no
			// argument on every change.
			gc.soundsToggle.onValueChanged.AddListener(on => gc.Sounds());
			gc.musicToggle = Make.Ui<Toggle>("Music Toggle", gc.pauseMenu.transform);
			gc.musicToggle.onValueChanged.AddListener(on => gc.Music());

			// The death panel grows to show the resurrection menu, then the game-over menu.
			gc.deathPanel = Make.Inactive(Make.Ui("Death Panel", canvas).gameObject);
			// The container starts 1400 wide and 0 tall. Both the resurrection and game-over menus
			// are its children.
			gc.deathPanelContainer = Make.Ui("Container", gc.deathPanel.transform, 0f, 0f, 1400f, 0f);
			gc.deathPanelBottomEdge = Make.Ui("Bottom Edge", gc.deathPanel.transform);
			// The assignment stores the inactive menu in gc.resurrectionMenu, and its Transform
			// becomes the parent for the controls that follow.
			Transform resurrection = (gc.resurrectionMenu = Make.Inactive(Make.Ui("Resurrection Menu", gc.deathPanelContainer).gameObject)).transform;
			Make.Text("Resurrection Title", resurrection, "RESURRECTION?");
			gc.remainingResurrectionsCountText = Make.Text("Remaining Resurrections", resurrection);
			Button buy = Make.Button("Purchase Resurrection Button", resurrection, gc.PurchaseResurrection);
			gc.purchaseResurrectionPriceText = Make.Text("Price", buy.transform);
			// The video-ad button carries a "Locked" image that starts inactive.
			gc.videoAdButton = Make.Button("Video Ad Button", resurrection, gc.VideoAdResurrection);
			Make.Inactive(Make.Ui<Image>("Locked", gc.videoAdButton.transform).gameObject);
			// Skip calls GameOverMenu directly, going straight to the game-over menu without a
			// resurrection.
			Make.Button("Skip Button", resurrection, gc.GameOverMenu);
			Transform gameOver = (gc.gameOverMenu = Make.Inactive(Make.Ui("Game Over Menu", gc.deathPanelContainer).gameObject)).transform;
			Make.Text("Game Over Title", gameOver, "GAME OVER");
			gc.scoreFinalText = Make.Text("Score Final", gameOver);
			gc.bestScoreFinalText = Make.Text("Best Score Final", gameOver);
			gc.diamondFinalImage = Make.Ui<Image>("Diamond Final Image", gameOver);
			gc.diamondFinalText = Make.Text("Diamond Final", gameOver);
			gc.diamondImages = Make.Sprites("Diamond", 2);
			// Product IDs 6 and 7 are paired with dialogs 0 and 1. These dialog indices match the
			// two Confirm dialogs built below.
			gc.purchaseButtonDoubleDiamonds = Product("Double Diamonds Button", gameOver, 6, 0);
			gc.purchaseButtonNoAds = Product("No Ads Button", gameOver, 7, 1);
			Make.Button("Play Again Button", gameOver, gc.PlayAgain);
			Make.Button("Main Menu Button", gameOver, gc.MainMenu);

			// The tutorial panel, its arrows and its Next button all start inactive. The six
			// tutorial sprites are loaded at the end of this block.
			gc.tutorialPanel = Make.Inactive(Make.Ui("Tutorial Panel", canvas).gameObject);
			gc.tutorialText = Make.Text("Tutorial Text", gc.tutorialPanel.transform);
			gc.tutorialImage = Make.Ui<Image>("Tutorial Image", gc.tutorialPanel.transform);
			gc.tutorialLeftArrow = Make.Ui<Image>("Left Arrow", gc.tutorialPanel.transform);
			gc.tutorialRightArrow = Make.Ui<Image>("Right Arrow", gc.tutorialPanel.transform);
			gc.tutorialButtonNext = Make.Button("Next Button", gc.tutorialPanel.transform, gc.OnTutorialButtonNextClick).gameObject;
			Make.Inactive(gc.tutorialLeftArrow.gameObject);
			Make.Inactive(gc.tutorialRightArrow.gameObject);
			Make.Inactive(gc.tutorialButtonNext);
			gc.tutorialSprites = Make.Sprites("Tutorial", 6);

			gc.notification = Make.Ui("Notification", canvas, 0f, 100f);
			gc.notificationText = Make.Text("Notification Text", gc.notification);
			Make.Inactive(gc.notification.gameObject);

			// The dialog panel sits at y 800. Both sub-dialogs start inactive, and the panel
			// itself is hidden last.
			gc.dialogPanel = Make.Ui("Dialog Panel", canvas, 0f, 800f);
			gc.dialogAdLoading = Make.Inactive(Make.Ui("Ad Loading", gc.dialogPanel).gameObject);
			Make.Text("Ad Loading Text", gc.dialogAdLoading.transform, "LOADING...");
			Make.Button("Cancel Button", gc.dialogAdLoading.transform, gc.CancelShowingVideoAdResurrection);
			gc.dialogPurchaseProduct = Make.Inactive(Make.Ui("Purchase Product", gc.dialogPanel).gameObject);
			// Confirm dialog 0 is for double diamonds and dialog 1 for no ads, matching the
			// indices the product buttons pass.
			gc.dialogDoubleDiamonds = Confirm("Double Diamonds", gc.dialogPurchaseProduct.transform, "DOUBLE ALL COLLECTED DIAMONDS?", 0);
			gc.dialogNoAds = Confirm("No Ads", gc.dialogPurchaseProduct.transform, "REMOVE ADS?", 1);
			Make.Button("Close Button", gc.dialogPurchaseProduct.transform, gc.HideDialogPanel);
			Make.Inactive(gc.dialogPanel.gameObject);

			// The diamonds panel sits at y 1080, the canvas height. Its middle starts only 10 wide
			// and 600 tall.
			gc.diamondsPanel = Make.Ui("Diamonds Panel", canvas, 0f, 1080f);
			gc.diamondsPanelLeftEdge = Make.Ui("Left Edge", gc.diamondsPanel);
			gc.diamondsPanelRightEdge = Make.Ui("Right Edge", gc.diamondsPanel);
			gc.diamondsPanelMiddle = Make.Ui("Middle", gc.diamondsPanel, 0f, 0f, 10f, 600f);
			string[] packs = { Purchaser.PRODUCT_DIAMONDS_OFFER_1, Purchaser.PRODUCT_DIAMONDS_OFFER_2, Purchaser.PRODUCT_DIAMONDS_OFFER_3, Purchaser.PRODUCT_DIAMONDS_OFFER_4, Purchaser.PRODUCT_DIAMONDS_OFFER_5, Purchaser.PRODUCT_DIAMONDS_OFFER_6 };
			for (int i = 0; i < packs.Length; i++)
			{
				// The product ID is copied into a per-iteration local so each lambda captures its
				// own ID. A for loop shares one i across all iterations, so capturing i would make
				// every listener see 6 after the loop ends and index past the end of packs.
				string pack = packs[i];
				// Each pack passes productId 0 to 5 and dialog -1. Product therefore adds no
				// dialog listener, and a click only buys through the purchaser.
				Product("Diamonds Pack " + (i + 1), gc.diamondsPanelMiddle, i, -1).GetComponent<Button>().onClick.AddListener(() => SaveManager.Instance.purchaser.BuyProductID(pack));
			}
			// The close button and the whole panel start inactive.
			gc.diamondsPanelCloseBtn = Make.Inactive(Make.Button("Close Button", gc.diamondsPanel, gc.HideDiamondsPanel).gameObject);
			Make.Inactive(gc.diamondsPanel.gameObject);

			gc.productRewardPanel = Prefabs.RewardPanel(canvas);

			// The loading group stays active when the scene is built. LoadingText is attached to
			// it.
			gc.loadingGroup = Make.Ui<CanvasGroup>("Loading Group", canvas);
			Make.Text("Loading Text", gc.loadingGroup.transform, "LOADING...");
			gc.loadingGroup.gameObject.AddComponent<LoadingText>();
		}

		static void Parts(Transform parent, params string[] names)
		{
			// Parts adds one SpriteRenderer child per name, in the order given. An empty list adds
			// nothing.
			foreach (string name in names) Make.Add<SpriteRenderer>(name, parent);
		}

		static SpriteRenderer Sized(string name, Transform parent, float width, float height, string tag, float x = 0f)
		{
			// The y coordinate is fixed at 100, which puts every sized sprite in the parallax
			// world. Only x can vary.
			SpriteRenderer r = Make.Add<SpriteRenderer>(name, parent, x, 100f);
			r.size = new Vector2(width, height);
			r.tag = tag;
			return r;
		}

		static RectTransform Notification(string name, Transform canvas, float y)
		{
			// A notification is an Image plus a Text under one parent, returned inactive.
			RectTransform n = Make.Ui(name, canvas, 0f, y);
			Make.Ui<Image>("Image", n);
			Make.Text("Text", n);
			Make.Inactive(n.gameObject);
			return n;
		}

		// A store button with its price; buttons 0 and 1 open the purchase dialog (PurchaseButton.OnButtonClick).
		static GameObject Product(string name, Transform parent, int productId, int dialog)
		{
			Button button = Make.Button(name, parent);
			PurchaseButton purchase = button.gameObject.AddComponent<PurchaseButton>();
			purchase.productId = productId;
			purchase.priceText = Make.Text("Price", button.transform);
			// A dialog of -1 skips the listener, which is how the diamond packs attach their own
			// buy handler instead.
			if (dialog >= 0) button.onClick.AddListener(() => purchase.OnButtonClick(dialog));
			return button.gameObject;
		}

		static GameObject Confirm(string name, Transform parent, string question, int product)
		{
			// The dialog root starts inactive. The confirm click passes the product index captured
			// at build time.
			GameObject dialog = Make.Inactive(Make.Ui(name, parent).gameObject);
			Make.Text("Question", dialog.transform, question);
			Button confirm = Make.Button("Confirm Button", dialog.transform);
			PurchaseButton purchase = confirm.gameObject.AddComponent<PurchaseButton>();
			confirm.onClick.AddListener(() => purchase.OnConfirmButtonClick(product));
			return dialog;
		}
	}
}
