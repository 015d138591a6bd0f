/*
 * Stands in for the engine's keyboard-and-mouse input groups: each group's actions, as fields named
 * like the engine's actions, typed by the value they carry.
 */
namespace FrooxEngine;

public class InteractionHandlerInputs : InputGroup
{
    public readonly DigitalAction Interact = new(), Grab = new(), Menu = new(), Secondary = new(), FocusUI = new(), ToggleEditMode = new();
    public readonly AnalogAction Strength = new();
    public readonly Analog2DAction TouchAxis = new();
}

public class CommonActionsInputs : InputGroup
{
    public readonly DigitalAction Save = new(), Duplicate = new(), Destroy = new();
}

public class ContextMenuInputs : InputGroup { }

public class ClipboardInputs : InputGroup
{
    public readonly DigitalAction Paste = new();
}

public class PhotoInputs : InputGroup
{
    public readonly DigitalAction TakePhoto = new(), StartTimerPhoto = new();
}

public class LaserHoldInputs : InputGroup
{
    public readonly DigitalAction Align = new(), FreezeCursor = new();
    public readonly AnalogAction Slide = new(), Rotate = new(), ScaleDelta = new();
    public readonly Analog3DAction FreeformRotateDelta = new();
}

public class GlobalActions : InputGroup
{
    public readonly DigitalAction ToggleDash = new(), ActivateTalk = new(), ToggleMute = new();
}

public class ScreenInputs : InputGroup
{
    public readonly DigitalAction ToggleFirstAndThirdPerson = new(), ToggleFreeformCamera = new(), Focus = new(), Unfocus = new();
}

public class ScreenCameraInputs : InputGroup
{
    public readonly Analog2DAction Look = new(), Pan = new();
    public readonly DigitalAction ResetPan = new(), ForceHeadLook = new(), AlignHeadLook = new();
}

public class UICameraInputs : InputGroup
{
    public readonly DigitalAction LockCursor = new();
    public readonly AnalogAction Zoom = new();
    public readonly Analog2DAction Pan = new();
}

public class FreeformCameraInputs : InputGroup
{
    public readonly Analog3DAction CameraLook = new(), CameraMove = new();
    public readonly Analog2DAction CameraOrbit = new();
    public readonly AnalogAction CameraZoom = new();
    public readonly DigitalAction LockCursor = new();
}

public class HeadInputs : InputGroup
{
    public readonly AnalogAction Crouch = new();
}

public class GeneralLocomotionInputs : InputGroup
{
    public readonly DigitalAction PreviousModule = new(), NextModule = new();
    public readonly AnalogAction SelfScaleDelta = new();
}

public class SmoothLocomotionInputs : InputGroup
{
    public readonly Analog3DAction Move = new();
    public readonly DigitalAction Jump = new();
}

public class SmoothThreeAxisLocomotionInputs : InputGroup
{
    public readonly Analog3DAction Move = new();
    public readonly DigitalAction Jump = new(), Align = new();
}

public static class CommonAvatar
{
    public class AnchorReleaseInputs : InputGroup
    {
        public readonly DigitalAction Release = new();
        public readonly AnalogAction ReleaseStrength = new();
    }

    public class AnchorLocomotionInputs : InputGroup
    {
        public readonly DigitalAction PrimaryAction = new(), SecondaryAction = new();
        public readonly Analog2DAction PrimaryAxis = new(), SecondaryAxis = new();
    }
}

public class DevToolInputs : InputGroup
{
    public readonly DigitalAction Focus = new(), Inspector = new();
}
