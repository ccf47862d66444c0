/*
 * Drives the motion settings add-in for an IPC with the Motion application inserted, whose package
 * carries the motion menu with an axis at index 8192. An IIndexParameterManager mock supplies one
 * read-write parameter at 8192:4 that reads as 10. It builds written values from the parameter and
 * value and records the one written. The test selects the axis node, checks the grid row, and
 * edits the value cell, which must write the new value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.AddIn.DeviceIPC.MotionSettings;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.MotionControls;
using Lanrovel.Model.Device;
using Moq;
using Xunit;
using static DeviceIPC.Tests.DeviceIPCSystem;

namespace DeviceIPC.Tests
{
    /// <summary>
    /// The IPC's motion settings tab (458's motion settings add-in), for an IPC whose application's description package
    /// carries the motion menu: its axis shows its parameters, and a value changed there is written.
    /// </summary>
    public class MotionSettingsTests
    {
        [Fact]
        public void MotionSettingsTabOfAnIpcShowsTheAxisParametersAndWritesAChangedValue()
        {
            IDevice ipc = CreateDevice("IPC3200", new IpcDevice());
            // Single works because Motion is the only application description in the folder.
            Get<IApplicationManager>().InsertApplication(Get<IDescriptionManager>().ApplicationDescriptions.Single(), ipc);
            var parameters = new Mock<IIndexParameterManager>();
            SystemManager.RegisterInstance(parameters.Object);
            // Index 8192 matches the axis node's Index in the motion menu.
            var position = Mock.Of<IIndexParameter>(p => p.Index == 8192 && p.SubIndex == 4 && p.DisplayName == "Position" && p.Attributes == ParameterAttributes.ReadWrite);
            parameters.Setup(m => m.GetIndexParameter(ipc, 8192, 4)).Returns(position);
            // Any read returns this single result, whatever parameters are requested.
            parameters.Setup(m => m.Read(It.IsAny<IEnumerable<IParameter>>())).Returns(new ReadOnlyCollection<IParameterResult>(new[]
            {
                Mock.Of<IParameterResult>(r => r.Parameter == position && r.ParameterValue.ValueText == "10"),
            }));
            parameters.Setup(m => m.CreateParameterValue(position, It.IsAny<object>(), null))
                .Returns((IParameter p, object value, object deviceValue) => Mock.Of<IParameterValue>(v => v.Parameter == p && v.Value == value));
            IParameterValue written = null;
            // The callback keeps the last value written, for the checks at the end.
            parameters.Setup(m => m.Write(It.IsAny<IParameterValue>())).Callback<IParameterValue>(v => written = v).Returns(Mock.Of<IParameterResult>());

            // The add-in manager creates the add-in found in the add-in's assembly and asks it for the device's tabs.
            var addIn = new MotionSettingsIpcAddIn();
            var tab = addIn.GetControlDescriptions(ipc).Single();
            Assert.Equal("Lanrovel.MotionSettings", tab.SystemName);
            // A device outside the IPC family gets null, not an empty list.
            Assert.Null(addIn.GetControlDescriptions(CreateDevice("E94AMHE", new IpcDevice())));
            using (var control = (MotionSettingsAddInControl)addIn.GetControl(tab, ipc))
            {
                Assert.True(control.HasApplicationParameters());
                var axis = control.GetMenuDescription("Axis 1");
                // Selecting the axis's single control fills the axis parameter control and its
                // grid.
                control.SetSelectedNode(null, axis.ControlList.Single());
                var grid = All(control).OfType<AxisParameterControl>().Single().Controls.OfType<DataGridView>().Single();
                // The first cell shows index:subindex followed by the display name.
                Assert.Equal("8192:4 Position", grid.Rows[0].Cells[0].Value);
                Assert.Equal("10", grid.Rows[0].Cells[1].Value);

                // Setting Value raises the grid's CellValueChanged. The write must happen before
                // this call returns, since it is checked right after, and the value stays the
                // string "25".
                grid.Rows[0].Cells[1].Value = "25";

                Assert.Same(position, written.Parameter);
                Assert.Equal("25", written.Value);
            }
        }

        /// <summary>
        /// Walks the tree depth-first, yielding each control before its children, so the
        /// AxisParameterControl is found however deeply it is nested.
        /// </summary>
        private static IEnumerable<Control> All(Control root)
        {
            foreach (Control child in root.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
