/*
 * A projectile that hits an object with a Dammage component on itself or a parent deals damage
 * scaled by its squared speed and mass, then destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
    public float Dammage = 0.1f;
    public float InjectDammage = 0.01f;
    public float Attack = 5;
	void Start () {
	    
	}

    void OnCollisionEnter2D(Collision2D coll)
    {
        var victim = coll.gameObject.GetComponent<Dammage>() ? coll.gameObject.GetComponent<Dammage>() : coll.gameObject.GetComponentInParent<Dammage>();
        if (victim)
        {
            // Taking the square root and then squaring again leaves just vx² + vy².
            var squaredSpeed = Mathf.Pow(Mathf.Sqrt(Mathf.Pow(GetComponent<Rigidbody2D>().velocity.x, 2) + Mathf.Pow(GetComponent<Rigidbody2D>().velocity.y, 2)), 2);
            // Speed 10, mass 0.01 and Dammage 0.1 give 100 × 0.01 × 0.1 = 0.1, clamped between 0.1
            // and 1 + 1 = 2.
            float dammage = Mathf.Clamp(squaredSpeed * GetComponent<Rigidbody2D>().mass * Dammage, Dammage, 1 + squaredSpeed * GetComponent<Rigidbody2D>().mass);
            victim.TakeDammage(dammage, InjectDammage, Attack, transform.position - coll.contacts[0].otherCollider.gameObject.transform.position);
            // The bullet is removed only when it hit a damageable object.
            Destroy(gameObject);
        }
    }
}
