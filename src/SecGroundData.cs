using UnityEngine;

/// <summary>
/// A secondary ground in GroundGenerator.activeSecGrounds: its id (SecGroundIds), its transform
/// and, for a teleport or swipe-vertical ground, its script.
/// </summary>
public class SecGroundData
{
    private int id;
    private Transform ground;
    private GroundTeleport teleport;
    private GroundSwipeVertical swipeVertical;

    public SecGroundData(int id, Transform ground, GroundTeleport teleport, GroundSwipeVertical swipeVertical)
    {
        this.id = id;
        this.ground = ground;
        this.teleport = teleport;
        this.swipeVertical = swipeVertical;
    }

    public int GetGroundId()
    {
        return id;
    }

    public Transform GetGround()
    {
        return ground;
    }

    public GroundTeleport GetGroundTeleport()
    {
        return teleport;
    }

    public GroundSwipeVertical GetGroundSwipeVertical()
    {
        return swipeVertical;
    }
}
