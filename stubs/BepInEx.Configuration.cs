/*
 * Stands in for the mod loader's BepInEx.Configuration: a plugin's config file, read when it is
 * made ([Section] lines, Key = Value lines, # comments) and written back whole on every Bind, so
 * that the file holds every bound entry for a user to edit.
 */
namespace BepInEx.Configuration;

public class ConfigDescription(string description)
{
    public string Description { get; } = description;
}

public class ConfigEntry<T>(T value)
{
    public T Value { get; } = value;
}

public class ConfigFile
{
    private readonly string path;
    private readonly Dictionary<(string Section, string Key), string> stored = [];
    private readonly List<(string Section, string Key, string Description, object Value)> bound = [];

    public ConfigFile(string path)
    {
        this.path = path;
        var section = "";
        foreach (var line in File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Trim()) : [])
        {
            if (line.StartsWith('[') && line.EndsWith(']'))
                section = line[1..^1].Trim();
            else if (!line.StartsWith('#') && line.IndexOf('=') is var equals and > 0)
                stored[(section, line[..equals].Trim())] = line[(equals + 1)..].Trim();
        }
    }

    /// <summary>
    /// Returns the value stored under the section and key, or the default when none is stored or
    /// the stored text names no value of T, then writes every bound entry back to the file.
    /// </summary>
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
    {
        var value = stored.TryGetValue((section, key), out var text) && Enum.TryParse(typeof(T), text, true, out var parsed)
            && Enum.IsDefined(typeof(T), parsed) ? (T)parsed : defaultValue;
        bound.Add((section, key, configDescription.Description, value));
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        File.WriteAllLines(path, bound.GroupBy(entry => entry.Section).SelectMany(group =>
            group.SelectMany(entry => new[] { "", $"# {entry.Description}", $"{entry.Key} = {entry.Value}" })
                .Prepend($"[{group.Key}]").Append("")));
        return new ConfigEntry<T>(value);
    }
}
