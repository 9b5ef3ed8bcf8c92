/// <summary>
/// Pool ids of the secondary grounds, as the ground scripts pass them to SecGroundData.
/// </summary>
public enum SecGroundIds
{
    GroundTeleport = 8,
    GroundSwipeHorizontal = 9,
    GroundSwipeVertical = 17,
    GroundSquareCircle = 18,
    GroundTimer = 19
}
