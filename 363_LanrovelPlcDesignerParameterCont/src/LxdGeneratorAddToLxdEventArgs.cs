/*
 * Event data that hands handlers two XML writers and the PLC device object.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Xml;

namespace Lanrovel.PlcDesigner.Parameter.Contracts
{
   public class LxdGeneratorAddToLxdEventArgs : EventArgs
   {
      public LxdGeneratorAddToLxdEventArgs(XmlWriter xmlWriter, XmlWriter xmlWriterDe, IDeviceObject devicePlc)
      {
         // The writers are stored as given, so whatever a handler writes goes straight into the
         // raiser's streams.
         this.XmlWriter = xmlWriter;
         this.XmlWriterDe = xmlWriterDe;
         this.DevicePlc = devicePlc;
      }

      public XmlWriter XmlWriter { get; }
      public XmlWriter XmlWriterDe { get; }
      public IDeviceObject DevicePlc { get; }
   }
}
