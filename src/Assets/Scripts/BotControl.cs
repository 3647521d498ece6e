/*
 * Moves a bot along x toward an optional waypoint, turns its sprite to face the way it travels,
 * and drains its hit points every physics step by the Bleeding value of the sibling Dammage
 * component. Other scripts steer it through MoveForward, Stop and TurnTo. Update calls Move only
 * while a waypoint is set, and Move clears the waypoint once the bot arrives. A fifteen-second
 * check negates any waypoint that has not changed since the previous check. At zero hit points the
 * object is queued for destruction 120 seconds later.
 */
using UnityEngine;

public class BotControl : MonoBehaviour
{

    /// <summary>
    /// Target x position in world units; null means the bot stands still.
    /// </summary>
    float? waypoint;

    public float Speed = 0.1f;
    public bool IsMove;
    Animator animator;

    public float HitPoints = 10;

    Dammage dammage;

    bool flipRight = true;

    void Start()
    {
        animator = GetComponent<Animator>();
        dammage = GetComponent<Dammage>();
        // Lowers Speed by a random amount from 0 to 0.3, so bots that share the default start out
        // with different speeds.
        Speed -= Random.Range(0F, 0.3F);
        animator.SetFloat("Speed", 0f);
        animator.SetFloat("HitPoint", HitPoints);
        IsMove = false;
        waypoint = null;
    }


    /// <summary>
    /// Waypoint as recorded at the previous periodic check; comparing against it detects a target
    /// that has not changed.
    /// </summary>
    float? lastWaypoint;
    private float _timeToWaypointCheck;

    float waypoinCheckTime = 15f;

    // Update is called once per frame
    void Update()
    {
        if (HitPoints > 0)
        {
            if (waypoint != null)
            {
                Move();
            }


            _timeToWaypointCheck += Time.deltaTime;
            if (_timeToWaypointCheck > waypoinCheckTime)
            {
                // If the waypoint is unchanged after 15 seconds, neither reached nor reassigned,
                // it is replaced by its negation: a stuck target at x = 12 becomes x = -12. A null
                // waypoint stays null.
                if (waypoint == lastWaypoint)
                {
                    waypoint = -waypoint;
                }
                lastWaypoint = waypoint;
                _timeToWaypointCheck = 0;
            }
        }

    }

    void Move()
    {

        // Arrival tolerance is 0.01 units; inside it the else branch idles the animator and clears
        // the waypoint.
        if (Mathf.Abs(waypoint.Value - transform.position.x) > 0.01F)
        {
            IsMove = true;

            int direction = waypoint >= transform.position.x ? 1 : -1;

            // Only the x velocity is set; the current y velocity is kept, so vertical motion is
            // left alone.
            GetComponent<Rigidbody2D>().velocity = new Vector2(direction * Speed, GetComponent<Rigidbody2D>().velocity.y);
            animator.SetFloat("Speed", Speed);

            // flipRight true is the state in which moving right triggers a flip, so moving left
            // needs it true and moving right needs it false; Flip runs only when they disagree.
            if (direction <= 0 && !flipRight)
            {
                Flip();
            }
            else if (direction > 0 && flipRight)
            {
                Flip();
            }
        }
        else
        {
            animator.SetFloat("Speed", 0f);
            IsMove = false;
            waypoint = null;
        }
    }

    public void TurnTo(Vector2 pos)
    {
        int direction = pos.x >= transform.position.x ? 1 : -1;

        if (direction <= 0 && !flipRight)
        {
            Flip();
        }
        else if (direction > 0 && flipRight)
        {
            Flip();
        }
    }

    void Flip()
    {
        // Negating the x scale mirrors the sprite together with its children.
        flipRight = !flipRight;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;

    }

    void FixedUpdate()
    {

        animator.SetFloat("HitPoint", HitPoints);
        if (HitPoints <= 0)
        {
            animator.SetFloat("Speed", 0);
            animator.SetBool("Gather", false);
            // Runs on every physics step while dead, and each call requests destruction 120
            // seconds out.
            Destroy(gameObject, 120);
        }
        else
        {
            // Bleeding is taken once per fixed step, so its cost depends on the physics rate: 0.01
            // at 50 steps per second removes 0.5 hit points per second.
            HitPoints -= dammage.Bleeding;
        }


    }

    public void MoveForward(int distance)
    {
        // Ignored while a waypoint is already set; the target is current x plus distance whichever
        // way the bot faces, so a negative distance sends it left.
        if (waypoint == null)
        {
            waypoint = transform.position.x + (flipRight ? distance : distance);
        }
    }

    public void Stop()
    {
        // Clears the target and idles the animation; the Rigidbody2D velocity is not reset here.
        waypoint = null;
        animator.SetFloat("Speed", 0);
    }
}
