using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Spawns balls by prefab name and throttles spawning.
/// </summary>
public class InstManager : MonoBehaviour
{
    public GameObject[] ballsList;
    public bool ready = true;
    void Start()
    {
    }
    /// <summary>
    /// Spawns a copy of the prefab whose name is the given number; if none matches, nothing spawns.
    /// </summary>
    public void instObj(int number)
    {
        // While false, requests are dropped for 0.1 s, so two collisions in one burst spawn only
        // one ball.
        if (ready)
        {
            print("instantiating..");
            string ballName = number.ToString();
            for (int x = 0; x < ballsList.Length; x++)
            {
                if (ballsList[x].name == ballName)
                {
                    GameObject obj = Instantiate(ballsList[x]);
                    // Instantiate appends "(Clone)"; restoring the name keeps merge matching and
                    // int.Parse working.
                    obj.name = ballsList[x].name;
                    obj.SetActive(true);
                    ready = false;
                    StartCoroutine("wait", 0.1f);
                }
            }
        }
    }
    IEnumerator wait(float time)
    {
        yield return new WaitForSeconds(time);
        ready = true;
    }
    public void InstOnStart(string name,Vector3 pos)
    {
        print("sasat");
    }
    // Update is called once per frame
    void Update()
    {

    }
}
