/*
 * Stands in for the engine's FrooxEngine.Undo: the undo input group.
 */
namespace FrooxEngine.Undo;

public class UndoInputs : InputGroup
{
    public readonly DigitalAction Undo = new(), Redo = new();
}
