/*
 * Tests the i900 add-in's tab list and its ErrorTextHelper. It checks which tabs the add-in
 * manager offers with and without the safety variant, and that the safety tab yields a control
 * only for the safety device. It also checks how the helper maps event numbers to error codes and
 * text ids from a device description, and how it fills placeholders in an error text.
 */
using System.Linq;
using System.Windows.Forms;
using DorsaVo;
using Lanrovel.AddIn.DeviceI900;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.ControllerPlatform.Contracts.Model;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Moq;
using Xunit;

namespace DeviceC500.Tests
{
    /// <summary>
    /// The i900 add-in as the add-in manager holds it, and the error texts of its diagnosis.
    /// </summary>
    public class DeviceI900AddInTests
    {
        /// <summary>
        /// Builds the safety tab's control and shows it on a form so that Visible can report true,
        /// then hides it; asking for the same tab with the plain i900 returns null.
        /// </summary>
        [Fact]
        public void AddInManagerOpensTheSafetyDiagnosisOnlyForExtendedSafetyI900s()
        {
            var safetyI900 = DeviceSystem.Device("1900#11x");
            var i900 = DeviceSystem.Device("1900#10x");
            SystemManager.RegisterInstance(Mock.Of<IConnectionManager>());
            SystemManager.RegisterInstance(Mock.Of<IParameterFormater>());
            var addInManager = SystemManager.GetService<IAddInManager>();

            var descriptions = addInManager.GetAddInControlDescriptions(safetyI900).ToList();
            var safetyTab = descriptions.Single(d => d.SystemName == "Lanrovel.i900.SafetyDiagnosis");
            var control = safetyTab.AddIn.GetControl(safetyTab, safetyI900);
            using (var form = new Form())
            {
                form.Controls.Add(control.AddInControl);
                form.Show();
                control.OnShowAddInControl();
                Assert.True(control.AddInControl.Visible);
                control.OnHideAddInControl();
            }

            Assert.Equal(new[] { "Diagnosis", "Safety diagnosis", "Settings" }, descriptions.Select(d => d.Text));
            Assert.IsType<SafetyDiagnosis>(control);
            Assert.Equal(new[] { "Lanrovel.i900.Diagnosis", "Lanrovel.i900.Settings" }, addInManager.GetAddInControlDescriptions(i900).Select(d => d.SystemName));
            Assert.Null(safetyTab.AddIn.GetControl(safetyTab, i900));
        }

        [Fact]
        public void ErrorTextHelperFindsTheTextIdOfAnEventNumberInTheDeviceDescription()
        {
            var i900 = DeviceSystem.Device("1900#10y");
            var lxd = new LXDDevice(new LXD());
            // The error is not kept in a variable, so the assertions can only find it through lxd
            // and rely on its constructor linking it into that error list.
            new LXDError(new LXDErrorList(lxd)) { RID = "Err_5.18", TID = "4711" };
            SystemManager.RegisterInstance(Mock.Of<ILxdDescriptionManager>(m => m.GetLxd(i900) == lxd));
            var helper = new ErrorTextHelper(i900);

            // The high word of the event number is the error's group, the low word its number.
            Assert.Equal("Err_5.18", helper.GetErrorCode(0x00050012));
            // 0x00050012 is group 5, number 18, giving "Err_5.18"; its TID "4711" comes back as
            // the number 4711, while 0x00050013 (group 5, number 19) matches no error and yields
            // 0.
            Assert.Equal(4711, helper.GetErrorTermStoreId(0x00050012));
            Assert.Equal(0, helper.GetErrorTermStoreId(0x00050013));
        }

        [Fact]
        public void ErrorTextHelperFillsThePlaceholdersInOrderAndKeepsThoseOfAnotherTypeOrWithoutValue()
        {
            // Traced: %d takes the first parameter, the Signed16 bytes of -5, and writes "-5"; %u
            // meets the Signed8 value 3 and is left as written; %s then finds no parameter
            // remaining; "100%" ends the text and stays unchanged.
            var monitor = new DataEventMonitor
            {
                Parameters = new[]
                {
                    new Parameter { DataType = ParameterDataType.Signed16, Value = System.BitConverter.GetBytes((short)-5) },
                    new Parameter { DataType = ParameterDataType.Signed8, Value = new byte[] { 3 } },
                },
            };

            // %u does not fit a signed value; %s has no value left; a lone % at the end stays.
            Assert.Equal("Fault -5 on %u, %s at 100%", new ErrorTextHelper(null).ReplaceParameters("Fault %d on %u, %s at 100%", monitor));
        }
    }
}
