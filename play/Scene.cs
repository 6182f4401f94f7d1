using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds in code the objects that the game's scene holds, in the order that wakes
/// the manager (and so loadManager.Load) before the balls.
/// </summary>
public static class Scene
{
    static readonly int[] Numbers = { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048 };

    /// <summary>Empties the engine's scene and builds the game's anew; the first step loads it.</summary>
    public static void Build()
    {
        Engine.Clear();
        GameObject managerObject = new GameObject("manager") { tag = "manager" };
        manager mn = managerObject.AddComponent<manager>();
        InstManager inst = managerObject.AddComponent<InstManager>();

        GameObject main = new GameObject("main") { tag = "main" };
        RotateOnAngle rotation = main.AddComponent<RotateOnAngle>();
        rotation.speed = 70;
        rotation.z = 1;
        rotation.target = 1;
        rotation.changeSpeed = 0.1f;
        main.AddComponent<CapsuleCollider>().radius = 3.6f;

        GameObject effect = Particles("effect");
        mn.main = main;
        mn.pEffect = Particles("burst");
        inst.ballsList = new GameObject[Numbers.Length];
        for (int i = 0; i < Numbers.Length; i++)
        {
            inst.ballsList[i] = Ball(i, effect);
            inst.ballsList[i].tag = "ballPrefab";
        }
        Ball(0, effect); // the first ball: like the template "1", untagged and active, so it flies at once

        mn.effectList = new GameObject[Numbers.Length - 1];
        for (int i = 1; i < Numbers.Length; i++)
        {
            GameObject indicator = new GameObject(Numbers[i].ToString());
            indicator.AddComponent<RawImage>().color = ColorOf(i);
            indicator.SetActive(false);
            mn.effectList[i - 1] = indicator;
        }
    }

    static GameObject Ball(int i, GameObject effect)
    {
        GameObject ball = new GameObject(Numbers[i].ToString());
        ball.AddComponent<SpawnManager>().radius = 8;
        ball.AddComponent<FlyToTarget>().t = true;
        ball.AddComponent<collsionHandler>().effect = effect;
        ball.AddComponent<Renderer>().material = new Material { color = ColorOf(i) };
        ball.AddComponent<TrailRenderer>();
        ball.AddComponent<CapsuleCollider>().radius = 0.5f;
        return ball;
    }

    static GameObject Particles(string name)
    {
        GameObject particles = new GameObject(name);
        particles.AddComponent<ParticleSystem>();
        particles.SetActive(false);
        return particles;
    }

    /// <summary>A colour of its own for the i-th number.</summary>
    static Color ColorOf(int i) => new Color(i / 11f, 1 - i / 11f, i % 3 / 2f);
}
