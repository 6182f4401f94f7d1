using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the game's scripts in the scene that play/ builds, stepping the engine as the program does.
/// Each test keeps save.fdt in a folder of its own.
/// </summary>
public class GameTests : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public GameTests()
    {
        Application.persistentDataPath = folder;
    }

    public void Dispose() => Directory.Delete(folder, true);

    static GameObject Main => GameObject.FindGameObjectWithTag("main");

    static void Load()
    {
        Scene.Build();
        Engine.Step();
    }

    static GameObject StepUntilStuck(int count)
    {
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
        using (BinaryReader save = new BinaryReader(File.OpenRead(Path.Combine(folder, "save.fdt"))))
        {
            Assert.Equal(1, save.ReadInt32());
            Assert.Equal(ball.name, save.ReadString());
            Assert.Equal(ball.transform.position, new Vector3(save.ReadSingle(), save.ReadSingle(), save.ReadSingle()));
        }
        Vector3 at = next.transform.position;
        Engine.Step();
        Assert.NotEqual(at, next.transform.position);
    }
}
