/*
 * Stands in for the mod loader's BepInEx.Logging: a log source that writes each line, tagged with
 * its level and the source's name, to the console.
 */
namespace BepInEx.Logging;

public class ManualLogSource(string sourceName)
{
    public void LogInfo(object data) => Console.WriteLine($"[Info: {sourceName}] {data}");
}
