using Iodd.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
    /// <summary>
    /// Output signal flows of one process data item. Each flow may write several destination bits
    /// and is keyed by its first destination bit offset.
    /// </summary>
    public class PdOutUsage
    {
        public const string ConstProcessDataOutUsage = "ProcessDataOutUsage";
        public const string ConstId = "Id";

        public string Id { get; set; }

        SortedList<int, OutputSignalFlow> outputSignalFlowList = new SortedList<int, OutputSignalFlow>();

        public PdOutUsage() { }
        internal PdOutUsage(PdOutUsage original)
        {
            if (original == null) { return; }

            Id = original.Id;

            if (original.outputSignalFlowList == null) { return; }

            outputSignalFlowList = new SortedList<int, OutputSignalFlow>();
            foreach (KeyValuePair<int, OutputSignalFlow> kvp in original.outputSignalFlowList)
            {
                outputSignalFlowList.Add(kvp.Key, new OutputSignalFlow(kvp.Value));
            }
        }

        /// <summary>
        /// Reads and prepares a PdOutUsage from XML. Returns null if no Id is found.
        /// </summary>
        /// <param name="xmlProcessDataItemUsage">IODD among XML document part ProcessDataUsage (including XML tags <ProcessDataUsage> and </ProcessDataUsage>)</param>
        /// <returns>PdOutUsage read from XML or null</returns>
        public static PdOutUsage Read(XmlElement xmlProcessDataItemUsage)
        {
            if (xmlProcessDataItemUsage == null)
            {
                return null;
            }

            PdOutUsage pdOutUsage = new PdOutUsage { Id = xmlProcessDataItemUsage.GetAttribute(ConstId) };

            if (string.IsNullOrEmpty(pdOutUsage.Id))
            {
                return null;
            }

            XmlNodeList xmlSignalFlowList = xmlProcessDataItemUsage.SelectNodes("SignalFlow");
            if (xmlSignalFlowList == null || xmlSignalFlowList.Count == 0)
            {
                return pdOutUsage;
            }

            foreach (object objSignalFlow in xmlSignalFlowList)
            {
                XmlElement xmlSignalFlow = objSignalFlow as XmlElement;
                if (xmlSignalFlow == null)
                {
                    continue;
                }

                OutputSignalFlow signalFlow = OutputSignalFlow.Read(xmlSignalFlow);
                if (signalFlow == null)
                {
                    continue;
                }

                pdOutUsage.AddSignalFlow(signalFlow);
            }

            return pdOutUsage;
        }


        /// <summary>
        /// Adds a new OutputSignalFlow to this PdOutUsage.
        /// Throws Exception if already an OutputSignalFlow with the same destination BitOffset is defined for this PdUsage instance.
        /// </summary>
        /// <param name="signalFlow">New OutputSignalFlow to add</param>
        /// 
        public void AddSignalFlow(OutputSignalFlow signalFlow)
        {
            // A flow with no destination bits has no key, so it is dropped without an error.
            if (signalFlow?.DestinationBitOffsets == null || signalFlow.DestinationBitOffsets.Count == 0) { return; }

            if (outputSignalFlowList == null)
            {
                outputSignalFlowList = new SortedList<int, OutputSignalFlow>();
            }
            else
            {
                // Every destination bit is compared with every bit of every known flow, because
                // flows with different first offsets can still overlap.
                foreach (OutputSignalFlow knownSignalFlow in outputSignalFlowList.Values)
                {
                    foreach (int destinationOffset in signalFlow.DestinationBitOffsets)
                    {
                        if (knownSignalFlow.DestinationBitOffsets.Contains(destinationOffset))
                        {
                            throw new Exception(string.Format(@"{0}: SignalFlow destination BitOffset {1} is used several times", GetType().Name, destinationOffset));
                        }
                    }
                }
            }

            // The key is the first destination offset as listed, not necessarily the smallest.
            // Sorting and RemoveSignalFlow both depend on that entry.
            int sortOffset = signalFlow.DestinationBitOffsets[0];
            outputSignalFlowList.Add(sortOffset, signalFlow);
        }

        /// <summary>
        /// Returns the OutputSignalFlow with the specified bit destination offset known for this PdOutUsage instance.
        /// Returns null if no valid bit destination offset is specified or if no OutputSignalFlow is known for the specified destination offset
        /// </summary>
        /// <param name="bitOffset">Destination bitOffset of the OutputSignalFlow to return</param>
        public OutputSignalFlow GetSignalFlow(int bitOffset)
        {
            if (outputSignalFlowList == null || 0 == outputSignalFlowList.Count)
            {
                return null;
            }
            foreach (OutputSignalFlow signalFlow in outputSignalFlowList.Values)
            {
                // Unlike RemoveSignalFlow, this matches any destination bit of a flow, not only
                // the key.
                if (signalFlow.DestinationBitOffsets.Contains(bitOffset))
                {
                    return signalFlow;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the specified OutputSignalFlow from this PdOutUsage. 
        /// If no OutputSignalFlow with the specified first destination bit offset is known or the list of known OutputSignalFlows is empty, nothing happens
        /// </summary>
        /// <param name="bitOffset">First destination bit offset of the OutputSignalFlow to remove</param>
        public void RemoveSignalFlow(int bitOffset)
        {
            if (outputSignalFlowList == null || 0 == outputSignalFlowList.Count)
            {
                return;
            }

            // Only the first destination offset removes a flow. Any other bit of the flow does
            // nothing here.
            if (!outputSignalFlowList.ContainsKey(bitOffset))
            {
                return;
            }

            outputSignalFlowList.Remove(bitOffset);
        }

        /// <summary>
        /// Validate this PdOutUsage instance. Returns a non-empty error message string if this instance contains no plausible data. Returns null otherwise. 
        /// The ProcessDataOutDescription is need to validate whether the output signal flows can be used with the defined destination signal description. 
        /// Passing a null ProcessDataOutDescription causes validate to only check the data plausibility of this instance but without any context.
        /// </summary>
        /// <param name="pdiDescription">Corresponding Process data out description or null</param>
        public string Validate(PdiDescription pdiDescription)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return "Missing or empty Id in " + GetType().Name;
            }

            if (outputSignalFlowList == null || 0 == outputSignalFlowList.Count)
            {
                return GetType().Name + @" " + Id + @": Missing signal flow definitions";
            }

            List<int> knownBitOffsets = new List<int>();
            foreach (OutputSignalFlow outputSignalFlow in outputSignalFlowList.Values)
            {
                if (outputSignalFlow == null)
                {
                    continue;
                }

                foreach (int destinationBitOffset in outputSignalFlow.DestinationBitOffsets)
                {
                    if (knownBitOffsets.Contains(destinationBitOffset))
                    {
                        return string.Format(@"{0} {1}: Multiple used destination bit offset {2}", GetType().Name, Id, destinationBitOffset);
                    }
                    knownBitOffsets.Add(destinationBitOffset);
                }

                // The list stays empty when no description is passed. OutputSignalFlow.Validate
                // then gets an empty list, not null.
                List<PdiSignalDescription> pdiSignalDescriptionList = new List<PdiSignalDescription>();
                if (pdiDescription != null)
                {
                    foreach (int bitOffset in outputSignalFlow.DestinationBitOffsets)
                    {
                        PdiSignalDescription pdiSignalDescription = pdiDescription.GetSignalDescription(bitOffset);
                        if (pdiSignalDescription == null)
                        {
                            return string.Format(@"{0} {1}: Missing signal description for BitOffset {2}", GetType().Name, Id, bitOffset);
                        }

                        pdiSignalDescriptionList.Add(pdiSignalDescription);
                    }
                }

                string sValidate = outputSignalFlow.Validate(pdiSignalDescriptionList);
                if (sValidate != null)
                {
                    return GetType().Name + @" " + Id + @": " + sValidate;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an IList containing all known OutputSignalFlow instances which are currently present in this PdOutUsage.
        /// </summary>
        public IList<OutputSignalFlow> SignalFlows
        {
            get { return outputSignalFlowList.Values; }
        }

        internal static void Write(PdOutUsage pdOutUsage, XmlDocument cfgXmlDocument, XmlElement parentElement)
        {
            XmlElement xmlProcessDataItemUsage = cfgXmlDocument.CreateElement(ConstProcessDataOutUsage);
            parentElement.AppendChild(xmlProcessDataItemUsage);
            XmlAttribute xmlIdAttribute = cfgXmlDocument.CreateAttribute(ConstId);
            xmlIdAttribute.Value = pdOutUsage.Id;
            xmlProcessDataItemUsage.Attributes.Append(xmlIdAttribute);

            foreach (OutputSignalFlow outputSignalFlow in pdOutUsage.SignalFlows)
            {
                OutputSignalFlow.Write(outputSignalFlow, cfgXmlDocument, xmlProcessDataItemUsage);
            }
        }

        public void ReInitializeGenericData()
        {
            foreach (OutputSignalFlow f in outputSignalFlowList.Values) { f.ReInitializeGenericData(); }
        }
    }
}
