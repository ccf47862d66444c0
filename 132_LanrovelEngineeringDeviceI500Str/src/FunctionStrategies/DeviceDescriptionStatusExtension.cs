/*
 * Reports warning sections for a device description. It asks the connection manager for the
 * device's identification result and turns that into at most one section from
 * OldDeviceDescriptionSection.
 */
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Gui.Information.WarningSections;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using System.Collections.Generic;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
   public class DeviceDescriptionStatusExtension : IDeviceDescriptionStatusExtension
   {
      #region Public Properties
      public IDevice Device { get; set; }

      /// <summary>
      /// Builds a new list on each get, with a service lookup every time. It is empty when the
      /// device has no identification result or no warning section is produced, and never null.
      /// </summary>
      public ICollection<IWarningSection> WarningSections
      {
         get
         {
            var result = new List<IWarningSection>();
            var connectionManager = SystemManager.GetService<IConnectionManager>();
            var identificationResult = connectionManager.GetIdentificationResult(Device);

            if (identificationResult == null)
               return result;

            var warningSection = OldDeviceDescriptionSection.CreateWarningSection(Device, identificationResult);

            if (warningSection != null)
               result.Add(warningSection);

            return result;
         }
      }

      public object Context { get; set; }
      #endregion
   }
}
