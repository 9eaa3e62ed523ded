/*
 * Each physics step moves the object along its local up axis by speed per second, destroys it once
 * beyond y 6 or -6, and retags touched "Go" colliders as "Line".
 */
using UnityEngine;

public class ColliderGo : MonoBehaviour {

    public float speed;

	// Use this for initialization
	void Start () {
	
	}
	
    void FixedUpdate()
    {
        transform.Translate(Vector3.up * Time.fixedDeltaTime * speed);
        if (transform.position.y > 6 || transform.position.y < -6)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Go")
        {
            other.tag = "Line";
        }
    }
}
