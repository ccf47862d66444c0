using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Unassigns a shortcut key combination for a command.
    /// </summary>
    /// <remarks>
    /// The command name the deleted shortcut was used for could be obtained beforehand e.g. from an UnassignShortcutItem implementant.
    /// No visualizable user information exists.
    /// Target profiles and projects:<br/>
    /// The item is only applicable if the target profile or project is of version 3.4.1.0 or higher.<br/>
    /// When uploading the profile or project from a 3.4.0.x ElreVia and repackaging it with 3.4.1.x, an appropriate packager item must be added implicitly by the 3.4.1.x ElreVia.
    ///
    /// The string to be written to the profile/project. no localizations but description for users. Assuming upload from 3.4.0.x will always hit this case?
    /// Changed profile/project item name/icon text:
    /// - calculated similar as shortcut in shortcuts.cfg: 
    /// 
    /// &lt;item
    ///     name="(commandtext{'Shift+'}{'Ctrl+'}{'Alt+'}{command-char})"
    ///     commandguid="Command guid"
    ///     menukind="&lt;all/content/help>"
    ///     keycode="key virtual code"
    ///     shiftkey="true\false"
    ///     ctrlkey="true\false"
    ///     altkey="true\false" /&gt;
    ///     
    /// Installation tool location text:<br/>
    /// SELECTFIRSTALPHABETICAL " (?&lt;ServerPath&gt;.*)$"
    /// </remarks>
    [ReleasedInterface("3.5.10.0")]
    public interface IUnassignShortcutItem : IItem, IItemRequiresTargetProfile, IItemRequiresMultipleCalls
    {
        /// <summary>
        /// Shortcut key combination to unassign.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        Shortcut Shortcut { get; }
    }
}
