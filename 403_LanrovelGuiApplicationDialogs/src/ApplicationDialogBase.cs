using Lanrovel.Gui.ParameterDialogs;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Gui.ApplicationDialogs
{
    /// <summary>
    /// Description for a dialog bound to one axis; the axis number is handed on to the dialog when
    /// it is initialized.
    /// </summary>
    public class ApplicationDialogDescription : ParameterDialogDescription, IApplicationDialogDescription
    {
        public ApplicationDialogDescription(
            string id, 
            string displayName, 
            Type parameterDialogType, 
            IEnumerable<ParameterDialogDescription> subElements, 
            int axisNumber = 0)
            : base(id, displayName, parameterDialogType, subElements, true)
        {
            // Defaults to 0, which is also the number a dialog gets when its description is not of
            // this type.
            AxisNumber = axisNumber;
        }

        #region IApplicationDialogDescription implementation

        /// <summary>
        /// Gets/sets the number of the axis the dialog belongs to.
        /// </summary>
        public int AxisNumber
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Dialog base that knows its axis and maps plain parameter indexes onto that axis.
    /// </summary>
    public class ApplicationDialogBase : ParameterDialogBase, IApplicationDialog
    {
        #region IApplicationDialog implementation

        /// <summary>
        /// The axis number is set before the base call, so anything the base initialization
        /// triggers already sees the right axis.
        /// </summary>
        public override void Initialize(IDevice device, IParameterDialogDescription description, IParameterDialogContainer container)
        {
            ApplicationDialogDescription applicationDialogDescription = description as ApplicationDialogDescription;

            // Any other description type leaves the dialog on axis 0.
            if (applicationDialogDescription != null)
            {
                // Get axis number from dialog description
                AxisNumber = applicationDialogDescription.AxisNumber;
            }
            else
            {
                // Default
                AxisNumber = 0;
            }

            // Base call
            base.Initialize(device, description, container);
        }

        /// <summary>
        /// Gets the axis number of this dialog.
        /// </summary>
        public int AxisNumber { get; set; }

        /// <summary>
        /// Calculates the axis dependent index.
        /// </summary>
        /// <param name="index">The original index value.</param>
        /// <returns>The calcualted axis dependent index value.</returns>
        public int GetAxisDependentIndex(int index)
        {
            // Get Index calculation function extension
            IApplicationIndexCalculationFunctionExtension indexCalculationFunctionExtension =
                Lanrovel.Engineering.SystemManager.FunctionStrategyManager.GetFunctionStrategy<IApplicationIndexCalculationFunctionExtension>(Device);

            // Function available?
            if (indexCalculationFunctionExtension != null)
            {
                // Calculate application index
                return indexCalculationFunctionExtension.ApplicationIndexCalculation(index, AxisNumber);
            }

            // Default
            return index;
        }

        #endregion
    }
}
