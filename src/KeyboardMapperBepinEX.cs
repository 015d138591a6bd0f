/*
 * Lets every keyboard key and mouse button used by the game's keyboard-and-mouse input be changed
 * in settings, then rebuilds the game's bindings from those choices. Load binds one configuration
 * entry per key or button, each defaulting to the key it replaces, and only after that installs
 * the Harmony patches. The patch is a prefix on the binding generator's Bind method. It matches
 * the incoming input group by type, adds bindings built from the entries' current values, and
 * returns false so the game's own Bind is skipped. Shared static helpers build the arrow-key
 * camera direction and the WASD locomotion source that several groups reuse.
 */
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using BepInEx.NET.Common;
using BepisResoniteWrapper;
using HarmonyLib;
using BepInExResoniteShim;
using Elements.Core;
using FrooxEngine;
using FrooxEngine.Undo;
using Renderite.Shared;
using int2 = Elements.Core.int2;
using float2 = Elements.Core.float2;
using float3 = Elements.Core.float3;
using float4 = Elements.Core.float4;
using byte2 = Elements.Core.byte2;
using byte3 = Elements.Core.byte3;
using byte4 = Elements.Core.byte4;
using short2 = Elements.Core.short2;
using short3 = Elements.Core.short3;
using short4 = Elements.Core.short4;
using ushort2 = Elements.Core.ushort2;
using ushort3 = Elements.Core.ushort3;
using ushort4 = Elements.Core.ushort4;
using uint2 = Elements.Core.uint2;
using uint3 = Elements.Core.uint3;
using uint4 = Elements.Core.uint4;
using long2 = Elements.Core.long2;
using long3 = Elements.Core.long3;
using long4 = Elements.Core.long4;
using ulong2 = Elements.Core.ulong2;
using ulong3 = Elements.Core.ulong3;
using ulong4 = Elements.Core.ulong4;
using double2 = Elements.Core.double2;
using double3 = Elements.Core.double3;
using double4 = Elements.Core.double4;
using color = Elements.Core.color;

namespace KeyboardRemapperBepInEX;

/// <summary>
/// Registers the class as a plugin using the metadata constants. The dependency on the shim's GUID
/// makes BepInEx load the shim before this plugin.
/// </summary>
[ResonitePlugin(PluginMetadata.GUID, PluginMetadata.NAME, PluginMetadata.VERSION, PluginMetadata.AUTHORS, PluginMetadata.REPOSITORY_URL)]
[BepInDependency(BepInExResoniteShim.PluginMetadata.GUID)]
public class KeyboardMapperBepinEX : BasePlugin
{
    /// <summary>
    /// Hides the base class's instance logger behind a static field, filled in Load, so static code
    /// such as OnEngineReady can log.
    /// </summary>
    internal new static ManualLogSource Log;

    // Normal Input
    internal static ConfigEntry<Key> devtip_Focus;
    /// <summary>
    /// Read only by the DevToolInputs case. devtip_Focus above also defaults to Key.F, the same
    /// default as the separate F entry; the two entries are bound and stored independently.
    /// </summary>
    internal static ConfigEntry<Key> devtip_Inspector;

    /// <summary>
    /// Each entry stays null until Load binds it. The patch reads .Value at the moment it builds a
    /// node, so a node holds whatever key the setting had when Bind ran. Several entries feed more
    /// than one action; for example, Y drives Interact on its own and Redo together with Control.
    /// </summary>
    internal static ConfigEntry<Key> W;
    internal static ConfigEntry<Key> A;
    internal static ConfigEntry<Key> S;
    internal static ConfigEntry<Key> D;
    internal static ConfigEntry<Key> UpArrow;
    internal static ConfigEntry<Key> DownArrow;
    internal static ConfigEntry<Key> LeftArrow;
    internal static ConfigEntry<Key> RightArrow;
    internal static ConfigEntry<Key> C;
    internal static ConfigEntry<Key> E;
    internal static ConfigEntry<Key> F;
    internal static ConfigEntry<Key> M;
    internal static ConfigEntry<Key> P;
    internal static ConfigEntry<Key> R;
    internal static ConfigEntry<Key> T;
    internal static ConfigEntry<Key> V;
    internal static ConfigEntry<Key> X;
    internal static ConfigEntry<Key> Y;
    internal static ConfigEntry<Key> Z;
    internal static ConfigEntry<Key> Alt;
    /// <summary>
    /// Control is the modifier for most combinations: Save, Duplicate, Paste, Undo, Redo, Focus,
    /// FocusUI, camera pan and zoom, and self scale. Rebinding it moves all of these at once.
    /// </summary>
    internal static ConfigEntry<Key> Control;
    internal static ConfigEntry<Key> RightControl;
    /// <summary>
    /// Shift speeds up movement and is the modifier for photos, Destroy, laser rotation and laser
    /// scaling.
    /// </summary>
    internal static ConfigEntry<Key> Shift;
    internal static ConfigEntry<Key> Delete;
    internal static ConfigEntry<Key> Escape;
    internal static ConfigEntry<Key> PageDown;
    internal static ConfigEntry<Key> PageUp;
    internal static ConfigEntry<Key> Print;
    /// <summary>
    /// Space is shared by locomotion Up, Jump, anchor release and the anchor primary action.
    /// </summary>
    internal static ConfigEntry<Key> Space;
    internal static ConfigEntry<Key> F2;
    internal static ConfigEntry<Key> F5;
    internal static ConfigEntry<Key> F6;

