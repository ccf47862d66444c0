/*
 * Forwards this control's setup and lifecycle calls to the MovementStateViewModel held in
 * MainGrid's DataContext: axis and device function are passed in, Loaded triggers Initialize,
 * Unloaded triggers OnLeaving, validation errors are counted by the view model, and Dispose
 * releases its timers and event subscriptions.
 */
namespace Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.UserControls
{

    using System.Windows;
    using System.Windows.Controls;

    using Lanrovel.Engineering.ManualDeviceControl.Functions.RotationIndication.Gui.MovementExecution.ViewModel;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
    using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls;

    /// <summary>
    /// Interaction logic for ManualControlStarterControl.xaml
    /// </summary>
    public partial class ManualControlStarterControl
        : MovementFunctionBaseControl
    {

        public ManualControlStarterControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Read again on every access; a DataContext that is null or not a MovementStateViewModel
        /// makes each member below throw.
        /// </summary>
        private MovementStateViewModel ViewModel => (MovementStateViewModel)this.MainGrid.DataContext;

        public override void Dispose()
        {
            this.ViewModel.Dispose();
        }

        protected override void SetAxisInfo(IAxisInformation axis)
        {
            this.ViewModel.SetAxis(axis);
        }

        protected override void SetMovementFunction(IDeviceFunction devFunction)
        {
            // The as-cast hands over null for a function that is not an IFunctionController, so
            // the view model drops its old controller and keeps none.
            this.ViewModel.SetMovementFunction(devFunction as IFunctionController);
        }

        private void MovementFunctionBaseControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.Initialize();
        }

        private void MovementFunctionBaseControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.ViewModel.OnLeaving();
        }

        private void OnValidationError(object sender, ValidationErrorEventArgs e)
        {
            this.ViewModel.HandleValidationError(e);
        }

    }

}
