using System;
using System.IO;
using UnityEngine;

// The scripts keep static state: every test runs in one collection, one at a time.
[assembly: Xunit.CollectionBehavior(Xunit.CollectionBehavior.CollectionPerAssembly, DisableTestParallelization = true)]

/// <summary>
/// The host's part in the tests: the engine's frames, and what the scripts log.
/// </summary>
static class Host
{
    public static void RunFrames()
    {
        for (int frame = 0; frame < 100 && EngineLoop.RunFrame(); frame++)
        {
        }
    }

    public static string Log(Action action)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return log.ToString();
    }
}
