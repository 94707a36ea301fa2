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
