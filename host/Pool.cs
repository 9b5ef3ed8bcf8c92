// The object pooler prefab: ObjectPoolerScript with the prefab of every pool id the scripts use.
// Call it from a scene builder. Grounds are on layer 8, the mask the hopping objects' ground checks use.
using UnityEngine;

namespace Host
{
	public static class Pool
	{
		// What a shot or shockwave does to an enemy, hazard or enemy bullet (DestroyByCollision): the shot is used up or goes on.
		static readonly string[] hits = { "PlayerBullet1", "PlayerBullet2", "PlayerBullet3", "GlobalShockwave", "Rocket", "Fireball", "LaserBeam", "LightningBolt" };
		static readonly bool[] hitsUsedUp = { true, true, false, false, false, true, false, false };

		static GameObject[] prefabs;
		static int[] counts;

		public static GameObject ObjectPooler()
		{
			prefabs = new GameObject[72];
			counts = new int[72];

			Put(0, 3, Root("Warning")); // warning sign at the screen edge (EnemySkullflyer, HazardBomb, HazardGear)

			FreezeByCollision f = Enemy(1, "Creepy Soul", 1.5f); // FireNinja: hops on grounds, shoots rotating fire (EnemyCreepySoul)
			f.GetComponent<Rigidbody2D>().gravityScale = 1f;
			EnemyCreepySoul soul = f.gameObject.AddComponent<EnemyCreepySoul>();
			soul.freezeByColl = f;
			soul.visibilityRend = f.spriteRends[0];
			soul.checkGround = Feet(f.gameObject, 1.5f);
			soul.ground = 1 << Scenes.GroundLayer;
			soul.jumpPower = 5f;
			soul.shootSpawn = Spawn(f.gameObject);
			soul.minShootWait = 2f;
			soul.maxShootWait = 4f;
			f.GetComponent<Animator>().AddEvent("Ground", 0f, "Jump"); // the landing animation's event: hop again
			Put(1, 2, f.gameObject);

			f = Enemy(2, "Skullguard", 1.5f); // DharkHound: walks to and fro on a ground (EnemySkullguard)
			f.GetComponent<Rigidbody2D>().isKinematic = true;
			EnemySkullguard guard = f.gameObject.AddComponent<EnemySkullguard>();
			guard.freezeByColl = f;
			guard.speed = 2f;
			Put(2, 3, f.gameObject);

			f = Enemy(3, "Skullflyer", 0f); // BoarWarrior: flies left dodging up and down (EnemySkullflyer)
			f.GetComponent<Rigidbody2D>().isKinematic = true;
			EnemySkullflyer flyer = f.gameObject.AddComponent<EnemySkullflyer>();
			flyer.freezeByColl = f;
			flyer.speed = 4f;
			flyer.dodge = 3f;
			flyer.smoothing = 4f;
			Put(3, 3, f.gameObject);

			f = Enemy(4, "Andragon", 0f); // Kawahige: drifts in waves and shoots bullets (EnemyAndragon)
			EnemyAndragon andragon = f.gameObject.AddComponent<EnemyAndragon>();
			andragon.freezeByColl = f;
			andragon.visibilityRend = f.spriteRends[0];
			andragon.speedX = 0.05f;
			andragon.speedY = 0.08f;
			andragon.velocityXMin = -1f;
			andragon.velocityXMax = 1f;
			andragon.velocityYMin = -2f;
			andragon.velocityYMax = 2f;
			andragon.shootSpawn = Spawn(f.gameObject);
			andragon.minShootWait = 1.5f;
			andragon.maxShootWait = 3f;
			Put(4, 2, f.gameObject);

			f = Hazard(5, "Bomb", "HazardBomb", 26, 1); // falling spinning bomb of the hazard waves (HazardBomb)
			f.GetComponent<Rigidbody2D>().gravityScale = 0.5f;
			HazardBomb bomb = f.gameObject.AddComponent<HazardBomb>();
			bomb.freezeByColl = f;
			bomb.rotationSpeed = 5f;
			bomb.flare = Make.Obj("Flare", f.transform, 0f, 0.5f);
			Put(5, 4, f.gameObject);

			GameObject ground = Ground("Ground", true); // primary ground (Ground)
			ground.AddComponent<Ground>();
			Put(6, 15, ground);
			ground = Ground("GroundFalling", true); // primary ground that falls once stood on (Ground)
			ground.AddComponent<Ground>().fallDelay = 0.3f;
			Put(7, 6, ground);
			ground = Ground("GroundTeleport", false); // secondary ground shown one after another (GroundTeleport)
			GroundTeleport teleport = ground.AddComponent<GroundTeleport>();
			teleport.coll1 = ground.GetComponent<BoxCollider2D>();
			teleport.coll2 = Box(ground, 2.5f, 0.2f, false, 0.4f);
			Put(8, 8, ground);
			ground = Ground("GroundSwipeHorizontal", true); // secondary ground swinging left and right (GroundSwipeHorizontal)
			GroundSwipeHorizontal swipeH = ground.AddComponent<GroundSwipeHorizontal>();
			swipeH.speedX = 0.05f;
			swipeH.velocityXMin = -1.5f;
			swipeH.velocityXMax = 1.5f;
			Put(9, 8, ground);

			Put(10, 3, Effect("Enemy Kill")); // enemy killed by a stomp or a flight (PlayerController, PlayerControllerTutorial, DestroyByCollision)
			GameObject diamond = Root("Diamond", "Diamond", 0.5f, 0.5f); // diamond on a ground, picked up by the player (GameController.CreateDiamond)
			Box(diamond, 0.5f, 0.5f);
			Put(11, 6, diamond);

			// Weapon shots (PlayerController.SetWeapon, PlayerControllerTutorial): CreateWeapons makes as many as the weapon needs. Id 13 is unused.
			Put(12, 0, Star("Weapon 0")); // weapon 0: spinning star (Movement, Rotate, OutOfScreenScript)
			Put(41, 0, Star("Weapon 1")); // weapon 1: as 12
			Put(42, 0, Star("Weapon 2")); // weapon 2: as 12
			Put(43, 0, Star("Weapon 3")); // weapon 3: as 12
			Put(44, 0, Star("Weapon 6")); // weapon 6: as 12
			Put(45, 0, Arrow("Weapon 8")); // weapon 8: bow arrow (SteelBowArrow)
			Put(46, 0, Arrow("Weapon 9")); // weapon 9: as 45
			Put(47, 0, Arrow("Weapon 10")); // weapon 10: as 45
			GameObject spearShot = Shot("Weapon 12", "PlayerBullet3", 1.5f, 0.2f); // weapon 12: spear thrown in an arc, going through enemies (Spear)
			Rigidbody2D thrown = spearShot.GetComponent<Rigidbody2D>();
			thrown.isKinematic = false;
			thrown.gravityScale = 1f;
			Spear spear = spearShot.AddComponent<Spear>();
			spear.movementForce = new Vector2(600f, 200f);
			spear.rotationSpeed = 60f;
			Put(48, 0, spearShot);
			Put(49, 0, Star("Weapon 5")); // weapon 5: as 12
			Put(50, 0, Arrow("Weapon 11")); // weapon 11: as 45
			Put(51, 0, Star("Weapon 4")); // weapon 4: as 12
			Put(52, 0, Star("Weapon 7")); // weapon 7: as 12
			GameObject sword = Star("Weapon 13"); // weapon 13: spinning sword going through enemies (Movement, Rotate, OutOfScreenScript)
			sword.tag = "PlayerBullet3";
			Put(53, 0, sword);

			f = Enemy(14, "Skyrider", 0f); // Skyrider: bounces about and throws fireballs (EnemySkyrider)
			EnemySkyrider skyrider = f.gameObject.AddComponent<EnemySkyrider>();
			skyrider.freezeByColl = f;
			skyrider.visibilityRend = f.spriteRends[0];
			skyrider.speedX = 0.05f;
			skyrider.speedY = 0.05f;
			skyrider.velocityXMin = -1.5f;
			skyrider.velocityXMax = 1.5f;
			skyrider.velocityYMin = -1.5f;
			skyrider.velocityYMax = 1.5f;
			skyrider.shootSpawn = Spawn(f.gameObject);
			skyrider.minShootWait = 1.5f;
			skyrider.maxShootWait = 3f;
			Put(14, 2, f.gameObject);

			f = Hazard(15, "Gear", "HazardGear", 33, 1); // spinning gear coming from the right (HazardGear)
			HazardGear gear = f.gameObject.AddComponent<HazardGear>();
			gear.freezeByColl = f;
			gear.speedX = -2f;
			gear.speedY = 0.1f;
			gear.speedRotation = -5f;
			gear.velocityYMin = -1.5f;
			gear.velocityYMax = 1.5f;
			gear.psSmoke = Make.Add<ParticleSystem>("Smoke", f.transform);
			gear.psSmoke.loop = true;
			Put(15, 3, f.gameObject);

			f = Enemy(16, "Angry Ghost", 0f); // Katon: bobs, keeps up with the player and shoots balls (EnemyAngryGhost)
			EnemyAngryGhost ghost = f.gameObject.AddComponent<EnemyAngryGhost>();
			ghost.freezeByColl = f;
			ghost.speedY = 0.1f;
			ghost.velocityYRangeMin = new Vector2(-3f, -1.5f);
			ghost.velocityYRangeMax = new Vector2(1.5f, 3f);
			ghost.shootSpawn = Spawn(f.gameObject);
			ghost.minShootWait = 1.5f;
			ghost.maxShootWait = 3f;
			Put(16, 2, f.gameObject);

			ground = Ground("GroundSwipeVertical", true); // secondary ground that drops or rises when stood on (GroundSwipeVertical)
			GroundSwipeVertical swipeV = ground.AddComponent<GroundSwipeVertical>();
			swipeV.speedY = 0.2f;
			swipeV.velocityYRange = new Vector2(3f, 5f);
			Make.Add<ParticleSystem>("Dust", ground.transform).loop = true;
			Put(17, 8, ground);
			ground = Ground("GroundSquareCircle", true); // secondary ground drifting on both axes (GroundSquareCircle)
			GroundSquareCircle square = ground.AddComponent<GroundSquareCircle>();
			square.speedX = 0.05f;
			square.speedY = 0.03f;
			square.velocityXMin = -1.5f;
			square.velocityXMax = 1.5f;
			square.velocityYMin = -1.5f;
			square.velocityYMax = 1.5f;
			Put(18, 8, ground);
			ground = Root("GroundTimer", "GroundTimer", 0f, 0f); // secondary ground of eight pieces falling in turn (GroundTimer)
			ground.layer = Scenes.GroundLayer;
			GroundTimer timer = ground.AddComponent<GroundTimer>();
			timer.coll1 = Box(ground, 2.5f, 1f, false);
			timer.coll2 = Box(ground, 2.5f, 0.2f, false, 0.4f);
			ground.AddComponent<PlatformEffector2D>();
			for (int i = 0; i < 8; i++)
			{
				GameObject piece = Make.Obj("Piece " + i, ground.transform, -1.09375f + i * 0.3125f);
				piece.AddComponent<SpriteRenderer>().size = new Vector2(0.3125f, 1f);
				Body(piece, 1f).isKinematic = true;
			}
			Put(19, 8, ground);

			GameObject fire = Effect("Dragon Fire"); // fire of the dragon's mouth, burning what is ahead, off when its flames end (DragonFire; DestroyByParticleCollision)
			fire.AddComponent<DragonFire>();
			ParticleSystem flames = Make.Add<ParticleSystem>("Flames", fire.transform, 2.5f);
			flames.tag = "DragonFire";
			flames.sendCollisionMessages = true;
			flames.collisionSize = new Vector2(5f, 2f);
			Put(20, 2, fire);

			// Power-ups put on a ground one at a time (GameController.CreatePowerUp), taken by tag (PlayerController).
			Put(21, 1, Scroll("PowerUpLightningBird")); // magic scroll: lightning bird (Hover)
			Put(22, 1, Pickup("PowerUpFlamethrower")); // weapon: flamethrower, hopping (PowerUpWeapon)
			Put(23, 1, Scroll("PowerUpTeleport")); // magic scroll: teleport (Hover)
			Put(24, 1, Scroll("PowerUpInvulnerability")); // magic scroll: shadow protection (Hover)
			Put(25, 1, Pickup("PowerUpLaserGun")); // weapon: laser gun (PowerUpWeapon)
			Put(37, 1, Scroll("PowerUpDragon")); // magic scroll: red dragon (Hover)
			Put(63, 1, Pickup("PowerUpRocketLauncher")); // weapon: rocket launcher (PowerUpWeapon)
			Put(65, 1, Pickup("PowerUpFrostGun")); // weapon: frost gun (PowerUpWeapon)

			Put(26, 3, Effect("Bomb Explosion")); // bomb or mine blown up or fallen off the screen (HazardBomb, HazardDynamite, PlayerController)
			Put(27, 2, Effect("Bullet Explosion")); // enemy bullet blocked (DestroyByCollision, DestroyObject, PlayerController)

			GameObject shaman = Root("Evil Shaman", "EnemyEvilShaman", 0f, 0f); // FireSpirit: fades in, shields, sends hazard waves and mines (EnemyEvilShaman)
			Body(shaman, 0f);
			shaman.AddComponent<Animator>();
			CircleCollider2D head = shaman.AddComponent<CircleCollider2D>();
			head.isTrigger = true;
			head.offset = new Vector2(0f, 0.7f);
			shaman.AddComponent<CapsuleCollider2D>().isTrigger = true;
			EnemyEvilShaman evil = shaman.AddComponent<EnemyEvilShaman>();
			f = shaman.AddComponent<FreezeByCollision>();
			f.evilShaman = evil;
			f.objectId = 28;
			f.spriteRends = new SpriteRenderer[3];
			f.spriteRendsOrder = new[] { 3, 2, 1 };
			Rigidbody2D[] bones = new Rigidbody2D[3];
			string[] boneNames = { "Head", "Body", "Weapon" };
			for (int i = 0; i < 3; i++)
			{
				bones[i] = Body(Make.Obj(boneNames[i], shaman.transform), 1f);
				bones[i].isKinematic = true;
				f.spriteRends[i] = bones[i].gameObject.AddComponent<SpriteRenderer>();
				f.spriteRends[i].sortingOrder = f.spriteRendsOrder[i];
			}
			evil.freezeByColl = f;
			evil.rbHead = bones[0];
			evil.rbBody = bones[1];
			evil.rbWeapon = bones[2];
			evil.headTransform = bones[0].transform;
			evil.bodyTransform = bones[1].transform;
			evil.weaponTransform = bones[2].transform;
			evil.speedY = 0.08f;
			evil.velocityYRangeMin = new Vector2(-2f, -1f);
			evil.velocityYRangeMax = new Vector2(1f, 2f);
			evil.minHazardWaveWait = 1f;
			evil.maxHazardWaveWait = 2f;
			evil.shield = Make.Inactive(Make.Obj("Shield", shaman.transform));
			evil.shield.AddComponent<SpriteRenderer>().size = new Vector2(2.4f, 2.4f);
			CircleCollider2D shield = evil.shield.AddComponent<CircleCollider2D>();
			shield.isTrigger = true;
			shield.radius = 1.2f;
			DestroyObject block = evil.shield.AddComponent<DestroyObject>();
			block.freezeByColl = f;
			block.otherObjects = new[] { "PlayerBullet1", "PlayerBullet2" };
			block.explosionIds = new[] { 27, 27 };
			evil.weaponSpellEffect = Make.Inactive(Make.Add<ParticleSystem>("Spell Effect", bones[2].transform).gameObject);
			DestroyByParticleCollision burn = shaman.AddComponent<DestroyByParticleCollision>();
			burn.otherObjects = new[] { "DragonFire" };
			burn.hitLimits = new[] { 10 };
			burn.explosionId = 29;
			burn.objectId = 28;
			burn.evilShaman = evil;
			Put(28, 1, shaman);

			Put(29, 2, Effect("Shaman Death")); // the shaman's death (EnemyEvilShaman)
			Put(30, 2, Effect("Power-up Pickup")); // magic scroll taken (PlayerController)
			Put(31, 2, Effect("Dragon Explosion")); // dragon taken or ended (PlayerController, PowerUps)

			GameObject rocketShot = Shot("Rocket", "Rocket", 1f, 0.3f); // rocket launcher shot going through enemies (Rocket)
			rocketShot.AddComponent<Rocket>().speed = 12f;
			Put(32, 2, rocketShot);
			Put(33, 2, Effect("Gear Explosion")); // gear destroyed (DestroyByCollision, PlayerController)
			GameObject bolt = Shot("Lightning Bolt", "LightningBolt", 1f, 0.3f); // lightning bird's bolt (LightningBolt)
			bolt.AddComponent<LightningBolt>().speed = 15f;
			Make.Obj("Spark", bolt.transform);
			Put(34, 3, bolt);
			Put(35, 2, Effect("Lightning Bird Explosion")); // lightning bird taken or ended (PlayerController, PowerUps)
			GameObject flame = Shot("Fireball", "Fireball", 0.6f, 0.6f); // flamethrower shot (Fireball)
			flame.AddComponent<Fireball>().speed = 10f;
			Put(36, 3, flame);
			Put(38, 2, Effect("Player Explosion")); // player's death, coloured by skin (PlayerController, PlayerAppearance)
			Put(39, 1, Effect("Resurrection")); // player revived (PlayerController)
			Put(40, 1, Effect("Landing Ground")); // landing ground placed under the player (PlayerController)

			ground = Ground("GroundMoveHorizontal", true); // primary ground moving to and fro (GroundMoveHorizontal)
			ground.AddComponent<GroundMoveHorizontal>().range = 1f;
			Put(54, 6, ground);

			GameObject bullet = EnemyBullet(55, "Enemy Fireball"); // Skyrider's fireball (Fireball)
			bullet.AddComponent<Fireball>().speed = -6f;
			Put(55, 3, bullet);
			Put(56, 2, Root("Ice", "Untagged", 1.2f, 1.6f)); // ice block on a frozen enemy (FreezeByCollision)
			Put(57, 2, Effect("Ice Explosion")); // ice block shattered (FreezeByCollision)
			bullet = EnemyBullet(58, "Enemy Bullet"); // Andragon's bullet (Fireball)
			bullet.AddComponent<Fireball>().speed = -7f;
			Put(58, 3, bullet);

			GameObject mineSpawn = Effect("Mine Spawn"); // the shaman's mine appearing on a ground, then the mine (PSSpawnEffect)
			mineSpawn.AddComponent<PSSpawnEffect>().objectId = 70;
			Put(59, 3, mineSpawn);
			GameObject mine = Root("Mine", "HazardMine", 0.6f, 0.3f); // mine on a ground (HazardDynamite)
			Box(mine, 0.6f, 0.3f);
			Body(mine, 0f).isKinematic = true;
			mine.AddComponent<HazardDynamite>();
			Put(70, 3, mine);

			bullet = EnemyBullet(60, "Enemy Ball Bullet"); // Angry Ghost's ball, waving as it goes left (Movement, OutOfScreenScript)
			Movement wave = bullet.AddComponent<Movement>();
			wave.speed = 5f;
			wave.facing = -1;
			wave.facingY = 1;
			wave.speedY = 0.3f;
			wave.velocityYMin = -3f;
			wave.velocityYMax = 3f;
			bullet.AddComponent<OutOfScreenScript>().left = true;
			Put(60, 3, bullet);
			bullet = EnemyBullet(61, "Rotating Fire Bullet"); // Creepy Soul's spinning fire (Fireball, Rotate)
			bullet.AddComponent<Fireball>().speed = -5f;
			bullet.AddComponent<Rotate>().speed = 10f;
			Put(61, 3, bullet);

			GameObject frost = Shot("Frostbolt", "Frostbolt", 0.8f, 0.4f); // frost gun shot freezing what it hits (Frostbolt; FreezeByCollision)
			frost.AddComponent<Frostbolt>().speed = 12f;
			Make.Obj("Frost", frost.transform);
			Put(62, 3, frost);

			GameObject laser = Make.Obj("Laser Beam"); // laser gun beam to the screen edge, taken once by PowerUps (LaserBeam)
			laser.tag = "LaserBeam";
			laser.AddComponent<LineRenderer>();
			Box(laser, 10f, 0.3f);
			laser.AddComponent<LaserBeam>();
			Put(64, 1, laser);

			GameObject flight = Root("Flight Hazard", "HazardFlightMode", 1.5f, 6f); // pillar ending a flight, a cloud once it ends (HazardFlightMode)
			Box(flight, 1.5f, 6f);
			flight.AddComponent<Animator>();
			flight.AddComponent<HazardFlightMode>();
			Put(66, 2, flight);
			Put(67, 2, Effect("Cloud")); // cloud left by a flight hazard (HazardFlightMode)
			Put(68, 1, Effect("Teleport Explosion")); // teleport ended (PowerUps)
			Put(69, 1, Effect("Resurrection Flash")); // player revived (PlayerController)
			Put(71, 2, Effect("Weapon Pickup")); // power-up weapon taken (PlayerController)

			GameObject root = Make.Obj("Object Pooler");
			ObjectPoolerScript pooler = root.AddComponent<ObjectPoolerScript>();
			pooler.pooledObjects = prefabs;
			pooler.count = counts;
			pooler.willGrow = true;
			return Engine.Prefab(root);
		}

