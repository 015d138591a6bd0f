/*
 * Stands in for the wrapper that lets BepInEx plugins run in the game: the plugin attribute with
 * its five strings, and the hook raised once the engine is ready.
 */
namespace BepisResoniteWrapper;

[AttributeUsage(AttributeTargets.Class)]
public class ResonitePlugin : Attribute
{
    public string GUID { get; }
    public string Name { get; }

    public ResonitePlugin(string guid, string name, string version, string author, string repositoryUrl)
    {
        GUID = guid;
        Name = name;
    }
}

public static class ResoniteHooks
{
    public static event Action OnEngineReady;

    /// <summary>The engine's call once it has started.</summary>
    public static void RaiseEngineReady() => OnEngineReady?.Invoke();
}
