using Lanrovel.Datalogger.Implementations.Adapters;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Xunit;

namespace DataloggerAdapters.Tests
{
    public class AdaptersTests
    {
        [Fact]
        public void CodeVariableLeadsTheControllerAdapterToItsCodeParameter()
        {
            var variable = new CodeIndexedVariable(100, 2, "C100/2", "Device", "1", new DeviceIdentity("E94A", "01.00"), "rpm", -32768, 32767, typeof(short), false, 0, 0);
            Assert.Equal(DataType.Int, variable.DataType);

            IParameter parameter = new ControllerAdapter().GetAssociatedParameter(variable);

            Assert.Equal(100, parameter.Code);
            Assert.Equal(2, parameter.SubCode);
            Assert.True(parameter.IsCodeParameter);
        }
    }
}
