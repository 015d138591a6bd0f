/*
 * The start: plays the mod loader's and the engine's part and no more. It creates the plugin and
 * loads it, raises engine-ready, then binds one of each of the 19 input groups that the plugin
 * knows through the engine's generator and prints each action's bindings.
 */
using BepisResoniteWrapper;
using FrooxEngine;
using FrooxEngine.Undo;
using KeyboardRemapperBepInEX;

new KeyboardMapperBepinEX().Load();
ResoniteHooks.RaiseEngineReady();

var generator = new KeyboardAndMouseBindingGenerator();
InputGroup[] groups =
[
    new InteractionHandlerInputs(), new CommonActionsInputs(), new ContextMenuInputs(), new ClipboardInputs(),
    new PhotoInputs(), new LaserHoldInputs(), new GlobalActions(), new UndoInputs(), new ScreenInputs(),
    new ScreenCameraInputs(), new UICameraInputs(), new FreeformCameraInputs(), new HeadInputs(),
    new GeneralLocomotionInputs(), new SmoothLocomotionInputs(), new SmoothThreeAxisLocomotionInputs(),
    new CommonAvatar.AnchorReleaseInputs(), new CommonAvatar.AnchorLocomotionInputs(), new DevToolInputs(),
];
foreach (var group in groups)
{
    generator.Bind(group);
    Console.WriteLine(group.GetType().Name);
    foreach (var field in group.GetType().GetFields())
        foreach (var (node, priority) in ((InputAction)field.GetValue(group)).Bindings)
            Console.WriteLine($"  {field.Name}: {node}{(priority != 0 ? $" (priority {priority})" : "")}");
}