    // Mouse Input
    internal static ConfigEntry<MouseButton> MouseButton4;
    /// <summary>
    /// MouseButton4 above defaults to MouseButton.Extra1 and this one to Extra2. The first adds a
    /// Secondary binding; this one adds an ActivateTalk binding.
    /// </summary>
    internal static ConfigEntry<MouseButton> MouseButton5;
    internal static ConfigEntry<MouseButton> MouseButtonLeft;
    internal static ConfigEntry<MouseButton> MouseButtonMiddle;
    internal static ConfigEntry<MouseButton> MouseButtonRight;

    /// <summary>
    /// The order matters. Every Config.Bind runs before PatchAll, so the static entries exist
    /// before any patched Bind can read them. Config.Bind returns the value stored in the config
    /// file under that section and key, or the default given here when none is stored.
    /// </summary>
    public override void Load()
    {
        // Normal Keys
        devtip_Focus = Config.Bind("Misc Input", "Devtip Focus", Key.F, new ConfigDescription("Devtip Focus Key."));
        devtip_Inspector = Config.Bind("Misc Input", "Devtip Inspector", Key.I, new ConfigDescription("Devtip Inspector Key."));
        W = Config.Bind("Directional Keys", "W Key", Key.W, new ConfigDescription("Rebind W Key."));
        A = Config.Bind("Directional Keys", "A Key", Key.A, new ConfigDescription("Rebind A Key."));
        S = Config.Bind("Directional Keys", "S Key", Key.S, new ConfigDescription("Rebind S Key."));
        D = Config.Bind("Directional Keys", "D Key", Key.D, new ConfigDescription("Rebind D Key."));
        UpArrow = Config.Bind("Directional Keys", "UpArrow Key", Key.UpArrow, new ConfigDescription("Rebind UpArrow."));
        DownArrow = Config.Bind("Directional Keys", "DownArrow Key", Key.DownArrow, new ConfigDescription("Rebind DownArrow."));
        LeftArrow = Config.Bind("Directional Keys", "LeftArrow Key", Key.LeftArrow, new ConfigDescription("Rebind LeftArrow."));
        RightArrow = Config.Bind("Directional Keys", "RightArrow Key", Key.RightArrow, new ConfigDescription("Rebind RightArrow."));
        C = Config.Bind("Alpha Keys", "C Key", Key.C, new ConfigDescription("Rebind C Key."));
        E = Config.Bind("Alpha Keys", "E Key", Key.E, new ConfigDescription("Rebind E Key."));
        F = Config.Bind("Alpha Keys", "F Key", Key.F, new ConfigDescription("Rebind F Key."));
        M = Config.Bind("Alpha Keys", "M Key", Key.M, new ConfigDescription("Rebind M Key."));
        P = Config.Bind("Alpha Keys", "P Key", Key.P, new ConfigDescription("Rebind P Key."));
        R = Config.Bind("Alpha Keys", "R Key", Key.R, new ConfigDescription("Rebind R Key."));
        T = Config.Bind("Alpha Keys", "T Key", Key.T, new ConfigDescription("Rebind T Key."));
        V = Config.Bind("Alpha Keys", "V Key", Key.V, new ConfigDescription("Rebind V Key."));
        X = Config.Bind("Alpha Keys", "X Key", Key.X, new ConfigDescription("Rebind X Key."));
        Y = Config.Bind("Alpha Keys", "Y Key", Key.Y, new ConfigDescription("Rebind Y Key."));
        Z = Config.Bind("Alpha Keys", "Z Key", Key.Z, new ConfigDescription("Rebind Z Key."));
        Alt = Config.Bind("Modifier Keys", "Alt Key", Key.Alt, new ConfigDescription("Rebind Alt Key."));
        Control = Config.Bind("Modifier Keys", "Control Key", Key.Control, new ConfigDescription("Rebind Control Key."));
        RightControl = Config.Bind("Modifier Keys", "RightControl Key", Key.RightControl, new ConfigDescription("Rebind RightControl Key."));
        Shift = Config.Bind("Modifier Keys", "Shift Key", Key.Shift, new ConfigDescription("Rebind Shift Key."));
        Delete = Config.Bind("Special Keys", "Delete Key", Key.Delete, new ConfigDescription("Rebind Delete Key."));
        Escape = Config.Bind("Special Keys", "Escape Key", Key.Escape, new ConfigDescription("Rebind Escape Key."));
        PageDown = Config.Bind("Special Keys", "PageDown Key", Key.PageDown, new ConfigDescription("Rebind PageDown Key."));
        PageUp = Config.Bind("Special Keys", "PageUp Key", Key.PageUp, new ConfigDescription("Rebind PageUp Key."));
        Print = Config.Bind("Special Keys", "Print Key", Key.Print, new ConfigDescription("Rebind Print Key."));
        Space = Config.Bind("Special Keys", "Space Key", Key.Space, new ConfigDescription("Rebind Space Key."));
        F2 = Config.Bind("Function Keys", "F2 Key", Key.F2, new ConfigDescription("Rebind F2 Key."));
        F5 = Config.Bind("Function Keys", "F5 Key", Key.F5, new ConfigDescription("Rebind F5 Key."));
        F6 = Config.Bind("Function Keys", "F6 Key", Key.F6, new ConfigDescription("Rebind F6 Key."));

        // Mouse Keys
        MouseButton4 = Config.Bind("Mouse Buttons", "Mouse Button 4", MouseButton.Extra1, new ConfigDescription("Rebind Mouse Button 4."));
        MouseButton5 = Config.Bind("Mouse Buttons", "Mouse Button 5", MouseButton.Extra2, new ConfigDescription("Rebind Mouse Button 5."));
        MouseButtonLeft = Config.Bind("Mouse Buttons", "Mouse Button Left", MouseButton.Left, new ConfigDescription("Rebind Mouse Button Left."));
        MouseButtonMiddle = Config.Bind("Mouse Buttons", "Mouse Button Middle", MouseButton.Middle, new ConfigDescription("Rebind Mouse Button Middle."));
        MouseButtonRight = Config.Bind("Mouse Buttons", "Mouse Button Right", MouseButton.Right, new ConfigDescription("Rebind Mouse Button Right."));

        // Plugin startup logic
        Log = base.Log;
        // PatchAll applies every [HarmonyPatch] class in this assembly, including the nested
        // generator patch below.
        HarmonyInstance.PatchAll();

        // The handler only writes a log line once the shim signals that the engine is ready.
        ResoniteHooks.OnEngineReady += OnEngineReady;

        // Log
        Log.LogInfo($"Plugin {PluginMetadata.GUID} is loaded!");
    }

