/*
 * While the left mouse button is held, turns this object about the Z axis toward the cursor; Flip
 * toggles a facing flag when the cursor crosses to the other side, and that flag sets the sign of
 * the angle.
 */
using UnityEngine;



public class MouseLook : MonoBehaviour
{

    private bool flip;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            var pos = Camera.main.WorldToScreenPoint(transform.position);

            // Mirroring the offset when the cursor is on the left keeps its X non-negative, so the
            // angle stays within -90 to 90 degrees.
            var target = Input.mousePosition.x > pos.x
                             ? Input.mousePosition - pos
                             : pos - Input.mousePosition;


            Flip();

            var angle = Mathf.Atan2(target.y, target.x) * Mathf.Rad2Deg;

            transform.rotation = Quaternion.AngleAxis((flip ? 1 : -1) * angle, Vector3.forward);


        }
    }

    private void Flip()
    {
        if (flip)
        {
            if (Input.mousePosition.x < Camera.main.WorldToScreenPoint(transform.position).x)
            {
                flip = !flip;
            }
        }
        else
        {
            if (Input.mousePosition.x > Camera.main.WorldToScreenPoint(transform.position).x)
            {
                flip = !flip;
            }
        }
    }
}
