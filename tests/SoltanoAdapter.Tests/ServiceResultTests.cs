using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Soltano.Service.Contracts;
using Xunit;

namespace SoltanoAdapter.Tests
{
   public class ServiceResultTests
   {
      [Fact]
      public void BatchResultsKeepTheirOutcomeAcrossTheDataContractSerializer()
      {
         // every connection of the batch opens: the batch reports success, not the mixed code
         var opened = new OpenConnectionsResult(new[] { new OpenSingleConnectionResult(1u, null), new OpenSingleConnectionResult(2u, null) });
         Assert.Equal(0u, opened.Error.ErrorCode);

         // a failed bulk add travels to the client with its per-parameter results
         var error = new Error(0xDDE10005u);
         var added = new AddMonitoringParametersResult(new[] { new AddMonitoringParameterResult(new Parameter(1u, 0x2000, 3, 18), error) }, error);
         var serializer = new DataContractSerializer(typeof(AddMonitoringParametersResult));
         var stream = new MemoryStream();
         serializer.WriteObject(stream, added);
         stream.Position = 0;
         var received = (AddMonitoringParametersResult)serializer.ReadObject(stream);

         Assert.True(received.Failed);
         Assert.Equal(0xDDE10005u, received.AddResults.Single().Error.ErrorCode);
      }
   }
}
