/*
 * Event data pairing a device guid with a refresh mode for the parameter list.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
   public class RefreshParameterListEventArgs : EventArgs
   {
      /// <summary>
      /// Values are stored in a byte and fixed at 0 to 4, so None is also the enum's default.
      /// </summary>
      public enum ModeSelectionValue : byte
      {
         None = 0,
         Parameter = 1,
         Change = 2,
         Always = 3,
         Never = 4
      }

      public RefreshParameterListEventArgs(ModeSelectionValue modeSelectionValue, Guid deviceGuid)
      {
         NewStatus = modeSelectionValue;
         DeviceGuid = deviceGuid;
      }

      public ModeSelectionValue NewStatus { get; }
      public Guid DeviceGuid { get; }
   }
}
