/*
 * Stands in for the mod loader's BepInEx namespace: the dependency attribute that orders plugins.
 * This stand-in loads no other plugin, so the attribute only names the dependency.
 */
namespace BepInEx;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class BepInDependency : Attribute
{
    public BepInDependency(string dependencyGUID) { }
}