    private void OnEngineReady()
    {
        Log.LogInfo("Engine is ready!");
    }

    /// <summary>
    /// Patches an individual input group when the keyboard & mouse are being used
    /// </summary>
    [HarmonyPatch(typeof(KeyboardAndMouseBindingGenerator))]
    class KeyboardAndMouseBindingGeneratorPatch
    {
        /// <summary>
        /// Harmony fills the group argument by name and passes the patched generator as __instance,
        /// which is not used. The switch tests the group's runtime type case by case, in order, and
        /// at most one case runs per call.
        /// </summary>
        [HarmonyPatch("Bind")]
        [HarmonyPrefix]
        private static bool Prefix(InputGroup group, KeyboardAndMouseBindingGenerator __instance)
        {
            // Start of Keyboard MouseBind Input
            switch (group)
            {
                case InteractionHandlerInputs inputs:
                    {
                        // The left button drives Interact, and through ToAnalog with 8f it also
                        // drives Strength. The right button grabs, the middle button opens Menu,
                        // and R and mouse button 4 both trigger Secondary.
                        inputs.Interact.AddBinding(InputNode.PrimarySecondary(InputNode.MouseButton(MouseButtonLeft.Value)));
                        inputs.Strength.AddBinding(InputNode.PrimarySecondary(InputNode.ToAnalog(InputNode.MouseButton(MouseButtonLeft.Value), 8f)));
                        inputs.Grab.AddBinding(InputNode.PrimarySecondary(InputNode.MouseButton(MouseButtonRight.Value)));
                        inputs.Menu.AddBinding(InputNode.PrimarySecondary(InputNode.MouseButton(MouseButtonMiddle.Value)));
                        inputs.Secondary.AddBinding(InputNode.PrimarySecondary(InputNode.Key(R.Value)));
                        inputs.Secondary.AddBinding(InputNode.PrimarySecondary(InputNode.MouseButton(MouseButton4.Value)));
                        inputs.TouchAxis.AddBinding(InputNode.PrimarySecondary(InputNode.MouseScroll(false)));
                        inputs.Interact.AddBinding(InputNode.PrimarySecondary(InputNode.Key(Y.Value)));
                        inputs.Menu.AddBinding(InputNode.PrimarySecondary(InputNode.Key(T.Value)));
                        // FocusUI is a left click gated by Control, at priority 10. A Ctrl+click
                        // also satisfies the plain left-button Interact binding above, which has
                        // no priority argument.
                        inputs.FocusUI.AddBinding(InputNode.PrimarySecondary(InputNode.Gate(InputNode.MouseButton(MouseButtonLeft.Value), InputNode.Key(Control.Value))), priority: 10);
                        inputs.ToggleEditMode.AddBinding(InputNode.PrimarySecondary(InputNode.Key(F2.Value)));
                        break;
                    }
                case CommonActionsInputs inputs:
                    {
                        // Save is Ctrl+S and Duplicate is Ctrl+D.
                        inputs.Save.AddBinding(InputNode.PrimarySecondary(InputNode.Gate(InputNode.Key(S.Value), InputNode.Key(Control.Value))));
                        inputs.Duplicate.AddBinding(InputNode.PrimarySecondary(InputNode.Gate(InputNode.Key(D.Value), InputNode.Key(Control.Value))));
                        // Destroy is D with both Shift and Control held, at priority 10.
                        // Ctrl+Shift+D also meets Duplicate's Ctrl+D gate; only the Destroy
                        // binding is given a priority.
                        inputs.Destroy.AddBinding(InputNode.PrimarySecondary(InputNode.Gate(InputNode.Key(D.Value),
                                                                                        InputNode.All(InputNode.Key(Shift.Value), InputNode.Key(Control.Value)))), priority: 10);
                        // Delete alone also destroys, with no modifier.
                        inputs.Destroy.AddBinding(InputNode.PrimarySecondary(InputNode.Key(Delete.Value)));
                        break;
                    }
                // This group matches but gets no binding at all. Because it has its own case, it
                // also avoids the default case's warning.
                case ContextMenuInputs inputs:
                    break;
                case ClipboardInputs inputs:
                    {
                        // Paste uses KeyRepeat for V while Control is held, unlike the plain Key
                        // nodes elsewhere. V without Control goes to ActivateTalk in GlobalActions
                        // instead.
                        inputs.Paste.AddBinding(InputNode.Gate(InputNode.KeyRepeat(V.Value), InputNode.Key(Control.Value)));
                        break;
                    }
                case PhotoInputs inputs:
                    {
                        // Print and P each give two combinations: with Shift they take a photo,
                        // and with Control they start the timer photo. Holding both modifiers
                        // satisfies both gates.
                        inputs.TakePhoto.AddBinding(InputNode.Gate(InputNode.Key(Print.Value), InputNode.Key(Shift.Value)));
                        inputs.StartTimerPhoto.AddBinding(InputNode.Gate(InputNode.Key(Print.Value), InputNode.Key(Control.Value)));
                        inputs.TakePhoto.AddBinding(InputNode.Gate(InputNode.Key(P.Value), InputNode.Key(Shift.Value)));
                        inputs.StartTimerPhoto.AddBinding(InputNode.Gate(InputNode.Key(P.Value), InputNode.Key(Control.Value)));
                        break;
                    }
                case LaserHoldInputs inputs:
                    {
                        inputs.Align.AddBinding(InputNode.PrimarySecondary(InputNode.MouseButton(MouseButtonLeft.Value)));
                        // Slide takes the vertical scroll and Rotate takes the horizontal scroll.
                        // Each passes through dT_inv and is scaled by ScrollWheelGrabMoveSpeed,
                        // cast to float.
                        inputs.Slide.AddBinding(InputNode.PrimarySecondary(InputNode.Multiply(InputNode.dT_inv(InputNode.Y(InputNode.MouseScroll())),
                                                                                                InputNode.Setting((MouseSettings s) => (float)s.ScrollWheelGrabMoveSpeed))));
                        inputs.Rotate.AddBinding(InputNode.PrimarySecondary(InputNode.Multiply(InputNode.dT_inv(InputNode.X(InputNode.MouseScroll())),
                                                                                                InputNode.Setting((MouseSettings s) => (float)s.ScrollWheelGrabMoveSpeed))));
                        // Rotate also gets horizontal mouse movement scaled by ActualRotateSpeed,
                        // but only while Shift and E are both held.
                        inputs.Rotate.AddBinding(InputNode.PrimarySecondary(InputNode.Gate(InputNode.X(InputNode.Multiply(InputNode.MouseMovement(),
                                                                                                                        InputNode.Setting((MouseSettings s) => s.ActualRotateSpeed))),
                                                                        InputNode.All(InputNode.Key(Shift.Value), InputNode.Key(E.Value)))));
                        // The mouse axes are swapped and the new second axis is flipped. A
                        // movement of (3, 2) becomes (2, 3) after YX and (2, -3) after the
                        // multiply, then is scaled by ActualFreeformRotateSpeed. The gate needs E
                        // held with Shift not held, which is the opposite of the Rotate gate
                        // above, so E and Shift+E never feed both.
                        inputs.FreeformRotateDelta.AddBinding(InputNode.PrimarySecondary(
                                                                                        InputNode.XYZ(InputNode.Gate(InputNode.Multiply(InputNode.Multiply(InputNode.YX(InputNode.MouseMovement()), new float2(1f, -1f)),
                                                                                                                            InputNode.Setting((MouseSettings s) => s.ActualFreeformRotateSpeed)),
                                                                                                InputNode.All(InputNode.Invert(InputNode.Key(Shift.Value)), InputNode.Key(E.Value)))))
                        );
                        // FreezeCursor fires on E alone, so it is on whenever either rotation
                        // binding above is active.
                        inputs.FreezeCursor.AddBinding(InputNode.PrimarySecondary(InputNode.Key(E.Value)));
                        // ScaleDelta reads the vertical scroll while Shift is held, at priority
                        // 10. The Slide binding above reads the same scroll with no gate.
                        inputs.ScaleDelta.AddBinding(InputNode.PrimarySecondary(InputNode.Gate(InputNode.Y(InputNode.MouseScroll()), InputNode.Key(Shift.Value))), priority: 10);
                        break;
                    }
                case GlobalActions inputs:
                    {
                        // Unlike the groups above, these bindings are not wrapped in
                        // PrimarySecondary. ActivateTalk passes V only while Control is not held,
                        // so Ctrl+V pastes without also talking. Mouse button 5 talks with no
                        // condition.
                        inputs.ToggleDash.AddBinding(InputNode.Key(Escape.Value));
                        inputs.ActivateTalk.AddBinding(InputNode.Gate(InputNode.Key(V.Value), InputNode.Invert(InputNode.Key(Control.Value))));
                        inputs.ActivateTalk.AddBinding(InputNode.MouseButton(MouseButton5.Value));
                        inputs.ToggleMute.AddBinding(InputNode.Key(M.Value));
                        break;
                    }
                case UndoInputs inputs:
                    {
                        // Plain Y stays an Interact binding; only Y with Control redoes.
                        inputs.Undo.AddBinding(InputNode.Gate(InputNode.Key(Z.Value), InputNode.Key(Control.Value)));
                        inputs.Redo.AddBinding(InputNode.Gate(InputNode.Key(Y.Value), InputNode.Key(Control.Value)));
                        break;
                    }
                case ScreenInputs inputs:
                    {
                        inputs.ToggleFirstAndThirdPerson.AddBinding(InputNode.Key(F5.Value));
                        inputs.ToggleFreeformCamera.AddBinding(InputNode.Key(F6.Value));
                        // F with Control focuses and F with Alt unfocuses. With neither modifier
                        // held, F does nothing in this group.
                        inputs.Focus.AddBinding(InputNode.Gate(InputNode.Key(F.Value), InputNode.Key(Control.Value)));
                        inputs.Unfocus.AddBinding(InputNode.Gate(InputNode.Key(F.Value), InputNode.Key(Alt.Value)));
                        break;
                    }
                case ScreenCameraInputs inputs:
                    {
                        // Mouse movement is scaled by ActualLookSpeed and passed through dT_inv.
                        // BindNormalCamera then adds the arrow keys, using the overload that
                        // matches the static type of Look.
                        inputs.Look.AddBinding(InputNode.dT_inv(InputNode.Multiply(InputNode.MouseMovement(), InputNode.Setting((MouseSettings s) => s.ActualLookSpeed))));
                        BindNormalCamera(inputs.Look);
                        // Pan is mouse movement gated on the Control and right-button pair, at
                        // priority 10. ResetPan applies MultiTap, with 2 and 0.25f, to a constant
                        // true gated on the same pair. It therefore depends only on pressing that
                        // combination, not on any movement.
                        inputs.Pan.AddBinding(InputNode.Gate(InputNode.MouseMovement(), true, false, InputNode.Key(Control.Value), InputNode.MouseButton(MouseButtonRight.Value)), priority: 10);
                        inputs.ResetPan.AddBinding(InputNode.MultiTap(InputNode.Gate(InputNode.Constant(value: true), false, false, InputNode.Key(Control.Value), InputNode.MouseButton(MouseButtonRight.Value)), 2, 0.25f, true), priority: 10);
                        // NoBlocks wraps both right-button head-look bindings. AlignHeadLook
                        // applies MultiTap, with 2 and 0.25f, to the same button that drives
                        // ForceHeadLook.
                        inputs.ForceHeadLook.AddBinding(InputNode.NoBlocks(InputNode.MouseButton(MouseButtonRight.Value)));
                        inputs.AlignHeadLook.AddBinding(InputNode.NoBlocks(InputNode.MultiTap(InputNode.MouseButton(MouseButtonRight.Value), 2, 0.25f, false)));
                        break;
                    }
                case UICameraInputs inputs:
                    {
                        // LockCursor is a constant true gated on Control and the right button. Pan
                        // reads it back through GroupAction by the string "LockCursor", so that
                        // string must match the action's name in the group.
                        inputs.LockCursor.AddBinding(InputNode.Gate(InputNode.Constant(value: true), true, true, InputNode.Key(Control.Value), InputNode.MouseButton(MouseButtonRight.Value)));
                        // The vertical scroll is negated before use, so a positive scroll Y gives
                        // a negative Zoom input. This only applies while Control is held.
                        inputs.Zoom.AddBinding(InputNode.Gate(InputNode.dT_inv(InputNode.Negate(InputNode.Y(InputNode.MouseScroll()))), InputNode.Key(Control.Value)));
                        inputs.Pan.AddBinding(InputNode.Gate(InputNode.dT_inv(InputNode.Multiply(InputNode.MouseMovement(), InputNode.Setting((MouseSettings s) => s.ActualPanSpeed))),
                                                                                InputNode.GroupAction<bool>("LockCursor"), onlyIfNotBlocked: true));
                        break;
                    }
                case FreeformCameraInputs inputs:
                    {
                        // The mouse movement is swapped with YX, extended to float3 with XY_ and
                        // scaled by ActualLookSpeed. The inner gate passes it only while Alt is
                        // not held, and the outer gate only while LockCursor is on.
                        inputs.CameraLook.AddBinding(InputNode.Gate(InputNode.Gate(InputNode.dT_inv(InputNode.Multiply(InputNode.XY_(InputNode.YX(InputNode.MouseMovement())),
                                                                                                InputNode.Setting((MouseSettings s) => s.ActualLookSpeed))), 
                                                                            InputNode.Invert(InputNode.Key(Alt.Value)), false, false), 
                                                                        InputNode.GroupAction<bool>("LockCursor")));
                        // Adds the arrow keys through the 3D overload, because CameraLook takes
                        // float3 values.
                        BindNormalCamera(inputs.CameraLook);

                        // CameraOrbit uses the same movement without the swap, but passes only
                        // while Alt is held. Alt therefore chooses between looking and orbiting.
                        inputs.CameraOrbit.AddBinding(InputNode.Gate(InputNode.Gate(InputNode.dT_inv(InputNode.Multiply(InputNode.MouseMovement(), InputNode.Setting((MouseSettings s) => s.ActualLookSpeed))),
                                                                            InputNode.Key(Alt.Value), false, false),
                                                                    InputNode.GroupAction<bool>("LockCursor")));
                        // CameraMove reuses the WASD locomotion with a fast multiplier of 4 and a
                        // Relative reference. Like CameraZoom below, it only passes while
                        // LockCursor is on.
                        inputs.CameraMove.AddBinding(InputNode.Gate(InputLocomotion(overrideFast: 4f, overrideReference: LocomotionReference.Relative), InputNode.GroupAction<bool>("LockCursor")));
                        inputs.CameraZoom.AddBinding(InputNode.Gate(InputNode.dT_inv(InputNode.Negate(InputNode.Y(InputNode.MouseScroll()))), InputNode.GroupAction<bool>("LockCursor")));

                        // The cursor locks while the right button is held together with either
                        // Control or Alt. Accepting Alt is what lets the orbit binding above
                        // receive movement.
                        inputs.LockCursor.AddBinding(InputNode.Gate(InputNode.Constant(value: true), true, true, InputNode.Any(InputNode.Key(Control.Value), InputNode.Key(Alt.Value)), InputNode.MouseButton(MouseButtonRight.Value)));
                        break;
                    }
                case HeadInputs inputs:
                    {
                        // Crouch combines holding C with a TapToggle of C at 0.15f, using Any,
                        // then converts the result with ToAnalog at 4f. C also drives Down inside
                        // InputLocomotion.
                        inputs.Crouch.AddBinding(InputNode.ToAnalog(InputNode.Any(InputNode.Key(C.Value), InputNode.TapToggle(InputNode.Key(C.Value), 0.15f)), 4f));
                        break;
                    }
                case GeneralLocomotionInputs inputs:
                    {
                        inputs.PreviousModule.AddBinding(InputNode.Key(PageDown.Value));
                        inputs.NextModule.AddBinding(InputNode.Key(PageUp.Value));
                        // Vertical scroll with Control changes self scale. UICameraInputs uses the
                        // same combination for Zoom, but in its own group.
                        inputs.SelfScaleDelta.AddBinding(InputNode.Gate(InputNode.Y(InputNode.MouseScroll()), InputNode.Key(Control.Value)));
                        break;
                    }
                case SmoothLocomotionInputs inputs:
                    {
                        // InputLocomotion is called with no overrides, so the multipliers and
                        // reference keep the defaults of ScreenLocomotionDirection.
                        inputs.Move.AddBinding(InputLocomotion());
                        inputs.Jump.AddBinding(InputNode.Key(Space.Value));
                        break;
                    }
                case SmoothThreeAxisLocomotionInputs inputs:
                    // This case repeats the smooth locomotion bindings and adds Align on X. Unlike
                    // its neighbours it has no braces, which makes no difference here.
                    inputs.Move.AddBinding(InputLocomotion());
                    inputs.Jump.AddBinding(InputNode.Key(Space.Value));
                    inputs.Align.AddBinding(InputNode.Key(X.Value));
                    break;
                case CommonAvatar.AnchorReleaseInputs inputs:
                    {
                        // The same Space key gives both the Release signal and, through ToAnalog
                        // at 4f, ReleaseStrength.
                        inputs.Release.AddBinding(InputNode.Key(Space.Value));
                        inputs.ReleaseStrength.AddBinding(InputNode.ToAnalog(InputNode.Key(Space.Value), 4f));
                        break;
                    }
                case CommonAvatar.AnchorLocomotionInputs inputs:
                    {
                        inputs.PrimaryAction.AddBinding(InputNode.Key(Space.Value));
                        // Axis takes its keys in the order W, A, S, D. SecondaryAxis below passes
                        // the arrows in the matching order: up, left, down, right.
                        inputs.PrimaryAxis.AddBinding(InputNode.Axis(InputNode.Key(W.Value), InputNode.Key(A.Value),
                                                                InputNode.Key(S.Value), InputNode.Key(D.Value)));
                        // RightControl is a separate entry from Control, so changing Control
                        // leaves the anchor secondary action alone.
                        inputs.SecondaryAction.AddBinding(InputNode.Key(RightControl.Value));
                        inputs.SecondaryAxis.AddBinding(InputNode.Axis(InputNode.Key(UpArrow.Value), InputNode.Key(LeftArrow.Value),
                                                                InputNode.Key(DownArrow.Value), InputNode.Key(RightArrow.Value)));
                        break;
                    }
                case DevToolInputs devTool:
                    // Reads the two devtip entries, wrapped in PrimarySecondary like the
                    // interaction bindings.
                    devTool.Focus.AddBinding(InputNode.PrimarySecondary(InputNode.Key(devtip_Focus.Value)));
                    devTool.Inspector.AddBinding(InputNode.PrimarySecondary(InputNode.Key(devtip_Inspector.Value)));
                    break;
                // Any other group is left unbound. The prefix still returns false, so the game's
                // own Bind never handles it, and the only trace is a UniLog warning naming the
                // group.
                default:
                    UniLog.Warning($"Cannot bind {group} to Keyboard & Mouse");
                    break;
            }
            // A Harmony prefix that returns false skips the original Bind, so every group gets
            // only the bindings added above.
            return false;
        }

