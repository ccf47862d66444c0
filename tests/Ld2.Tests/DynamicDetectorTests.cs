/*
 * Writes a device-type file to a temporary path and checks that DynamicDetector picks the type
 * whose expressions hold for values read through a supplied function. It also checks that the
 * result is empty when those reads fail.
 */
using Lanrovel.Common.Tools.Configuration;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Contracts.Results;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Dynamic.Config;
using Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Security;
using Lanrovel.Logging;
using Xunit;

namespace Ld2.Tests
{
    public class DynamicDetectorTests
    {
        /// <summary>
        /// The Other type's expression is false, so it never matches. Servo reads parameter 4096/0
        /// into the variable id, which must be over 40, then needs id == 42, and sets its read
        /// block size to id / 2.
        /// </summary>
        private const string DeviceTypes = @"<DeviceSettings><Devices>
  <Device DeviceType='Other' MaxReadBlockSize='1' MaxWriteBlockSize='1'><BooleanExpression><![CDATA[false]]></BooleanExpression></Device>
  <Device DeviceType='Servo' MaxReadBlockSize='10' MaxWriteBlockSize='5'>
    <Parameters><Parameter Index='4096' SubIndex='0' DataType='Ui4' VariableName='id' OrderNumber='1' ResultBehaviour='Required'>
      <BooleanExpression><![CDATA[id > 40]]></BooleanExpression></Parameter></Parameters>
    <BooleanExpression><![CDATA[id == 42]]></BooleanExpression>
    <MaxReadBlockSizeExpression><![CDATA[id / 2]]></MaxReadBlockSizeExpression>
  </Device></Devices></DeviceSettings>";

        [Fact]
        public async Task IdentifiesTheDeviceWhoseExpressionsMatchTheReadParameters()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(path, DeviceTypes);
            try
            {
                var detector = new DynamicDetector(new XmlConfigurationReader<DeviceSettings>(), new NoLog(), new ConfigValidatorDummy(), path);

                var found = await detector.IdentifyAsync("fp", p => Task.FromResult(
                    new ReadSingleResult(p, p.Index == 4096 ? 42u : 0u, true)));
                Assert.Equal("Servo", found.DeviceType);
                // Traced: the read function gives 42 for index 4096, so id is 42, Servo matches,
                // and the read block size is 42 / 2 = 21; the write size 5 comes from the
                // MaxWriteBlockSize attribute.
                Assert.Equal(21, found.MaxReadItemsPerBlock);
                Assert.Equal(5, found.MaxWriteItemsPerBlock);

                var none = await detector.IdentifyAsync("fp", p => Task.FromResult(
                    new ReadSingleResult(p, SoltanoError.LostConnection, SoltanoErrorCategory.Soltano)));
                Assert.True(none.IsEmpty);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
