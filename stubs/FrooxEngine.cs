/*
 * Stands in for the engine's FrooxEngine input system: the node builders, actions, settings and
 * the keyboard-and-mouse binding generator. It evaluates no input. A node records the builder
 * that made it and prints as that builder's name and arguments, and an action keeps its bindings
 * with their priorities, so that what the plugin bound can be read.
 */
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Elements.Core;
using Renderite.Shared;

namespace FrooxEngine;

public interface IInputNode<T> { }

public class Node<T>(object[] arguments, [CallerMemberName] string builder = "") : IInputNode<T>
{
    public override string ToString() => $"{builder}({string.Join(", ", arguments.Select(argument =>
        argument is Array items ? $"[{string.Join(", ", items.Cast<object>())}]" : argument))})";
}

public class KeyboardInputSource(Key key) : Node<bool>([key], "Key");

public static class InputNode
{
    public static KeyboardInputSource Key(Key key) => new(key);
    public static IInputNode<bool> KeyRepeat(Key key) => new Node<bool>([key]);
    public static IInputNode<bool> MouseButton(MouseButton button) => new Node<bool>([button]);
    public static IInputNode<float2> MouseMovement() => new Node<float2>([]);
    public static IInputNode<float2> MouseScroll(bool normalize = true) => new Node<float2>([normalize]);
    public static IInputNode<T> Constant<T>(T value) => new Node<T>([value]);
    public static IInputNode<T> Setting<S, T>(Expression<Func<S, T>> setting) => new Node<T>([setting]);
    public static IInputNode<T> GroupAction<T>(string actionName) => new Node<T>([actionName]);
    public static IInputNode<T> PrimarySecondary<T>(IInputNode<T> node) => new Node<T>([node]);
    public static IInputNode<T> NoBlocks<T>(IInputNode<T> node) => new Node<T>([node]);
    public static IInputNode<T> Gate<T>(IInputNode<T> node, IInputNode<bool> gate) => new Node<T>([node, gate]);
    public static IInputNode<T> Gate<T>(IInputNode<T> node, IInputNode<bool> gate, bool invert = false, bool onlyIfNotBlocked = false) =>
        new Node<T>([node, gate, invert, onlyIfNotBlocked]);
    public static IInputNode<T> Gate<T>(IInputNode<T> node, bool passThrough, bool blockOthers, params IInputNode<bool>[] gates) =>
        new Node<T>([node, passThrough, blockOthers, .. gates]);
    public static IInputNode<bool> Invert(IInputNode<bool> node) => new Node<bool>([node]);
    public static IInputNode<bool> Any(params IInputNode<bool>[] nodes) => new Node<bool>([.. nodes]);
    public static IInputNode<bool> All(params IInputNode<bool>[] nodes) => new Node<bool>([.. nodes]);
    public static IInputNode<bool> Toggle(IInputNode<bool> node) => new Node<bool>([node]);
    public static IInputNode<bool> TapToggle(IInputNode<bool> node, float interval) => new Node<bool>([node, interval]);
    public static IInputNode<bool> MultiTap(IInputNode<bool>[] nodes, int taps) => new Node<bool>([nodes, taps]);
    public static IInputNode<bool> MultiTap(IInputNode<bool> node, int taps, float interval, bool hold) => new Node<bool>([node, taps, interval, hold]);
    public static IInputNode<float> ToAnalog(IInputNode<bool> node, float speed) => new Node<float>([node, speed]);
    public static IInputNode<float2> Axis(IInputNode<bool> up, IInputNode<bool> left, IInputNode<bool> down, IInputNode<bool> right) =>
        new Node<float2>([up, left, down, right]);
    public static IInputNode<float> X(IInputNode<float2> node) => new Node<float>([node]);
    public static IInputNode<float> Y(IInputNode<float2> node) => new Node<float>([node]);
    public static IInputNode<float2> YX(IInputNode<float2> node) => new Node<float2>([node]);
    public static IInputNode<float3> XY_(IInputNode<float2> node) => new Node<float3>([node]);
    public static IInputNode<float3> XYZ(IInputNode<float2> node) => new Node<float3>([node]);
    public static IInputNode<T> Negate<T>(IInputNode<T> node) => new Node<T>([node]);
    public static IInputNode<T> dT_inv<T>(IInputNode<T> node) => new Node<T>([node]);
    public static IInputNode<T> Multiply<T>(IInputNode<T> node, IInputNode<float> factor) => new Node<T>([node, factor]);
    public static IInputNode<T> Multiply<T>(IInputNode<T> node, T factor) => new Node<T>([node, factor]);
}

public enum LocomotionReference { Relative }

public class ScreenLocomotionDirection : IInputNode<float3>
{
    public IInputNode<bool> Forward, Backward, Left, Right, Up, Down, Fast, Slow;
    public float FastMultiplier = 2f, SlowMultiplier = 0.5f;
    public LocomotionReference? OverrideReference;

    public override string ToString() =>
        $"ScreenLocomotionDirection(Forward: {Forward}, Backward: {Backward}, Left: {Left}, Right: {Right}, Up: {Up}, Down: {Down}, " +
        $"Fast: {Fast}, Slow: {Slow}, FastMultiplier: {FastMultiplier}, SlowMultiplier: {SlowMultiplier}, OverrideReference: {OverrideReference})";
}

public class MouseSettings
{
    public float ActualLookSpeed, ActualPanSpeed, ActualRotateSpeed, ActualFreeformRotateSpeed, ScrollWheelGrabMoveSpeed;
}

public class KeyboardLookSettings
{
    public bool LookEnabled;
    public float Speed;
}

public abstract class InputAction
{
    /// <summary>Every binding added, in order, with its priority.</summary>
    public readonly List<(object Node, int Priority)> Bindings = [];
}

public class InputAction<T> : InputAction
{
    public void AddBinding(IInputNode<T> node, int priority = 0) => Bindings.Add((node, priority));
}

public class DigitalAction : InputAction<bool>;
public class AnalogAction : InputAction<float>;
public class Analog2DAction : InputAction<float2>;
public class Analog3DAction : InputAction<float3>;

public abstract class InputGroup { }

public class KeyboardAndMouseBindingGenerator
{
    /// <summary>
    /// The engine's own bindings for a group: the stand-in marks each of the group's actions with
    /// one binding, EngineDefault. Not inlined, so that a patch on it cannot be bypassed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Bind(InputGroup group)
    {
        foreach (var field in group.GetType().GetFields())
            (field.GetValue(group) as InputAction)?.Bindings.Add(("EngineDefault", 0));
    }
}
