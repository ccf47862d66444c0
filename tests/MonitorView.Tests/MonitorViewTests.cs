/*
 * Exercises the monitor controls against the shared MonitorSystem. The single-device monitor view
 * fills its slots from the device's stored monitor parameters and shows pushed values, and a
 * parameter dropped on an empty slot is shown and stored. The tool page selects the global monitor
 * with one panel per selected device, and the status view follows controller state changes. Moq
 * callbacks capture subscriptions so the tests can push values straight into the subscriber.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.GlobalMonitorView;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Gui.MonitorView;
using Lanrovel.Gui.ParameterToolbox;
using Lanrovel.Gui.StatusViewControl;
using Lanrovel.Gui.ToolPageView;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace MonitorView.Tests
{
    public class MonitorViewTests
    {
        /// <summary>
        /// Direct children only, in collection order, which the tests treat as slot order.
        /// </summary>
        private static List<ParameterTextView> Slots(Control control) =>
            control.Controls.OfType<ParameterTextView>().ToList();

        [Fact]
        public void MonitorViewShowsTheSelectedDevicesMonitorParametersWithTheirValues()
        {
            var speed = MonitorSystem.Parameter(51, "Speed", "rpm");
            var current = MonitorSystem.Parameter(54, "Current", "A");
            var device = MonitorSystem.Device("Axis1", speed, current);
            MonitorSystem.Select(device);
            IParameterSubscriber subscriber = null;
            // Captures the subscriber the view registers, so values can be pushed to it without a
            // live connection.
            MonitorSystem.ParameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback((IParameterSubscriber s, IEnumerable<IParameter> p) => subscriber = s);

            using (var view = new MonitorViewControl())
            {
                var slots = Slots(view);
                // Eight slots: the stored parameters first, then empty drop targets.
                Assert.Equal(8, slots.Count);
                Assert.Equal(new[] { "Speed", "Current", "", "" }, slots.Take(4).Select(s => s.Headline));
                // A slot's Tag holds the parameter it shows. An empty slot has a null tag.
                Assert.Equal(new object[] { speed, current, null }, slots.Take(3).Select(s => s.Tag));

                // The view subscribes on ResumeCommunication and registers itself as the
                // subscriber.
                view.ResumeCommunication();
                Assert.Same(view, subscriber);
                // Only the second slot, which holds Current, takes the value and shows it as
                // online.
                subscriber.Notify(MonitorSystem.Value(current, "2.5"));

                Assert.Equal("2.5", Slots(view)[1].Text);
                Assert.Equal(DisplayMode.Online, Slots(view)[1].DisplayMode);
            }
        }

        [Fact]
        public void ParameterDroppedOnAnEmptySlotIsShownAndStoredInTheDevicesMonitorConfiguration()
        {
            var speed = MonitorSystem.Parameter(51, "Speed", "rpm");
            var torque = MonitorSystem.Parameter(60, "Torque", "Nm");
            var device = MonitorSystem.Device("Axis4", speed);
            // Torque can be looked up from the device but is not in its stored list yet.
            MonitorSystem.ParameterManager.Setup(m => m.GetParameter(device, new CodeId(60, 0))).Returns(torque);
            MonitorSystem.ParameterManager.Setup(m => m.GetDevice(torque)).Returns(device);
            MonitorSystem.Select(device);

            using (var form = new Form { Width = 900, Height = 200 })
            using (var view = new MonitorViewControl { Dock = DockStyle.Fill })
            {
                form.Controls.Add(view);
                // The form is shown at a set size so layout places the slots and screen
                // coordinates map onto them.
                form.Show();
                var target = Slots(view)[2];
                // DragEventArgs take screen coordinates. The point lies just inside the third
                // slot, the first empty one after Speed.
                var drop = view.PointToScreen(new System.Drawing.Point(target.Left + 2, target.Top + 2));
                // A text payload naming the device by its system name and the parameter by its id
                // string.
                var data = new DataObject(DataFormats.Text, "$Device$Axis4$Parameter$" + new CodeId(60, 0).IdString);
                // OnDragDrop is protected on Control, so it is called through reflection to
                // simulate the drop.
                typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(view, new object[] { new DragEventArgs(data, 0, drop.X, drop.Y, DragDropEffects.Copy, DragDropEffects.Copy) });

                Assert.Equal("Torque", target.Headline);
                // The dropped parameter is added after Speed in the device's stored monitor
                // configuration.
                Assert.Equal(new[] { speed, torque }, MonitorSystem.MonitorWindowManager.GetMonitorParameters(device));
            }
        }

        [Fact]
        public void ToolPageOffersTheGlobalMonitorForSeveralDevicesWithAPanelPerDevice()
        {
            var torque = MonitorSystem.Parameter(57, "Torque", "Nm");
            var axis1 = MonitorSystem.Device("Axis1", torque);
            var axis2 = MonitorSystem.Device("Axis2", MonitorSystem.Parameter(58, "Voltage", "V"));
            var subscribers = new List<IParameterSubscriber>();
            MonitorSystem.ParameterManager.Setup(m => m.Subscribe(It.IsAny<IParameterSubscriber>(), It.IsAny<IEnumerable<IParameter>>()))
                .Callback((IParameterSubscriber s, IEnumerable<IParameter> p) => subscribers.Add(s));
            MonitorSystem.Select(axis1, axis2);

            using (var toolPages = new ToolPageViewControl())
            {
                var tabs = toolPages.Controls.OfType<TabControl>().Single();
                Assert.Equal("Monitor", tabs.SelectedTab.Text);
                var monitor = Assert.IsType<GlobalMonitorViewControl>(toolPages.SelectedControl);
                var panels = monitor.Controls[0].Controls.OfType<ExpandablePanel>().ToList();
                // Panels come in reverse order of the selection, axis2 first, and each holds
                // exactly one status view.
                Assert.Equal(new object[] { axis2, axis1 }, panels.Select(p => p.Tag));
                Assert.All(panels, p => Assert.Single(p.Controls.OfType<StatusView>()));

                // Shown, each device's panel receives its own values.
                var axis1Panel = panels[1].Controls.OfType<MonitorPanel>().Single();
                // The panel itself is the subscriber registered with the parameter manager.
                Assert.Contains(axis1Panel, subscribers);
                axis1Panel.Notify(MonitorSystem.Value(torque, "12.0"));
                // Axis1 has one monitor parameter, so its panel shows only the pushed value.
                Assert.Equal(new[] { "12.0" }, Slots(axis1Panel).Select(s => s.Text));
            }
        }

        [Fact]
        public void StatusViewFollowsTheControllerStateTheDeviceReports()
        {
            var device = MonitorSystem.Device("Axis3");
            MonitorSystem.Select(device);
            var state = ControllerState.Disabled;
            MonitorSystem.ControllerState.Setup(c => c.HasControllerState(device)).Returns(true);
            // A Returns lambda is evaluated on every call, so changing the captured state changes
            // what later calls report.
            MonitorSystem.ControllerState.Setup(c => c.GetControllerState(device, true)).Returns(() => Mock.Of<IControllerStateResult>(r => r.Result == state));

            using (var status = new StatusView())
            {
                status.Initialize(device);
                var label = status.Controls.OfType<StatusStrip>().Single().Items.Cast<ToolStripItem>().Single(i => i.Name == "ControllerStatusLabel");
                Assert.Equal("Controller inhibited", label.Text);

                state = ControllerState.Enabled;
                // The event names the device, and the status view's label must then show the new
                // state.
                MonitorSystem.ControllerState.Raise(c => c.ControllerStateChanged += null, new ControllerStateEventArgs(device, state));

                Assert.Equal("Controller enabled", label.Text);
            }
        }
    }
}