        /// <summary>
        /// Builds a float2 direction from the arrow keys, with up and down passed through Invert.
        /// The gate passes it only while KeyboardLookSettings.LookEnabled is set, and the result is
        /// scaled by Speed. Each call builds a new node chain, so every binding gets its own.
        /// </summary>
        static IInputNode<float2> ScreenCameraDirection()
        {
            IInputNode<float2> direction = InputNode.Axis(InputNode.Invert(InputNode.Key(UpArrow.Value)), InputNode.Key(LeftArrow.Value), InputNode.Invert(InputNode.Key(DownArrow.Value)), InputNode.Key(RightArrow.Value));
            IInputNode<float2> screenCameraSpeed = InputNode.Multiply(
                InputNode.Gate(direction, true, false, InputNode.Setting((KeyboardLookSettings s) => (bool)s.LookEnabled)),
                InputNode.Setting((KeyboardLookSettings s) => s.Speed));
            return screenCameraSpeed;
        }

        /// <summary>
        /// The float3 variant: it swaps the components with YX and extends them with XY_, so it can
        /// serve 3D look actions such as CameraLook.
        /// </summary>
        static IInputNode<float3> ScreenCameraDirection3D() => InputNode.XY_(InputNode.YX(ScreenCameraDirection()));

        /// <summary>
        /// Both overloads gate the arrow-key direction on Control not being held, so Ctrl with the
        /// arrows leaves the camera alone. The compiler picks the overload from the action's static
        /// type.
        /// </summary>
        static void BindNormalCamera(Analog3DAction action) => 
            action.AddBinding(InputNode.Gate(ScreenCameraDirection3D(), true, false, InputNode.Invert(InputNode.Key(Control.Value))));

