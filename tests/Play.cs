using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started through the host's loader, driven by the host's own commands.
public sealed class Play
{
    readonly StringWriter output = new StringWriter();
    public readonly Session Session;

    public Play(int seed = 1, string prefsFile = null, System.Action eachFrame = null)
    {
        UnityEngine.Random.InitState(seed);
        Session = new Session(prefsFile, output);
        Session.Start(eachFrame);
    }

    // Runs the commands and returns what the host printed for them.
    public string Do(params string[] commands)
    {
        int at = output.ToString().Length;
        foreach (string c in commands) Session.Run(c);
        return output.ToString().Substring(at);
    }
}
