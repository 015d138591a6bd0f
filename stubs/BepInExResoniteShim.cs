/*
 * Stands in for the shim plugin that the remapper depends on: only its GUID.
 */
namespace BepInExResoniteShim;

public static class PluginMetadata
{
    public const string GUID = "BepInExResoniteShim";
}
