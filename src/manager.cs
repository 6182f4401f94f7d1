/*
 * Handles scene setup and the highest-value indicator. On wake it restores saved balls before
 * computing effects, so the indicator reflects the loaded state; on start it jitters the main
 * body's collider radius, which collsionHandler also does each time a ball sticks. Object is the
 * name-and-position record that loadManager writes and reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class manager : MonoBehaviour
{
    public GameObject main;
    public GameObject[] effectList;
    public GameObject pEffect;
    void Awake()
    {
        loadManager.Load();
        SetEffect();
    }

    // Use this for initialization
    void Start()
    {
        SetMainRadius();
    }
    public void SetMainRadius()
    {
        // Float Range includes both ends, so the radius stays within 3.55 to 3.6.
        main.GetComponent<CapsuleCollider>().radius = UnityEngine.Random.Range(3.55f,3.6f);
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Toggles the indicator of the highest value held; an active one is switched off rather than
    /// kept.
    /// </summary>
    public void SetEffect()
    {

        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");

        int top = 0;
        // With no balls, top stays 0 and nothing toggles.
        for (int i = 0; i < balls.Length; i++) { top = Math.Max(top, int.Parse(balls[i].name)); }
        int highest = 0;
        for (int i = 0; i < balls.Length; i++)
        {
            // Names 1, 4, 2 give top 4, and the indicator named 4 toggles when the running maximum
            // reaches it; because the test is strict, only the first ball holding the top value
            // triggers it.
            if (int.Parse(balls[i].name) > highest)
            {
                highest = int.Parse(balls[i].name);
                for (int t = 0; t < effectList.Length; t++)
                {
                    if (effectList[t].name == balls[i].name && highest == top)
                    {
                        if (effectList[t].active==false)
                        {
                            effectList[t].SetActive(true);
                            pEffect.SetActive(true);
                            pEffect.GetComponent<ParticleSystem>().startColor = effectList[t].GetComponent<RawImage>().color;
                        }
                        else
                        {
                            effectList[t].SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
[System.Serializable]
public class Object
{
    public string name;
    public float x;
    public float y;
    public float z;
    /// <summary>
    /// Captures world position, not local, even for balls parented to main.
    /// </summary>
    public Object(GameObject objToSave)
    {
        name = objToSave.name;
        x = objToSave.transform.position.x;
        y = objToSave.transform.position.y;
        z = objToSave.transform.position.z;
    }
    public Object(string name, float x, float y, float z)
    {
        this.name = name;
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