		// Every spawner places what it takes. Loading gives each a frame of life here: in view (a mine must be seen at
		// once, or HazardDynamite reads the player's power-ups before they exist) and off the player's start.
		static void Put(int id, int count, GameObject prefab)
		{
			prefab.transform.position = new Vector3(8f, -4.5f, 0f);
			prefabs[id] = Engine.Prefab(prefab);
			counts[id] = count;
		}

		static GameObject Root(string name, string tag = "Untagged", float width = 1f, float height = 1f)
		{
			GameObject go = Make.Obj(name);
			go.tag = tag;
			if (width > 0f) go.AddComponent<SpriteRenderer>().size = new Vector2(width, height);
			return go;
		}

		static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = true, float y = 0f)
		{
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.offset = new Vector2(0f, y);
			box.isTrigger = trigger;
			return box;
		}

		static Rigidbody2D Body(GameObject go, float gravity)
		{
			Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
			rb.gravityScale = gravity;
			return rb;
		}

		// A burst that turns itself off when it ends.
		static GameObject Effect(string name)
		{
			ParticleSystem ps = Make.Add<ParticleSystem>(name);
			ps.stopAction = ParticleSystemStopAction.Disable;
			return ps.gameObject;
		}

		// A ground 2.5 x 1 with a solid collider the player stands on and jumps up through (grounds.md).
		static GameObject Ground(string tag, bool body)
		{
			GameObject go = Root(tag, tag, 2.5f, 1f);
			go.layer = Scenes.GroundLayer;
			Box(go, 2.5f, 1f, false);
			go.AddComponent<PlatformEffector2D>();
			if (body) Body(go, 1f).isKinematic = true;
			return go;
		}

