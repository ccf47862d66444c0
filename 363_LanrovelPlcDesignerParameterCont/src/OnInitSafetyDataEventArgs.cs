using System;
using PELTELOR.ElreVia.Core.Objects;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
   /// <summary>
   /// Event data for setting up safety data on a controller or parameter device.
   /// </summary>
   public class OnInitSafetyDataEventArgs : EventArgs
   {
      /// <summary>
      /// Constructor of <see cref="OnInitSafetyDataEventArgs"/>
      /// </summary>
      /// <param name="deviceObjectGuid">Guid of the ping device. (DeviceIdentificationNoun=="ControllerDeviceNoun" OR "SoftPlcParameterDeviceNoun").</param>
      /// <param name="safetyData">Contains the Safety paramter data (when the Safety parameter data are inserted). 
      /// <param>-or-</param> 
      /// ObjectMgr.Null (If the Safety data could be deleted).</param>
      public OnInitSafetyDataEventArgs(Guid deviceObjectGuid, IObject safetyData)
      {
         // Both values are fixed after construction and cannot be changed by handlers.
         this.DeviceObjectGuid = deviceObjectGuid;
         // Handlers tell insert from delete by checking this against ObjectMgr.Null, not against
         // null.
         this.SafetyData = safetyData;
      }

      /// <summary>
      /// Gets the guid of the ping device. (DeviceIdentificationNoun=="ControllerDeviceNoun" OR "SoftPlcParameterDeviceNoun").
      /// </summary>
      public Guid DeviceObjectGuid { get; private set; }

      /// <summary>
      /// Contains the Safety paramter data (when the Safety parameter data are inserted). 
      /// <param>-or-</param> 
      /// ObjectMgr.Null (If the Safety data could be deleted).
      /// </summary>
      public IObject SafetyData { get; private set; }
   }
}
