/*
 * Callback returning a WinForms control; the factory assigns it to the facade's
 * CreateCamWrapperControl.
 */
using System.Reflection;
using System.Windows.Forms;

namespace Lanrovel.Motion.Contracts.EditorFacade {
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public delegate Control ControlCreatorDelegate();
}
