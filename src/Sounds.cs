/// <summary>
/// Named sound ids (AudioController.soundClips indexes).
/// </summary>
public static class Sounds
{
    public const int FireBall = 16;
}
