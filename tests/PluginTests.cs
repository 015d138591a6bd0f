/*
 * Tests the plug-in as the loader and the engine join it: the stand-in BasePlugin makes it, Load()
 * patches, so every test shares one plug-in loaded over a config file that remaps S to K and mouse
 * button 5 to the middle button, and each group is bound through the generator's own Bind.
 */
using BepisResoniteWrapper;
using FrooxEngine;
using Xunit;

namespace KeyboardRemapperBepInEX.Tests;

/// <summary>
/// xUnit builds this fixture once for PluginTests, so every test shares one loaded plug-in, one
/// config file and one captured console output.
/// </summary>
public class LoadedPlugin
{
    public const string ConfigPath = "BepInEx/config/" + PluginMetadata.GUID + ".cfg";
    public readonly StringWriter Output = new();

    public LoadedPlugin()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
        // The file is written before Load because ConfigFile reads it only in its constructor; the
        // # line is skipped, and both stored values parse as defined enum names, so S becomes K
        // and mouse button 5 becomes Middle.
        File.WriteAllText(ConfigPath, "[Directional Keys]\nS Key = K\n\n[Mouse Buttons]\n# a comment\nMouse Button 5 = Middle\n");
        // Output is set before Load and never reset, so it gathers the load log, the engine-ready
        // lines and the warnings of every test.
        Console.SetOut(Output);
        new KeyboardMapperBepinEX().Load();
    }
}

public class PluginTests(LoadedPlugin plugin) : IClassFixture<LoadedPlugin>
{
    /// <summary>
    /// This group is declared in the test assembly, so BindEveryGroup, which scans only the
    /// assembly that declares InputGroup, never sees it.
    /// </summary>
    private class UnknownInputs : InputGroup
    {
        public readonly DigitalAction Action = new();
    }

    private static T Bound<T>(T group) where T : InputGroup
    {
        new KeyboardAndMouseBindingGenerator().Bind(group);
        return group;
    }

    /// <summary>Binds one of each engine group and lists every binding with its "Group.Action" and priority.</summary>
    private static List<(string Action, string Node, int Priority)> BindEveryGroup() =>
        typeof(InputGroup).Assembly.GetTypes().Where(type => type.IsSubclassOf(typeof(InputGroup)))
            .Select(type => Bound((InputGroup)Activator.CreateInstance(type)))
            .SelectMany(group => group.GetType().GetFields().SelectMany(field => ((InputAction)field.GetValue(group)).Bindings
                .Select(binding => ($"{group.GetType().Name}.{field.Name}", binding.Node.ToString(), binding.Priority))))
            .ToList();

    [Fact]
    public void Load_writes_every_entry_uses_the_stored_values_and_logs()
    {
        var lines = File.ReadAllLines(LoadedPlugin.ConfigPath);
        // GroupBy keeps sections in the order they were first bound, so this list follows the
        // order in which Load's Bind calls reach each section.
        Assert.Equal(["[Misc Input]", "[Directional Keys]", "[Alpha Keys]", "[Modifier Keys]", "[Special Keys]", "[Function Keys]", "[Mouse Buttons]"],
            lines.Where(line => line.StartsWith('[')));
        // The whole file is rewritten on each Bind, so after Load it holds all 39 entries; W keeps
        // its default, while S and mouse button 5 show the stored values.
        Assert.Equal(39, lines.Count(line => line.Contains(" = ")));
        Assert.Contains("W Key = W", lines);
        Assert.Contains("S Key = K", lines);
        Assert.Contains("Mouse Button 5 = Middle", lines);
        Assert.Contains("Plugin net.exampleauthor.keyboardremapper is loaded!", plugin.Output.ToString());
    }

    [Fact]
    public void Every_group_gets_the_bindings_built_from_the_configured_keys_and_none_of_the_engines()
    {
        var bindings = BindEveryGroup();
        // Of the 19 groups, ContextMenuInputs declares no action and so adds no row, which leaves
        // 18 group names.
        Assert.Equal(18, bindings.Select(binding => binding.Action.Split('.')[0]).Distinct().Count());
        // Key(S) cannot appear once S maps to K, and the absence of EngineDefault shows that the
        // stub's own Bind body added nothing for any group.
        Assert.DoesNotContain(bindings, binding => binding.Node.Contains("Key(S)") || binding.Node == "EngineDefault");
        Assert.Contains(("CommonActionsInputs.Save", "PrimarySecondary(Gate(Key(K), Key(Control)))", 0), bindings);
        // Axis takes up, left, down, right, so the remapped S appears third, as K.
        Assert.Contains(("AnchorLocomotionInputs.PrimaryAxis", "Axis(Key(W), Key(A), Key(K), Key(D))", 0), bindings);
        Assert.Contains(("GlobalActions.ActivateTalk", "MouseButton(Middle)", 0), bindings);
        Assert.All(bindings.Where(binding => binding.Action.EndsWith(".Move")),
            binding => Assert.StartsWith("ScreenLocomotionDirection(Forward: Key(W), Backward: Key(K),", binding.Node));
    }

