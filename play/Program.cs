using System;
using UnityEngine;

// Builds the scene, runs the first step, then turns typed lines into the rotation buttons:
// l, r, c, a; an empty line lets a second (50 steps) pass; q or the end of input quits.
Scene.Build();
Engine.Step();
Show();
string line;
while ((line = Console.ReadLine()) != null && line != "q")
{
    RotateOnAngle buttons = GameObject.FindGameObjectWithTag("main").GetComponent<RotateOnAngle>();
    switch (line)
    {
        case "l": buttons.LeftRotation(); break;
        case "r": buttons.RightRotation(); break;
        case "c": buttons.changeRotation(); break;
        case "a": buttons.SetAngle(); break;
        case "": for (int i = 0; i < 50; i++) { Engine.Step(); } break;
    }
    Show();
}

static void Show()
{
    foreach (GameObject b in GameObject.FindGameObjectsWithTag("ball"))
    {
        Console.WriteLine($"stuck {b.name} at ({b.transform.position.x:0.00}, {b.transform.position.y:0.00})");
    }
    foreach (GameObject b in GameObject.FindGameObjectsWithTag("ballPrefab"))
    {
        Console.WriteLine($"flying {b.name} at ({b.transform.position.x:0.00}, {b.transform.position.y:0.00})");
    }
    foreach (GameObject e in GameObject.FindGameObjectWithTag("manager").GetComponent<manager>().effectList)
    {
        if (e.active) { Console.WriteLine($"indicator {e.name} lit"); }
    }
}
