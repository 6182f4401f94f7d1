/*
 * Each test begins with Load, which rebuilds the static scene and steps once so that Awake and
 * Start run. It then drives the game through the same calls the buttons and InstManager make. The
 * helpers tell balls apart by tag: "ballPrefab" marks balls in flight and "ball" marks stuck ones,
 * and both lookups return active objects only. Expected numbers come from the engine's fixed 0.02
 * s step, main's speed of 70 and the collider radii that Scene sets.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the game's scripts in the scene that play/ builds, stepping the engine as the program does.
/// Each test keeps save.fdt in a folder of its own; the engine's scene is static, so the tests stay in
/// one class and run one after another.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Created per instance, and xUnit builds a new instance for each test, so no test sees another
    /// test's save.fdt.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public GameTests()
    {
        // persistentDataPath is static, so it must point here before Load for any save to land in
        // this test's folder.
        Application.persistentDataPath = folder;
    }

    /// <summary>
    /// Deletes recursively, so save.fdt goes with the folder.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    static GameObject Main => GameObject.FindGameObjectWithTag("main");

    /// <summary>
    /// Building alone runs no script, because scripts are woken and started only during a step. The
    /// single Step is what loads the game.
    /// </summary>
    static void Load()
    {
        Scene.Build();
        Engine.Step();
    }

    static InstManager Inst => GameObject.FindGameObjectWithTag("manager").GetComponent<InstManager>();

    /// <summary>
    /// The inactive templates in ballsList share this tag but are never returned, so only spawned
    /// copies are counted.
    /// </summary>
    static GameObject[] Flying(string name) =>
        GameObject.FindGameObjectsWithTag("ballPrefab").Where(b => b.name == name).ToArray();

    static float Distance(Vector3 a, Vector3 b) =>
        (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));

    static void Steps(int count)
    {
        for (int i = 0; i < count; i++) { Engine.Step(); }
    }

    /// <summary>Spawns a ball through InstManager and puts it at (x, y), away from the first ball's way.</summary>
    static GameObject Spawn(int number, float x, float y)
    {
        Inst.instObj(number);
        // The engine keeps objects in creation order, so the newest copy with this name is the
        // last match.
        GameObject ball = Flying(number.ToString()).Last();
        ball.transform.position = new Vector3(x, y, 0);
        return ball;
    }

    static GameObject StepUntilStuck(int count)
    {
        // The cap of 500 steps is 10 s of game time. If no ball ever sticks, Last below throws and
        // the test fails.
        for (int i = 0; i < 500 && GameObject.FindGameObjectsWithTag("ball").Length < count; i++)
        {
            Engine.Step();
        }
        return GameObject.FindGameObjectsWithTag("ball").Last();
    }

    [Fact]
    public void FirstBallSticksToTheBodyAndIsSavedAndTheNextFlies()
    {
        Load();
        GameObject ball = StepUntilStuck(1);

        Assert.Equal("1", ball.name);
        Assert.Same(Main.transform, ball.transform.parent);
        GameObject next = Assert.Single(GameObject.FindGameObjectsWithTag("ballPrefab"));
        Assert.Contains(next.name, new[] { "1", "2" });
        // The save holds an int count, then for each ball a string name and three floats x, y, z,
        // in BinaryWriter's format.
        using (BinaryReader save = new BinaryReader(File.OpenRead(Path.Combine(folder, "save.fdt"))))
        {
            Assert.Equal(1, save.ReadInt32());
            Assert.Equal(ball.name, save.ReadString());
            Assert.Equal(ball.transform.position, new Vector3(save.ReadSingle(), save.ReadSingle(), save.ReadSingle()));
        }
        // The next ball must move on the very next step, not merely exist.
        Vector3 at = next.transform.position;
        Engine.Step();
        Assert.NotEqual(at, next.transform.position);
    }

    [Fact]
    public void SpawnedBallStandsOnTheRing()
    {
        Load();
        Inst.instObj(4);
        Vector3 at = Assert.Single(Flying("4")).transform.position;

        // Scene gives each SpawnManager a radius of 8, so a spawn should sit on that ring around
        // the origin, within ±1.
        Assert.InRange(Distance(at, new Vector3(0, 0, 0)), 7f, 9f);
        Assert.Equal(0, at.z);
    }

    [Fact]
    public void BallFliesToItsMirrorPointSnapsBackAndFliesToStartTarget()
    {
        Load();
        GameObject ball = Spawn(4, 30, 10);
        FlyToTarget fly = ball.GetComponent<FlyToTarget>();
        Vector3 start = ball.transform.position;
        Engine.Step();

        // The target is the spawn point mirrored through the origin: (30, 10, 0) becomes (-30,
        // -10, 0).
        Assert.Equal(new Vector3(-30, -10, 0), fly.target);
        Assert.InRange(fly.speed, 2.3f, 3.3f);
        // One step covers speed × 0.02 s. With speed between 2.3 and 3.3, that is 0.046 to 0.066
        // units along the line to the target.
        Assert.Equal(fly.speed * 0.02f, Distance(start, ball.transform.position), 1e-4);
        Assert.Equal(Distance(start, fly.target) - fly.speed * 0.02f, Distance(ball.transform.position, fly.target), 1e-3);

        fly.r = true;
        Engine.Step();
        Assert.Equal(start, ball.transform.position);

        fly.r = fly.t = false;
        fly.s = true;
        fly.startTarget = new Vector3(start.x, start.y + 0.1f, 0);
        Steps(3);
        // Vector3 == is true only within a squared distance of 1e-10, so the ball must actually
        // land on startTarget.
        Assert.True(ball.transform.position == fly.startTarget);
    }

    [Fact]
    public void ButtonsSteerTheBodyAndStuckBallsTurnWithIt()
    {
        Load();
        GameObject ball = StepUntilStuck(1);
        Vector3 before = ball.transform.position;
        Engine.Step();
        Vector3 after = ball.transform.position;
        // Computes the signed angle from before to after using atan2 of their cross and dot
        // products. The expected value is 70°/s × 0.02 s = 1.4°, about 0.0244 rad.
        double turned = Math.Atan2(before.x * after.y - before.y * after.x, before.x * after.x + before.y * after.y);
        Assert.Equal(70 * 0.02 * Math.PI / 180, turned, 1e-4);
        // An unchanged distance from the origin shows the ball turned about main's centre rather
        // than drifting.
        Assert.Equal(Distance(before, new Vector3(0, 0, 0)), Distance(after, new Vector3(0, 0, 0)), 1e-4);

        RotateOnAngle body = Main.GetComponent<RotateOnAngle>();
        body.changeRotation();
        Assert.Equal(-1, body.target);
        Engine.Step();
        // One step moves z from 1 toward the new target of -1 by changeSpeed, so 1 − 0.1 = 0.9.
        Assert.Equal(0.9f, body.z, 1e-4);
        body.changeRotation();
        Assert.Equal(1, body.target);
        body.RightRotation();
        Assert.Equal(-1, body.z);
        body.LeftRotation();
        Assert.Equal(1, body.z);
        body.speed = 0;
        body.SetAngle();
        Assert.Equal(70, body.speed);
    }

    [Fact]
    public void InstObjSpawnsByNumberOncePerTenthOfASecond()
    {
        Load();
        Assert.True(Spawn(8, 30, 0).active);
        // A second call in the same step must spawn nothing.
        Inst.instObj(8);
        Assert.Single(Flying("8"));

        Steps(5);
        // A number that names no ball spawns nothing, and it does not block the spawn of 8 that
        // follows in the same step.
        Inst.instObj(3);
        Spawn(8, -30, 0);
        Assert.Equal(2, Flying("8").Length);
        Assert.Empty(Flying("3"));
    }

    [Theory]
    [InlineData(1, new[] { "2" })]
    [InlineData(4, new[] { "1", "2" })]
    public void BallHittingAStuckBallMergesWithAnEqualOneAndElseBothGo(int number, string[] spawned)
    {
        Load();
        GameObject stuck = StepUntilStuck(1);
        Steps(5);
        GameObject ball = Spawn(number, 30, 0);
        Steps(5);
        // The ball is pushed 15% further out than the stuck ball. With the stuck ball near 3.6 +
        // 0.5 = 4.1 from the centre, the gap is about 0.62, inside the two balls' radius sum of
        // 1.0. At about 4.7 from the centre, the ball is still outside main's 4.1 reach.
        ball.transform.position = new Vector3(stuck.transform.position.x * 1.15f, stuck.transform.position.y * 1.15f, 0);
        GameObject[] before = GameObject.FindGameObjectsWithTag("ballPrefab");
        Engine.Step();

        Assert.Empty(GameObject.FindGameObjectsWithTag("ball"));
        GameObject[] flying = GameObject.FindGameObjectsWithTag("ballPrefab");
        Assert.DoesNotContain(ball, flying);
        Assert.Contains(Assert.Single(flying.Except(before)).name, spawned);
        if (number != 1)
        {
            // The unequal branch saves with the stuck ball already gone.
            using (BinaryReader save = new BinaryReader(File.OpenRead(Path.Combine(folder, "save.fdt"))))
            {
                // The saved count is 0, so no ball is written.
                Assert.Equal(0, save.ReadInt32());
            }
        }
    }

    [Fact]
    public void LoadRestoresSavedBallsFromTheCentreAndStopsTheBody()
    {
        Load();
        Assert.Empty(GameObject.FindGameObjectsWithTag("ball"));
        Assert.Equal(70, Main.GetComponent<RotateOnAngle>().speed);
        GameObject stuck = StepUntilStuck(1);

        Load();
        // After a reload, the templates must still be inactive, so only restored balls carry the
        // "ball" tag.
        Assert.All(Inst.ballsList, template => Assert.False(template.active));
        GameObject ball = Assert.Single(GameObject.FindGameObjectsWithTag("ball"));
        Assert.Equal(stuck.name, ball.name);
        Assert.Same(Main.transform, ball.transform.parent);
        // After Load's one step, the restored ball is 0.14 from the centre, which is 7 units per
        // second over one 0.02 s step.
        Assert.Equal(7 * 0.02f, Distance(ball.transform.position, new Vector3(0, 0, 0)), 1e-4);
        FlyToTarget fly = ball.GetComponent<FlyToTarget>();
        Assert.True(fly.s);
        Assert.Equal(stuck.transform.position, fly.startTarget);
        Assert.Equal(0, Main.GetComponent<RotateOnAngle>().speed);
    }

    [Fact]
    public void HighestStuckBallTogglesItsIndicator()
    {
        Load();
        Vector3 first = StepUntilStuck(1).transform.position;
        Steps(5);
        manager mn = GameObject.FindGameObjectWithTag("manager").GetComponent<manager>();
        GameObject indicator = mn.effectList.Single(e => e.name == "4");
        // Set to 3.7 before the second ball sticks. The assertion below expects 3.55 to 3.6
        // afterwards.
        Main.GetComponent<CapsuleCollider>().radius = 3.7f;
        Inst.instObj(4);
        // Placed opposite the first stuck ball so that it meets main and not that ball.
        Flying("4")[0].transform.position = new Vector3(-first.x, -first.y, 0);
        StepUntilStuck(2);

        Assert.InRange(Main.GetComponent<CapsuleCollider>().radius, 3.55f, 3.6f);
        Assert.True(indicator.active);
        Assert.True(mn.pEffect.active);
        Assert.Equal(indicator.GetComponent<RawImage>().color, mn.pEffect.GetComponent<ParticleSystem>().startColor);
        mn.SetEffect();
        Assert.False(indicator.active);

        // A 2 found before the 4 lights nothing: only the highest value's indicator is toggled.
        using (BinaryWriter save = new BinaryWriter(File.Create(Path.Combine(folder, "save.fdt"))))
        {
            save.Write(2);
            // Writes the save layout by hand: a count of 2, then for each ball its name followed
            // by x = 5, y = 0, z = 0.
            foreach (string name in new[] { "2", "4" }) { save.Write(name); save.Write(5f); save.Write(0f); save.Write(0f); }
        }
        Load();
        mn = GameObject.FindGameObjectWithTag("manager").GetComponent<manager>();
        Assert.Equal(new[] { "4" }, mn.effectList.Where(e => e.active).Select(e => e.name));
    }
}
