using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The player as a user drives it, with shortcuts to log in and read what was sent.</summary>
public class TestPlayer : Player
{
    public TestPlayer() : base(TextWriter.Null)
    {
        Engine.LogAction = text => { };
        Run("wait 1");
    }

    /// <summary>Logs "ana" in from the name form and waits for the main lobby.</summary>
    public TestPlayer LogIn(string name = "ana")
    {
        Run("type InputName " + name);
        Run("click ButtonEnter");
        Run("wait 1");
        return this;
    }

    public string[] Sent()
    {
        return Run("sent").Split('\n').Where(l => l != "").ToArray();
    }

    public static string Text(string name)
    {
        return Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static bool Active(string name)
    {
        return Find(name) != null;
    }
}
