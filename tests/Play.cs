using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene as the example does, and types commands into it.
public static class Play
{
    static Play()
    {
        Debug.unityLogger.logEnabled = false;
        Scenes.Register();
    }

    public static PlayerController Start(string scene = "Day1")
    {
        Scenes.Start(scene);
        Engine.Step();
        return SingletonBehaviour<PlayerController>.Instance;
    }

    public static void Do(params string[] commands)
    {
        foreach (var command in commands) Program.Do(command);
    }
}
