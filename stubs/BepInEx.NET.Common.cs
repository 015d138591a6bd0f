/*
 * Stands in for the mod loader's BepInEx.NET.Common: the plugin base class. Its constructor does
 * the loader's part, from the plugin's ResonitePlugin attribute: the log source named after the
 * plugin, the config file BepInEx/config/<GUID>.cfg under the game's folder (the current folder)
 * and the Harmony instance.
 */
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepisResoniteWrapper;
using HarmonyLib;

namespace BepInEx.NET.Common;

public abstract class BasePlugin
{
    public ManualLogSource Log { get; }
    public ConfigFile Config { get; }
    public Harmony HarmonyInstance { get; }

    protected BasePlugin()
    {
        var metadata = GetType().GetCustomAttribute<ResonitePlugin>();
        Log = new ManualLogSource(metadata.Name);
        Config = new ConfigFile(Path.Combine("BepInEx", "config", metadata.GUID + ".cfg"));
        HarmonyInstance = new Harmony(metadata.GUID);
    }

    public abstract void Load();
}
