using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine, the scripts and PlayerPrefs keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays scenes through the start's commands, with what they log kept in log.</summary>
public abstract class SceneTest : IDisposable {
    readonly TextWriter stdout = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest() {
        Console.SetOut(log);
    }

    public void Dispose() {
        Console.SetOut(stdout);
    }

    protected static void Run(params string[] lines) {
        foreach (string line in lines) {
            Assert.True(Program.Run(line), line);
        }
    }

    protected static void FramesUntil(Func<bool> done) {
        for (int frame = 0; frame < 600 && !done(); frame++) {
            Engine.Frame();
        }
        Assert.True(done());
    }
}
