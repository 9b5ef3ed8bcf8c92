/*
 * Spins the object about z, starting from zero on each enable, via its Rigidbody2D if present,
 * else its transform.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
    public float speed;
    private Rigidbody2D rb;
    private Transform myTransform;

    void OnEnable()
    {
        if (rb == null) rb = GetComponent<Rigidbody2D>();
        if (myTransform == null) myTransform = transform;
        myTransform.rotation = Quaternion.Euler(0, 0, 0);
    }

    void Update() 
    {
        if (rb == null)
        {
            myTransform.Rotate(Vector3.forward * speed * Time.deltaTime);
        }
            
    }

    void FixedUpdate()
    {
        if (rb != null)
        {
            // Adds speed degrees each physics step, not scaled by time, unlike the per-second
            // transform path.
            rb.MoveRotation(rb.rotation + speed);
        }
    }
}
