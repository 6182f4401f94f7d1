/*
 * Spins this object about its Z axis: each physics step eases the direction factor z toward target
 * by changeSpeed, then turns it by fixedDeltaTime × speed × z degrees.
 */
using UnityEngine;

public class RotateOnAngle : MonoBehaviour
{
    public float speed;
    public float z;
    public float target;
    public float changeSpeed;
    bool rotating=true;
    void Start()
    {
        Rotate();
    }
    public void Rotate()
    {
        transform.Rotate(new Vector3(0, 0,Time.fixedDeltaTime * speed * z));
    }
    public void SetAngle()
    {
        speed = 70;
    }
    public void LeftRotation()
    {
        z = 1;
    }
    public void changeRotation()
    {
        // Any target other than 1, including 0, becomes 1; only 1 becomes -1.
        if (target == 1) { target = -1; } else { target = 1; }
        
    }
    public void RightRotation()
    {
        z = -1;
    }
    void FixedUpdate()
    {

        // z stops at target, even where changeSpeed does not divide the gap evenly.
        if (target > z)
        {
            // From z = -1 to target 1 with changeSpeed 0.5, this takes four steps.
            z = Mathf.Min(z + changeSpeed, target);
        }
        if (target < z)
        {
            z = Mathf.Max(z - changeSpeed, target);
        }
        Rotate();
    }
}
