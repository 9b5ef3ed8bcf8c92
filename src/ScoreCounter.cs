using UnityEngine;

public class ScoreCounter : MonoBehaviour {

    public PlayerController player;
    public GameController gameController;
    Transform myTransform;
    int totalDistance;

    void Start() {
        myTransform = transform;
    }
    
    /// <summary>
    /// Score counts tenths of a world unit, e.g. 1.5 units scores 15.
    /// </summary>
    void Update () {
        // calculate distance covered
        int distance = (int) ((myTransform.position.x + player.totalDistanceShift) / 0.1f);
        // update the score only if the player is in a better position
        if (distance > totalDistance) {
            // The best only grows, so moving back never lowers the score.
            totalDistance = distance;
            gameController.UpdateScore(totalDistance);
        }
    }
}
