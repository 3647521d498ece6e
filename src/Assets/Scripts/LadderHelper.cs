/*
 * A trigger that switches colliders for objects on layer 19 as they enter or leave. It sets the
 * EdgeCollider2D on the object's parent to UseStairs and the BoxCollider2D under the parent's
 * second child to the opposite value.
 */
using UnityEngine;

public class LadderHelper : MonoBehaviour {

    public bool UseStairs = true;

    void Start () 
    {
	
	}
	
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        SwitchLadder(other, true && UseStairs);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        SwitchLadder(other, true && UseStairs);
    }

    private void SwitchLadder(Collider2D other, bool on)
    {
        // Only colliders on layer 19 are affected. Everything else passing through the trigger is
        // ignored.
        if (other.gameObject.layer == 19)
        {
            other.gameObject.GetComponentInParent<EdgeCollider2D>().enabled = UseStairs;
            Debug.Log(other.gameObject.GetComponentInParent<EdgeCollider2D>().enabled);
            // Requires the parent to have at least two children, with a BoxCollider2D in the
            // second.
            other.transform.parent.GetChild(1).GetComponentInChildren<BoxCollider2D>().enabled = !UseStairs;
        }
    }
}
