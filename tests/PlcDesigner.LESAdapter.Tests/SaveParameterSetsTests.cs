using Lanrovel.PlcDesigner.LESAdapter.Plugin.ParameterSets;
using Moq;
using PELTELOR.ElreVia.Core.Online;
using Xunit;

namespace PlcDesigner.LESAdapter.Tests
{
   public class SaveParameterSetsTests
   {
      /// <summary>A field device step on a device made for the test that is not connected: the save does not start,
      /// and the status the dialog polls stays "not run yet", neither finished nor failed.</summary>
      [Fact]
      public void SaveFieldDeviceParameterSetsDoesNotStartOnADeviceThatIsNotConnected()
      {
         ISaveParameterSets step = new SaveFieldDeviceParameterSets();
         IOnlineDevice device = Mock.Of<IOnlineDevice>(d => d.IsConnected == false);

         Assert.False(step.Start(device));
         StatusSavingParametersets status = step.GetStatus(device);

         Assert.Equal(-1, status.Result);
         Assert.Equal(string.Empty, status.ResumeMessage);
         Assert.False(step.IsFinishedSuccesful);
         Assert.False(step.HasError);
         Assert.False(string.IsNullOrEmpty(step.CommandName));
      }
   }
}
