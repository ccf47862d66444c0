/*
 * Holds the planned IRT parameters for one device interface, split into global, per-frame and red
 * begin/end data, together with the station name, slot and subslot they belong to. Each public
 * operation builds an IRTParameterModel over the given connector and passes these three data
 * blocks to it. The model either compares them with what the connector already holds or replaces
 * what it holds.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.IRTPlanning
{   
   class IRTOutputData 
   {
      private UInt16 slotNumber;
      private UInt16 subSlotNumber;
      private string stationName;

      /// <summary>
      /// Source slave description. SaveParameter reads only its forwarding mode and treats null as
      /// absolute.
      /// </summary>
      internal IRTSlaveData IRTDeviceData { get; set; }

      private IRTGlobalData globalData;
      private List<IRTFrameData> frameData;
      private IRTBeginEndData beginEndData;

      /// <summary>
      /// Leaves globalData and beginEndData null, so GlobalIRTData must be assigned before
      /// SaveParameter writes DataUUID onto it.
      /// </summary>
      public IRTOutputData()
      {
         frameData = new List<IRTFrameData>();

      }

      /// <summary>
      /// NumberOfPorts sizes the global data, while NumberOfFrames only sets the list capacity, so
      /// the frame list starts empty.
      /// </summary>
      public IRTOutputData(uint NumberOfPorts, uint NumberOfFrames)
      {
         globalData = new IRTGlobalData(NumberOfPorts);
         frameData = new List<IRTFrameData>((int)NumberOfFrames);
      }

      public IRTOutputData(UInt16 slotNumber, UInt16 subSlotNumber, uint NumberOfPorts, uint NumberOfFrames)
      {
         this.slotNumber = slotNumber;
         this.subSlotNumber = subSlotNumber;
         globalData = new IRTGlobalData(NumberOfPorts);
         frameData = new List<IRTFrameData>((int)NumberOfFrames);
      }

      /// <summary>
      /// Vergleicht die Inputdaten. Wenn eine veraenderung vorliegt wird true zurueck gegeben 
      /// </summary>
      public bool ParamaterChanged(IConnector slaveCon)
      {
         // All three comparisons always run, even after one reports a change, because |= does not
         // short-circuit, unlike CheckChanged.
         bool hasChanged = false;
         IRTParameterModel model = new IRTParameterModel(slaveCon);
         hasChanged |= model.GlobalDataChanged(globalData);
         hasChanged |= model.FrameDataChanged(frameData);
         hasChanged |= model.BeginEndDataChanged(beginEndData);

         return hasChanged;
      }

      /// <summary>
      /// checks the hasIRT Parameter as well if the interface is not an IRT interface and IRT parameter exist. and if it is an IRT number of ports has changed
      /// </summary>
      public bool CheckChanged(IConnector slaveCon, bool isIRT)
      {
         // An interface that is not IRT but still carries IRT parameters counts as changed.
         // Otherwise the comparisons stop at the first one that reports a change.
         IRTParameterModel model = new IRTParameterModel(slaveCon);
         if(!isIRT && model.CheckHasIRTParameter())
         {
            return true;
         }
         return (model.GlobalDataChanged(globalData) || model.FrameDataChanged(frameData) || model.BeginEndDataChanged(beginEndData));
      }

      /// <summary>
      /// Removes the existing IRT parameters first, stamps the global data with irdataGuid, then
      /// saves all three blocks. Returns true if any save reported a change.
      /// </summary>
      public bool SaveParameter(IConnector slaveCon, Guid irdataGuid)
      {
         IRTParameterModel model = new IRTParameterModel(slaveCon);
         model.RemoveIRTParameter();

         globalData.DataUUID = irdataGuid;
         

         bool changed = false;

         // Frame data is saved in relative timing mode only when device data is present and uses
         // relative forwarding.
         bool bIsRelativeTimingSwitch = this.IRTDeviceData != null && this.IRTDeviceData.ForwardingModeRelative == true;

         IDeviceObject slave = slaveCon.GetDeviceObject(); 
         changed |= model.SaveGlobalData(this.globalData, slave);
         changed |= model.SaveFrameData(bIsRelativeTimingSwitch, this.frameData, slave);
         changed |= model.SaveBeginEndData(this.beginEndData, slave);
       
         return changed;
      }

      #region Getter und Setter

      public string StationName
      {
         get
         {
            return stationName;
         }
         set
         {
            stationName = value;
         }
      }

      public UInt16 SlotNumber
      {
         get
         {
            return slotNumber;
         }
         set
         {
            slotNumber = value;
         }
      }

      public UInt16 SubSlotNumber
      {
         get
         {
            return subSlotNumber;
         }
         set
         {
            subSlotNumber = value;
         }
      }

      public IRTGlobalData GlobalIRTData
      {
         get
         {
            return globalData;
         }
         set
         {
            globalData = value;
         }
      }

      public List<IRTFrameData> FrameData
      {
         get
         {
            return frameData;
         }
         set
         {
            frameData = value;
         }
      }

      public IRTBeginEndData BeginEndData
      {
         get
         {
            return beginEndData;
         }
         set
         {
            beginEndData = value;
         }
      }

      #endregion
   }
}
