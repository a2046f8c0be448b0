using System;
using System.IO;
using Xunit;

// The stand-in's scene and the singletons are static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A test on the example's host, from the project's root; it closes the scene when done
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly Host Host;

    protected SceneTest()
    {
        // Four levels up from the build output is the project's root, against which
        // example/library.json resolves.
        Directory.SetCurrentDirectory(Path.Combine(AppContext.BaseDirectory, "../../../.."));
        Host = new Host("example/library.json");
    }

    public virtual void Dispose() => Host.Dispose();

    /// <summary>
    /// What the action logs, to stdout and stderr
    /// </summary>
    protected static string Capture(Action action)
    {
        // Both streams go to one writer and are restored even when the action throws.
        var (output, error, log) = (Console.Out, Console.Error, new StringWriter());
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
            Console.SetError(error);
        }
        return log.ToString();
    }
}
