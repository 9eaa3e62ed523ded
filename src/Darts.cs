/*
 * Flies a spinning dart toward the point held in Move.x and Move.y, with y mirrored when the
 * object starts rotated, and on touching a Box1 or Box2 collider either destroys the box with
 * particle and line effects when FollowNinja.status is 3, or turns back horizontally and removes
 * itself.
 */
using UnityEngine;

public class Darts : MonoBehaviour {

    public float speed;
    public float angleRotate;

    public GameObject darts;
    public GameObject particle;
    public GameObject destroyLine;
    private Vector3 pos;

	// Use this for initialization
	void Start () {
        // This reads the z component of the rotation quaternion, not an angle, so it is zero for
        // any rotation without a z axis part.
        if (transform.rotation.z == 0)
        {
            pos = new Vector3(Move.x, Move.y, 0);
            pos -= transform.position;
        }
        else
        {
            pos = new Vector3(Move.x, -Move.y, 0);
            Quaternion rotation = transform.rotation;
            rotation.z = 0;
            transform.rotation = rotation;
            pos -= transform.position;
        }
	}
	
    void FixedUpdate()
    {
        // Normalizing pos makes speed alone set the distance per second, whatever the distance to
        // the target.
        transform.Translate(pos.normalized * speed * Time.fixedDeltaTime);
        darts.transform.Rotate(0, 0, angleRotate);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Box1" || other.tag == "Box2")
        {
            if (FollowNinja.status == 3)
            {
                speed = 0;
                angleRotate = 0;
                GameObject newParticle = Instantiate(particle, other.gameObject.transform.position, new Quaternion()) as GameObject;
                GameObject newDestroyLine = Instantiate(destroyLine, other.gameObject.transform.parent.position, new Quaternion()) as GameObject;
                Destroy(other.gameObject);
                Destroy(gameObject, 0.2f);
                Destroy(newParticle, 1);
                Destroy(newDestroyLine, 1);
            }
            else
            {
                // Flipping x sends the dart back horizontally for the 0.2 seconds before it is
                // destroyed.
                pos.x = -pos.x;
                Destroy(gameObject, 0.2f);
            }
        }
    }
}
