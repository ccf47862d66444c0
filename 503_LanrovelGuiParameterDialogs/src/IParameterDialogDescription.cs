using System;
using System.Windows.Forms;
using Lanrovel.Engineering;

namespace Lanrovel.Gui.ParameterDialogs
{
    /// <summary>
    ///     Interface for a parameter dialog navigation element description.
    ///     Contains all relevant data for showing the element in UI and navigating to it.
    /// </summary>
    public interface IParameterDialogDescription
    {
        /// <summary>
        ///     Gets the unique identifier of the parameter dialog navigation element
        /// </summary>
        string Id { get; }

        /// <summary>
        ///     Gets the display name of the parameter dialog navigation element
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        ///     Gets the availability state of the parameter dialog navigation element
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        ///     Gets collection of all sub elements of the parameter dialog navigation element
        /// </summary>
        ReadOnlyCollection<IParameterDialogDescription> SubElements { get; }

        /// <summary>
        ///     Gets the <see cref="Type" /> of the parameter dialog (may be null)
        /// </summary>
        Type ParameterDialogType { get; }

        /// <summary>
        ///     Gets or sets the horizontalscroll position of the parameter dialog
        /// </summary>
        int HorizontalScrollPosition { get; set; }

        /// <summary>
        ///     Gets or sets the vertical scroll position of the parameter dialog
        /// </summary>
        int VerticalScrollPosition { get; set; }

        /// <summary>
        /// Gets or sets if the parameter dialog is expanded
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// Gets or sets the expandable panel states of the parameter dialog
        /// </summary>
        ExpandablePanelStates ExpandablePanelStates { get; set; }
    }
}
