/*
 * Manages the player's power-ups: four ammo-based weapons, a timed invulnerability, two timed
 * flight mounts and a teleport. The constructor finds each power-up's objects under the given
 * transform and caches their sprite renderers. It then swaps the default ammo counts, durations
 * and distance for the values matching the saved upgrade levels. Each Enable method sets a public
 * IsActive flag, changes the player's animator layers, ground check, bounds and weapons, updates
 * the game controller's UI and records stats, and its Disable method undoes those steps. The class
 * is not a MonoBehaviour, so its countdown and blink coroutines must be started through the player
 * or another MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

public class PowerUps
{
    /// <summary>
    /// Owner whose animator, rigidbody, appearance and coroutine host every power-up reuses.
    /// </summary>
    PlayerController player;
    GameController gameController;
    /// <summary>
    /// Holder of all weapon objects; switched off during flight and teleport so the weapons are
    /// hidden without clearing their IsActive flags.
    /// </summary>
    GameObject weapons;

    //RocketLauncher
    SpriteRenderer[] rocketLauncherRends;
    GameObject rocketLauncher;
    /// <summary>
    /// Public so callers can drive the rocket launcher's animations; set once in the constructor.
    /// </summary>
    [HideInInspector] public Animator rocketLauncherAnim;
    [HideInInspector] public bool rocketLauncherIsActive;
    /// <summary>
    /// Shots left; refilled from rocketAmmo on every EnableRocketLauncher call and shown in UI slot
    /// 0.
    /// </summary>
    [HideInInspector] public int rocketCount;
    public float rocketDelay = 0.5f;
    /// <summary>
    /// Default used only when no SaveManager exists; otherwise replaced by the saved level's entry
    /// in rocketLauncherLevel.
    /// </summary>
    private int rocketAmmo = 2;
    /// <summary>
    /// Indexed by the saved upgrade level, so a level of 0 to 3 gives 2, 4, 6 or 8 rockets; any
    /// other level throws IndexOutOfRangeException in the constructor.
    /// </summary>
    private readonly int[] rocketLauncherLevel = { 2, 4, 6, 8 };

    //Flamethrower
    SpriteRenderer[] flamethrowerRends;
    GameObject flamethrower;
    [HideInInspector] public bool flamethrowerIsActive;
    [HideInInspector] public int fireballCount;
    public float fireballDelay = 0.5f;
    private int fireballAmmo = 2;
    /// <summary>
    /// Fireballs per activation for upgrade levels 0 to 3, read like rocketLauncherLevel.
    /// </summary>
    private readonly int[] flamethrowerLevel = { 2, 4, 6, 8 };

    //FrostGun
    SpriteRenderer[] frostGunRends;
    GameObject frostGun;
    [HideInInspector] public bool frostGunIsActive;
    [HideInInspector] public int frostboltCount;
    public float frostboltDelay = 0.5f;
    private int frostboltAmmo = 2;
    /// <summary>
    /// Frostbolts per activation for upgrade levels 0 to 3.
    /// </summary>
    private readonly int[] frostGunLevel = { 2, 4, 6, 8 };

    //LaserGun
    SpriteRenderer[] laserGunRends;
    GameObject laserGun;
    [HideInInspector] public bool laserGunIsActive;
    [HideInInspector] public int laserBeamCount;
    /// <summary>
    /// Pooled beam object taken once in the constructor and kept for the life of this instance.
    /// </summary>
    public GameObject laserBeam;
    [HideInInspector] public LineRenderer laserBeamLineRend;
    /// <summary>
    /// Player's totalDistance when the last distance-tracking power-up started; shared by
    /// invulnerability, dragon, lightning bird and teleport, so the most recent Enable sets it.
    /// </summary>
    private int distanceStart;
    /// <summary>
    /// Time.time when the dragon was enabled, used for the longest dragon flight record.
    /// </summary>
    private float timeStart;
    public float laserBeamDelay = 0.5f;
    private int laserBeamAmmo = 2;
    private readonly int[] laserGunLevel = { 2, 4, 6, 8 };

    //Invulnerability
    [HideInInspector] public bool invulnerabilityIsActive;
    /// <summary>
    /// Handle to the running InvulnerabilityTimer, kept so DisableInvulnerability can stop it
    /// early.
    /// </summary>
    private Coroutine invCo;
    /// <summary>
    /// True from the first line of InvulnerabilityTimer until its loop ends; stopping the coroutine
    /// only happens while this is set.
    /// </summary>
    private bool invCoIsRunning;
    private int invulnerabilityTime = 15;
    /// <summary>
    /// Protection length in seconds for upgrade levels 0 to 3.
    /// </summary>
    private readonly int[] invulnerabilityLevel = { 15, 20, 25, 30 };

    //Dragon
    SpriteRenderer[] dragonRends;
    GameObject dragon;
    [HideInInspector] public bool dragonIsActive;
    public float dragonFireDelay = 1f;
    private Coroutine dCo;
    private bool dCoIsRunning;
    private int dragonTime = 15;
    /// <summary>
    /// Flight length in seconds for upgrade levels 0 to 3; the lightning bird table below works the
    /// same way.
    /// </summary>
    private readonly int[] dragonLevel = { 15, 20, 25, 30 };

    //Lightning Bird
    SpriteRenderer[] lightningBirdRends;
    GameObject lightningBird;
    [HideInInspector] public Animator lightningBirdAnim;
    [HideInInspector] public bool lightningBirdIsActive;
    public float lightningBoltDelay = 0.5f;
    private Coroutine lbCo;
    private bool lbCoIsRunning;
    private int lightningBirdTime = 15;
    private readonly int[] lightningBirdLevel = { 15, 20, 25, 30 };

    //Teleport
    GameObject teleport;
    [HideInInspector] public bool teleportIsActive;
    /// <summary>
    /// World x the teleport aims for, set in EnableTeleport as the player's x plus
    /// teleportDistance.
    /// </summary>
    [HideInInspector] public float teleportFinalDistance;
    [HideInInspector] public bool teleportMoveUp, teleportMoveForward, teleportMoveDown;
    private int teleportDistance = 45;
    /// <summary>
    /// Teleport length in world units for upgrade levels 0 to 3; for example, level 2 gives 75.
    /// </summary>
    private readonly int[] teleportLevel = { 45, 60, 75, 90 };

    //Delays
    YieldInstruction wait01 = new WaitForSeconds(0.1f);
    YieldInstruction wait1 = new WaitForSeconds(1f);

    public Coroutine disablingInvCo;
    private bool disablingInvCoIsRunning;

    //Set Power Ups' variables
    public PowerUps(PlayerController player, GameController gameController, Transform transform)
    {
        // Both references are stored before any lookup, because the laser beam collider size below
        // reads values from the player.
        this.player = player;
        this.gameController = gameController;
        // Transform.Find returns null for a missing child, so a renamed object in this hierarchy
        // makes the constructor throw a NullReferenceException.
        weapons = transform.Find("Doe").Find("Weapons").gameObject;

        //RocketLauncher
        rocketLauncher = transform.Find("Doe").Find("Weapons").Find("Rocket Launcher").gameObject;
        rocketLauncherAnim = rocketLauncher.GetComponent<Animator>();
        SpriteRenderer rocketLauncherRend = rocketLauncher.GetComponent<SpriteRenderer>();
        // Wrapped in an array, even with one renderer, so SetObjectAlpha and SetObjectColor treat
        // every weapon the same way.
        rocketLauncherRends = new SpriteRenderer[] { rocketLauncherRend };

        //Flamethrower
        flamethrower = transform.Find("Doe").Find("Weapons").Find("Flamethrower").gameObject;
        SpriteRenderer flamethrowerTankRend = flamethrower.transform.Find("Tank").GetComponent<SpriteRenderer>();
        SpriteRenderer flamethrowerWeaponRend = flamethrower.transform.Find("Weapon").GetComponent<SpriteRenderer>();
        // The flamethrower is drawn by two sprites, and both must fade together.
        flamethrowerRends = new SpriteRenderer[] { flamethrowerTankRend, flamethrowerWeaponRend };

        //FrostGun
        frostGun = transform.Find("Doe").Find("Weapons").Find("Frost Gun").gameObject;
        SpriteRenderer frostGunRend = frostGun.GetComponent<SpriteRenderer>();
        frostGunRends = new SpriteRenderer[] { frostGunRend };

        //LaserGun
        laserGun = transform.Find("Doe").Find("Weapons").Find("Laser Gun").gameObject;
        SpriteRenderer laserGunRend = laserGun.GetComponent<SpriteRenderer>();
        laserGunRends = new SpriteRenderer[] { laserGunRend };

        // Fetched from the pool at construction, not per shot, so the beam's renderer and collider
        // settings below are applied only once.
        laserBeam = ObjectPoolerScript.current.GetPooledObject(64);
        laserBeamLineRend = laserBeam.GetComponent<LineRenderer>();
        // Puts the beam on the "Top" sorting layer at order 3, so it draws above sprites with a
        // lower order on that layer.
        laserBeamLineRend.sortingLayerName = "Top";
        laserBeamLineRend.sortingOrder = 3;
        BoxCollider2D laserBeamBc2d = laserBeam.GetComponent<BoxCollider2D>();
        // Sizes the collider to run from the beam's spawn x to the right screen edge in world
        // units, keeping its height; for example, a screen edge at 12 and a spawn at 2 give a
        // width of 10. The size is computed once, so later changes to that gap do not resize it.
        laserBeamBc2d.size = new Vector2(player.screenInWorldPointMax.x - player.laserBeamSpawn.position.x, laserBeamBc2d.size.y);

        //Dragon
        SpriteRenderer dragonHeadRend = transform.Find("Dragon").Find("Body").Find("Head").GetComponent<SpriteRenderer>();
        SpriteRenderer dragonBodyRend = transform.Find("Dragon").Find("Body").GetComponent<SpriteRenderer>();
        SpriteRenderer dragonLeftWingRend = transform.Find("Dragon").Find("Body").Find("Left Wing").GetComponent<SpriteRenderer>();
        SpriteRenderer dragonRightWingRend = transform.Find("Dragon").Find("Body").Find("Right Wing").GetComponent<SpriteRenderer>();
        SpriteRenderer dragonTailRend = transform.Find("Dragon").Find("Body").Find("Tail").GetComponent<SpriteRenderer>();
        SpriteRenderer dragonLowerTailRend = transform.Find("Dragon").Find("Body").Find("Tail").Find("Lower Tail").GetComponent<SpriteRenderer>();
        // All six parts always get the same alpha, so their order in the array does not matter.
        dragonRends = new SpriteRenderer[] { dragonHeadRend, dragonBodyRend, dragonLeftWingRend, dragonRightWingRend, dragonTailRend, dragonLowerTailRend };
        dragon = transform.Find("Dragon").gameObject;

        //Lightning Bird
        lightningBird = transform.Find("Lightning Bird").gameObject;
        SpriteRenderer lightningBirdHead = transform.Find("Lightning Bird").Find("Head").GetComponent<SpriteRenderer>();
        SpriteRenderer lightningBirdBody = transform.Find("Lightning Bird").Find("Body").GetComponent<SpriteRenderer>();
        SpriteRenderer lightningBirdLeftWing = transform.Find("Lightning Bird").Find("Left Wing").GetComponent<SpriteRenderer>();
        SpriteRenderer lightningBirdRightWing = transform.Find("Lightning Bird").Find("Right Wing").GetComponent<SpriteRenderer>();
        SpriteRenderer lightningBirdTail = transform.Find("Lightning Bird").Find("Tail").GetComponent<SpriteRenderer>();
        lightningBirdRends = new SpriteRenderer[] { lightningBirdHead, lightningBirdBody, lightningBirdLeftWing, lightningBirdRightWing, lightningBirdTail };
        lightningBirdAnim = lightningBird.GetComponent<Animator>();

        teleport = transform.Find("Teleport").gameObject;

        // Without a SaveManager the field defaults stay, and each equals its table's level-0
        // entry.
        if (SaveManager.Instance != null)
        {
            // Each saved level picks one entry; for example, a rocket launcher level of 2 gives
            // rocketAmmo 6.
            rocketAmmo = rocketLauncherLevel[SaveManager.Instance.state.powerUpRocketLauncherLevel];
            fireballAmmo = flamethrowerLevel[SaveManager.Instance.state.powerUpFlamethrowerLevel];
            frostboltAmmo = frostGunLevel[SaveManager.Instance.state.powerUpFrostGunLevel];
            laserBeamAmmo = laserGunLevel[SaveManager.Instance.state.powerUpLaserGunLevel];
            invulnerabilityTime = invulnerabilityLevel[SaveManager.Instance.state.powerUpInvulnerabilityLevel];
            dragonTime = dragonLevel[SaveManager.Instance.state.powerUpRedDragonLevel];
            lightningBirdTime = lightningBirdLevel[SaveManager.Instance.state.powerUpLightningBirdLevel];
            teleportDistance = teleportLevel[SaveManager.Instance.state.powerUpTeleportLevel];
        }
    }

    //RocketLauncher
    public void EnableRocketLauncher()
    {
        // The ammo is refilled even if the weapon was already active, so picking it up again
        // restarts the count.
        rocketLauncherIsActive = true;
        rocketLauncher.SetActive(true);
        rocketCount = rocketAmmo;
        // The flight mounts switch the ground check off, so it is turned back on only when neither
        // mount is flying.
        if (!dragonIsActive && !lightningBirdIsActive)
            player.checkGround.gameObject.SetActive(true);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        // The "RocketLauncher" bool together with animator layer 3 shows the weapon pose. Layer 3
        // stays at 0 during flight, and DisableDragon or DisableLightningBird set it back to 1 if
        // a weapon is still active.
        player.anim.SetBool("RocketLauncher", true);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.anim.SetLayerWeight(3, 1);
        // Hides the player's normal weapons while the power-up weapon is in hand.
        player.playerAppearance.EnableWeapons(false);

        // Slot 0 is the rocket launcher; slots 0 to 3 are the weapons and 4 to 7 the magic scrolls
        // in this class.
        gameController.UpdatePowerUpWeaponUI(true, 0, rocketCount.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("ROCKET LAUNCHER!", 0);
        // The rocket launcher streak is cleared only when it is below 5; a streak of 5 or more is
        // kept.
        if (StatsController.instance.rocketLauncherStreak < 5)
            StatsController.instance.rocketLauncherStreak = 0;
        StatsController.instance.powerUpWeapons++;
        StatsController.instance.UsedSuperWeapons(0);
    }

    /// <summary>
    /// Ends the weapon without a blink; reached from RocketLauncherDisablingTimer or
    /// DisablePowerUpsAfterDeath.
    /// </summary>
    private void DisableRocketLauncher()
    {
        // Restores full alpha, because the blink timer or invulnerability may have left the sprite
        // partly transparent.
        SetObjectAlpha(rocketLauncherRends, 1);
        rocketLauncherIsActive = false;
        rocketLauncher.SetActive(false);

        player.anim.SetBool("RocketLauncher", false);
        // Layer 3 is cleared even during flight, where the flight mount had already set it to 0.
        player.anim.SetLayerWeight(3, 0);
        // During flight the normal weapons stay hidden; the mount's Disable method brings them
        // back when it ends.
        if (!dragonIsActive && !lightningBirdIsActive)
            player.playerAppearance.EnableWeapons(true);

        // Frees the weapon slot and asks the game controller for its next weapon limit before the
        // UI is redrawn.
        gameController.powerUpWeaponIsActive = false;
        gameController.SetNewPowerUpWeaponLimit();
        gameController.UpdatePowerUpWeaponUI(false, 0, null);
        gameController.SetUIPowerUpElementsPosition();
    }

    /// <summary>
    /// Blinks the weapon twice at 0.1-second steps, about 0.4 seconds in all, then disables it; the
    /// caller must start it through a MonoBehaviour.
    /// </summary>
    public IEnumerator RocketLauncherDisablingTimer()
    {
        SetObjectAlpha(rocketLauncherRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(rocketLauncherRends, 1.0f);
        yield return wait01;
        SetObjectAlpha(rocketLauncherRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(rocketLauncherRends, 1.0f);
        yield return wait01;
        DisableRocketLauncher();
    }

    //Flamethrower
    public void EnableFlamethrower()
    {
        // Same steps as EnableRocketLauncher but with UI slot 1, and with no streak reset.
        flamethrowerIsActive = true;
        flamethrower.SetActive(true);
        fireballCount = fireballAmmo;
        if (!dragonIsActive && !lightningBirdIsActive)
            player.checkGround.gameObject.SetActive(true);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        player.anim.SetBool("Flamethrower", true);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.anim.SetLayerWeight(3, 1);
        player.playerAppearance.EnableWeapons(false);

        gameController.UpdatePowerUpWeaponUI(true, 1, fireballCount.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("FLAMETHROWER!", 1);
        StatsController.instance.powerUpWeapons++;
        StatsController.instance.UsedSuperWeapons(1);
    }

    /// <summary>
    /// Mirrors DisableRocketLauncher for slot 1, restoring both flamethrower sprites.
    /// </summary>
    private void DisableFlamethrower()
    {
        SetObjectAlpha(flamethrowerRends, 1);
        flamethrowerIsActive = false;
        flamethrower.SetActive(false);

        player.anim.SetBool("Flamethrower", false);
        player.anim.SetLayerWeight(3, 0);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.playerAppearance.EnableWeapons(true);

        gameController.powerUpWeaponIsActive = false;
        gameController.SetNewPowerUpWeaponLimit();
        gameController.UpdatePowerUpWeaponUI(false, 1, null);
        gameController.SetUIPowerUpElementsPosition();
    }

    /// <summary>
    /// Same two-blink, 0.4-second wind-down as RocketLauncherDisablingTimer, ending in
    /// DisableFlamethrower.
    /// </summary>
    public IEnumerator FlamethrowerDisablingTimer()
    {
        SetObjectAlpha(flamethrowerRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(flamethrowerRends, 1.0f);
        yield return wait01;
        SetObjectAlpha(flamethrowerRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(flamethrowerRends, 1.0f);
        yield return wait01;
        DisableFlamethrower();
    }

    //FrostGun
    public void EnableFrostGun()
    {
        // Same steps as EnableRocketLauncher with UI slot 2 and the frostbolt count.
        frostGunIsActive = true;
        frostGun.SetActive(true);
        frostboltCount = frostboltAmmo;
        if (!dragonIsActive && !lightningBirdIsActive)
            player.checkGround.gameObject.SetActive(true);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        player.anim.SetBool("FrostGun", true);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.anim.SetLayerWeight(3, 1);
        player.playerAppearance.EnableWeapons(false);

        gameController.UpdatePowerUpWeaponUI(true, 2, frostboltCount.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("FROST GUN!", 2);
        StatsController.instance.powerUpWeapons++;
        StatsController.instance.UsedSuperWeapons(2);
    }

    /// <summary>
    /// Mirrors DisableRocketLauncher for slot 2.
    /// </summary>
    private void DisableFrostGun()
    {
        SetObjectAlpha(frostGunRends, 1);
        frostGunIsActive = false;
        frostGun.SetActive(false);

        player.anim.SetBool("FrostGun", false);
        player.anim.SetLayerWeight(3, 0);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.playerAppearance.EnableWeapons(true);

        gameController.powerUpWeaponIsActive = false;
        gameController.SetNewPowerUpWeaponLimit();
        gameController.UpdatePowerUpWeaponUI(false, 2, null);
        gameController.SetUIPowerUpElementsPosition();
    }

    /// <summary>
    /// Two blinks, then DisableFrostGun.
    /// </summary>
    public IEnumerator FrostGunDisablingTimer()
    {
        SetObjectAlpha(frostGunRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(frostGunRends, 1.0f);
        yield return wait01;
        SetObjectAlpha(frostGunRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(frostGunRends, 1.0f);
        yield return wait01;
        DisableFrostGun();
    }

    //LaserGun
    public void EnableLaserGun()
    {
        // Same steps as EnableRocketLauncher with UI slot 3 and the laser beam count.
        laserGunIsActive = true;
        laserGun.SetActive(true);
        laserBeamCount = laserBeamAmmo;
        if (!dragonIsActive && !lightningBirdIsActive)
            player.checkGround.gameObject.SetActive(true);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        player.anim.SetBool("LaserGun", true);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.anim.SetLayerWeight(3, 1);
        player.playerAppearance.EnableWeapons(false);

        gameController.UpdatePowerUpWeaponUI(true, 3, laserBeamCount.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("LASER GUN!", 3);
        StatsController.instance.powerUpWeapons++;
        StatsController.instance.UsedSuperWeapons(3);
    }

    /// <summary>
    /// Mirrors DisableRocketLauncher for slot 3; the pooled laserBeam object is not touched here.
    /// </summary>
    private void DisableLaserGun()
    {
        SetObjectAlpha(laserGunRends, 1);
        laserGunIsActive = false;
        laserGun.SetActive(false);

        player.anim.SetBool("LaserGun", false);
        player.anim.SetLayerWeight(3, 0);
        if (!dragonIsActive && !lightningBirdIsActive)
            player.playerAppearance.EnableWeapons(true);

        gameController.powerUpWeaponIsActive = false;
        gameController.SetNewPowerUpWeaponLimit();
        gameController.UpdatePowerUpWeaponUI(false, 3, null);
        gameController.SetUIPowerUpElementsPosition();
    }

    /// <summary>
    /// Two blinks, then DisableLaserGun.
    /// </summary>
    public IEnumerator LaserGunDisablingTimer()
    {
        SetObjectAlpha(laserGunRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(laserGunRends, 1.0f);
        yield return wait01;
        SetObjectAlpha(laserGunRends, 0.5f);
        yield return wait01;
        SetObjectAlpha(laserGunRends, 1.0f);
        yield return wait01;
        DisableLaserGun();
    }

    //Invulnerability
    public void EnableInvulnerability()
    {
        invulnerabilityIsActive = true;
        // Turns the player into a translucent black silhouette.
        player.playerAppearance.SetPlayerAlpha(0.4f);
        player.playerAppearance.SetPlayerColor(new Color(0, 0, 0));
        // Colors are set before alpha, because new Color(0, 0, 0) carries alpha 1 and would
        // overwrite the 0.4 set just below. All four weapons are tinted, active or not, so any
        // weapon enabled later still matches.
        SetObjectColor(rocketLauncherRends, new Color(0, 0, 0));
        SetObjectColor(flamethrowerRends, new Color(0, 0, 0));
        SetObjectColor(frostGunRends, new Color(0, 0, 0));
        SetObjectColor(laserGunRends, new Color(0, 0, 0));
        SetObjectAlpha(rocketLauncherRends, 0.4f);
        SetObjectAlpha(flamethrowerRends, 0.4f);
        SetObjectAlpha(frostGunRends, 0.4f);
        SetObjectAlpha(laserGunRends, 0.4f);
        // The countdown runs on the player's MonoBehaviour, and its handle is kept for an early
        // stop.
        invCo = player.StartCoroutine(InvulnerabilityTimer());

        // Slot 4 first shows the full duration in seconds; the timer then keeps it updated.
        gameController.UpdatePowerUpMagicScrollUI(true, 4, invulnerabilityTime.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("SHADOW PROTECTION!", 4);
        // The starting distance is stored so DisableInvulnerability can measure how far the player
        // ran while protected.
        distanceStart = player.totalDistance;
        StatsController.instance.ShadowNinja();
        StatsController.instance.powerUpMagicScrolls++;
        StatsController.instance.UsedMagicScrolls(0);
    }

    private void DisableInvulnerability()
    {
        // When called from outside, for example on death, this stops the countdown. When the timer
        // itself calls in, it has already cleared the flag, so it never stops itself.
        if (invCoIsRunning)
        {
            player.StopCoroutine(invCo);
            invCoIsRunning = false;
        }

        player.playerAppearance.SetPlayerAlpha(1f);
        // SetObjectColor with a three-component Color also resets alpha to 1; the alpha calls that
        // follow set the same value.
        player.playerAppearance.SetPlayerColor(new Color(1, 1, 1));
        SetObjectColor(rocketLauncherRends, new Color(1, 1, 1));
        SetObjectColor(flamethrowerRends, new Color(1, 1, 1));
        SetObjectColor(frostGunRends, new Color(1, 1, 1));
        SetObjectColor(laserGunRends, new Color(1, 1, 1));
        SetObjectAlpha(rocketLauncherRends, 1);
        SetObjectAlpha(flamethrowerRends, 1);
        SetObjectAlpha(frostGunRends, 1);
        SetObjectAlpha(laserGunRends, 1);

        invulnerabilityIsActive = false;

        gameController.powerUpMagicScrollIsActive = false;
        gameController.SetNewPowerUpMagicScrollLimit();
        gameController.UpdatePowerUpMagicScrollUI(false, 4, null);
        gameController.SetUIPowerUpElementsPosition();
        StatsController.instance.shadowProtectionIsActive = false;
        // Keeps the longest protected run; for example, a start at 500 and an end at 820 give 320,
        // which replaces a smaller record.
        if (player.totalDistance - distanceStart > StatsController.instance.shadowProtectionDistance)
            StatsController.instance.shadowProtectionDistance = player.totalDistance - distanceStart;
    }

    private IEnumerator InvulnerabilityTimer()
    {
        invCoIsRunning = true;
        // The end time is fixed at start, so it counts down in game time and follows the time
        // scale.
        float endTime = Time.time + invulnerabilityTime;
        while (Time.time < endTime)
        {
            // Shows whole seconds left, rounded up by adding 1 before truncating; for example,
            // 14.3 seconds left shows 15, and 0.6 shows 1.
            gameController.UpdatePowerUpMagicScrollUI(true, 4, ((int)(endTime - Time.time + 1)).ToString());
            // In the final second each pass takes 0.2 seconds and blinks the player between alpha
            // 0.2 and 0.4. Before that, each pass waits a full second.
            if (Time.time >= endTime - 1)
            {
                player.playerAppearance.SetPlayerAlpha(0.2f);
                yield return wait01;
                player.playerAppearance.SetPlayerAlpha(0.4f);
                yield return wait01;
            }
            else
                yield return wait1;
        }
        // Cleared before disabling so DisableInvulnerability skips StopCoroutine on this running
        // coroutine. The disable happens only while disablingInvCoIsRunning is false.
        invCoIsRunning = false;
        if (!disablingInvCoIsRunning)
            DisableInvulnerability();
    }

    //Dragon
    public void EnableDragon()
    {
        dragonIsActive = true;
        dragon.SetActive(true);
        // Flying ignores the ground; topBounds and bottomBounds are switched on for the length of
        // the flight.
        player.checkGround.gameObject.SetActive(false);
        player.topBounds.SetActive(true);
        player.bottomBounds.SetActive(true);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        // Clears animator layers 2 and 3 and hides the weapons holder, so an active weapon
        // vanishes but keeps its flag and ammo for when the flight ends.
        player.anim.SetLayerWeight(2, 0);
        player.anim.SetLayerWeight(3, 0);
        player.playerAppearance.EnableWeapons(false);
        weapons.SetActive(false);

        // The dragon countdown runs on the player, while the game controller starts its own flight
        // and hazard coroutines.
        dCo = player.StartCoroutine(DragonTimer());
        gameController.StartCoroutine(gameController.FlightMode());
        gameController.StartCoroutine(gameController.HazardFlightMode());
        gameController.UpdatePowerUpMagicScrollUI(true, 5, dragonTime.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("RED DRAGON!", 5);
        gameController.CheckFlightTutorial(0);
        // The start distance and start time feed the two dragon records written by DisableDragon.
        distanceStart = player.totalDistance;
        timeStart = Time.time;
        StatsController.instance.powerUpMagicScrolls++;
        StatsController.instance.UsedMagicScrolls(1);
        AudioController.instance.PlayFlightModeMusic();
    }

    public void DisableDragon()
    {
        // Stops the countdown when the dragon ends early; when DragonTimer calls in, the flag is
        // already false.
        if (dCoIsRunning)
        {
            player.StopCoroutine(dCo);
            dCoIsRunning = false;
        }
        SetObjectAlpha(dragonRends, 1);
        dragonIsActive = false;
        dragon.SetActive(false);
        player.checkGround.gameObject.SetActive(true);
        player.topBounds.SetActive(false);
        player.bottomBounds.SetActive(false);

        // If a power-up weapon is still active, layer 3 is turned back on to show it; otherwise
        // the normal weapons return.
        player.anim.SetLayerWeight(2, 1);
        if (!rocketLauncherIsActive && !flamethrowerIsActive && !frostGunIsActive && !laserGunIsActive)
            player.playerAppearance.EnableWeapons(true);
        else
            player.anim.SetLayerWeight(3, 1);
        weapons.SetActive(true);
        GameObject explosion = ObjectPoolerScript.current.GetPooledObject(31); //Red Dragon Explosion
        // Spawns the explosion at the player's position before the shockwave goes off.
        explosion.transform.position = player.myTransform.position;
        explosion.SetActive(true);

        // The shockwave is centered on the main camera, not on the player.
        player.globalShockwave.transform.position = Camera.main.transform.position;
        player.globalShockwave.SetActive(true);

        gameController.powerUpMagicScrollIsActive = false;
        gameController.SetNewPowerUpMagicScrollLimit();
        gameController.UpdatePowerUpMagicScrollUI(false, 5, null);
        gameController.SetUIPowerUpElementsPosition();
        // The ground check, bounds and animator are restored before landing is handled.
        player.SafeLanding();
        // Keeps the longest distance and the longest time flown on the dragon, each compared
        // separately.
        if (player.totalDistance - distanceStart > StatsController.instance.redDragonDistance)
            StatsController.instance.redDragonDistance = player.totalDistance - distanceStart;
        if (Time.time - timeStart > StatsController.instance.redDragonFlightTime)
            StatsController.instance.redDragonFlightTime = Time.time - timeStart;
        AudioController.instance.PlayMainMusic();
    }

    private IEnumerator DragonTimer()
    {
        dCoIsRunning = true;
        // Same countdown as InvulnerabilityTimer, but the blink changes the dragon's alpha between
        // 0.5 and 1.
        float endTime = Time.time + dragonTime;
        while (Time.time < endTime)
        {
            gameController.UpdatePowerUpMagicScrollUI(true, 5, ((int)(endTime - Time.time + 1)).ToString());
            if (Time.time >= endTime - 1)
            {
                SetObjectAlpha(dragonRends, 0.5f);
                yield return wait01;
                SetObjectAlpha(dragonRends, 1);
                yield return wait01;
            }
            else
                yield return wait1;
        }
        dCoIsRunning = false;
        // Skipped if the dragon was already disabled, so its teardown does not run twice.
        if (dragonIsActive)
            DisableDragon();
    }

    //Lightning Bird
    public void EnableLightningBird()
    {
        // Same steps as EnableDragon with UI slot 6. Only distance is recorded here, not flight
        // time.
        lightningBirdIsActive = true;
        lightningBird.SetActive(true);
        player.checkGround.gameObject.SetActive(false);
        player.topBounds.SetActive(true);
        player.bottomBounds.SetActive(true);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        player.anim.SetLayerWeight(2, 0);
        player.anim.SetLayerWeight(3, 0);
        player.playerAppearance.EnableWeapons(false);
        weapons.SetActive(false);

        lbCo = player.StartCoroutine(LightningBirdTimer());
        gameController.StartCoroutine(gameController.FlightMode());
        gameController.StartCoroutine(gameController.HazardFlightMode());
        gameController.UpdatePowerUpMagicScrollUI(true, 6, lightningBirdTime.ToString());
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("LIGHTNING BIRD!", 6);
        gameController.CheckFlightTutorial(1);
        distanceStart = player.totalDistance;
        // Notifies the stats controller as the lightning bird starts.
        StatsController.instance.LightningDestroyer();
        StatsController.instance.powerUpMagicScrolls++;
        StatsController.instance.UsedMagicScrolls(2);
        AudioController.instance.PlayFlightModeMusic();
    }

    public void DisableLightningBird()
    {
        // Same early-stop guard as DisableDragon.
        if (lbCoIsRunning)
        {
            player.StopCoroutine(lbCo);
            lbCoIsRunning = false;
        }
        SetObjectAlpha(lightningBirdRends, 1);
        lightningBirdIsActive = false;
        lightningBird.SetActive(false);
        player.checkGround.gameObject.SetActive(true);
        player.topBounds.SetActive(false);
        player.bottomBounds.SetActive(false);

        player.anim.SetLayerWeight(2, 1);
        // Restores a still-active weapon's layer or the normal weapons, as in DisableDragon.
        if (!rocketLauncherIsActive && !flamethrowerIsActive && !frostGunIsActive && !laserGunIsActive)
            player.playerAppearance.EnableWeapons(true);
        else
            player.anim.SetLayerWeight(3, 1);
        weapons.SetActive(true);

        GameObject explosion = ObjectPoolerScript.current.GetPooledObject(35); //Lightning Bird Explosion
        explosion.transform.position = player.myTransform.position;
        explosion.SetActive(true);

        player.globalShockwave.transform.position = Camera.main.transform.position;
        player.globalShockwave.SetActive(true);
        gameController.powerUpMagicScrollIsActive = false;
        gameController.SetNewPowerUpMagicScrollLimit();
        gameController.UpdatePowerUpMagicScrollUI(false, 6, null);
        gameController.SetUIPowerUpElementsPosition();
        player.SafeLanding();
        // Keeps only the longest lightning bird distance; no flight time is recorded.
        if (player.totalDistance - distanceStart > StatsController.instance.lightningBirdDistance)
            StatsController.instance.lightningBirdDistance = player.totalDistance - distanceStart;
        AudioController.instance.PlayMainMusic();
    }

    private IEnumerator LightningBirdTimer()
    {
        lbCoIsRunning = true;
        // Same countdown as DragonTimer, blinking the bird's parts in the final second.
        float endTime = Time.time + lightningBirdTime;
        while (Time.time < endTime)
        {
            gameController.UpdatePowerUpMagicScrollUI(true, 6, ((int)(endTime - Time.time + 1)).ToString());
            if (Time.time >= endTime - 1)
            {
                SetObjectAlpha(lightningBirdRends, 0.5f);
                yield return wait01;
                SetObjectAlpha(lightningBirdRends, 1);
                yield return wait01;
            }
            else
                yield return wait1;
        }
        lbCoIsRunning = false;
        // Skipped if the bird was already disabled.
        if (lightningBirdIsActive)
            DisableLightningBird();
    }

    //Teleport
    public void EnableTeleport()
    {
        teleportIsActive = true;
        teleport.SetActive(true);
        // The target is measured from the current x; for example, x = 100 at level 2 gives 175.
        teleportFinalDistance = player.transform.position.x + teleportDistance;
        // Starts in the upward phase. teleportMoveDown is not set here.
        teleportMoveUp = true;
        teleportMoveForward = false;

        // The player turns invisible and the weapons are hidden. Gravity is switched off and the
        // player is launched upward at 30 units per second.
        player.playerAppearance.SetPlayerAlpha(0);
        weapons.SetActive(false);
        player.checkGround.gameObject.SetActive(true);
        player.rb.gravityScale = 0;
        player.rb.velocity = new Vector2(0, 30f);
        if (player.rb.rotation != 0)
            player.ResetRotation();

        // The player's coroutine searches for ground near the target x. This method starts no
        // timer, so the teleport lasts until DisableTeleport is called.
        player.StartCoroutine(player.FindLandingGround(teleportFinalDistance));
        // Slot 7 is shown with no countdown text.
        gameController.UpdatePowerUpMagicScrollUI(true, 7, null);
        gameController.SetUIPowerUpElementsPosition();
        gameController.ShowPowerUpNotification("TELEPORTATION!", 7);
        distanceStart = player.totalDistance;
        StatsController.instance.powerUpMagicScrolls++;
        StatsController.instance.UsedMagicScrolls(3);
    }

    public void DisableTeleport()
    {
        teleportIsActive = false;
        teleport.SetActive(false);

        player.playerAppearance.SetPlayerAlpha(1);
        weapons.SetActive(true);
        // Gravity is set to a fixed 2, not to the value it had before the teleport.
        player.rb.gravityScale = 2;

        GameObject explosion = ObjectPoolerScript.current.GetPooledObject(68);
        explosion.transform.position = player.myTransform.position;
        explosion.SetActive(true);

        player.globalShockwave.transform.position = Camera.main.transform.position;
        player.globalShockwave.SetActive(true);
        gameController.powerUpMagicScrollIsActive = false;
        gameController.SetNewPowerUpMagicScrollLimit();
        gameController.UpdatePowerUpMagicScrollUI(false, 7, null);
        gameController.SetUIPowerUpElementsPosition();
        // Adds to a running total, unlike the other power-ups, which keep only their best run.
        StatsController.instance.distanceTraveledByTeleport += player.totalDistance - distanceStart;
    }

    /// <summary>
    /// Color is a struct, so each color is copied, changed and assigned back; setting
    /// sprites[i].color.a directly would not compile.
    /// </summary>
    private void SetObjectAlpha(SpriteRenderer[] sprites, float alpha)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            Color color = sprites[i].color;
            color.a = alpha;
            sprites[i].color = color;
        }
    }

    /// <summary>
    /// Replaces the whole color, alpha included.
    /// </summary>
    private void SetObjectColor(SpriteRenderer[] sprites, Color color)
    {
        for (int i = 0; i < sprites.Length; i++)
        {
            sprites[i].color = color;
        }
    }

    /// <summary>
    /// Ends invulnerability and any active weapon at once, without the blink. The dragon, lightning
    /// bird and teleport are not handled here. Invulnerability is checked by its running timer, not
    /// by invulnerabilityIsActive.
    /// </summary>
    public void DisablePowerUpsAfterDeath()
    {
        if (invCoIsRunning)
            DisableInvulnerability();
        if (rocketLauncherIsActive)
            DisableRocketLauncher();
        if (flamethrowerIsActive)
            DisableFlamethrower();
        if (frostGunIsActive)
            DisableFrostGun();
        if (laserGunIsActive)
            DisableLaserGun();
    }
}
