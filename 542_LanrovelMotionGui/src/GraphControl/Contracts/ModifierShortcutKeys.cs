// Written from its callers in this part: the motion GUI's enum, declared by no part.
namespace Lanrovel.Motion.Gui.GraphControl.Contracts
{
    /// <summary>
    /// The modifier key of a keyboard shortcut.
    /// </summary>
    public enum ModifierShortcutKeys
    {
        Control = 0,
        Shift = 1,
        Alt = 2,
        AltGr = 3,
        None = 4,

        // The tappet table view (548) names a key without a modifier, and control with shift.
        Application = None,
        ControlShift = 5,
    }
}
