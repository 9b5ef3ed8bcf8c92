/// <summary>
/// Named sound ids (AudioController.soundClips indexes) of single enemies.
/// </summary>
public static class AudioArrayInventory
{
    public const int SkyriderFireballThrow = 17;
}
