/*
 * Open loop view built in code: two combo boxes list every OpenLoopProfile and MoveDirection
 * value, and three buttons call the bound controller's StartAsync, StopAsync and ReleaseAsync.
 * SetMovementFunction binds the view to a Controller, copies its profile and direction into the
 * combos and subscribes to its operation mode changes. Each later combo change writes back to the
 * controller. Button enablement is recomputed from the controller's operation mode and busy flag
 * whenever the binding or the mode changes.
 */
using System;
using System.Windows.Controls;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Contracts;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.Controls;
using Lanrovel.Engineering.ManualDeviceControl.Main.Services.EventArguments;
using Lanrovel.Engineering.ManualDeviceControl.Strategies.Contracts.OpenLoop;

namespace Lanrovel.Engineering.ManualDeviceControl.Functions.OpenLoop.Process
{
    /// <summary>
    /// The view of the open loop function: profile and direction, and start, halt and exit buttons
    /// that follow the function's operation mode.
    /// </summary>
    public class OpenLoopControl : MovementFunctionBaseControl
    {
        private readonly ComboBox profile = new ComboBox { ItemsSource = Enum.GetValues(typeof(OpenLoopProfile)) };
        private readonly ComboBox direction = new ComboBox { ItemsSource = Enum.GetValues(typeof(MoveDirection)) };
        private readonly Button start = new Button { Content = "Start" };
        private readonly Button halt = new Button { Content = "Halt" };
        private readonly Button exit = new Button { Content = "Exit" };
        private Controller controller;

        public OpenLoopControl()
        {
            var panel = new StackPanel();
            panel.Children.Add(this.profile);
            panel.Children.Add(this.direction);
            panel.Children.Add(this.start);
            panel.Children.Add(this.halt);
            panel.Children.Add(this.exit);
            this.Content = panel;
            // Setting SelectedItem in SetMovementFunction also raises this handler after the
            // controller is assigned, so the controller's own profile is written back to it once.
            // The null check skips a cleared selection.
            this.profile.SelectionChanged += (s, e) => { if (this.controller != null && this.profile.SelectedItem != null) this.controller.Profile = (OpenLoopProfile)this.profile.SelectedItem; };
            this.direction.SelectionChanged += (s, e) => { if (this.controller != null && this.direction.SelectedItem != null) this.controller.Direction = (MoveDirection)this.direction.SelectedItem; };
            this.start.Click += (s, e) => this.controller?.StartAsync();
            this.halt.Click += (s, e) => this.controller?.StopAsync();
            this.exit.Click += (s, e) => this.controller?.ReleaseAsync(null);
        }

        public override void Dispose()
        {
            // Unbinding through SetMovementFunction(null) removes the mode handler and leaves
            // start and halt disabled.
            this.SetMovementFunction(null);
        }

        protected override void SetAxisInfo(IAxisInformation axis)
        {
        }

        protected override void SetMovementFunction(IDeviceFunction f)
        {
            // The previous controller's handler is removed first; otherwise its mode changes would
            // keep updating this view after rebinding.
            if (this.controller != null)
            {
                this.controller.OperationModeChanged -= this.OnOperationModeChanged;
            }

            // Any function that is not a Controller leaves the view unbound, so the buttons do
            // nothing.
            this.controller = f as Controller;
            if (this.controller != null)
            {
                this.controller.OperationModeChanged += this.OnOperationModeChanged;
                this.profile.SelectedItem = this.controller.Profile;
                this.direction.SelectedItem = this.controller.Direction;
            }

            this.UpdateButtons(false);
        }

        private void OnOperationModeChanged(object sender, OperationModeEventArgs e)
        {
            // WPF controls may only be changed on their dispatcher thread, so the update is queued
            // there. The value of e.IsBusy is captured for the queued call.
            this.Dispatcher.BeginInvoke(new Action(() => this.UpdateButtons(e.IsBusy)));
        }

        private void UpdateButtons(bool isBusy)
        {
            // Traced through the checks below: not busy and ReadyToRun enables start and exit;
            // Running enables halt and exit; busy disables all three. With no controller the mode
            // is null, so only exit stays enabled.
            DeviceOperationMode? mode = this.controller?.OperationMode;
            this.start.IsEnabled = !isBusy && mode == DeviceOperationMode.ReadyToRun;
            this.halt.IsEnabled = !isBusy && mode == DeviceOperationMode.Running;
            this.exit.IsEnabled = !isBusy;
        }
    }
}
