/*
 * Exports a parameter set as an EtherCAT mailbox XML document holding one CoE init command per
 * exported value. WriteParameterFile gets the values from GetExportParameterValues. That method
 * merges in the device's safety parameter values through MergeValues and keeps only the ones
 * CanDownload accepts. WriteParameterFile then fills one command per value and serializes the
 * whole mailbox to the target path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model.PrivalixSchema;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.ParameterFileManager.Contracts.Model;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    public class XmlFormat : ParameterSetWriterBase
    {
        public override void WriteParameterFile(ParameterSetInfo paramInfo)
        {
            EtherCATMailbox etherCatMailBox = new EtherCATMailbox();

            EtherCATMailboxCoE etherCatMailboxCoE = new EtherCATMailboxCoE();
            List<EtherCATMailboxCoEInitCmd> initCmds = new List<EtherCATMailboxCoEInitCmd>();

            etherCatMailBox.CoE = etherCatMailboxCoE;

            IEnumerable<IParameterValue> exportValues = GetExportParameterValues(paramInfo);

            // A fixed en-US culture is passed to each string.Format below, so the strings do not
            // follow the user's regional settings.
            CultureInfo myCultureInfo = new CultureInfo("en-US", false);

            foreach (var value in exportValues)
            {
                EtherCATMailboxCoEInitCmd etherCatMailboxCoEInitCmd = new EtherCATMailboxCoEInitCmd();
                // Every command uses the same transition, a zero timeout and Ccs 1; only the
                // comment, index, subindex and data vary from value to value.
                etherCatMailboxCoEInitCmd.Transition = string.Format(myCultureInfo, "PS");
                etherCatMailboxCoEInitCmd.Comment = string.Format(myCultureInfo, value.Parameter.DisplayName);
                etherCatMailboxCoEInitCmd.Timeout = 0x0;
                etherCatMailboxCoEInitCmd.Ccs = 0x1;
                // Index and subindex come from different FormatUtil helpers, and the data is the
                // value's hexadecimal text from FormatUtil.ComputeHexadecimalValue.
                etherCatMailboxCoEInitCmd.Index = FormatUtil.GetIndexSubindexOrCodeSubcode2IndexSubindex(value, ParameterInformation.Index);
                etherCatMailboxCoEInitCmd.SubIndex = FormatUtil.GetIndexSubIndexOrCodeSubCode(value, ParameterInformation.Subindex);
                etherCatMailboxCoEInitCmd.Data = string.Format(myCultureInfo, FormatUtil.ComputeHexadecimalValue(value));

                initCmds.Add(etherCatMailboxCoEInitCmd);
            }

            // An empty export list still produces a mailbox with an empty command array.
            etherCatMailboxCoE.InitCommands = initCmds.ToArray();
            
            SerializeXmlFiletoPrivalixFormat(paramInfo.FileInformation.FullName, etherCatMailBox);
        }

        /// <summary>
        /// Gets the description of the format.
        /// </summary>
        public override string FormatDescription
        {
            get
            {
                return Resources.ParameterSetFormatDescriptionXml;
            }
        }

        /// <summary>
        /// Gets the file extension.
        /// </summary>
        public override string FileExtension
        {
            get
            {
                return ".xml";
            }
        }

        /// <summary>
        /// Gets the format of the file.
        /// </summary>
        public override ParameterSetFileFormat FileFormat
        {
            get { return ParameterSetFileFormat.XmlEcat; }
        }


        /// <summary>
        /// Returns a materialized list, so the merge and the per-parameter download check run only
        /// once.
        /// </summary>
        private IEnumerable<IParameterValue> GetExportParameterValues(ParameterSetInfo parameterInfo)
        {
            var safetyParameterValues = SystemManager.GetService<IDeviceApplicationManager>()
                                                  .GetSafetyParameterValues(parameterInfo.Device);
            return MergeValues(parameterInfo.ParameterValues, safetyParameterValues)
                   .Where(parameterValue => CanDownload(parameterValue.Parameter, parameterInfo.Device)).ToList();
        }

        /// <summary>
        /// Replaces target values with source values that have the same IndexId, keeping the
        /// target's order. A null or empty source returns the target unchanged. Otherwise, target
        /// entries without an IndexId are dropped, and source entries absent from the target are
        /// not added. Example: target [A at 0x2000/1, B at 0x2001/0] and source [A2 at 0x2000/1, C
        /// at 0x3000/0] give [A2, B].
        /// </summary>
        private IEnumerable<IParameterValue> MergeValues(IEnumerable<IParameterValue> targetList,
                                                        IEnumerable<IParameterValue> sourceList)
        {
            if (targetList == null)
            {
                throw new ArgumentNullException(nameof(targetList));
            }

            if (sourceList == null)
            {
                return targetList;
            }

            var valuesToBeMerged = sourceList.ToList();

            if (!valuesToBeMerged.Any())
            {
                return targetList;
            }

            var mergedValues = new List<IParameterValue>();
            var valuesByIndex = new Dictionary<IndexId, IParameterValue>();

            foreach (var pValue in valuesToBeMerged)
            {
                if (pValue?.Parameter?.Id is IndexId index)
                {
                    // Dictionary.Add throws ArgumentException if two source values carry equal
                    // IndexIds.
                    valuesByIndex.Add(index, pValue);
                }
            }

            foreach (var parameterValue in targetList)
            {
                if (parameterValue?.Parameter?.Id is IndexId index)
                {
                    mergedValues.Add(valuesByIndex.ContainsKey(index) ? valuesByIndex[index] : parameterValue);
                }
            }

            return mergedValues;
        }
        
        /// <summary>
        /// A parameter whose index and subindex appear in the device description's SafetyObjects
        /// group counts as downloadable regardless of its attributes. Every other parameter,
        /// including all parameters of a device without such a group, falls back to
        /// parameter.Attributes.IsDownloadable().
        /// </summary>
        private static bool CanDownload(IParameter parameter, IDevice device)
        {
            var lxd = SystemManager.GetService<ILxdDescriptionManager>().GetLxd(device);
            var safetyGroup = lxd?.ParameterGroupList?.GetParameterGroup("SafetyObjects");

            if (safetyGroup != null)
            {
                var indexId = parameter.Id as IndexId;

                foreach (LXDObjectRef objectRef in safetyGroup.Objects)
                {
                    // For a parameter whose id is not an IndexId, indexId is null, so the lifted
                    // comparison is false and the SubIndex access is never reached.
                    if (objectRef.Index == indexId?.Index && objectRef.SubIndex == indexId.SubIndex)
                    {
                        return true;
                    }
                }
            }

            return parameter.Attributes.IsDownloadable();
        }

        /// <summary>
        /// Creates or overwrites the file at fileName as UTF-8 with four-space indentation, and
        /// writes an XML declaration with standalone set to no before the serialized mailbox.
        /// </summary>
        private static void SerializeXmlFiletoPrivalixFormat(string fileName, EtherCATMailbox etherCatMailBox)
        {
            XmlTextWriter xw = new XmlTextWriter(fileName, Encoding.UTF8);

            // Indentation
            xw.Formatting = Formatting.Indented;
            xw.Indentation = 4;

            xw.WriteStartDocument(false);
            XmlSerializer ser = new XmlSerializer(etherCatMailBox.GetType());
            ser.Serialize(xw, etherCatMailBox);

            xw.WriteEndDocument();
            xw.Close();
        }

     }
}
