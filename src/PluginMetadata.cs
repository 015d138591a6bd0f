/*
 * Keeps the plugin's identifying strings as compile-time constants in one static class, with no
 * state.
 */
namespace KeyboardRemapperBepInEX;

public static class PluginMetadata
{
    /// <summary>
    /// Const values are baked into callers, so changing one means recompiling them.
    /// </summary>
    public const string GUID = "net.exampleauthor.keyboardremapper";
    public const string NAME = "KeyboardRemapperBepInEX";
    public const string VERSION = "1.0.0";
    public const string AUTHORS = "ExampleAuthor";
    public const string REPOSITORY_URL = "https://github.com/ExampleAuthor/KeyboardRemapper";
}
