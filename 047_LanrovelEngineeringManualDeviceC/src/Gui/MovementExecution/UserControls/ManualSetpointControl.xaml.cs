/*
 * Connects a WPF control to a SetpointViewModel read from MainGrid's DataContext, passing it the
 * axis and device function the base class supplies. The Loaded and Unloaded handlers call
 * Initialize and OnLeaving, Dispose disposes the view model, and validation errors go to the view
 * model.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Lanrovel.Engineering.Gui.Wpf;
using Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.ViewModel;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.ConstantSetpoint.Gui.MovementExecution.UserControls
{
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1309:FieldNamesMustNotBeginWithUnderscore", Justification = "Reviewed.")]
    public partial class ManualSetpointControl : MovementFunctionBaseControl
    {
        public ManualSetpointControl()
        {
            // Must run before ViewModel is read, since MainGrid exists only afterwards.
            this.InitializeComponent();
        }

        /// <summary>
        /// Every member goes through this cast; a DataContext of another type throws
        /// InvalidCastException.
        /// </summary>
        SetpointViewModel ViewModel => (SetpointViewModel)this.MainGrid.DataContext;

        public override void Dispose()
        {
            this.ViewModel.Dispose();
        }

        protected override void SetAxisInfo(IAxisInformation axis)
        {
            this.ViewModel.SetAxis(axis);
        }

        protected override void SetMovementFunction(IDeviceFunction f)
        {
            // The `as` cast hands null to the view model when the function is not an
            // IFunctionController.
            this.ViewModel.SetMovementFunction(f as IFunctionController);
        }

        void MovementFunctionBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Initialize();
        }

        void MovementFunctionBaseControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.OnLeaving();
        }

        void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            ViewModel.HandleValidationError(e);
        }
    }
}
