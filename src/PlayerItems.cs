/*
 * Defines integer ids for weapons, skins and armors as compile-time constants, in three separate
 * numbering sequences that each start at zero.
 */
using UnityEngine;
public class PlayerItems
{

    public const int SHURIKEN_ID = 0;
    public const int KUNAI_ID = 1;
    public const int SANBAN_SHAKEN_ID = 2;
    public const int CYCLONE_SHURIKEN_ID = 3;
    public const int HATCHET_ID = 4;
    public const int BATTLE_AXE_ID = 5;
    public const int SAI_ID = 6;
    public const int KAMA_ID = 7;
    public const int WOODEN_BOW_ID = 8;
    public const int LONGBOW_ID = 9;
    public const int STEEL_BOW_ID = 10;
    public const int CROSSBOW_ID = 11;
    public const int SPEAR_ID = 12;
    public const int KATANA_ID = 13;
    /// <summary>
    /// Skin ids restart at zero, so a skin id and a weapon id with the same value are distinct, and
    /// the category decides which set a number belongs to.
    /// </summary>
    public const int RED_SKIN_ID = 0;
    public const int BLACK_SKIN_ID = 1;
    public const int WHITE_SKIN_ID = 2;
    public const int BLUE_SKIN_ID = 3;
    public const int GREEN_SKIN_ID = 4;
    public const int ORANGE_SKIN_ID = 5;
    public const int PURPLE_SKIN_ID = 6;
    public const int YELLOW_SKIN_ID = 7;
    /// <summary>
    /// Armor ids also restart at zero: ids 0 to 5 are ninja variants and 6 is samurai.
    /// </summary>
    public const int NINJA_BLACK_ARMOR_ID = 0;
    public const int NINJA_RED_ARMOR_ID = 1;
    public const int NINJA_CYAN_ARMOR_ID = 2;
    public const int NINJA_STEEL_BLUE_ARMOR_ID = 3;
    public const int NINJA_GREY_ARMOR_ID = 4;
    public const int NINJA_WHITE_ARMOR_ID = 5;
    public const int SAMURAI_ARMOR_ID = 6;
}
