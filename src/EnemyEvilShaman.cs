/*
 * Drives a pooled flying boss enemy that waits until it is near the right edge of the screen,
 * fades in, and then holds a fixed horizontal offset from the player while bobbing up and down.
 * Once the fade-in ends, it starts shield and hazard coroutines whose handles and running flags
 * are shared so that freezing or death can stop them together. It takes two ordinary hits, or one
 * hit from a power-up, to kill. On death it breaks into head, body and weapon pieces pushed by
 * physics. A hazard coroutine that finishes makes the enemy fade out, and disabling it tells the
 * game controller and restores the main music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyEvilShaman : MonoBehaviour
{
    public FreezeByCollision freezeByColl;
    public Rigidbody2D rbHead;
    public Rigidbody2D rbBody;
    public Rigidbody2D rbWeapon;
    public Transform headTransform;
    public Transform bodyTransform;
    public Transform weaponTransform;
    public float speedY;
    public Vector2 velocityYRangeMin;
    public Vector2 velocityYRangeMax;
    public float minHazardWaveWait;
    public float maxHazardWaveWait;
    /// <summary>
    /// Clamp factors for the vertical range: the body's y stays within 0.75 of the bottom and top
    /// world edges. For example, edges at -5 and 5 give a range of -3.75 to 3.75.
    /// </summary>
    private const float SCREEN_MIN_Y = 0.75f;
    private const float SCREEN_MAX_Y = 0.75f;
    private PlayerController player;
    private GameController gameController;
    private Transform myTransform;
    private Rigidbody2D rb;
    private Animator anim;
    private CircleCollider2D circleColl;
    private CapsuleCollider2D capsuleColl;
    private string myTag;
    private Vector3 screenInWorldPointMin;
    private Vector3 screenInWorldPointMax;
    public GameObject shield;
    public GameObject weaponSpellEffect;
    /// <summary>
    /// Set to 2 on enable. The first ordinary hit lowers it to 1 and the second kills.
    /// </summary>
    private int lives;
    /// <summary>
    /// False until the enemy has come within 2 units of the right screen edge. It gates both the
    /// fade-in and the step that follows the player.
    /// </summary>
    private bool isEnabled;
    private bool isDestroyed;
    /// <summary>
    /// Sign of the per-step vertical acceleration: -1 pushes down, 1 pushes up.
    /// </summary>
    private int facingY;
    /// <summary>
    /// Random bounds for the vertical velocity. When the velocity passes either one, the direction
    /// is picked again and both bounds are rolled again.
    /// </summary>
    private float velocityYMin;
    private float velocityYMax;
    /// <summary>
    /// Horizontal offset from the player, taken once when the fade-in starts and then held every
    /// physics step.
    /// </summary>
    private float playerDistance;
    private Coroutine shieldCo;
    private Coroutine hazardWaveCo;
    private Coroutine hazardMineCo;
    /// <summary>
    /// Each flag guards its own coroutine handle, so CancelRunningCoroutines only stops coroutines
    /// that were started.
    /// </summary>
    private bool shieldIsRunning;
    private bool hazardWaveIsRunning;
    private bool hazardMineIsRunning;
    private int shieldLevel;
    /// <summary>
    /// The y component is the maximum wave count. Enable and HazardWaveController compare it with 3
    /// and 4.
    /// </summary>
    private Vector2 hazardWavesCount;
    private List<Transform> groundsForMine = new List<Transform>();
    private GameObject lastBulletHit;
    /// <summary>
    /// True for 0.25 seconds after a PlayerBullet3 hit. During that time the same bullet object
    /// cannot hit again.
    /// </summary>
    private bool doubleHitPrevention;
    /// <summary>
    /// Cached yield instructions, reused by every coroutine that waits these fixed times.
    /// </summary>
    private YieldInstruction wait01 = new WaitForSeconds(0.1f);
    private YieldInstruction wait025 = new WaitForSeconds(0.25f);
    private YieldInstruction wait2 = new WaitForSeconds(2f);

    private void Awake()
    {
        // The spawn tag is kept so it can be restored after a freeze, which sets the tag to
        // "Untagged".
        myTag = gameObject.tag;
    }

    private void OnEnable()
    {
        // References are cached before the pool-loading check, so they already exist when the
        // object is enabled again after loading is done.
        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }
        if (gameController == null && GameObject.FindGameObjectWithTag("GameController") != null)
        {
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }
        if (myTransform == null)
        {
            myTransform = transform;
        }
        if (rb == null)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
        if (circleColl == null)
        {
            circleColl = GetComponent<CircleCollider2D>();
        }
        if (capsuleColl == null)
        {
            capsuleColl = GetComponent<CapsuleCollider2D>();
        }
        // While the object pool is still loading, the enemy is only being pre-created, so the
        // spawn reset below is skipped.
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }
        // Undoes the ragdoll state from a previous Destroy: the pieces become kinematic again and
        // go back to their rest poses.
        ResetBonesTransform();
        // The enemy starts invisible and cannot be hit. FadeIn raises the alpha and turns the
        // colliders on only at its end.
        SetEvilShamanAlpha(0f);
        circleColl.enabled = false;
        capsuleColl.enabled = false;
        anim.enabled = true;
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
        lives = 2;
        isEnabled = false;
        isDestroyed = false;
        shield.SetActive(false);
        weaponSpellEffect.SetActive(false);
        // Starts accelerating toward y = 0: a spawn above zero moves down, and a spawn at or below
        // zero moves up.
        if (myTransform.position.y > 0f)
        {
            facingY = -1;
        }
        else
        {
            facingY = 1;
        }
        velocityYMin = Random.Range(velocityYRangeMin.x, velocityYRangeMin.y);
        velocityYMax = Random.Range(velocityYRangeMax.x, velocityYRangeMax.y);
        playerDistance = 0f;
        shieldIsRunning = false;
        hazardWaveIsRunning = false;
        hazardMineIsRunning = false;
        doubleHitPrevention = false;
        gameController.evilShamanIsActive = true;
        // A pooled object that was frozen when it was disabled gets its physics, tag and
        // per-renderer sorting orders back here.
        if (freezeByColl.frozen)
        {
            rb.isKinematic = false;
            gameObject.tag = myTag;
            for (int i = 0; i < freezeByColl.spriteRends.Length; i++)
            {
                freezeByColl.spriteRends[i].sortingOrder = freezeByColl.spriteRendsOrder[i];
            }
            freezeByColl.frozen = false;
        }
    }

    private void FixedUpdate()
    {
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }
        // Destroyed
        if (isDestroyed)
        {
            // After death, the pieces fall under physics. The object is deactivated only once the
            // head is more than 1 unit below the bottom of the screen.
            screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
            if (headTransform.position.y < screenInWorldPointMin.y - 1f)
            {
                gameObject.SetActive(false);
            }
            return;
        }
        // Freezed
        if (freezeByColl.frozen)
        {
            // A frozen enemy stops, becomes kinematic and untagged, and its attack coroutines and
            // effects are stopped. Every later step returns here until it is unfrozen.
            rb.velocity = Vector2.zero;
            rb.isKinematic = true;
            anim.enabled = false;
            gameObject.tag = "Untagged";
            CancelRunningCoroutines();
            shield.SetActive(false);
            weaponSpellEffect.SetActive(false);
            return;
        }
        if (!isEnabled)
        {
            // After deactivation the rest of this step is skipped.
            if (gameController.IsGameOver())
            {
                gameObject.SetActive(false);
                return;
            }
            // Waits until the enemy is more than 2 units inside the right screen edge. It then
            // records its x offset from the player and starts FadeIn, which runs only once because
            // isEnabled becomes true.
            screenInWorldPointMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
            if (myTransform.position.x < screenInWorldPointMax.x - 2f)
            {
                playerDistance = rb.position.x - player.rb.position.x;
                isEnabled = true;
                StartCoroutine(FadeIn());
            }
        }
        else if (!player.powerUps.teleportIsActive)
        {
            // Once enabled, the enemy keeps its x locked to the player plus the stored offset, so
            // it stays at the same screen position while the player moves. This is skipped while
            // the player's teleport is active.
            rb.position = new Vector2(player.rb.position.x + playerDistance, rb.position.y);
        }
        // The vertical velocity grows by speedY each step. For example, with speedY 0.1 and
        // facingY -1, it goes 0, -0.1, -0.2, and so on, until it reaches velocityYMin.
        rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y + speedY * facingY);
        // When a bound is passed, the direction is chosen again from the current side of y = 0, so
        // the enemy swings back toward the middle. The check runs again each step until the
        // velocity is back inside the new bounds.
        if (rb.velocity.y >= velocityYMax || rb.velocity.y <= velocityYMin)
        {
            if (rb.position.y > 0f)
            {
                facingY = -1;
            }
            else
            {
                facingY = 1;
            }
            velocityYMin = Random.Range(velocityYRangeMin.x, velocityYRangeMin.y);
            velocityYMax = Random.Range(velocityYRangeMax.x, velocityYRangeMax.y);
        }
        // Uses the top edge stored while the enemy was not yet enabled, and the bottom edge from
        // the previous step.
        rb.position = new Vector2(rb.position.x, Mathf.Clamp(rb.position.y, screenInWorldPointMin.y * SCREEN_MIN_Y, screenInWorldPointMax.y * SCREEN_MAX_Y));
        screenInWorldPointMin = Camera.main.ScreenToWorldPoint(new Vector3(0f, 0f, 0f));
        // The enemy despawns once it has moved past the left screen edge.
        if (myTransform.position.x < screenInWorldPointMin.x)
        {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable()
    {
        if (!ObjectPoolerScript.current.loadingObjectsDone)
        {
            return;
        }
        weaponSpellEffect.SetActive(false);
        // The game controller is told that the enemy is gone, whether it was killed, faded out or
        // scrolled away.
        gameController.SetNewEvilShamanLimit();
        gameController.evilShamanIsActive = false;
        // Returns to the main music only if track 5 is still playing and neither the dragon nor
        // the lightning bird power-up has taken over the music.
        if (AudioController.instance.currentMusic == 5 && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive)
        {
            AudioController.instance.PlayMainMusic();
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Dead or frozen enemies ignore triggers. So do colliders whose object has already been
        // deactivated, such as a bullet used up earlier in the same step.
        if (freezeByColl.frozen || isDestroyed || !other.gameObject.activeInHierarchy)
        {
            return;
        }
        // Powerup bullets
        if (other.CompareTag("GlobalShockwave"))
        {
            Destroy(true);
        }
        else if (other.CompareTag("Rocket"))
        {
            StatsController.instance.enemiesKilledByRocketLauncher++;
            Destroy(false);
        }
        else if (other.CompareTag("Fireball"))
        {
            StatsController.instance.enemiesKilledByFlamethrower++;
            Destroy(false);
        }
        else if (other.CompareTag("LaserBeam"))
        {
            StatsController.instance.enemiesKilledByLaserGun++;
            Destroy(false);
        }
        else if (other.CompareTag("LightningBolt"))
        {
            StatsController.instance.enemiesKilledByLightningBird++;
            StatsController.instance.evilShamanKillsByLightningBird++;
            StatsController.instance.enemiesKilledByLightningBirdSingleFlight++;
            Destroy(false);
        }
        // Defense check
        else
        {
            // Ordinary bullets do nothing while the shield is up. They also do nothing when the
            // same object hits again during the double-hit window.
            if (shield.activeInHierarchy || (doubleHitPrevention && ReferenceEquals(lastBulletHit, other.gameObject)))
            {
                return;
            }
            // Bullets
            if (other.CompareTag("PlayerBullet1") || other.CompareTag("PlayerBullet2"))
            {
                // Basic bullets are used up on hit by deactivating the pooled object.
                other.gameObject.SetActive(false);
                DecreaseLife();
                lastBulletHit = other.gameObject;
            }
            // Stronger bullets
            else if (other.CompareTag("PlayerBullet3"))
            {
                // PlayerBullet3 is not deactivated and can stay overlapping, so the 0.25-second
                // window stops its next trigger from counting as a second hit.
                DecreaseLife();
                // Checked because a coroutine cannot start on an inactive object.
                if (gameObject.activeInHierarchy)
                {
                    StartCoroutine(DoubleHitPrevention());
                }
                lastBulletHit = other.gameObject;
            }
        }
    }

    private void Enable()
    {
        // Runs once at the end of FadeIn. A shield level of 0 means no shield coroutine.
        shieldLevel = gameController.GetEvilShamanShieldLevel();
        if (shieldLevel > 0)
        {
            shieldCo = StartCoroutine(ShieldController());
        }
        hazardWavesCount = gameController.GetHazardWavesCount();
        // Max - 3
        if (hazardWavesCount.y < 3f)
        {
            // Skip one hazardController
            if (Random.Range(0, 2) == 0 || player.powerUps.dragonIsActive || player.powerUps.lightningBirdIsActive)
            {
                if (!hazardWaveIsRunning)
                {
                    hazardWaveCo = StartCoroutine(HazardWaveController());
                }
            }
            else if (!hazardMineIsRunning)
            {
                hazardMineCo = StartCoroutine(HazardMineController());
            }
        }
        // Max - +
        else
        {
            // With a higher maximum, waves always run. Mines are added on a coin flip, and never
            // while the dragon or lightning bird is active.
            if (!hazardWaveIsRunning)
            {
                hazardWaveCo = StartCoroutine(HazardWaveController());
            }
            if (Random.Range(0, 2) == 0 && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive)
            {
                hazardMineCo = StartCoroutine(HazardMineController());
            }
        }
    }

    private void DecreaseLife()
    {
        // The first hit blinks and drops lives to 1. Any later hit that reaches here kills.
        if (lives == 2)
        {
            StartCoroutine(Blink());
            lives--;
        }
        else
        {
            Destroy(false);
        }
    }

    /// <summary>
    /// Kill stats are counted before the pooled effect is fetched. If the pool returns no effect,
    /// the shaman still dies, only without the effect.
    /// </summary>
    public void Destroy(bool destroyedByGlobalShockwave)
    {
        // Kill stats are skipped for the global shockwave. brokenDefense counts kills made while
        // the shield was up, which only power-up hits can cause.
        if (!destroyedByGlobalShockwave)
        {
            StatsController.instance.enemiesKilled++;
            StatsController.instance.evilShamanKills++;
            if (StatsController.instance.shadowProtectionIsActive)
            {
                StatsController.instance.enemiesKilledInShadowProtection++;
            }
            if (shield.activeInHierarchy)
            {
                StatsController.instance.brokenDefense++;
            }
            StatsController.instance.DestroyedEnemiesByType(EnemiesDestroyed.FireSpirit);
            if (SaveManager.Instance != null)
            {
                // Credits the kill to a weapon family only for bows and the katana. Other active
                // weapons add no weapon-specific stat.
                switch (SaveManager.Instance.state.activeWeapon)
                {
                    case PlayerItems.WOODEN_BOW_ID:
                    case PlayerItems.LONGBOW_ID:
                    case PlayerItems.STEEL_BOW_ID:
                    case PlayerItems.CROSSBOW_ID:
                        StatsController.instance.enemiesKilledByBow++;
                        break;
                    case PlayerItems.KATANA_ID:
                        StatsController.instance.enemiesKilledBySword++;
                        break;
                }
            }
        }
        GameObject effect = ObjectPoolerScript.current.GetPooledObject(29);
        if (effect != null)
        {
            effect.transform.position = myTransform.position;
            effect.SetActive(true);
        }
        // Setting isDestroyed first makes FixedUpdate and OnTriggerEnter2D switch to the death
        // path. The colliders are also turned off so nothing else can hit the enemy.
        isDestroyed = true;
        circleColl.enabled = false;
        capsuleColl.enabled = false;
        rb.velocity = Vector2.zero;
        anim.enabled = false;
        CancelRunningCoroutines();
        shield.SetActive(false);
        weaponSpellEffect.SetActive(false);
        // Makes the three pieces dynamic and pushes each with its own force and spin, so they
        // scatter. ResetBonesTransform undoes this on the next enable.
        rbHead.isKinematic = false;
        rbHead.AddForce(new Vector2(-100f, 150f));
        rbHead.AddTorque(100f);
        rbBody.isKinematic = false;
        rbBody.AddForce(new Vector2(50f, 120f));
        rbBody.AddTorque(25f);
        rbWeapon.isKinematic = false;
        rbWeapon.AddForce(new Vector2(-50f, 50f));
        rbWeapon.AddTorque(50f);
    }

    private IEnumerator FadeIn()
    {
        // The boss music starts at once unless a power-up owns the music. It is checked again
        // after the fade in case it was not playing yet.
        if (!player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive)
        {
            AudioController.instance.PlayEvilShamanMusic();
        }
        AudioController.instance.PlaySound(28);
        anim.SetTrigger("Fade");
        // The alpha rises by 0.1 every 0.1 seconds, about ten steps, so the fade takes about one
        // second. The enemy cannot be hit until the colliders are enabled at the end.
        float alpha = 0f;
        while (alpha < 1f)
        {
            SetEvilShamanAlpha(alpha);
            alpha += 0.1f;
            yield return wait01;
        }
        if (AudioController.instance.currentMusic != 5 && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive)
        {
            AudioController.instance.PlayEvilShamanMusic();
        }
        Enable();
        circleColl.enabled = true;
        capsuleColl.enabled = true;
    }

    private IEnumerator FadeOut()
    {
        // Colliders go off first, so the enemy cannot be hit while it fades. The final
        // SetActive(false) leads to OnDisable.
        circleColl.enabled = false;
        capsuleColl.enabled = false;
        anim.SetTrigger("Fade");
        float alpha = 1f;
        while (alpha > 0f)
        {
            SetEvilShamanAlpha(alpha);
            alpha -= 0.1f;
            yield return wait01;
        }
        gameObject.SetActive(false);
    }

    private IEnumerator ShieldController()
    {
        shieldIsRunning = true;
        // Random.Range with ints leaves out the upper value, so this first delay is 0 to 4 whole
        // seconds.
        yield return new WaitForSeconds(Random.Range(0, 5));
        // Loops until CancelRunningCoroutines or deactivation stops it. Each cycle raises the
        // shield on a coin flip, for 2–3 seconds at level 1 or 4–5 seconds at level 2, and then
        // pauses 3–4 seconds.
        while (true)
        {
            if (Random.Range(0, 2) == 0)
            {
                AudioController.instance.PlaySound(19);
                anim.SetTrigger("Spell");
                shield.SetActive(true);
                if (shieldLevel == 1)
                {
                    yield return new WaitForSeconds(Random.Range(2, 4));
                }
                else if(shieldLevel == 2)
                {
                    yield return new WaitForSeconds(Random.Range(4, 6));
                }
                shield.SetActive(false);
            }
            yield return new WaitForSeconds(Random.Range(3, 5));
        }
    }

    private IEnumerator HazardWaveController()
    {
        hazardWaveIsRunning = true;
        yield return new WaitForSeconds(Random.Range(minHazardWaveWait, maxHazardWaveWait));
        // The local hazardWavesCount shadows the field with a fresh value from the game
        // controller.
        Vector2 hazardsCount = gameController.GetHazardsCount();
        Vector2 hazardWavesCount = gameController.GetHazardWavesCount();
        Vector2 hazardPauseTime = gameController.GetHazardPauseTime();
        // Random max
        if (hazardWavesCount.y != 4f && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive)
        {
            int waves = (int)Random.Range(hazardWavesCount.x, hazardWavesCount.y);
            for (int i = 0; i < waves; i++)
            {
                AudioController.instance.PlaySound(18);
                anim.SetTrigger("Spell");
                int hazards = (int)Random.Range(hazardsCount.x, hazardsCount.y);
                for (int j = 0; j < hazards; j++)
                {
                    gameController.CreateHazard();
                    if (gameController.IsGameOver())
                    {
                        break;
                    }
                    yield return new WaitForSeconds(Random.Range(hazardPauseTime.x, hazardPauseTime.y));
                }
                if (gameController.IsGameOver())
                {
                    break;
                }
                yield return new WaitForSeconds(Random.Range(minHazardWaveWait, maxHazardWaveWait));
            }
        }
        // Infinite
        else
        {
            while (true)
            {
                AudioController.instance.PlaySound(18);
                anim.SetTrigger("Spell");
                int hazards = (int)Random.Range(hazardsCount.x, hazardsCount.y);
                for (int j = 0; j < hazards; j++)
                {
                    gameController.CreateHazard();
                    if (gameController.IsGameOver() || (hazardWavesCount.y != 4 && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive))
                    {
                        break;
                    }
                    yield return new WaitForSeconds(Random.Range(hazardPauseTime.x, hazardPauseTime.y));
                }
                if (gameController.IsGameOver() || (hazardWavesCount.y != 4 && !player.powerUps.dragonIsActive && !player.powerUps.lightningBirdIsActive))
                {
                    break;
                }
                yield return new WaitForSeconds(Random.Range(minHazardWaveWait, maxHazardWaveWait));
            }
        }
        // After the last wave, the enemy waits 2 seconds and fades out. So a finished wave routine
        // always ends the encounter.
        yield return wait2;
        StartCoroutine(FadeOut());
        hazardWaveIsRunning = false;
    }

    private IEnumerator HazardMineController()
    {
        hazardMineIsRunning = true;
        yield return new WaitForSeconds(Random.Range(minHazardWaveWait, maxHazardWaveWait));
        groundsForMine.Clear();
        Transform secGroundTransform = null;
        // Finds the first secondary ground at or ahead of a point 1 unit behind the player. Mines
        // are only placed on primary grounds before it.
        foreach (SecGroundData secT in gameController.groundGenerator.activeSecGrounds)
        {
            if (secT.GetGround().position.x >= player.myTransform.position.x - 1f)
            {
                secGroundTransform = secT.GetGround();
                break;
            }
        }
        yield return null;
        Vector2 hazardMinesCount = gameController.GetHazardMinesCount();
        // The int overload leaves out the upper value, so the mine count runs from x up to y - 1.
        int minesCount = Random.Range((int)hazardMinesCount.x, (int)hazardMinesCount.y);
        int count = 0;
        foreach (Transform primT in gameController.groundGenerator.activePrimGrounds)
        {
            // The first mine needs a primary ground ahead of the player's point and before the
            // secondary ground. Later mines take any following primary ground before the secondary
            // ground, until minesCount is reached.
            if (count == 0)
            {
                if (primT.position.x >= player.myTransform.position.x - 1f)
                {
                    if (secGroundTransform == null || primT.position.x < secGroundTransform.position.x)
                    {
                        groundsForMine.Add(primT);
                        count++;
                        if (count == minesCount)
                        {
                            break;
                        }
                        continue;
                    }
                }
            }
            if (count != 0)
            {
                if (secGroundTransform != null && primT.position.x >= secGroundTransform.position.x)
                {
                    continue;
                }
                groundsForMine.Add(primT);
                count++;
                if (count == minesCount)
                {
                    break;
                }
            }
        }
        yield return null;
        if (count > 0)
        {
            AudioController.instance.PlaySound(18);
            anim.SetTrigger("Spell");
        }
        foreach (Transform groundForMine in groundsForMine)
        {
            // Grounds that were deactivated while this coroutine was waiting get no mine.
            if (!groundForMine.gameObject.activeInHierarchy)
	    {
                continue;
	    }
            // Each mine is parented to its ground at a random x within ±0.6 and 0.55 up, so it
            // moves with that ground. Mines appear 0.1 seconds apart.
            float posX = Random.Range(-0.6f, 0.6f);
            GameObject obj = ObjectPoolerScript.current.GetPooledObject(59);
            Transform t = obj.transform;
            t.parent = groundForMine;
            t.localRotation = Quaternion.Euler(0f, 0f, 0f);
            t.localPosition = new Vector2(posX, 0.55f);
            obj.SetActive(true);
            yield return wait01;
        }
        yield return null;
        // If fewer than half the mines were placed, waves take over and end the encounter. For
        // example, with minesCount 5 the half is 2 by integer division, so 0 or 1 placed starts
        // waves. Otherwise the enemy fades out itself, unless a running wave routine will do so.
        if (!hazardWaveIsRunning && count < minesCount / 2)
        {
            hazardWaveCo = StartCoroutine(HazardWaveController());
        }
        // Disappear
        else if(!hazardWaveIsRunning)
        {
            yield return wait2;
            StartCoroutine(FadeOut());
        }
        hazardMineIsRunning = false;
    }

    private IEnumerator Blink()
    {
        // Four dim-and-restore cycles of 0.1 seconds each, which is 0.8 seconds in all.
        for (int i = 0; i < 4; i++)
        {
            SetEvilShamanAlpha(0.2f);
            yield return wait01;
            SetEvilShamanAlpha(1f);
            yield return wait01;
        }
    }

    // To prevent double hits of ninja star
    private IEnumerator DoubleHitPrevention()
    {
        doubleHitPrevention = true;
        yield return wait025;
        doubleHitPrevention = false;
    }

    private void CancelRunningCoroutines()
    {
        // StopCoroutine is called only on handles whose flag shows they were started. All flags
        // are then cleared, so Enable can start the coroutines again.
        if (shieldIsRunning)
        {
            StopCoroutine(shieldCo);
            shieldIsRunning = false;
        }
        if (hazardWaveIsRunning)
        {
            StopCoroutine(hazardWaveCo);
            hazardWaveIsRunning = false;
        }
        if (hazardMineIsRunning)
        {
            StopCoroutine(hazardMineCo);
            hazardMineIsRunning = false;
        }
    }

    private void ResetBonesTransform()
    {
        rbHead.isKinematic = true;
        rbBody.isKinematic = true;
        rbWeapon.isKinematic = true;
        // Rest poses of the three pieces relative to the enemy root, restored after a death
        // scattered them.
        headTransform.localPosition = new Vector2(-0.06f, 0.69f);
        bodyTransform.localPosition = new Vector2(0.33f, 0f);
        weaponTransform.localPosition = new Vector2(-0.85f, 1.09f);
        headTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
        bodyTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
        weaponTransform.rotation = Quaternion.Euler(0f, 0f, 0f);
    }

    private void SetEvilShamanAlpha(float alpha)
    {
        // Changes only the alpha of every renderer listed by the freeze component, so their tint
        // stays the same.
        for (int i = 0; i < freezeByColl.spriteRends.Length; i++)
        {
            Color color = freezeByColl.spriteRends[i].color;
            color.a = alpha;
            freezeByColl.spriteRends[i].color = color;
        }
    }
}
