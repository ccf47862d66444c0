/*
 * Carries a PLC device guid.
 */
using System;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
   public class LxdGeneratorCreateEventArgs : EventArgs
   {
      public LxdGeneratorCreateEventArgs(Guid guidDevicePlc)
      {
         this.PlcDeviceGuid = guidDevicePlc;
      }

      public Guid PlcDeviceGuid { get; }
      /// <summary>
      /// Starts false; handlers may set it to signal an error.
      /// </summary>
      public bool Error { get; set; }
   }
}