    [Fact]
    public void An_unknown_group_is_left_unbound_with_a_warning_and_ContextMenuInputs_without_one()
    {
        // The warning interpolates the group itself, and its ToString gives the full type name,
        // KeyboardRemapperBepInEX.Tests.PluginTests+UnknownInputs.
        var unknown = Bound(new UnknownInputs());
        Bound(new ContextMenuInputs());
        Assert.Empty(unknown.Action.Bindings);
        Assert.Contains($"Cannot bind {unknown} to Keyboard & Mouse", plugin.Output.ToString());
        // Output is shared, so this check also covers the ContextMenuInputs that BindEveryGroup
        // binds in any test that ran earlier.
        Assert.DoesNotContain(nameof(ContextMenuInputs), plugin.Output.ToString());
    }

    [Fact]
    public void Engine_ready_is_logged()
    {
        // The event is static and Load subscribed to it, so raising it here reaches the plug-in's
        // handler.
        ResoniteHooks.RaiseEngineReady();
        Assert.Contains("Engine is ready!", plugin.Output.ToString());
    }

    [Fact]
    public void The_freeform_camera_overrides_the_locomotion_and_smooth_locomotion_keeps_the_defaults()
    {
        // A fresh ScreenLocomotionDirection carries the stub's defaults (FastMultiplier 2,
        // SlowMultiplier 0.5, no OverrideReference), and smooth locomotion must keep all three.
        var defaults = new ScreenLocomotionDirection();
        // The camera's node ends as a two-argument Gate: the direction with FastMultiplier 4 and
        // Relative, then GroupAction(LockCursor).
        Assert.EndsWith($"FastMultiplier: 4, SlowMultiplier: {defaults.SlowMultiplier}, OverrideReference: Relative), GroupAction(LockCursor))",
            Bound(new FreeformCameraInputs()).CameraMove.Bindings.Single().Node.ToString());
        var move = (ScreenLocomotionDirection)Bound(new SmoothLocomotionInputs()).Move.Bindings.Single().Node;
        Assert.Equal((defaults.FastMultiplier, defaults.SlowMultiplier, null), (move.FastMultiplier, move.SlowMultiplier, move.OverrideReference));
    }

    [Fact]
    public void The_arrow_key_camera_takes_the_3D_path_for_CameraLook_and_the_2D_path_for_Look()
    {
        // Up and down are inverted inside Axis, the result passes only while the LookEnabled
        // setting holds, and it is then scaled by the Speed setting.
        const string arrows = "Multiply(Gate(Axis(Invert(Key(UpArrow)), Key(LeftArrow), Invert(Key(DownArrow)), Key(RightArrow)), True, False, "
            + "Setting(s => Convert(s.LookEnabled, Boolean))), Setting(s => s.Speed))";
        // Both looks are read from their second binding and pass only while Control is up; the 3D
        // path swaps the axes with YX and then widens them to float3 with XY_.
        Assert.Equal($"Gate(XY_(YX({arrows})), True, False, Invert(Key(Control)))", Bound(new FreeformCameraInputs()).CameraLook.Bindings[1].Node.ToString());
        Assert.Equal($"Gate({arrows}, True, False, Invert(Key(Control)))", Bound(new ScreenCameraInputs()).Look.Bindings[1].Node.ToString());
    }

    [Fact]
    public void Only_the_combinations_that_must_win_get_priority_10()
    {
        var bindings = BindEveryGroup();
        // Order sorts the names, so the check does not depend on the order in which groups were
        // bound.
        Assert.Equal(["CommonActionsInputs.Destroy", "InteractionHandlerInputs.FocusUI", "LaserHoldInputs.ScaleDelta", "ScreenCameraInputs.Pan", "ScreenCameraInputs.ResetPan"],
            bindings.Where(binding => binding.Priority == 10).Select(binding => binding.Action).Order());
        Assert.DoesNotContain(bindings, binding => binding.Priority is not (0 or 10));
    }
}
