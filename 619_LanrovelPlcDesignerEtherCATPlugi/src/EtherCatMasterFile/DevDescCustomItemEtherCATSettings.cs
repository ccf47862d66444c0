/*
 * Reads the EtherCAT settings of a PLC device from the XML data of its custom items named
 * EtherCatSettings and exposes them as properties set only by Read. Read resets the master-file
 * flag and target path to defaults, then walks each matching item with an XmlTextReader, picking
 * values from known elements until the closing EtherCatSettings tag, and finally stores the
 * collected unsupported slave IDs as an array.
 */
using PELTELOR.ElreVia.DeviceObject;
using System.IO;
using System.Collections.Generic;
using System.Xml;

namespace Lanrovel.PlcDesigner.EtherCAT.Plugin.EtherCatMasterFile
{
   internal class DevDescCustomItemEtherCATSettings
   {
      private IDeviceObject devPlcObj;

      public bool CreateEtherCATMasterFile { get; private set; }

      public string TargetPathForETCMasterFile { get; private set; }

      public string[] UnsupportedSlaveDeviceIds { get; private set; }

      public bool SupportOfTpTimeStampMapping { get; private set; }

      public DevDescCustomItemEtherCATSettings(IDeviceObject devPlcObj)
      {
         this.devPlcObj = devPlcObj;
      }

      public void Read()
      {
         // Defaults are no master file and target "/"; SupportOfTpTimeStampMapping is not reset
         // here and keeps any earlier value.
         this.CreateEtherCATMasterFile = false;
         this.TargetPathForETCMasterFile = "/";
         List<string> unsupportedSlaveDeviceIds = new List<string>();
         // With no device object it returns before UnsupportedSlaveDeviceIds is assigned, so that
         // property keeps its previous value, null on first use.
         if (devPlcObj == null) return;
         foreach (ICustomItem customItem in this.devPlcObj.CustomItems)
         {
            // Only items named exactly EtherCatSettings are parsed; if several match, later ones
            // overwrite the single values, and device IDs from all of them are collected.
            if (!(customItem.Name != "EtherCatSettings"))
            {
               XmlTextReader node = new XmlTextReader((TextReader)new StringReader(customItem.Data));
               // External resources referenced by the data are not fetched.
               node.XmlResolver = null;
               bool flag = false;
               // Stops after the closing EtherCatSettings tag; each continue inside the element
               // switch returns to this loop.
               while (node.Read() && !flag)
               {
                  switch (node.NodeType)
                  {
                     case XmlNodeType.Element:
                        switch (node.Name)
                        {
                           case "CreateETCMasterXMLFile":
                              // Only the exact lowercase text "true" enables it; "True" or a
                              // missing attribute gives false.
                              this.CreateEtherCATMasterFile = node.GetAttribute("Create") == "true" ? true : false;
                              continue;
                           case "TargetDirectory":
                              this.TargetPathForETCMasterFile = node.ReadString();
                              continue;
                           case "UnsupportedSlaves":
                              // Reads forward to the matching end tag, collecting the deviceId
                              // attribute of each DeviceIdentification element and skipping those
                              // without one.
                              while (node.Read())
                              {
                                 if (node.NodeType == XmlNodeType.Element && node.Name == "DeviceIdentification")
                                 {
                                    string attribute;
                                    if ((attribute = node.GetAttribute("deviceId")) != null)
                                    {
                                       unsupportedSlaveDeviceIds.Add(attribute);
                                    }
                                 }
                                 else if (node.NodeType == XmlNodeType.EndElement && node.Name == "UnsupportedSlaves")
                                 {
                                    break;
                                 }
                              }
                              continue;
                           case "SupportOfTpTimeStampMapping":
                              this.SupportOfTpTimeStampMapping = node.GetAttribute("Available") == "true" ? true : false;
                              continue;
                           default:
                              continue;
                        }
                     case XmlNodeType.EndElement:
                        if (node.Name == "EtherCatSettings")
                        {
                           flag = true;
                           break;
                        }
                        break;
                  }
               }
               node.Close();
            }
         }
         this.UnsupportedSlaveDeviceIds = unsupportedSlaveDeviceIds.ToArray();
      }
   }
}
