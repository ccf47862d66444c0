using System.Collections.Generic;
using System.Linq;
using Lanrovel.AddIn.DeviceI700;
using Lanrovel.Engineering;
using Lanrovel.Engineering.AddInManagement.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.ParameterFileManager.Contracts.FunctionExtensions;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Gui.ServiceDataUpload;
using Lanrovel.Model.Device;
using Moq;
using Xunit;

namespace Information.Tests
{
    /// <summary>
    /// The i700 add-in as the add-in manager holds it, and its function strategies as the strategy manager hands them out.
    /// </summary>
    public class DeviceI700Tests
    {
        static DeviceI700Tests()
        {
            EngineeringSystem.Start();
        }

        // An i700 gets the diagnosis tab (1000) and, without an application controller, the logbook tab (1100); the
        // diagnosis page knows the second axis of the two-axis model, the logbook page gets the device and a time info.
        [Fact]
        public void AddInManagerOffersDiagnosisAndLogbookTabsForI700()
        {
            var i700 = EngineeringSystem.Device("69070002");
            var addInManager = SystemManager.GetService<IAddInManager>();

            var descriptions = addInManager.GetAddInControlDescriptions(i700).ToList();

            Assert.Equal(new[] { "Lanrovel.i700.Diagnosis", "Lanrovel.i700.Logbook" }, descriptions.Select(d => d.SystemName));
            Assert.Equal(new[] { "Diagnosis", "Logbook" }, descriptions.Select(d => d.Text));
            Assert.Empty(addInManager.GetAddInControlDescriptions(EngineeringSystem.Device("2550000001")));

            var addIn = addInManager.AddIns.OfType<Devicei700AddIn>().Single();
            var diagnosis = (DiagnosisControl)addIn.GetControl(descriptions[0], i700);
            var logbook = (LogbookEtherCATControl)addIn.GetControl(descriptions[1], i700);
            try
            {
                Assert.True(diagnosis.IsDoubleAxis);
                Assert.Same(descriptions[0], diagnosis.AddInControlDescription);
                Assert.Same(i700, logbook.Device);
                Assert.NotNull(logbook.CurrentTimeInfo);
            }
            finally
            {
                addIn.ReleaseAddInControl(diagnosis);
                addIn.ReleaseAddInControl(logbook);
            }
        }

        // Reset error on all axes of the two-axis i700 writes 0 then 1 to 0x2841 (axis A) and 0x3041 (axis B);
        // the one-axis model only to 0x2841.
        [Fact]
        public void ResetErrorWritesTheResetEdgeOfEachAxis()
        {
            var written = new List<(int Index, byte Value)>();
            IDevice Device(string encodedType)
            {
                var device = EngineeringSystem.Device(encodedType);
                foreach (var index in new[] { 0x2841, 0x3041 })
                {
                    var parameter = Mock.Of<IParameter>(p => p.Id == new IndexId(index, 0));
                    EngineeringSystem.ParameterManager.Setup(m => m.GetParameter(device, new IndexId(index, 0))).Returns(parameter);
                }
                return device;
            }
            EngineeringSystem.ParameterManager.Setup(m => m.CreateParameterValue(It.IsAny<IParameter>(), It.IsAny<object>(), null))
                .Returns((IParameter parameter, object value, object unit) => Mock.Of<IParameterValue>(v => v.Parameter == parameter && v.Value == value));
            EngineeringSystem.ParameterManager.Setup(m => m.Write(It.IsAny<IParameterValue>()))
                .Returns((IParameterValue value) =>
                {
                    written.Add((((IndexId)value.Parameter.Id).Index, (byte)value.Value));
                    return Mock.Of<IParameterResult>(r => r.HasError == false);
                });

            var doubleAxis = Device("69070002");
            var strategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IResetErrorFunctionStrategy>(doubleAxis);
            Assert.Equal(2, strategy.GetAxis(doubleAxis));
            Assert.True(strategy.ResetError(doubleAxis, 0));
            Assert.Equal(new[] { (0x2841, (byte)0), (0x2841, (byte)1), (0x3041, (byte)0), (0x3041, (byte)1) }, written);

            written.Clear();
            var singleAxis = Device("69070001");
            Assert.True(strategy.ResetError(singleAxis, 0));
            Assert.Equal(new[] { (0x2841, (byte)0), (0x2841, (byte)1) }, written);
            Assert.False(strategy.ResetError(singleAxis, 3));
            Assert.Null(SystemManager.FunctionStrategyManager.GetFunctionStrategy<IResetErrorFunctionStrategy>(EngineeringSystem.Device("2550000001")));
        }

        // Importing axis B of a parameter file: the one-axis model keeps the shared objects and moves axis B objects
        // down into the axis A block; the two-axis model shifts the file's axis A objects up into axis B and drops
        // the shared ones.
        [Fact]
        public void ParameterFileImportMapsAxisBObjects()
        {
            var file = new Dictionary<ParameterId, object>
            {
                [new IndexId(0x1000, 0)] = 1,
                [new IndexId(10240, 1)] = 2,
                [new IndexId(10240 + 2048, 1)] = 3,
            };

            var singleAxis = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterFileExtension>(EngineeringSystem.Device("69070001"));
            var single = singleAxis.GetImportParameterList(2, file);
            Assert.Equal(AxesDeviceType.SingleAxisDevice, singleAxis.DeviceType);
            Assert.Equal(new object[] { 1, 3 }, new[] { single[new IndexId(0x1000, 0)], single[new IndexId(10240, 1)] });
            Assert.Equal(2, single.Count);

            var doubleAxis = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IParameterFileExtension>(EngineeringSystem.Device("69070002"));
            var shifted = doubleAxis.GetImportParameterList(2, new Dictionary<ParameterId, object> { [new IndexId(0x1000, 0)] = 1, [new IndexId(6656, 0)] = 4 });
            Assert.Equal(AxesDeviceType.MultipleAxesDevice, doubleAxis.DeviceType);
            Assert.Equal(4, shifted.Single(p => p.Key.Equals(new IndexId(6672, 0))).Value);
            Assert.Single(shifted);
        }
    }
}
