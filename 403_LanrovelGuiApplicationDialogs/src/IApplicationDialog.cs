using Lanrovel.Gui.ParameterDialogs;

namespace Lanrovel.Gui.ApplicationDialogs
{
    #region IApplicationDialogDescription interface

    /// <summary>
    /// Lets a dialog description carry the axis number that the dialog takes on at initialization.
    /// </summary>
    public interface IApplicationDialogDescription
    {
        /// <summary>
        /// Gets/sets the number of the axis the dialog belongs to.
        /// </summary>
        int AxisNumber
        {
            get;
            set;
        }
    }

    #endregion

    #region IApplicationDialog interface

    /// <summary>
    /// Implemented by dialogs that own an axis; child link labels and parameter controls look
    /// upward for it to resolve their targets and indexes.
    /// </summary>
    public interface IApplicationDialog
    {
        /// <summary>
        /// Gets the axis number of this dialog.
        /// </summary>
        int AxisNumber { get; set; }

        /// <summary>
        /// Calculates the axis dependent index.
        /// </summary>
        /// <param name="index">The original index value.</param>
        /// <returns>The calcualted axis dependent index value.</returns>
        int GetAxisDependentIndex(int index);
    }

    #endregion
}
