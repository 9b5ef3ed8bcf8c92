// The player's body that PlayerAppearance dresses (menu, tutorial and game players): the Doe bones, the skin and
// armor renderers, the weapon prefabs (two per weapon id) and blank sprites for every skin, armor and bow.
using UnityEngine;

namespace Host
{
	public static class PlayerRig
	{
		public static PlayerAppearance Build(GameObject player)
		{
			Transform doe = Make.Obj("Doe", player.transform).transform;
			Transform head = Make.Obj("Head Bone", doe, 0f, 0.5f).transform;
			Transform spine = Make.Obj("Spine Bone", doe).transform;
			Transform leftHand = Make.Obj("Left Hand Bone", doe, -0.3f, 0f).transform;
			Transform rightHand = Make.Obj("Right Hand Bone", doe, 0.3f, 0f).transform;
			Transform leftLeg = Make.Obj("Left Leg Bone", doe, -0.15f, -0.5f).transform;
			Transform rightLeg = Make.Obj("Right Leg Bone", doe, 0.15f, -0.5f).transform;
			Make.Add<SpriteRenderer>("Horn", head);
			Make.Add<SpriteRenderer>("Headband1", head);
			Make.Add<SpriteRenderer>("Headband2", head);

			PlayerAppearance appearance = player.AddComponent<PlayerAppearance>();
			Transform[] skinParts = { head, spine, leftHand, rightHand, leftLeg, rightLeg };
			appearance.activeSkin = new SpriteRenderer[skinParts.Length];
			for (int i = 0; i < skinParts.Length; i++) appearance.activeSkin[i] = skinParts[i].gameObject.AddComponent<SpriteRenderer>();
			appearance.activeArmor = new SpriteRenderer[] { Make.Add<SpriteRenderer>("Chest Armor", spine), Make.Add<SpriteRenderer>("Hip Armor", spine) };

			// Skin arrays: one sprite per skin renderer; armor arrays: six, as armorSamurai's limb pieces use 2-5.
			appearance.skinRed = Make.Sprites("Skin Red", 6);
			appearance.skinBlack = Make.Sprites("Skin Black", 6);
			appearance.skinWhite = Make.Sprites("Skin White", 6);
			appearance.skinBlue = Make.Sprites("Skin Blue", 6);
			appearance.skinGreen = Make.Sprites("Skin Green", 6);
			appearance.skinOrange = Make.Sprites("Skin Orange", 6);
			appearance.skinPurple = Make.Sprites("Skin Purple", 6);
			appearance.skinYellow = Make.Sprites("Skin Yellow", 6);
			appearance.armorNinjaBlack = Make.Sprites("Armor Black", 6);
			appearance.armorNinjaWhite = Make.Sprites("Armor White", 6);
			appearance.armorNinjaGrey = Make.Sprites("Armor Grey", 6);
			appearance.armorNinjaSteelBlue = Make.Sprites("Armor Steel Blue", 6);
			appearance.armorNinjaCyan = Make.Sprites("Armor Cyan", 6);
			appearance.armorNinjaRed = Make.Sprites("Armor Red", 6);
			appearance.armorSamurai = Make.Sprites("Armor Samurai", 6);

			string[] limbs = { "Left Hand Armor", "Right Hand Armor", "Left Leg Armor", "Right Leg Armor" };
			appearance.otherArmor = new GameObject[4];
			for (int i = 0; i < 4; i++) appearance.otherArmor[i] = SpritePrefab(limbs[i]);

			// Weapon id n: main weapon at 2n, its pair (or a bow's quiver) at 2n+1.
			string[] names = new ShopData().weaponNames;
			appearance.availableWeapons = new GameObject[names.Length * 2];
			for (int i = 0; i < appearance.availableWeapons.Length; i++)
			{
				int id = i / 2;
				appearance.availableWeapons[i] = SpritePrefab(i % 2 == 0 ? names[id] : id >= 8 && id <= 11 ? "Quiver" : names[id] + " 2");
			}
			appearance.woodenBowSprites = Make.Sprites("Wooden Bow", 2);
			appearance.longbowSprites = Make.Sprites("Longbow", 2);
			appearance.steelBowSprites = Make.Sprites("Steel Bow", 2);
			appearance.crossbowSprites = Make.Sprites("Crossbow", 2);
			return appearance;
		}

		static GameObject SpritePrefab(string name)
		{
			return Engine.Prefab(Make.Add<SpriteRenderer>(name).gameObject);
		}
	}
}
