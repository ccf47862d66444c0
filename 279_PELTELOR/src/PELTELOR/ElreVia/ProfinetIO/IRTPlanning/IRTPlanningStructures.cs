using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{
   class IRTGlobalData
   {
      public Guid DataUUID;
      /// <summary>
      /// Maximal delay bridge whithin the device time(max bridge delay) (500)
      /// </summary>
      public UInt32 MaxBridgeDelay;
      /// <summary>
      /// Properties of frame data(1, see [ iPar  PrmIndex 0xAFFF])
      /// </summary>
      public UInt32 FrameDataProperties;
      /// <summary>
      /// count of ports, this interface uses(4)
      /// </summary>
      public UInt32 NumberOfPorts;
      /// <summary>
      /// List of element of Delay values per port
      /// </summary>
      public List<MaxPortDelay> PortDelays;

      /// <summary>
      /// Defaults to one port; PortDelays starts empty and only reserves capacity.
      /// </summary>
      public IRTGlobalData()
      {
         this.DataUUID = Guid.Empty;
         this.MaxBridgeDelay = 0;
         this.NumberOfPorts = 1;
         this.PortDelays = new List<MaxPortDelay>((int)NumberOfPorts);
      }

      public IRTGlobalData(uint numberOfPorts)
      {
         this.DataUUID = Guid.Empty;
         this.MaxBridgeDelay = 0;
         this.NumberOfPorts = numberOfPorts;
         this.PortDelays = new List<MaxPortDelay>((int)NumberOfPorts);
      }
   }

   class IRTFrameData
   {
      /// <summary>
      /// Send offset of a data exchange frame
      /// </summary>
      public UInt32 FrameSendOffset;
      /// <summary>
      ///  Frame length (202)
      /// </summary>
      public UInt16 DataLength;
      /// <summary>
      /// Reductionfactor of data exchange frame (2^1=1)
      /// </summary>
      public UInt16 ReductionRatio;
      /// <summary>
      /// Phase of dem data exchange frame
      /// </summary>
      public UInt16 Phase;
      /// <summary>
      /// FrameID of a data exchange frame(768)
      /// </summary>
      public UInt16 FrameID;
      /// <summary>
      /// Ethertype of a data exchange frame(0x8892)
      /// </summary>
      public UInt16 EtherType;
      /// <summary>
      /// Port a data exchange frame should be received(2)
      /// </summary>
      public UInt16 RxPort;
      /// <summary>
      /// Details about a data exchange frame
      /// </summary>
      public byte FrameDetails;
      /// <summary>
      /// Destination forwarding ports of a data exchange frame
      /// </summary>
      public TxPortGroup TxPortGroup;

   }

   class IRTBeginEndData
   {
      /// <summary>
      /// Channel is in a red phase and will change to a ornage phase
      /// </summary>
      public UInt16 StartOfRedFrameID;
      /// <summary>
      /// Channel is in a green phase and will change to a ornage phase
      /// </summary>
      public UInt16 EndOfRedFrameID;
      /// <summary>
      /// List of alle Parameter
      /// </summary>
      public List<Port> RedBeginEndGroup;
   }

   class Port
   {
      /// <summary>
      /// Number of port at which the parameters should applied to
      /// </summary>
      public UInt16 PortNr;
      /// <summary>
      /// Number of begin end assignment groups at desired port
      /// </summary>
      public UInt16 NumberOfAssignments;
      /// <summary>
      /// List of begin end assignment groups
      /// </summary>
      public List<BeginEndAssignmentGroup> BeginEndAssignments;
   }

   class BeginEndAssignmentGroup
   {
      /// <summary>
      /// Number of the assignment group
      /// </summary>
      public UInt16 Nr;
      /// <summary>
      /// Rx parameter 
      /// </summary>
      public BeginEndAssignment RxBeginEndAssignment;
      /// <summary>
      /// Tx parameter
      /// </summary>
      public BeginEndAssignment TxBeginEndAssignment;

   }


   class BeginEndAssignment
   {

      /// <summary>
      /// BeginEndAsserion from a red phase to an orange(or reserved) phase
      /// </summary>
      public UInt32 RedOrangePeriodBegin;
      /// <summary>
      /// BeginEndAsserion from an orange (or reserved) phase to a green (NRT) phase
      /// </summary>
      public UInt32 OrangePeriodBegin;
      /// <summary>
      /// BeginEndAsserion from a green  (NRT) phase to an red phase
      /// </summary>
      public UInt32 GreenPeriodBegin;
      /// <summary>
      /// Phase groups that are affected
      /// </summary>
      public UInt32 Phases;
   }

   class PhaseAssignmentGroup 
   {

   }

   /// <summary>
   /// Packs three 4-bit fields into AssignedValue: bits 0-3 reserved begin, 4-7 orange begin, 8-11
   /// reserved end.
   /// </summary>
   class PhaseAssignment
   {
      public UInt16 AssignedValue;

      public void AssignValueForReservedBegin(UInt16 value)
      {
         UInt16 mask = 0xF;
         AssignValue(value, mask);
      }

      public void AssignValueForOrangeBegin(UInt16 value)
      {
         UInt16 mask = 0xF0;
         // Set bits above bit 3 in the input are not masked off, so they spill into the
         // neighbouring fields; callers must pass values from 0 to 15.
         value = (UInt16)(value << 4);
         AssignValue(value, mask);
      }

      public void AssignValueForReservedEnd(UInt16 value)
      {
         UInt16 mask = 0xF00;
         value = (UInt16)(value << 8);
         AssignValue(value, mask);
      }

      /// <summary>
      /// Clears the field's bits before OR-ing in the new value, so repeated calls overwrite rather
      /// than accumulate. E.g. 0x0123 with orange value 5 gives 0x0153.
      /// </summary>
      private void AssignValue(UInt16 value, UInt16 mask)
      {
         this.AssignedValue &= (UInt16)~mask;
         this.AssignedValue |= value;
      }

   }



   class MaxPortDelay
   {
      /// <summary>
      /// Maximal sending delay of the insterface(480)
      /// </summary>
      public UInt32 MaxPortTxDelay;
      /// <summary>
      /// Maximal receiving delay of the insterface(620)
      /// </summary>
      public UInt32 MaxPortRxDelay;
      /// <summary>
      /// Maximal Delay of the cable used at this port(480)
      /// </summary>
      public UInt32 MaxLineRxDelay;
      /// <summary>
      /// Yellow time of this port(4096)
      /// </summary>
      public UInt32 YellowTime;
   }

   class TxPortGroup
   {

      public byte NumberOfTxPortGroups;
      public byte[] TxPortGroupArray;
   }
}
