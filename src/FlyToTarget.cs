/*
 * Moves this object toward a point mirrored through the origin in x and y, at a speed picked from
 * its name with random jitter. Start sets the speed (except for objects tagged "ball") and then
 * records the start position and mirrored target. Each physics step, the flags t, s and r drive
 * motion: t heads for target, s for startTarget, and r snaps back to the start.
 */
using UnityEngine;

public class FlyToTarget : MonoBehaviour {

    public Vector3 target;
    public Vector3 startTarget;
    public float speed;
    public Vector3 StartingPoint;
    public bool r;
    public bool t;
    public bool s;

    // Use this for initialization
    void Start () {
        if (this.gameObject.tag != "ball") 
        {
            SetSpeed();
        }
        SetStartingPoint();
    }
    public void SetStartingPoint()
    {
        StartingPoint = this.transform.position;
        // Only x and y are negated; for example, a start of (3, -2, 5) gives a target of (-3, 2,
        // 5).
        target = new Vector3((StartingPoint.x * -1), (StartingPoint.y * -1), StartingPoint.z);
    }
    public void ReturnToStartingPoint()
    {
        this.transform.position = StartingPoint;
    }
    public void SetSpeed()
    {
        if (this.gameObject.name == "1")
        {
            speed = 3.2f;
        }
        if (this.gameObject.name == "2")
        {
            speed = 2.9f;
        }
        if (this.gameObject.name == "4")
        {
            speed = 2.8f;
        }
        if (this.gameObject.name == "8")
        {
            speed = 2.7f;
        }
        if (this.gameObject.name == "16")
        {
            speed = 2.6f;
        }
        if (this.gameObject.name == "32")
        {
            speed = 2.5f;
        }
        if (this.gameObject.name == "64")
        {
            speed = 2.4f;
        }
        if (this.gameObject.name == "128")
        {
            speed = 2.3f;
        }
        if (this.gameObject.name == "256")
        {
            speed = 2.2f;
        }
        if (this.gameObject.name == "512")
        {
            speed = 2.1f;
        }
        if (this.gameObject.name == "1024")
        {
            speed = 2f;
        }
        if (this.gameObject.name == "2048")
        {
            speed = 1.9f;
        }
        // Names matching no branch keep the existing speed as the centre; "8" gives a range of 2.2
        // to 3.2.
        speed = Random.Range(speed - 0.5f, speed + 0.5f);
    }
    void FixedUpdate() {
        // Arrival is checked before moving, so t clears on the step after MoveTowards lands on
        // target.
        if (this.transform.position == target)
        {
            t = false;
        }
        if (this.transform.position == startTarget)
        {
            s = false;
        }
        if (t)
        {
            // Inside FixedUpdate, deltaTime is the fixed step: 2.5 × 0.02 gives 0.05 units per
            // step.
            float steps = speed * Time.deltaTime;
            this.transform.position = Vector3.MoveTowards(this.transform.position, target, steps);
        }

        // This runs after the t move, so while r is set the position is pinned to the start.
        if (r)
        {
            ReturnToStartingPoint();
        }

        if (s)
        {
            float steps = speed * Time.deltaTime;
            this.transform.position = Vector3.MoveTowards(this.transform.position, startTarget, steps);
        }
    }

}
