/*
 * Decides what a ball does on its first handled contact: it sticks to the main body, merges with a
 * ball of equal value, or is destroyed with a ball of different value. Each outcome asks
 * InstManager for the next ball, refreshes effects through manager where it applies and rewrites
 * the save file. Ball values live in object names, which must parse as integers.
 */
using UnityEngine;

public class collsionHandler : MonoBehaviour
{
    public manager mn;
    public InstManager inst;
    public GameObject effect;
    public bool act;

    /// <summary>
    /// Both references come from the object tagged manager, so one must exist before any ball
    /// wakes.
    /// </summary>
    void Awake()
    {
        act = true;
        mn = GameObject.FindGameObjectWithTag("manager").GetComponent<manager>();
        inst = GameObject.FindGameObjectWithTag("manager").GetComponent<InstManager>();
    }
    void OnCollisionEnter(Collision collision)
    {
        // act is cleared once a ball sticks, and loaded balls start with it false, so settled
        // balls ignore later contacts.
        if (act)
        {
            if (collision.gameObject.tag == "main")
            {
                // Retagging to ball puts this one into the Save and SetEffect lookups.
                gameObject.tag = "ball";
                act = false;
                mn.SetMainRadius();
                mn.SetEffect();
                GetComponent<FlyToTarget>().t = false;
                GetComponent<TrailRenderer>().time = Random.Range(0.2f, 0.3f);
                transform.parent = collision.gameObject.transform;


                // roll spans 0 to 9, so a 2 spawns with a 20% chance and a 1 otherwise.
                int roll = Random.Range(0, 10);
                if (roll < 2)
                {
                    inst.instObj(2);
                }
                else
                {
                    inst.instObj(1);
                }

                gameObject.GetComponent<collsionHandler>().enabled = false;
                loadManager.Save();
            }
            if (collision.gameObject.name == gameObject.name)
            {
                print("same");
                

                // Untagged, so Save below no longer finds the stuck ball that Destroy only removes
                // at the end of the frame.
                collision.gameObject.tag = "Untagged";
                Destroy(collision.gameObject);
                // Two balls named 4 give 8.
                int merged = int.Parse(gameObject.name) + int.Parse(gameObject.name);
                print(merged);
                inst.instObj(merged);
                Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so this renderer can still be
                // read.
                AddEffect(GetComponent<Renderer>().material.color);
                loadManager.Save();
            }
            if (collision.gameObject.tag != "main" && collision.gameObject.name != gameObject.name)
            {
                int roll = Random.Range(0, 10);
                if (roll < 5)
                {
                    inst.instObj(2);
                }
                else
                {
                    inst.instObj(1);
                }

                AddEffect((GetComponent<Renderer>().material.color + collision.gameObject.GetComponent<Renderer>().material.color)/2f);
                collision.gameObject.tag = "Untagged";
                Destroy(collision.gameObject);
                Destroy(gameObject);
                loadManager.Save();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    void AddEffect(Color col)
    {
        GameObject ef = Instantiate(effect);
        ParticleSystem particleSystem = ef.GetComponent<ParticleSystem>();
        particleSystem.startColor = col;
        ef.SetActive(true);
    }
}
