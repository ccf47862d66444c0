/*
 * Exercises the function strategy factories of the drive PLC, ECS, 8200 and 9300 strategies
 * against devices from WarningSectionTests.RegisterDevice and a fake parameter manager. The reset
 * tests read back which code and value each strategy wrote. The status tests check which warning
 * section the description status extension hands out.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Device8200.Strategies.FunctionExtensions;
using Lanrovel.Engineering.Device9300.Strategies.FunctionExtension;
using Lanrovel.Engineering.DeviceDrivePlc.Strategies.FunctionExtensions;
using Lanrovel.Engineering.DeviceEcs.Strategies.FunctionExtensions;
using Lanrovel.Engineering.FunctionExtensionLibrary.IdentificationObjects;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Xunit;

namespace DeviceFunctions.Tests
{
    public class DeviceStrategyTests
    {
        /// <summary>
        /// Registers a parameter manager that writes into the given array: [0] the code written,
        /// [1] the value; the write fails when <paramref name="writeFails"/> is set.
        /// </summary>
        private static object[] RegisterParameterManager(bool writeFails)
        {
            var written = new object[2];
            var parameter = Fake<IParameter>.Create();
            var result = Fake<IParameterResult>.Create((m, a) => m == "get_HasError" ? writeFails : m == "get_Error" ? (object)"write refused" : null);
            // GetParameter records its code here and Write reads it, so a write expects a
            // GetParameter call before it, and the last code requested wins.
            CodeId code = null;
            SystemManager.RegisterInstance(Fake<IParameterManager>.Create((m, a) =>
            {
                switch (m)
                {
                    case "GetParameter":
                        code = (CodeId)a[1];
                        return parameter;
                    case "CreateParameterValue":
                        // The created value echoes the second argument given to
                        // CreateParameterValue, and Write later stores that echoed value as the
                        // one written.
                        return Fake<IParameterValue>.Create((n, b) => n == "get_Value" ? a[1] : null);
                    case "Write":
                        written[0] = code.Code;
                        written[1] = ((IParameterValue)a[0]).Value;
                        return result;
                    default:
                        return null;
                }
            }));
            return written;
        }

        [Fact]
        public void DrivePlcStrategiesResetTheErrorAndWarnOfAMissingUserDescription()
        {
            var device = WarningSectionTests.RegisterDevice("9391I_0001", new Version(1, 0), new Version(1, 0));
            // Every call on this LXD manager returns null, which is the case in which the status
            // extension is expected to warn of the missing user description.
            SystemManager.RegisterInstance(Fake<ILxdDescriptionManager>.Create());
            var written = RegisterParameterManager(false);
            var factory = new FunctionStrategyFactoryDrivePLC();

            var reset = factory.GetFunctionStrategy<IResetErrorFunctionStrategy>(device);
            Assert.True(reset.ResetError(device, reset.GetAxis(device)));
            // Resetting the error writes value 0 to code 43.
            Assert.Equal(new object[] { 43, 0 }, written);

            var section = Assert.IsType<NoUserPdbDescriptionSection>(Assert.Single(factory.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device).WarningSections));
            using (var control = section.CreateSectionControl())
            {
                var text = control.Controls.OfType<Panel>().SelectMany(p => p.Controls.OfType<RichTextBox>()).Single();
                Assert.Contains("Package Manager", text.Text);
                // pngblip is the RTF keyword for an embedded PNG picture. Its absence from the
                // plain Text shows the section's rich text was rendered rather than shown as raw
                // RTF.
                Assert.DoesNotContain("pngblip", text.Text);
            }

            // A context that is not a device gets no strategy from the factory.
            Assert.Null(factory.GetFunctionStrategy<IResetErrorFunctionStrategy>(new object()));
        }

        [Fact]
        public void EcsResetErrorFailsWhenTheDeviceRefusesTheWrite()
        {
            var device = WarningSectionTests.RegisterDevice("93C_0001", new Version(1, 0), new Version(1, 0));
            var written = RegisterParameterManager(true);

            var reset = new FunctionStrategyFactoryECS().GetFunctionStrategy<IResetErrorFunctionStrategy>(device);

            // With the write reporting an error, ResetError returns false, yet code 43 and value 0
            // were still sent.
            Assert.False(reset.ResetError(device, 1));
            Assert.Equal(new object[] { 43, 0 }, written);
        }
    
        [Fact]
        public void Device8200StrategiesResetTheErrorAndHandOutItsIdentificationObjects()
        {
            var device = WarningSectionTests.RegisterDevice("8200_0001", new Version(1, 0), new Version(1, 0));
            var written = RegisterParameterManager(false);
            var factory = new FunctionStrategyFactory8200();

            Assert.True(factory.GetFunctionStrategy<IResetErrorFunctionStrategy>(device).ResetError(device, 1));
            Assert.Equal(new object[] { 43, 0 }, written);
            var identificationObjects = factory.GetFunctionStrategy<IIdentificationObjectsFunctionExtension>(device);
            // The identification objects are of type IdentificationObjectsEkz and keep the device
            // as their context.
            Assert.Same(device, Assert.IsType<IdentificationObjectsEkz>(identificationObjects).Context);
        }

        [Fact]
        public void Device9300StrategyWarnsOfAnOldDescriptionUnlessItIsAServoPlc()
        {
            // The two versions passed here differ (1.0 and 3.0), and the status extension is
            // expected to answer with a single old description section.
            var device = WarningSectionTests.RegisterDevice("9300_0001", new Version(1, 0), new Version(3, 0));
            var factory = new FunctionStrategyFactory9300();

            Assert.IsType<OldDeviceDescriptionSection>(Assert.Single(factory.GetFunctionStrategy<IDeviceDescriptionStatusExtension>(device).WarningSections));
        }
    }
}
