/*
 * Vehicle control. The seated Driver's moveVector turns the vehicle around, and SetSpeed either
 * spins every motor wheel up or lets it slow down. While there is no driver, the vehicle is
 * wrecked or its TransportVehicle is not in process, FixedUpdate keeps braking. Hitting a layer-8
 * collider ejects the driver and deals a fixed hit to TransportDammage.
 */
using UnityEngine;
using System.Linq;

public class DriveController : MonoBehaviour
{

    public float Acceleration = 100;
    public float Break = 0.5f;
    public float TimeToSpent = 20;

    public float MaxSpeed = 30f;

    public WheelJoint2D[] MotorWheels;

    public Vector2 SeatPlace;

    /// <summary>
    /// Starts false; Move pushes positive motor speed while it is true.
    /// </summary>
    bool flipRight;

    TransportDammage _dammage;

    public PlayerControl Driver;

    TransportVehicle _container;

    // Use this for initialization
    void Start()
    {
        _dammage = GetComponent<TransportDammage>();
        _container = GetComponentInChildren<TransportVehicle>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!Driver || _dammage.HitPoints <= 0 || !_container.IsInProcess)
        {
            return;
        }

        // A dead driver is made to leave through Ride, and control stops for this frame.
        if (Driver.HitPoints <= 0)
        {
            Driver.Ride();
            return;
        }

        if (Driver.moveVector.x < 0 && !flipRight)
        {
            Flip();
        }
        else if (Driver.moveVector.x > 0 && flipRight)
        {
            Flip();
        }

    }


    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.layer == 8)
        {
            if (Driver)
            {
                Driver.Ride();
            }
            Driver = null;
            // Attack 2.1 goes through TransportDammage's armor check.
            _dammage.TakeDammage(1F, 1F, 2.1F, new Vector2());
        }
    }

    void FixedUpdate()
    {
        if (!Driver || _dammage.HitPoints <= 0 || !_container.IsInProcess)
        {
            Braike();
            return;
        }

        if (Driver.moveVector.x < 0 && !flipRight)
        {
            Flip();
        }
        else if (Driver.moveVector.x > 0 && flipRight)
        {
            Flip();
        }

    }


    public void SetSpeed(float speed)
    {
        // Dead zone of 0.05. The sign of speed is ignored, because direction comes from facing.
        if (System.Math.Abs(speed) > 0.05f)
        {
            Move();
        }
        else
        {
            Braike();
        }
    }

    void Braike()
    {
        foreach (var wheel in MotorWheels)
        {
            var motor = wheel.motor;
            // Each call removes a third of the motor speed (90, 60, 40, ...), so it shrinks toward
            // zero.
            motor.motorSpeed -= motor.motorSpeed / 3;
            wheel.motor = motor;
        }
    }

    void Move()
    {
        float speed = Acceleration * (flipRight ? 1 : -1);

        foreach (var wheel in MotorWheels)
        {
            var motor = wheel.motor;

            // Speed rises only while its magnitude is under MaxSpeed, so one step can pass it:
            // from 0 with the defaults it goes straight to 100 or -100.
            if (System.Math.Abs(motor.motorSpeed) < MaxSpeed)
            {
                motor.motorSpeed += speed;
            }

            wheel.motor = motor;
            print(speed);
        }
    }





    public void Flip()
    {
        flipRight = !flipRight;
        Vector3 theScale = transform.localScale;
        theScale.x *= -1;
        transform.localScale = theScale;

        // Connected wheel bodies get the same x scale as the chassis.
        foreach (var body in GetComponents<WheelJoint2D>().Select(c => c.connectedBody))
        {
            var localScale = body.transform.localScale;
            localScale.x = theScale.x;
            body.transform.localScale = localScale;
        }

        Light light = GetComponentInChildren<Light>();

        if (light)
        {
            // Light is turned to 90 or -90 degrees about y, following the sign of the x scale.
            light.transform.localEulerAngles = new Vector3(0, theScale.x * 90, 0);
        }
    }
}