		// A moving trigger: shots and bullets.
		static GameObject Shot(string name, string tag, float width, float height)
		{
			GameObject go = Root(name, tag, width, height);
			Box(go, width, height);
			Body(go, 0f).isKinematic = true;
			return go;
		}

		// Weapons 0-7 and 13: a star flying right, spinning, gone past the right edge.
		static GameObject Star(string name)
		{
			GameObject go = Shot(name, "PlayerBullet1", 0.4f, 0.4f);
			Movement move = go.AddComponent<Movement>();
			move.speed = 15f;
			move.facing = 1;
			go.AddComponent<Rotate>().speed = -20f;
			go.AddComponent<OutOfScreenScript>().right = true;
			return go;
		}

		// Bows (weapons 8-11).
		static GameObject Arrow(string name)
		{
			GameObject go = Shot(name, "PlayerBullet2", 1f, 0.2f);
			go.AddComponent<SteelBowArrow>().speed = 18f;
			return go;
		}

		static GameObject EnemyBullet(int id, string name)
		{
			GameObject go = Shot(name, "EnemyBullet", 0.5f, 0.5f);
			Destroyable(go, id, 27, 1, null);
			return go;
		}

		static GameObject Scroll(string tag)
		{
			GameObject go = Shot(tag, tag, 0.8f, 0.8f);
			Hover hover = go.AddComponent<Hover>();
			hover.speedY = 0.05f;
			hover.velocityYMin = -0.5f;
			hover.velocityYMax = 0.5f;
			return go;
		}

