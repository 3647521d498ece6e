/*
 * Eases the camera toward its target: the target's offset from the viewport centre gives a
 * destination reached by SmoothDamp over about dampTime seconds, and the camera's Y is then kept
 * at least equal to the main camera's orthographicSize.
 */
using UnityEngine;

public class SmoothCamera2D : MonoBehaviour
{

    public Transform target;
    public float dampTime = 0.15f;
    /// <summary>
    /// Carries SmoothDamp's velocity from one frame to the next.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (target)
        {
            Vector3 point = GetComponent<Camera>().WorldToViewportPoint(target.position);
            Vector3 delta = target.position - GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0.5f, 0.5f, point.z));
            Vector3 destination = transform.position + delta;
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);

            if (transform.position.y < Camera.main.orthographicSize)
            {
                transform.position = new Vector3(transform.position.x, Camera.main.orthographicSize, transform.position.z);
            }
            
        }
    }


}