        static void BindNormalCamera(Analog2DAction action) => 
            action.AddBinding(InputNode.Gate(ScreenCameraDirection(), true, false, InputNode.Invert(InputNode.Key(Control.Value))));

        /// <summary>
        /// Builds a new locomotion source on each call: W, S, A and D for the four directions,
        /// Space for up and C for down.
        /// </summary>
        static ScreenLocomotionDirection InputLocomotion(
          float? overrideFast = null,
          float? overrideSlow = null,
          LocomotionReference? overrideReference = null)
        {
            ScreenLocomotionDirection locomotion = new ScreenLocomotionDirection();
            locomotion.Forward = InputNode.Key(W.Value);
            locomotion.Backward = InputNode.Key(S.Value);
            locomotion.Left = InputNode.Key(A.Value);
            locomotion.Right = InputNode.Key(D.Value);
            locomotion.Up = InputNode.Key(Space.Value);
            locomotion.Down = InputNode.Key(C.Value);
            // Fast is on when any of the four movement keys is multi-tapped with 2, or while Shift
            // is held. The array is sized for exactly those four keys.
            locomotion.Fast = InputNode.Any(InputNode.MultiTap(new KeyboardInputSource[4]
            {
                InputNode.Key(W.Value),
                InputNode.Key(A.Value),
                InputNode.Key(S.Value),
                InputNode.Key(D.Value)
            }, 2), InputNode.Key(Shift.Value));
            // Slow is toggled by Z through Toggle rather than held.
            locomotion.Slow = InputNode.Toggle(InputNode.Key(Z.Value));
            // Each override is assigned only when a value is given; otherwise the object keeps
            // whatever its constructor set. The freeform camera passes 4 and Relative, while
            // smooth locomotion passes nothing.
            if (overrideFast.HasValue)
                locomotion.FastMultiplier = overrideFast.Value;
            if (overrideSlow.HasValue)
                locomotion.SlowMultiplier = overrideSlow.Value;
            if (overrideReference.HasValue)
                locomotion.OverrideReference = overrideReference.Value;
            return locomotion;
        }
    }
}
