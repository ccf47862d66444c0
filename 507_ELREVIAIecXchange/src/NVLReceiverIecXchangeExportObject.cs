/*
 * Writes a network variable list receiver as a NetVarReceiver element carrying the sender list's
 * name and GUID and the task name. When the list has network properties, a nested NetVarProperties
 * element is added. Everything is read from the NVL object passed to the constructor, and no child
 * objects are created. As initialised, bNotImplementedYet makes CanBeExported return false and
 * makes Export report a not-supported warning and return before any element is built.
 */
using System.Xml.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.NVLObject;

namespace ELREVIA.IecXchange
{
    internal class NVLReceiverIecXchangeExportObject : AbstractIecXchangeExportObject
    {
        readonly INVLObject _nvlObject;

        /// <summary>
        /// Starts true; while set, export stops at the warning and CanBeExported reports the object
        /// as not exportable.
        /// </summary>
        internal bool bNotImplementedYet = true;

        internal NVLReceiverIecXchangeExportObject(IIecXchangeExportObject parent, ExportTTNode node, INVLObject nvlObject) : base(parent, node)
        {
            _nvlObject = nvlObject;
        }

        public override IecXchangeObjectType Type
        {
            get { return IecXchangeObjectType.NetworkVariableList; }
        }

        internal override bool CanBeExported(out string reason)
        {
            // Built on every call, whatever the returned value, using the same text Export reports
            // as its warning.
            reason = string.Format(Resources.ExportWarning_NotSupportedByNorm, "NetVarReceiver", this.Name);
            return !bNotImplementedYet; 
        }

        internal override void Export(XElement elem, IIecXchangeExportSettings settings, IIecXchangeReporter reporter)
        {
            // Set first, so the object is recorded as handled even when it is unmarked or only
            // warns.
            HasBeenExported = true;

            if (!MarkedForExport)
                return;

            if (bNotImplementedYet)
            {
                reporter.ReportWarning(ProjectHandle, ObjectGuid, string.Format(Resources.ExportWarning_NotSupportedByNorm, "NetVarReceiver", this.Name));
                return;
            }

            XElement elemNetVarReceiver = new XElement(IecXchangeNamespaces.NS_DEFAULT + "NetVarReceiver",
                                                        new XAttribute("senderName", _nvlObject.SenderGVLName),
                                                        new XAttribute("senderGuid", _nvlObject.SenderGVLGuid),
                                                        new XAttribute("taskName", _nvlObject.TaskName));
            elem.Add(elemNetVarReceiver);

            // Without network properties, the receiver element keeps only its sender and task
            // attributes.
            if(_nvlObject.NetVarProperties != null)
            {
                // Flags, slot GUIDs and the checksum are written through their ToString text,
                // while interval, minimum gap and the string fields are handed to XAttribute as
                // they are and formatted by it. The receiver's task name and the properties' task
                // name are written separately, one on each element.
                XElement elemNetVarProperties = new XElement(IecXchangeNamespaces.NS_DEFAULT + "NetVarProperties",
                                                            new XAttribute("protocolName", _nvlObject.NetVarProperties.ProtocolName),
                                                            new XAttribute("taskName", _nvlObject.NetVarProperties.TaskName),
                                                            new XAttribute("listIdentifier", _nvlObject.NetVarProperties.ListIdentifier),
                                                            new XAttribute("packVariables", _nvlObject.NetVarProperties.PackVariables.ToString()),
                                                            new XAttribute("checkSum", _nvlObject.NetVarProperties.Checksum.ToString()),
                                                            new XAttribute("acknowledge", _nvlObject.NetVarProperties.Acknowledge.ToString()),
                                                            new XAttribute("transmitCyclic", _nvlObject.NetVarProperties.TransmitCyclic.ToString()),
                                                            new XAttribute("transmitOnChange", _nvlObject.NetVarProperties.TransmitOnChange.ToString()),
                                                            new XAttribute("transmitOnEvent", _nvlObject.NetVarProperties.TransmitOnEvent.ToString()),
                                                            new XAttribute("interval", _nvlObject.NetVarProperties.Interval),
                                                            new XAttribute("minimumGap", _nvlObject.NetVarProperties.MinimumGap),
                                                            new XAttribute("eventVariable", _nvlObject.NetVarProperties.EventVariable),
                                                            new XAttribute("importFileName", _nvlObject.NetVarProperties.ImportFileName),
                                                            new XAttribute("enabled", _nvlObject.NetVarProperties.Enabled.ToString()),
                                                            new XAttribute("guidTaskStartSlot", _nvlObject.NetVarProperties.guidTaskStartSlot.ToString()),
                                                            new XAttribute("guidTaskEndSlot", _nvlObject.NetVarProperties.guidTaskEndSlot.ToString()));
                elemNetVarReceiver.Add(elemNetVarProperties);
            }
        }
    }
}
