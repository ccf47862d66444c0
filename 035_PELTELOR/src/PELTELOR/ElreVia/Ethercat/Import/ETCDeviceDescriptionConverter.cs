namespace PELTELOR.ElreVia.Ethercat.Import
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.DeviceEditorEthercat;

    /// <summary>
    /// EthercatDeviceDescriptionConverter converter interface
    /// </summary>
    [TypeGuid("{C4AFD144-43DA-4046-8C57-EDD48E9BE8ED}")]
    public class ETCDeviceDescriptionConverter : IDeviceDescriptionConverter4, IDeviceDescriptionConverterMessages
    {
        /// <summary>
        /// hold all additional ethercat converter
        /// </summary>
        private readonly IEnumerable<IAdditionalEtherCATDevDescConverter> _additionalConverters;

        /// <summary>
        /// value descriping the position of published esi file
        /// </summary>
        private readonly LDictionary<IAdditionalEtherCATDevDescConverter, int> _dictIndex = new LDictionary<IAdditionalEtherCATDevDescConverter, int>();

        /// <summary>
        /// Constructor
        /// </summary>
        public ETCDeviceDescriptionConverter()
        {
            // Every member fans out to these additional converters, each reached through the
            // optional interface it implements; converters lacking that interface are skipped. The
            // set is created once per instance.
            _additionalConverters = APEnvironment.CreateAdditionalConverters();
        }

        /// <summary>
        /// Gets messages
        /// </summary>
        public List<ConverterMessage> Messages
        {
            get
            {
                // A new list is built on every read; messages of all converters implementing
                // IDeviceDescriptionConverterMessages are concatenated in converter order.
                List<ConverterMessage> messages = new List<ConverterMessage>();
                foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
                {
                    if (converter is IDeviceDescriptionConverterMessages msgs)
                    {
                        messages.AddRange(msgs.Messages);
                    }
                }
                return messages;
            }
        }

        /// <summary>
        /// Gets array of responsible device types for converter
        /// </summary>
        public uint[] ResponsibleDeviceTypes
        {
            get
            {
                // Types are concatenated without removing duplicates, so two converters claiming
                // the same type list it twice.
                List<uint> responsibleDeviceTypes = new List<uint>();
                foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
                {
                    if (converter is IDeviceDescriptionConverter3 cnv3)
                    {
                        responsibleDeviceTypes.AddRange(cnv3.ResponsibleDeviceTypes);
                    }
                }
                return responsibleDeviceTypes.ToArray();
            }
        }

        /// <summary>
        /// Gets the device description count
        /// </summary>
        public int DeviceDescriptionCount
        {
            get
            {
                // Besides returning the total, this records each converter's running upper bound
                // in _dictIndex, which GetDeviceDescription depends on, so read this property
                // before requesting descriptions. Example: counts 3 and 2 give entries 3 and 5,
                // total 5.
                int count = 0;
                foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
                {
                    IDeviceDescriptionConverter cnv = converter as IDeviceDescriptionConverter;
                    if (cnv != null)
                    {
                        count += cnv.DeviceDescriptionCount;
                        // A converter with a count of zero still gets an entry equal to the
                        // previous bound, so no index ever maps to it.
                        this._dictIndex[converter] = count;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// Check if current imported ESI file is newer as the ESI file in this external converter plugin
        /// </summary>
        /// <param name="PluginVersionInstalled">The external converter plugin version</param>
        /// <param name="devdesc">The device description of this imported file</param>
        /// <returns>True if imported file is newer</returns>
        public bool CheckUpdateExternalConverterFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
        {
            // Every converter is queried, with no short-circuit; the result is true when any
            // converter reports a newer file.
            bool result = false;
            foreach (IAdditionalEtherCATDevDescConverter cnv in this._additionalConverters)
            {
                IDeviceDescriptionConverter4 cnv4 = cnv as IDeviceDescriptionConverter4;
                if (cnv4 != null)
                    result |= cnv4.CheckUpdateExternalConverterFile(PluginVersionInstalled, devdesc);
            }
            return result;
        }

        /// <summary>
        /// Check if current imported ESI file is newer as the ESI file imported in project
        /// </summary>
        /// <param name="PluginVersionInstalled">The external converter plugin version</param>
        /// <param name="devdesc">The device description of imported in project</param>
        /// <returns>True if imported file is newer</returns>
        public bool CheckUpdateImportFile(Version PluginVersionInstalled, IDeviceDescription devdesc)
        {
            // Same rule as above: all converters are asked, and the result is true if any reports
            // the file as newer.
            bool result = false;
            foreach (IAdditionalEtherCATDevDescConverter cnv in this._additionalConverters)
            {
                IDeviceDescriptionConverter3 cnv3 = cnv as IDeviceDescriptionConverter3;
                if (cnv3 != null)
                    result |= cnv3.CheckUpdateImportFile(PluginVersionInstalled, devdesc);
            }
            return result;
        }

        /// <summary>
        /// Cleanup after import
        /// </summary>
        public void CleanUp()
        {
            foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
            {
                IDeviceDescriptionConverter2 cnv = converter as IDeviceDescriptionConverter2;
                if (cnv != null)
                    cnv.CleanUp();
            }
        }

        /// <summary>
        /// called, at end when new import of the device description with ReImport is done
        /// </summary>
        public void EndReImport()
        {
            foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
            {
                IDeviceDescriptionConverter3 converter3 = converter as IDeviceDescriptionConverter3;
                if (converter3 != null)
                    converter3.EndReImport();
            }
        }

        /// <summary>
        /// Get device description for given index
        /// </summary>
        /// <param name="nIndex">The index</param>
        /// <param name="stream">The input stream</param>
        /// <returns>The device description</returns>
        public string GetDeviceDescription(int nIndex, Stream stream)
        {
            string result = string.Empty;
            int nDeviceDescriptionCount = 0;
            // Walks the cumulative bounds in enumeration order, which must match the order
            // DeviceDescriptionCount added them. nDeviceDescriptionCount holds the previous bound,
            // so the index passed on is local to the converter. Example: bounds 3 and 5, nIndex 4
            // skips the first, is below 5 and reaches the second as 4 - 3 = 1.
            foreach (KeyValuePair<IAdditionalEtherCATDevDescConverter, int> kvp in this._dictIndex)
            {
                if (nIndex < kvp.Value)
                {
                    IDeviceDescriptionConverter cnv = kvp.Key as IDeviceDescriptionConverter;
                    if (cnv != null)
                    {
                        result = cnv.GetDeviceDescription(nIndex - nDeviceDescriptionCount, stream);
                        break;
                    }
                }
                nDeviceDescriptionCount = kvp.Value;
            }
            // An index at or beyond the last bound, or an empty _dictIndex, returns an empty
            // string.
            return result;
        }

        /// <summary>
        /// Get the external converter plugin version
        /// </summary>
        /// <param name="devdesc">The device description</param>
        /// <returns>The version of the converter plugin</returns>
        public Version GetExternalConverterPluginVersion(IDeviceDescription devdesc)
        {
            // With no IDeviceDescriptionConverter4 converter the result is Version 0.0; with
            // several, the last one wins.
            Version version = new Version();
            foreach (IAdditionalEtherCATDevDescConverter cnv in this._additionalConverters)
            {
                IDeviceDescriptionConverter4 cnv4 = cnv as IDeviceDescriptionConverter4;
                if (cnv4 != null)
                    version = cnv4.GetExternalConverterPluginVersion(devdesc);
            }
            return version;
        }

        /// <summary>
        /// Get the import plugin version
        /// </summary>
        /// <param name="devdesc">The imported ESI file</param>
        /// <returns>The version of the import plugin</returns>
        public Version GetImportPluginVersion(IDeviceDescription devdesc)
        {
            // Same here for IDeviceDescriptionConverter3: 0.0 when none, otherwise the last
            // converter's version.
            Version version = new Version();
            foreach (IAdditionalEtherCATDevDescConverter cnv in this._additionalConverters)
            {
                IDeviceDescriptionConverter3 cnv3 = cnv as IDeviceDescriptionConverter3;
                if (cnv3 != null)
                    version = cnv3.GetImportPluginVersion(devdesc);
            }
            return version;
        }

        /// <summary>
        /// import device description stream
        /// </summary>
        /// <param name="stream">stream with device description</param>
        /// <param name="handler">error handler</param>
        /// <returns>true if successful</returns>
        /// <remarks>importing is not added to any undo stack</remarks>
        public bool Import(Stream stream, string stStreamName, DeviceConverterNotificationHandler handler)
        {
            // All converters get the stream, even after one succeeds; the result is true if any
            // imported it.
            bool bResult = false;
            foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
            {
                IDeviceDescriptionConverter2 cnv2 = converter as IDeviceDescriptionConverter2;
                if (cnv2 != null)
                {
                    // The rewind is needed because the previous converter left the stream at its
                    // own read position; the stream must therefore be seekable.
                    stream.Position = 0;
                    bResult |= cnv2.Import(stream, stStreamName, handler);
                }
            }
            return bResult;
        }

        /// <summary>
        /// import device description stream
        /// </summary>
        /// <param name="stream">stream with device description</param>
        /// <returns>true if successful</returns>
        public bool Import(Stream stream, string stStreamName)
        {
            bool bResult = false;
            foreach (IDeviceDescriptionConverter converter in this._additionalConverters)
            {
                if (converter != null)
                {
                    stream.Position = 0;
                    bResult |= converter.Import(stream, stStreamName);
                }
            }
            return bResult;
        }

        /// <summary>
        /// reimport without loss of data
        /// </summary>
        /// <param name="stream">stream with device converter</param>
        /// <param name="devdesc">the old device description</param>
        /// <returns>true if reimport is successful</returns>
        public bool ReImport(Stream stream, string stStreamName, IDeviceDescription devdesc)
        {
            // Same fan-out as Import: the stream is rewound for each IDeviceDescriptionConverter3
            // and the result is true if any reimport succeeded.
            bool bResult = false;
            foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
            {
                IDeviceDescriptionConverter3 cnv3 = converter as IDeviceDescriptionConverter3;
                if (cnv3 != null)
                {
                    stream.Position = 0;
                    bResult |= cnv3.ReImport(stream, stStreamName, devdesc);
                }
            }
            return bResult;
        }

        /// <summary>
        /// start of a new import of the device description with reimport but without loss of data
        /// </summary>
        public void StartReImport()
        {
            // StartReImport, ReImport and EndReImport reach the same IDeviceDescriptionConverter3
            // converters, so each of them sees the whole sequence.
            foreach (IAdditionalEtherCATDevDescConverter converter in this._additionalConverters)
            {
                IDeviceDescriptionConverter3 cnv3 = converter as IDeviceDescriptionConverter3;
                if (cnv3 != null)
                    cnv3.StartReImport();
            }
        }
    }
}
