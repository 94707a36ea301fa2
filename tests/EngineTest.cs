using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The stand-in engine keeps static state: each test starts from a clean engine and a seeded Random.
public abstract class EngineTest
{
    protected EngineTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(3);
    }

    protected GameScene Scene;
    protected GameManager M;

    protected void Launch()
    {
        Scene = GameScene.Build();
        M = Scene.Manager;
        GameScene.Frames(1);
    }

    // Presses the level's button and taps to start.
    protected void Play(int level)
    {
        M.GoToWordMenu();
        M.worldsS[level].GetComponent<selectButton>().OpenThisLevel();
        Scene.Tap();
    }

    protected void Touch(GameObject other) => M.Ball.SendMessage("OnTriggerEnter", other.GetComponent<Collider>());

    protected static GameObject Tagged(string tag) => new GameObject(tag, typeof(Collider)) { tag = tag };

    // What the action prints, the engine's log included.
    protected static string Printed(Action action)
    {
        var writer = new StringWriter();
        TextWriter output = Console.Out, log = Console.Error;
        Console.SetOut(writer);
        Console.SetError(writer);
        try { action(); }
        finally
        {
            Console.SetOut(output);
            Console.SetError(log);
        }
        return writer.ToString();
    }
}
