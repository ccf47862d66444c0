/*
 * Tests of two datalogger adapters, each run on one parameter identified by code 100, subcode 2.
 * The controller adapter turns a code-indexed variable into its code parameter. The device
 * communication adapter is created by type name through reflection, bound to a mocked session, and
 * given mocked parameter, connection and communication services by setting its properties by name;
 * a read whose only result belongs to another item definition must then yield an error for the
 * requested parameter.
 */
using System.Collections.Generic;
using Lanrovel.Datalogger.Implementations.Adapters;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Communication.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.DataLogger.Contracts.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.ProjectManager;
using Moq;
using Xunit;
using IParameter = Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel.IParameter;

namespace DataloggerAdapters.Tests
{
    public class AdaptersTests
    {
        [Fact]
        public void CodeVariableLeadsTheControllerAdapterToItsCodeParameter()
        {
            // Code 100, subcode 2, mapped to short; the test expects DataType.Int for it.
            var variable = new CodeIndexedVariable(100, 2, "C100/2", "Device", "1", new DeviceIdentity("E94A", "01.00"), "rpm", -32768, 32767, typeof(short), false, 0, 0);
            Assert.Equal(DataType.Int, variable.DataType);

            IParameter parameter = new ControllerAdapter().GetAssociatedParameter(variable);

            Assert.Equal(100, parameter.Code);
            Assert.Equal(2, parameter.SubCode);
            Assert.True(parameter.IsCodeParameter);
        }
    
        [Fact]
        public void BatchReadWhoseResultsMatchNoItemDefinitionReportsEveryParameterUnread()
        {
            var device = Mock.Of<IDevice>(d => d.SystemName == "Drive" && d.DisplayName == "Drive");
            // The session context holds just one device, whose system name "Drive" matches the
            // name passed to ReadParameters.
            var session = Mock.Of<ISession>(s => s.Context == new AutomationEntityImage(new Lanrovel.Engineering.ReadOnlyCollection<IProjectElement>(new IProjectElement[] { device })));
            var connection = Mock.Of<IConnection>(c => c.Channel == Mock.Of<Lanrovel.Engineering.Communication.Contracts.Model.IChannel>());
            // The item definition the adapter should create for code 100 subcode 2, identified as
            // "C100/2".
            var requested = Mock.Of<IItemDefinition>(i => i.Id == "C100/2");
            var communication = new Mock<ICommunication>();
            communication.Setup(c => c.CreateItemDefinitionByCode(connection, 100, 2, It.IsAny<ItemDataType>(), It.IsAny<int>()))
                .Returns(Mock.Of<IResult<IConnection, IItemDefinition>>(r => r.ResultObject == requested));
            // The device answers, but with a result for another item definition.
            communication.Setup(c => c.Read(connection.Channel, It.IsAny<IEnumerable<IItemDefinition>>()))
                .Returns(new Lanrovel.Engineering.ReadOnlyCollection<IResult<IItemDefinition, object>>(new[] { Mock.Of<IResult<IItemDefinition, object>>(r => r.ContextObject == Mock.Of<IItemDefinition>(i => i.Id == "C200/0") && r.ResultObject == (object)5) }));
            // The adapter type is looked up by its full name in the assembly that holds
            // ControllerAdapter and created with its parameterless constructor.
            var adapter = (IDeviceCommunicationAdapter)System.Activator.CreateInstance(typeof(ControllerAdapter).Assembly.GetType("Lanrovel.Datalogger.Implementations.Adapters.DeviceCommunicationAdapter"));
            ((Adapter)adapter).SetSession(session);
            // Properties are found by name; if a name were absent, GetProperty would return null
            // and SetValue would throw a NullReferenceException.
            adapter.GetType().GetProperty("CodeParameterManager").SetValue(adapter, Mock.Of<ICodeParameterManager>(m => m.GetCodeParameter(device, 100, 2) == Mock.Of<ICodeParameter>(p => p.Code == 100 && p.SubCode == 2)));
            adapter.GetType().GetProperty("ConnectionManager").SetValue(adapter, Mock.Of<IConnectionManager>(m => m.GetConnection(device) == connection));
            adapter.GetType().GetProperty("Communication").SetValue(adapter, communication.Object);
            // The same code and subcode as the mocked code parameter, so the adapter resolves it
            // to the definition set up above.
            var parameter = Mock.Of<IParameter>(p => p.Code == 100 && p.SubCode == 2 && p.IsCodeParameter);

            var errors = adapter.ReadParameters("Drive", "1", new DeviceIdentity { DeviceSystemName = "Drive" }, new System.Collections.ObjectModel.ReadOnlyCollection<IParameter>(new[] { parameter }));

            // Errors are keyed by the parameter object; the test pins error code 14 for the
            // unmatched read.
            Assert.Equal(14, errors[parameter].ErrorCode);
        }
    }
}
