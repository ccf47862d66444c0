using System;
using System.ComponentModel;
using System.Windows.Forms;

using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.ParameterToolbox;

namespace Lanrovel.Gui.ApplicationDialogs
{
    /// <summary>
    /// Specialized parameter control that supports the usage for multiple axis
    /// </summary>
    public class ApplicationParameterControl : ParameterControl
    {
        #region Properties

        /// <summary>
        /// Gets/sets a value indicating whether the control displays an axis independent
        /// parameter or not.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Browsable(true)]
        public bool IsAxisParameter
        {
            get;
            set;
        } = true;

        private string parameterId;

        /// <summary>
        /// Gets/sets the parameter id. At runtime an index id of an axis parameter
        /// is returned with its application specific index.
        /// </summary>
        public override string ParameterId
        {
            // At design time the stored id is returned unchanged, so the designer never writes a
            // calculated index back into the form.
            get
            {
                // In design mode return true value
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return parameterId;

                // Is parameter axis specific?
                if (this.IsAxisParameter)
                {
                    // Parse parameter value
                    ParameterId id = ParameterMonitorComponent.ParseParameterId(this.parameterId, 0);

                    // Parsing failed?
                    if (id == null)
                    {
                        // Return default value in that case
                        return this.parameterId;
                    }

                    // Is IndexId?
                    IndexId indexId = id as IndexId;
                    // Only index ids are axis dependent; other id kinds have no index to move.
                    if (indexId != null)
                    {
                        // Calculate application specific index
                        int dependent_index = this.GetAxisDependentIndex(indexId.Index, this.Parent);

                        // Return parameterId string
                        return "I" + new IndexId(dependent_index, indexId.SubIndex).IdString;
                    }
                    else
                    {
                        // Nothing to do, return default
                        return this.parameterId;
                    }
                }
                else
                {
                    // Nothing to do, return parameter
                    return this.parameterId;
                }
            }
            set
            {
                // The plain id is stored; the axis-specific form is worked out on each read, so a
                // later change of axis number or parent takes effect.
                this.parameterId = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Recursive method to search the axis number of a given parent control
        /// </summary>
        /// <param name="index">Index to calculate</param>
        /// <param name="parentControl">Control to parameterize the search for.</param>
        /// <returns>Application specific index or -1 if the given control could not 
        /// be found</returns>
        private int GetAxisDependentIndex(int index, Control parentControl)
        {
            // If the control do not have a parent we can't find the IApplicationControl,
            // so return -1.
            if (parentControl == null) return -1;

            // Is the parent access-able through IApplicationControl interface
            IApplicationDialog application_control = parentControl as IApplicationDialog;
            if (application_control != null)
            {
                // Calculate application specific index
                return application_control.GetAxisDependentIndex(index);
            }
            else
            {
                // Calculate dependently, without IApplicationControl interface
                return this.GetAxisDependentIndex(index, parentControl.Parent);
            }
        }

        #endregion
    }
}