		static GameObject Pickup(string tag)
		{
			GameObject go = Root(tag, tag, 0.8f, 0.8f);
			Box(go, 0.8f, 0.8f);
			Body(go, 1f);
			PowerUpWeapon weapon = go.AddComponent<PowerUpWeapon>();
			weapon.checkGround = Feet(go, 0.4f);
			weapon.ground = 1 << Scenes.GroundLayer;
			weapon.jumpPower = 4f;
			return go;
		}

		// The solid foot a hopping object stands on, its bottom at depth under the root; it meets only the grounds.
		static GameObject Feet(GameObject go, float depth)
		{
			GameObject feet = Make.Obj("Check Ground", go.transform, 0f, 0.1f - depth);
			feet.layer = Scenes.GroundCheckLayer;
			Box(feet, 0.5f, 0.2f, false);
			return feet;
		}

		static Transform Spawn(GameObject go)
		{
			return Make.Obj("Shoot Spawn", go.transform, -0.7f).transform;
		}

		// Killed by shots (DestroyByCollision) and by the dragon's fire (DestroyByParticleCollision).
		static void Destroyable(GameObject go, int id, int explosionId, int hitLimit, FreezeByCollision freeze)
		{
			DestroyByCollision hit = go.AddComponent<DestroyByCollision>();
			hit.freezeByColl = freeze;
			hit.otherObjects = hits;
			hit.destroyOther = hitsUsedUp;
			hit.explosionId = explosionId;
			hit.objectId = id;
			DestroyByParticleCollision burn = go.AddComponent<DestroyByParticleCollision>();
			burn.otherObjects = new[] { "DragonFire" };
			burn.hitLimits = new[] { hitLimit };
			burn.explosionId = explosionId;
			burn.objectId = id;
		}

		// A freezable enemy or hazard: sprite, trigger, body without gravity, ice and kills.
		static FreezeByCollision Hazard(int id, string name, string tag, int explosionId, int hitLimit)
		{
			GameObject go = Root(name, tag, 1f, 1f);
			Box(go, 1f, 1f);
			Body(go, 0f);
			FreezeByCollision f = go.AddComponent<FreezeByCollision>();
			f.spriteRends = new[] { go.GetComponent<SpriteRenderer>() };
			f.spriteRendsOrder = new[] { 0 };
			f.objectId = id;
			Destroyable(go, id, explosionId, hitLimit, f);
			return f;
		}

		// Enemies are spawned with their root 2 above a ground's centre: a ground enemy's trigger reaches down depth to stand on it.
		static FreezeByCollision Enemy(int id, string name, float depth)
		{
			FreezeByCollision f = Hazard(id, name, "Enemy", 10, 3);
			if (depth > 0f) f.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 0.5f - depth);
			f.gameObject.AddComponent<Animator>();
			return f;
		}
	}
}
