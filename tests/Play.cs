using System.IO;
using System.Linq;
using UnityEngine;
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

    // A player with one monster past every tutorial and the first tournament.
    public const string Veteran = "EggsHatched=2\nBlazeUnlocked=1\nFirstHatchedMonsterType=RED\nTournamentRed Tutorial=2\nTutorialTOURNAMENT_INFO=1\n"
        + "TutorialFIRST_MOVE=1\nTutorialFIRST_DAMAGE=1\nTutorialPOTION=1\nTutorialSECOND_MOVE=1\nTutorialVICTORY=1\nTutorialTYPE_INFO=1\n";

    // A saved game to start from: "key=value" pairs, one a line.
    public static string Saved(string pairs)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, pairs.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)
            .Select(l => l.Replace('=', '\t')));
        return file;
    }

    // Runs the commands and returns what the host printed for them.
    public string Do(params string[] commands)
    {
        int at = output.ToString().Length;
        foreach (string c in commands) Session.Run(c);
        return output.ToString().Substring(at);
    }

    public static bool Active(string name) { return Find(name) != null && Find(name).activeInHierarchy; }

    public static GameObject Find(string name)
    {
        return Object.FindObjectOfType<MenuManager>().GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    // Runs frames until the named object shows, at most that many seconds.
    public bool WaitFor(string name, float seconds = 20)
    {
        for (float t = 0; t < seconds && !Active(name); t += 0.1f) Do("wait 0.1");
        return Active(name);
    }

    // Taps the move until the battle ends or the player's monster faints.
    public string Fight(string move = "Move1", int turns = 30)
    {
        string seen = "";
        for (int i = 0; i < turns && Active("BattleScreen") && !Active("RevivePanel") && !Active("GauntlettPerkPanel"); i++)
            seen += Do("tap " + move, "wait 2");
        return seen;
    }

    public int Count(string line) { return PluginInterface.Printed.Count(p => p == line); }
}
