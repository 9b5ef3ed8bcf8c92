/*
 * Waits for this effect's particles to die, then swaps itself for pooled object objectId at the
 * same position and parent; an active dragon or lightning-bird power-up removes it without
 * spawning.
 */
using UnityEngine;

public class PSSpawnEffect : MonoBehaviour 
{
    private PlayerController player;
    public int objectId;
    private ParticleSystem ps;

    void OnEnable()
    {
        if (player == null) player = GameObject.FindWithTag("Player").GetComponent<PlayerController>();
        if (ps == null) ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        // The effect does nothing, not even the power-up check, until the pooler reports loading
        // done.
        if (!ObjectPoolerScript.current.loadingObjectsDone) return;

        if (player.powerUps.dragonIsActive || player.powerUps.lightningBirdIsActive)
        {
            gameObject.SetActive(false);
        } 
        else if (!ps.IsAlive())
        {
            var obj = ObjectPoolerScript.current.GetPooledObject(objectId);
            obj.transform.position = transform.position;
            obj.transform.parent = transform.parent;
            obj.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
