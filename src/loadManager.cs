/*
 * Stores settled balls in save.fdt under persistentDataPath and rebuilds them at startup. Save
 * writes a count, then each ball-tagged object's name and world x, y, z; Load reads the same
 * fields in the same order, so both must change together. Loaded balls are cloned from ballPrefab
 * templates, placed at the origin under main, and given their saved position as the FlyToTarget
 * startTarget.
 */
using UnityEngine;
using System;
using System.IO;

public class loadManager : MonoBehaviour
{
    InstManager inst=new InstManager();
    public static void Save()
    {
        print("saving...");
        // FileMode.Create truncates an existing file, so each save replaces the whole state; with
        // zero balls only a count of 0 is written.
        FileStream stream = new FileStream(Application.persistentDataPath + "/save.fdt", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(stream);

        print(Application.persistentDataPath);
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
        Object[] array = new Object[balls.Length];
        for(int x = 0; x<array.Length;x++){
            array[x]=new Object(balls[x]);
            print("Object name:" + array[x].name + " Position: x:" + array[x].x + " y:" + array[x].y + " z:" + array[x].z);
        }
            
        writer.Write(array.Length);
        for (int x = 0; x < array.Length; x++)
        {
            writer.Write(array[x].name);
            writer.Write(array[x].x);
            writer.Write(array[x].y);
            writer.Write(array[x].z);
        }
        writer.Close();
    }

    public static void Load()
    {
        // Templates are gathered before being deactivated, since tag lookups only return active
        // objects.
        GameObject[] balls = GameObject.FindGameObjectsWithTag("ballPrefab");
        for(int s = 0;s<balls.Length;s++){
            balls[s].SetActive(false);
        }
        if (File.Exists(Application.persistentDataPath + "/save.fdt"))
        {
            FileStream stream = new FileStream(Application.persistentDataPath + "/save.fdt", FileMode.Open);
            BinaryReader reader = new BinaryReader(stream);
            // A file shorter than its count claims makes BinaryReader throw at end of stream.
            int count = reader.ReadInt32();
            Object[] object_List = new Object[count];
            for (int x = 0; x < count; x++)
            {
                object_List[x] = new Object(reader.ReadString(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            }
            reader.Close();
            for (int x = 0; x < object_List.Length; x++)
            {
                print("Object name:" + object_List[x].name + " Position: x:" + object_List[x].x + " y:" + object_List[x].y + " z:" + object_List[x].z);
                string nm = object_List[x].name;
                print(nm);
                Vector3 obj_pos = new Vector3(object_List[x].x, object_List[x].y, object_List[x].z);
                for (int i = 0; i < balls.Length; i++)
                {
                    // Main's spin is halted whenever there is at least one saved entry and one
                    // template, whether or not a name matches.
                    GameObject.FindGameObjectWithTag("main").GetComponent<RotateOnAngle>().speed=0;
                    if (balls[i].name == nm)
                    {
                       
                        // Instantiate copies the inactive template, so the clone is switched on
                        // explicitly.
                        GameObject obj = Instantiate(balls[i]);
                        obj.name = balls[i].name;
                        obj.SetActive(true);
                        obj.GetComponent<FlyToTarget>().s = true;
                        obj.GetComponent<FlyToTarget>().t = false;
                        obj.GetComponent<FlyToTarget>().speed = 7;
                        obj.GetComponent<TrailRenderer>().time = UnityEngine.Random.Range(0.2f, 0.3f);
                        // act set to false keeps restored balls from re-running collision
                        // outcomes, and the ball tag puts them into the next Save.
                        obj.GetComponent<collsionHandler>().act = false;
                        obj.GetComponent<FlyToTarget>().startTarget = obj_pos;
                        obj.transform.position = Vector3.zero;
                        obj.transform.parent = GameObject.FindGameObjectWithTag("main").transform;
                        obj.tag = "ball";
                    }
                }
            }
        }
    }
}
