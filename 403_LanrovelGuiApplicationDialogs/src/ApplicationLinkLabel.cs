using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Lanrovel.Gui.ApplicationDialogs
{
    /// <summary>
    /// Specialized link label which supports the usage of parameters with application specific index
    /// </summary>
    public class ApplicationLinkLabel : LinkLabel
    {
        #region Properties

        /// <summary>
        /// Gets/sets a value indicating whether the link label refers to an axis 
        /// specific dialog.
        /// </summary>
        [
        Category("Behavior"),
        DefaultValue(true)
        ]
        public bool IsAxisLink
        {
            get;
            set;
        } = true;

        private string linkTarget;

        /// <summary>
        /// Gets the link target expression value.
        /// </summary>
        [
        Category("Behavior")
        ]
        public string LinkTarget
        {
            // At design time the stored text is returned unchanged, so the designer serializes the
            // plain target and not one with an axis suffix.
            get
            {
                // In design mode use base value
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return linkTarget;

                // Is link referring to an axis specific dialog
                if (IsAxisLink)
                {
                    // Get Axis number of embedded parameter dialog
                    int axis_number = this.AxisNumber(this.Parent);

                    // Axis number valid?
                    if (axis_number >= 0)
                    {
                        // Return axis specific LinkTarget
                        return String.Format("{0}{1}", linkTarget, axis_number);
                    }
                }

                // Return default value
                return linkTarget; 
            }
            set
            {
                // Only the plain target is stored; the axis suffix is added on every read.
                linkTarget = value; ;
            }
        }

        #endregion

        #region Methods
 
        /// <summary>
        /// Recursive method to search the axis number of a given parent control
        /// </summary>
        /// <param name="parentControl">Control to parameterize the search for</param>
        /// <returns>Axis number of the searched control or -1 if the given control could not 
        /// be found</returns>
        private int AxisNumber(Control parentControl)
        {
            // If the control do not have a parent we can't find the IApplicationControl,
            // so return -1.
            if (parentControl == null) return -1;

            // Is the parent access-able through IApplicationControl interface
            if (parentControl is IApplicationDialog)
            {
                // Yes, return Axis number
                return (parentControl as IApplicationDialog).AxisNumber;
            }
            else
            {
                // Continue the search in the next parent control
                return this.AxisNumber(parentControl.Parent);
            }
        }

        #endregion
    }
}
