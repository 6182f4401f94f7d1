/*
 * Places this object once, on wake, at a point on a circle about the origin whose radius is drawn
 * near the inspector value.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    float mineX;
    float mineY;
    public float radius;
    void Awake()
    {
        // With a radius of 5, this picks a value from 4 to 6.
        radius = UnityEngine.Random.Range(radius-1, radius+1);
        GetRandomPointsOnCircle();
        this.transform.position = new Vector3(mineX, mineY, 0);
    }
    void GetRandomPointsOnCircle()
    {
        float theta = UnityEngine.Random.Range(0f, 360f);
        mineX = radius * Mathf.Cos(theta);
        mineY = radius * Mathf.Sin(theta);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
