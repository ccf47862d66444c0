using Iodd.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Iodd.ApplicationConfiguration
{
    /// <summary>
    /// Input signal flows of one process data item, keyed and sorted by SourceBitOffset. Write
    /// therefore emits them in ascending offset order.
    /// </summary>
    public class PdInUsage
    {
        public const string ConstProcessDataInUsage = "ProcessDataInUsage";
        public const string ConstId = "Id";

        public string Id { get; set; }
        SortedList<int, InputSignalFlow> inputSignalFlowList = new SortedList<int, InputSignalFlow>();

        public PdInUsage() { }
        internal PdInUsage(PdInUsage original)
        {
            if (original == null) { return; }

            Id = original.Id;

            if (original.inputSignalFlowList == null) { return; }

            inputSignalFlowList = new SortedList<int, InputSignalFlow>();
            foreach (KeyValuePair<int, InputSignalFlow> kvp in original.inputSignalFlowList)
            {
                inputSignalFlowList.Add(kvp.Key, new InputSignalFlow(kvp.Value));
            }
        }

        /// <summary>
        /// Reads and prepares a PdInUsage from XML. Returns null if no Id is found.
        /// </summary>
        /// <param name="xmlProcessDataItemUsage">IODD among XML document part ProcessDataUsage (including XML tags <ProcessDataUsage> and </ProcessDataUsage>)</param>
        /// <returns>PdInUsage read from XML or null</returns>
        public static PdInUsage Read(XmlElement xmlProcessDataItemUsage)
        {
            if(xmlProcessDataItemUsage == null)
            {
                return null;
            }

            // GetAttribute returns an empty string for a missing attribute, so the next check
            // catches both missing and empty.
            PdInUsage pdInUsage = new PdInUsage { Id = xmlProcessDataItemUsage.GetAttribute(ConstId) };

            if (string.IsNullOrEmpty(pdInUsage.Id))
            {
                return null;
            }

            XmlNodeList xmlSignalFlowList = xmlProcessDataItemUsage.SelectNodes("SignalFlow");
            if(xmlSignalFlowList == null || xmlSignalFlowList.Count == 0)
            {
                // A usage without flows is returned here but later fails Validate.
                return pdInUsage;
            }

            foreach(object objSignalFlow in xmlSignalFlowList)
            {
                XmlElement xmlSignalFlow = objSignalFlow as XmlElement;
                if (xmlSignalFlow == null)
                {
                    continue;
                }

                InputSignalFlow signalFlow = InputSignalFlow.Read(xmlSignalFlow);
                if (signalFlow == null)
                {
                    continue;
                }

                // A duplicate source offset throws here, so Read fails on the whole document
                // instead of skipping the flow.
                pdInUsage.AddSignalFlow(signalFlow);
            }

            return pdInUsage;
        }


        /// <summary>
        /// Adds a new InputSignalFlow to this PdInUsage.
        /// Throws Exception if already an InputSignalFlow with the same Source BitOffset is defined for this PdUsage instance.
        /// </summary>
        /// <param name="signalFlow">New InputSignalFlow to add</param>
        /// 
        public void AddSignalFlow(InputSignalFlow signalFlow)
        {
            // A null flow is ignored silently, which differs from the exception thrown for a
            // duplicate.
            if (signalFlow == null) { return; }

            if (inputSignalFlowList == null)
            {
                inputSignalFlowList = new SortedList<int, InputSignalFlow>();
            }
            else if (inputSignalFlowList.ContainsKey(signalFlow.SourceBitOffset))
            {
                throw new Exception(string.Format(@"{0}: SignalFlow source BitOffset {1} is used several times", GetType().Name, signalFlow.SourceBitOffset));
            }

            inputSignalFlowList.Add(signalFlow.SourceBitOffset, signalFlow);
        }

        /// <summary>
        /// Returns the InputSignalFlow with the specified bit source offset known for this PdInUsage instance.
        /// Returns null if no valid bit source offset is specified or if no InputSignalFlow is known for the specified source offset
        /// </summary>
        /// <param name="bitOffset">source BitOffset of the InputSignalFlow to return</param>
        public InputSignalFlow GetSignalFlow(int bitOffset)
        {
            if (inputSignalFlowList == null || 0 == inputSignalFlowList.Count)
            {
                return null;
            }
            // The key equals SourceBitOffset, so this linear search finds the same flow that a key
            // lookup would.
            foreach (InputSignalFlow signalFlow in inputSignalFlowList.Values)
            {
                if (bitOffset == signalFlow.SourceBitOffset)
                {
                    return signalFlow;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the specified InputSignalFlow from this PdInUsage. 
        /// If no InputSignalFlow with specified SourceBitOffset is known or the list of known InputSignalFlows is empty, nothing happens
        /// </summary>
        /// <param name="bitOffset">Source bit offset of the InputSignalFlow to remove</param>
        public void RemoveSignalFlow(int bitOffset)
        {
            if (inputSignalFlowList == null || 0 == inputSignalFlowList.Count)
            {
                return;
            }

            if (!inputSignalFlowList.ContainsKey(bitOffset))
            {
                return;
            }

            inputSignalFlowList.Remove(bitOffset);
        }

        /// <summary>
        /// Validate this PdInUsage instance. Returns a non-empty error message string if this instance contains no plausible data. Returns null otherwise. 
        /// The ProcessDataInDescription is need to validate whether the input signal flows can be used with the defined source signal description. 
        /// Passing a null ProcessDataInDescription causes validate to only check the data plausibility of this instance but without any context.
        /// </summary>
        /// <param name="pdiDescription">Corresponding Process data in description or null</param>
        public string Validate(PdiDescription pdiDescription)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return @"Missing or empty Id in " + GetType().Name;
            }

            if (inputSignalFlowList == null || 0 == inputSignalFlowList.Count)
            {
                return GetType().Name + @" " + Id + @": Missing signal flow definitions";
            }

            // The sorted list already enforces unique keys. This check also catches flows whose
            // SourceBitOffset was changed after they were added.
            List<int> knownBitOffsets = new List<int>();

            List<Parameter> knownEndPointParameters = new List<Parameter>();
            foreach (InputSignalFlow inputSignalFlow in inputSignalFlowList.Values)
            {
                if (inputSignalFlow == null)
                {
                    continue;
                }

                if (knownBitOffsets.Contains(inputSignalFlow.SourceBitOffset))
                {
                    return string.Format(@"{0} {1}: Multiple used source bit offset {2}", GetType().Name, Id, inputSignalFlow.SourceBitOffset);
                }
                knownBitOffsets.Add(inputSignalFlow.SourceBitOffset);

                PdiSignalDescription pdiSignalDescription = null;
                if (pdiDescription != null)
                {
                    pdiSignalDescription = pdiDescription.GetSignalDescription(inputSignalFlow.SourceBitOffset);
                    if (pdiSignalDescription == null)
                    {
                        return string.Format(@"{0} {1}: Missing signal description for BitOffset {2}", GetType().Name, Id, inputSignalFlow.SourceBitOffset);
                    }
                }

                string sValidate = inputSignalFlow.Validate(pdiSignalDescription);
                if (sValidate != null)
                {
                    return GetType().Name + @" " + Id + @": " + sValidate;
                }

                // A flow can set a destination parameter directly and also through its signal
                // pool; both must be unique across all flows of this usage.
                List<Parameter> inputSignalEndpointParameters = GetEndPointParameterList(inputSignalFlow);
                if (inputSignalEndpointParameters != null && 0 < inputSignalEndpointParameters.Count)
                {
                    foreach (Parameter endPointParameter in inputSignalEndpointParameters)
                    {
                        foreach (Parameter other in knownEndPointParameters)
                        {
                            if (endPointParameter.Index == other.Index && endPointParameter.SubIndex == other.SubIndex)
                            {
                                // For example, Index 26 with SubIndex 3 is reported as "0x001A:3".
                                return string.Format(@"{0} {1}: Multiple used destination parameter 0x{2:X4}:{3:D}", GetType().Name, Id, other.Index, other.SubIndex);
                            }
                        }
                        knownEndPointParameters.Add(endPointParameter);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns an empty list, never null, even when the flow itself is null.
        /// </summary>
        private static List<Parameter> GetEndPointParameterList(InputSignalFlow inputSignalFlow)
        {
            List<Parameter> endpoints = new List<Parameter>();
            if (inputSignalFlow?.DestinationParameter != null)
            {
                endpoints.Add(inputSignalFlow.DestinationParameter);
            }
            if (inputSignalFlow?.SignalPool?.DestinationParameter != null)
            {
                endpoints.Add(inputSignalFlow.SignalPool.DestinationParameter);
            }
            return endpoints;
        }


        /// <summary>
        /// Returns an IList containing all known InputSignalFlow instances which are currently present in this PdInUsage.
        /// </summary>
        public IList<InputSignalFlow> SignalFlows
        {
            // This is the sorted list's live view, not a copy.
            get { return inputSignalFlowList.Values; }
        }

        internal static void Write(PdInUsage pdInUsage, XmlDocument cfgXmlDocument, XmlElement parentElement)
        {
            XmlElement xmlProcessDataItemUsage = cfgXmlDocument.CreateElement(ConstProcessDataInUsage);
            parentElement.AppendChild(xmlProcessDataItemUsage);
            XmlAttribute xmlIdAttribute = cfgXmlDocument.CreateAttribute(ConstId);
            xmlIdAttribute.Value = pdInUsage.Id;
            xmlProcessDataItemUsage.Attributes.Append(xmlIdAttribute);

            foreach (InputSignalFlow inputSignalFlow in pdInUsage.SignalFlows)
            {
                InputSignalFlow.Write(inputSignalFlow, cfgXmlDocument, xmlProcessDataItemUsage);
            }
        }

        public void ReInitializeGenericData()
        {
            foreach (InputSignalFlow f in inputSignalFlowList.Values) { f.ReInitializeGenericData(); }
        }
    }
}
