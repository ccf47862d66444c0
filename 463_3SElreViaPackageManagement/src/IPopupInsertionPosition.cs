using System;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
    /// <summary>
    /// Describes a position in a AddToolbarCommand- or AddMenuCommand-item where the referenced command is being inserted.
    /// </summary>
    [ReleasedInterface("3.5.10.0")]
    public interface IPopupInsertionPosition
    {
        /// <summary>
        /// The specified command must be inserted not just before or after, but within a popup menu.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        Where Where { get; }

        /// <summary>
        /// The command that the position refers to.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        Guid CommandGuid { get; }

        /// <summary>
        /// The name of the popup menu in which to place the command.
        /// </summary>
        [ReleasedProperty("3.5.10.0")]
        ILocalizedString PopupName { get; }
    }
}
