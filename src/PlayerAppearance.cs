/*
 * Dresses the player's sprite rig from the saved state. Skin and armor sprites are swapped into
 * fixed renderer slots, samurai armor adds four extra pieces parented to limb bones, and weapon
 * prefabs are instantiated onto hand or spine bones. Start runs SetSkin, SetArmor and SetWeapon
 * one frame apart and then disables the component; the three setters can be called again later to
 * rebuild the look. SetArmor and SetWeapon record the renderers they create in otherArmorRends and
 * weaponRends. SetPlayerAlpha, SetPlayerColor and EnableWeapons walk those lists alongside the
 * fixed skin and armor renderers. SetPlayerExplosionEffectColor tints a pooled particle effect to
 * match a skin id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerAppearance : MonoBehaviour {

	/// <summary>
	/// Renderers whose sprites are replaced per skin. Slot i receives sprite i of the chosen skin
	/// array, so every skin array needs at least as many entries as this one.
	/// </summary>
	public SpriteRenderer[] activeSkin;
	/// <summary>
	/// Renderers whose sprites are replaced per armor, slot i taking sprite i of the chosen armor
	/// array, so each armor array must be at least this long.
	/// </summary>
	public SpriteRenderer[] activeArmor;
	/// <summary>
	/// Prefabs for the four samurai extras, used in the order left hand, right hand, left leg,
	/// right leg.
	/// </summary>
	public GameObject[] otherArmor;
	/// <summary>
	/// Null until SetArmor runs with samurai armor; SetPlayerAlpha and SetPlayerColor skip it while
	/// it is null.
	/// </summary>
	private SpriteRenderer[] otherArmorRends;
	/// <summary>
	/// Renderers of the current weapon objects: one for a single weapon, two for a paired weapon or
	/// for a bow with its quiver. Null until SetWeapon has run.
	/// </summary>
	private SpriteRenderer[] weaponRends;

	public Sprite[] skinRed;
	public Sprite[] skinBlack;
	public Sprite[] skinWhite;
	public Sprite[] skinBlue;
	public Sprite[] skinGreen;
	public Sprite[] skinOrange;
	public Sprite[] skinPurple;
	public Sprite[] skinYellow;

	public Sprite[] armorNinjaBlack;
	public Sprite[] armorNinjaWhite;
	public Sprite[] armorNinjaGrey;
	public Sprite[] armorNinjaSteelBlue;
	public Sprite[] armorNinjaCyan;
	public Sprite[] armorNinjaRed;
	/// <summary>
	/// The first entries feed activeArmor slot by slot, and entries 2 to 5 are the hand and leg
	/// extras, so this array needs at least six sprites.
	/// </summary>
	public Sprite[] armorSamurai;

	public GameObject mainWeapon;
	public GameObject secondaryWeapon;
	private GameObject quiver;

	/// <summary>
	/// Assigned by SetWeapon only in the bow branch, from one of the four bow sprite arrays below.
	/// </summary>
	public Sprite[] mainWeaponShootingSprites;

	/// <summary>
	/// Prefabs come in pairs per weapon id. Entry id*2 is the main weapon, and id*2+1 is the second
	/// copy or, for bows, the quiver; an id of 3 uses entries 6 and 7.
	/// </summary>
	public GameObject[] availableWeapons;

	public Sprite[] woodenBowSprites;
	public Sprite[] longbowSprites;
	public Sprite[] steelBowSprites;
	public Sprite[] crossbowSprites;

	/// <summary>
	/// Samurai extras currently attached, kept so the next SetArmor call can destroy them before
	/// building new ones.
	/// </summary>
	private GameObject leftHandArmor;
	private GameObject rightHandArmor;
	private GameObject leftLegArmor;
	private GameObject rightLegArmor;

	/// <summary>
	/// One color per skin, indexed in the order of the cases in SetPlayerExplosionEffectColor. Each
	/// channel is a 0 to 255 value divided by 255 to fit Unity's 0 to 1 range, so 201/255 is about
	/// 0.79.
	/// </summary>
	private Color[] playerExplosionColors = { new Color(201f / 255f, 0f, 4f / 255f, 1f),
											  new Color(56f / 255f, 56f / 255f, 56f / 255f, 1f),
											  new Color(1f, 1f, 1f, 1f),
											  new Color(46f / 255f, 94f / 255f, 210f / 255f, 1f),
											  new Color(0f, 141f / 255f, 60f / 255f, 1f),
											  new Color(235f / 255f, 119f / 255f, 35f / 255f, 1f),
											  new Color(113f / 255f, 46f / 255f, 203f / 255f, 1f),
											  new Color(253f / 255f, 209f / 255f, 11f / 255f, 1f) };

	//-------------------------------------------------------------------------------------------------
	private void Start () {
		StartCoroutine ( this.Initialization() );
	}
	
	//--------------------------------------------------------------------------------------------------
	private IEnumerator Initialization () {
		SetSkin();

		// Each yield resumes on the next frame, so skin, armor and weapon are applied on three
		// consecutive frames instead of all inside Start.
		yield return null;

		SetArmor();

		yield return null;

		SetWeapon();

		yield return null;

		// Disabling only stops Unity's callbacks on this component; the public setters and color
		// methods still run when called directly.
		this.enabled = false;
	}
		
	//--------------------------------------------------------------------------------------------------
	public void SetSkin () {
		// Without a save manager, the renderers keep the sprites assigned in the scene.
		if (SaveManager.Instance == null) {
			return;
		}

		for (int i = 0; i < activeSkin.Length; i++) {
			// An unknown skin id falls to default and gets the red sprites.
			switch (SaveManager.Instance.state.activeSkin) {
			case PlayerItems.RED_SKIN_ID:
			default:
				activeSkin[i].sprite = skinRed[i];
				break;
			case PlayerItems.BLACK_SKIN_ID:
				activeSkin[i].sprite = skinBlack[i];
				break;
			case PlayerItems.WHITE_SKIN_ID:
				activeSkin[i].sprite = skinWhite[i];
				break;
			case PlayerItems.BLUE_SKIN_ID:
				activeSkin[i].sprite = skinBlue[i];
				break;
			case PlayerItems.GREEN_SKIN_ID:
				activeSkin[i].sprite = skinGreen[i];
				break;
			case PlayerItems.ORANGE_SKIN_ID:
				activeSkin[i].sprite = skinOrange[i];
				break;
			case PlayerItems.PURPLE_SKIN_ID:
				activeSkin[i].sprite = skinPurple[i];
				break;
			case PlayerItems.YELLOW_SKIN_ID:
				activeSkin[i].sprite = skinYellow[i];
				break;
			}
		}
	}

	//---------------------------------------------------------------------------------------------------
	public void SetArmor () {
		// Returns before destroying anything, so any samurai extras already attached stay in place
		// when there is no save manager.
		if (SaveManager.Instance == null) {
			return;
		}

		// Destroy takes effect at the end of the frame. Removing the old extras before the new
		// ones are created keeps repeated calls from stacking pieces.
		if (leftHandArmor != null) {
			Destroy (leftHandArmor);
		}

		if (rightHandArmor != null) {
			Destroy (rightHandArmor);
		}

		if (leftLegArmor != null) {
			Destroy (leftLegArmor);
		}

		if (rightLegArmor != null) {
			Destroy (rightLegArmor);
		}

		for (int i = 0; i < activeArmor.Length; i++) {
			switch (SaveManager.Instance.state.activeArmor) {
			case PlayerItems.NINJA_BLACK_ARMOR_ID:
			default:
				activeArmor[i].sprite = armorNinjaBlack[i];
				break;
			case PlayerItems.NINJA_RED_ARMOR_ID:
				activeArmor[i].sprite = armorNinjaRed[i];
				break;
			case PlayerItems.NINJA_CYAN_ARMOR_ID:
				activeArmor[i].sprite = armorNinjaCyan[i];
				break;
			case PlayerItems.NINJA_STEEL_BLUE_ARMOR_ID:
				activeArmor[i].sprite = armorNinjaSteelBlue[i];
				break;
			case PlayerItems.NINJA_GREY_ARMOR_ID:
				activeArmor[i].sprite = armorNinjaGrey[i];
				break;
			case PlayerItems.NINJA_WHITE_ARMOR_ID:
				activeArmor[i].sprite = armorNinjaWhite[i];
				break;
			case PlayerItems.SAMURAI_ARMOR_ID:
				activeArmor[i].sprite = armorSamurai[i];
				break;
			}
		}

		// Non-samurai armor shows the horn and headbands, while samurai armor hides them and
		// builds the extras. Transform.Find returns null for a missing child, so the rig must use
		// exactly these names or the chained calls throw.
		if (SaveManager.Instance.state.activeArmor != PlayerItems.SAMURAI_ARMOR_ID) {
			otherArmorRends = null;
			transform.Find ("Doe").Find ("Head Bone").Find("Horn").gameObject.SetActive (true);
			transform.Find ("Doe").Find ("Head Bone").Find("Headband1").gameObject.SetActive (true);
			transform.Find ("Doe").Find ("Head Bone").Find("Headband2").gameObject.SetActive (true);
		} else {
			transform.Find ("Doe").Find ("Head Bone").Find("Horn").gameObject.SetActive (false);
			transform.Find ("Doe").Find ("Head Bone").Find("Headband1").gameObject.SetActive (false);
			transform.Find ("Doe").Find ("Head Bone").Find("Headband2").gameObject.SetActive (false);

			Transform leftHandBone = transform.Find ("Doe").Find ("Left Hand Bone");
			Transform rightHandBone = transform.Find ("Doe").Find ("Right Hand Bone");
			Transform leftLegBone = transform.Find ("Doe").Find ("Left Leg Bone");
			Transform rightLegBone = transform.Find ("Doe").Find ("Right Leg Bone");

			// otherArmorRends holds the samurai pieces only; other armor clears it.
			otherArmorRends = new SpriteRenderer[4];

			// SetParent with worldPositionStays false keeps the prefab's local offset relative to
			// the bone, so the piece follows that bone's animation.
			leftHandArmor = Instantiate (otherArmor [0]);
			leftHandArmor.transform.SetParent (leftHandBone.transform, false);
			SpriteRenderer rend = leftHandArmor.GetComponent<SpriteRenderer> ();
			rend.sprite = armorSamurai [2];
			otherArmorRends [0] = rend;

			rightHandArmor = Instantiate (otherArmor [1]);
			rightHandArmor.transform.SetParent (rightHandBone.transform, false);
			rend = rightHandArmor.GetComponent<SpriteRenderer> ();
			rend.sprite = armorSamurai [3];
			otherArmorRends [1] = rend;

			leftLegArmor = Instantiate (otherArmor [2]);
			leftLegArmor.transform.SetParent (leftLegBone.transform, false);
			rend = leftLegArmor.GetComponent<SpriteRenderer> ();
			rend.sprite = armorSamurai [4];
			otherArmorRends [2] = rend;

			rightLegArmor = Instantiate (otherArmor [3]);
			rightLegArmor.transform.SetParent (rightLegBone.transform, false);
			rend = rightLegArmor.GetComponent<SpriteRenderer> ();
			rend.sprite = armorSamurai [5];
			otherArmorRends [3] = rend;
		}
	}

	//---------------------------------------------------------------------------------------------------
	public  void SetWeapon () {
		// For editing from MainMenu
		if (mainWeapon != null) {
			// Weapons from an earlier call are destroyed first, so switching weapons does not
			// leave old objects on the rig.
			Destroy (mainWeapon);
		}
		if (secondaryWeapon != null) {
			Destroy (secondaryWeapon);
		}
		if (quiver != null) {
			Destroy (quiver);
		}

		// Weapons sockets
		Transform rightHandBone = transform.Find ("Doe").Find ("Right Hand Bone");
		Transform leftHandBone = transform.Find ("Doe").Find ("Left Hand Bone");
		Transform spineBone = transform.Find ("Doe").Find ("Spine Bone");

		// Without a save manager, the first prefab goes into the right hand with no second weapon
		// and no quiver.
		if (SaveManager.Instance == null) {
			mainWeapon = Instantiate (availableWeapons [0]);
			mainWeapon.transform.SetParent (rightHandBone.transform, false);
			weaponRends = new SpriteRenderer[1] { mainWeapon.GetComponent<SpriteRenderer>() };
			return;
		}

		int weaponIndex = SaveManager.Instance.state.activeWeapon;

		switch (weaponIndex) {
		case PlayerItems.SHURIKEN_ID:
		case PlayerItems.KUNAI_ID:
		case PlayerItems.SANBAN_SHAKEN_ID:
		case PlayerItems.CYCLONE_SHURIKEN_ID:
		case PlayerItems.HATCHET_ID:
		case PlayerItems.BATTLE_AXE_ID:
		case PlayerItems.SAI_ID:
		case PlayerItems.KAMA_ID:
		case PlayerItems.SPEAR_ID:
		case PlayerItems.KATANA_ID:
		default:
			// Thrown and melee weapons, and any unlisted id, go to the right hand. A second copy
			// is created only when the saved double-shoot flag for this id is 1.
			mainWeapon = Instantiate (availableWeapons [weaponIndex * 2]);
			mainWeapon.transform.SetParent (rightHandBone.transform, false);

			if (SaveManager.Instance.state.activeWeaponsDoubleShoot [weaponIndex] == 1) {
				secondaryWeapon = Instantiate (availableWeapons [weaponIndex * 2 + 1]);
				// The spear's second piece shares the right hand; every other paired weapon puts
				// its second piece in the left hand.
				if (weaponIndex != PlayerItems.SPEAR_ID) {
					secondaryWeapon.transform.SetParent (leftHandBone.transform, false);
				} else {
					secondaryWeapon.transform.SetParent (rightHandBone.transform, false);
				}
				weaponRends = new SpriteRenderer[2] { mainWeapon.GetComponent<SpriteRenderer> (), secondaryWeapon.GetComponent<SpriteRenderer> () };
			} else {
				weaponRends = new SpriteRenderer[1] { mainWeapon.GetComponent<SpriteRenderer> () };
			}
			break;
		case PlayerItems.WOODEN_BOW_ID:
		case PlayerItems.LONGBOW_ID:
		case PlayerItems.STEEL_BOW_ID:
		case PlayerItems.CROSSBOW_ID:
			// Bows sit in the left hand with the quiver on the spine bone. The quiver's renderer
			// is tracked as a weapon, so fading and hiding affect it too.
			mainWeapon = Instantiate (availableWeapons [weaponIndex * 2]);
			mainWeapon.transform.SetParent (leftHandBone.transform, false);

			quiver = Instantiate (availableWeapons [weaponIndex * 2 + 1]);
			quiver.transform.SetParent (spineBone.transform, false);

			if (weaponIndex == PlayerItems.WOODEN_BOW_ID) {
				mainWeaponShootingSprites = woodenBowSprites;
			} else if (weaponIndex == PlayerItems.LONGBOW_ID) {
				mainWeaponShootingSprites = longbowSprites;
			} else if (weaponIndex == PlayerItems.STEEL_BOW_ID) {
				mainWeaponShootingSprites = steelBowSprites;
			} else if (weaponIndex == PlayerItems.CROSSBOW_ID) {
				mainWeaponShootingSprites = crossbowSprites;
			}

			weaponRends = new SpriteRenderer[2] { mainWeapon.GetComponent<SpriteRenderer> (), quiver.GetComponent<SpriteRenderer> () };
			break;
		}
	}

	//---------------------------------------------------------------------------------------------
	public void SetPlayerAlpha (float alpha) {
		// Only the alpha channel changes; each renderer keeps its own RGB.
		for (int i = 0; i < activeSkin.Length; i++) {
			Color alphaColor = activeSkin[i].color;
			alphaColor.a = alpha;
			activeSkin [i].color = alphaColor;
		}

		for (int i = 0; i < activeArmor.Length; i++) {
			Color alphaColor = activeArmor[i].color;
			alphaColor.a = alpha;
			activeArmor [i].color = alphaColor;
		}

		// otherArmorRends is null unless samurai armor is on, and weaponRends is null until
		// SetWeapon has run, hence the checks.
		if (otherArmorRends != null) {
			for (int i = 0; i < otherArmorRends.Length; i++) {
				Color alphaColor = otherArmorRends [i].color;
				alphaColor.a = alpha;
				otherArmorRends [i].color = alphaColor;
			}
		}

		if (weaponRends != null) {
			for (int i = 0; i < weaponRends.Length; i++) {
				Color alphaColor = weaponRends [i].color;
				alphaColor.a = alpha;
				weaponRends [i].color = alphaColor;
			}
		}
	}

	//---------------------------------------------------------------------------------------------
	public void SetPlayerColor(Color newColor) {
		// newColor is a struct parameter, so overwriting its alpha affects only this call. Each
		// renderer gets the new RGB with its current alpha, the mirror image of SetPlayerAlpha.
		for (int i = 0; i < activeSkin.Length; i++) {
			newColor.a = activeSkin [i].color.a;
			activeSkin [i].color = newColor;
		}

		for (int i = 0; i < activeArmor.Length; i++) {
			newColor.a = activeArmor [i].color.a;
			activeArmor [i].color = newColor;
		}

		if (otherArmorRends != null) {
			for (int i = 0; i < otherArmorRends.Length; i++) {
				newColor.a = otherArmorRends [i].color.a;
				otherArmorRends [i].color = newColor;
			}
		}

		if (weaponRends != null) {
			for (int i = 0; i < weaponRends.Length; i++) {
				newColor.a = weaponRends [i].color.a;
				weaponRends [i].color = newColor;
			}
		}
	}

	//---------------------------------------------------------------------------------------------
	public void EnableWeapons( bool enable) {
		// Hides or shows whole weapon objects, which for a bow includes the quiver.
		if (weaponRends != null) {
			for (int i = 0; i < weaponRends.Length; i++) {
				weaponRends[i].gameObject.SetActive (enable);
			}
		}
	}

	//-----------------------------------------------------------------------------------------------
	public void SetPlayerExplosionEffectColor(int skinIndex) {
		// Only the particle start color of the object returned for 38 is changed; it is not
		// activated or positioned here.
		GameObject pooledObject = ObjectPoolerScript.current.GetPooledObject(38);
		ParticleSystem ps = pooledObject.GetComponent<ParticleSystem>();
		// The main module is a handle onto the particle system, so setting startColor on this
		// local copy changes the system itself.
		ParticleSystem.MainModule main = ps.main;

		// Unknown ids fall back to red, matching the default in SetSkin.
		switch (skinIndex) {
		case PlayerItems.RED_SKIN_ID:
		default:
			main.startColor = playerExplosionColors [0];
			break;
		case PlayerItems.BLACK_SKIN_ID:
			main.startColor = playerExplosionColors [1];
			break;
		case PlayerItems.WHITE_SKIN_ID:
			main.startColor = playerExplosionColors [2];
			break;
		case PlayerItems.BLUE_SKIN_ID:
			main.startColor = playerExplosionColors [3];
			break;
		case PlayerItems.GREEN_SKIN_ID:
			main.startColor = playerExplosionColors [4];
			break;
		case PlayerItems.ORANGE_SKIN_ID:
			main.startColor = playerExplosionColors [5];
			break;
		case PlayerItems.PURPLE_SKIN_ID:
			main.startColor = playerExplosionColors [6];
			break;
		case PlayerItems.YELLOW_SKIN_ID:
			main.startColor = playerExplosionColors [7];
			break;
		}
	}
}
