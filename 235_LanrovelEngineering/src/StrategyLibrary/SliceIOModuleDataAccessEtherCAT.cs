/*
 * Reads and writes the configuration parameters of one EtherCAT slice I/O module as a flat
 * dictionary keyed "index.subIndex", and classifies modules by the numeric encoded type in their
 * description. GetData and SetData hand off to GetModuleData and SetModuleData. These locate the
 * module's parameters on its device by adding the slot offset to three base indices, plus one
 * fixed index selected by sub-index. They call IsDigital, IsInput and IsOutput to decide which
 * base indices to skip. The parameter, description and device module services are fetched lazily
 * from SystemManager and cached in fields. The offset members of the interface are not supported
 * for this station type and throw.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.SliceIO.Contracts.Strategies;
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.StrategyLibrary
{
    /// <summary>
    /// Strategy for accessing module specific parameters.
    /// </summary>
    [StrategyComponent]
    public class SliceIOModuleDataAccessEtherCAT : IModuleDataAccess
    {
        #region private fields

        /// <summary>
        /// Backing fields for the lazily resolved services below; each stays null until the
        /// matching property is first read.
        /// </summary>
        private IParameterManager parameterManager;
        private IDescriptionManager descriptionManager;
        private IDeviceModuleManager deviceModuleManager;

        /// <summary>
        /// Base indices of the per-channel parameter blocks. The module's slot offset minus one is
        /// added to each, so a module at slot offset 3 reads 0x3102, 0x6002 and 0x7002.
        /// GetModuleData and SetModuleData skip some of these depending on how the module is
        /// classified.
        /// </summary>
        private readonly int[] channelsIndices = new int[] { 0x3100, 0x6000, 0x7000 };

        /// <summary>
        /// Array of indices of module-specific parameters which are not stored in all inherited inputs/outputs/counters module instances
        /// </summary>
        private readonly int[] moduleSpecificIndexInBaseDevice = new int[] { 0xF030 };
        /// <summary>
        /// Upper bound of the sub-index scan. Sub-indices 1 through 64 are probed for each base
        /// index, and the ones the device does not have are skipped.
        /// </summary>
        private const int maxSubIndexNumber = 64;

        #endregion

        #region public properties

        /// <summary>
        /// Gets the parameter manager.
        /// </summary>
        /// <value>The parameter manager.</value>
        public IParameterManager ParameterManager
        {
            // The null-coalescing assignment caches the first non-null result. If GetService
            // returns null, the lookup is repeated on the next access.
            get { return this.parameterManager ?? (this.parameterManager = SystemManager.GetService<IParameterManager>()); }
        }

        /// <summary>
        /// Gets the description manager.
        /// </summary>
        /// <value>The description manager.</value>
        public IDescriptionManager DescriptionManager
        {
            // Resolved and cached the same way as ParameterManager.
            get { return this.descriptionManager ?? (this.descriptionManager = SystemManager.GetService<IDescriptionManager>()); }
        }

        /// <summary>
        /// Gets the device module manager.
        /// </summary>
        /// <value>
        /// The device module manager.
        /// </value>
        public IDeviceModuleManager DeviceModuleManager
        {
            get { return this.deviceModuleManager ?? (this.deviceModuleManager = SystemManager.GetService<IDeviceModuleManager>()); }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        public object GetData(IDeviceModule module)
        {
            // A new dictionary is created on every call, so a null module yields an empty
            // dictionary rather than null.
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (module != null)
            {
                this.GetModuleData(module, values);
            }

            // Keys use the unshifted base index in decimal. Sub-index 5 of block 0x6000 is stored
            // as "24576.5" whatever slot the module occupies, which lets SetData map the same
            // dictionary back onto any slot.
            return values;
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="data">The data.</param>
        public void SetData(IDeviceModule module, object data)
        {
            if (module == null)
            {
                return;
            }

            // determine the concrete type of the parameter
            Dictionary<string, object> values = data as Dictionary<string, object>;
            // Any data that is not a Dictionary<string, object>, null included, is ignored without
            // error.
            if (values == null)
            {
                return;
            }

            this.SetModuleData(module, values);
        }

        /// <summary>
        /// Determines whether module is digital.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if module is digital; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsDigital(IDeviceModule module)
        {
            if (module == null)
            {
                return false;
            }

            // The classification depends only on the description's encoded type; no parameter is
            // read.
            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return false;
            }

            int encodedType;
            // A missing or non-numeric encoded type makes the module non-digital. int.TryParse
            // accepts surrounding whitespace and a leading sign, unlike the exact string match in
            // GetNumberOfChannels.
            if (!int.TryParse(mdesc.Identity.EncodedType, out encodedType))
            {
                return false;
            }

            // The accepted codes are exactly the digital-input codes of IsInput plus the
            // digital-output codes of IsOutput. A new digital module type must be added to both
            // places to be classified consistently.
            switch (encodedType)
            {
                // digital input
                case 106370:
                case 171906:
                case 237444:
                case 302980:
                case 368577:
                case 499649:
                case 565124:
                case 1187649:
                case 1286081:

                // digital output
                case 16887696:
                case 16953232:
                case 17018768:
                case 17084320:
                case 17149856:
                case 17215432:
                case 17280968:
                case 17346464:
                case 17411984:
                case 18034504:
                case 256071650:
                        return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether module is analog.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if module is analog; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsAnalog(IDeviceModule module)
        {
            if (module == null)
            {
                return false;
            }

            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return false;
            }

            int encodedType;
            if (!int.TryParse(mdesc.Identity.EncodedType, out encodedType))
            {
                return false;
            }

            // Mirrors the analog-input codes of IsInput and the analog-output codes of IsOutput.
            switch (encodedType)
            {
                // analog input
                case 67179971:
                case 67245507:
                case 67310915:
                case 67376580:
                case 67442116:
                case 67507524:
                case 67573187:
                case 67835203:
                case 67900739:
                case 67966276:
                case 68031812:
                case 68097347:
                case 68228419:
                case 68293956:
                case 138483721:
                case 142878848:

                // analog output
                case 83961304:
                case 84026840:
                case 84092384:
                case 84157920:
                case 84551136:
                case 84616664:
                        return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether module is counter unit.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if module is counter; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsCounter(IDeviceModule module)
        {
            if (module == null)
            {
                return false;
            }

            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return false;
            }

            int encodedType;
            if (!int.TryParse(mdesc.Identity.EncodedType, out encodedType))
            {
                return false;
            }

            // None of these codes appears in IsDigital, IsInput or IsOutput. GetModuleData
            // therefore skips no block for a counter and reads all three channel blocks.
            switch (encodedType)
            {
                case 142682240:
                case 146880512:
                case 146946049:
                case 147011594:
                case 147077259:
                        return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether module is of type SSI.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if is SSI; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsSSI(IDeviceModule module)
        {
            // Delegates to IsSpecifiedModule, which compares against the single encoded type
            // mapped to SSI.
            return this.IsSpecifiedModule(module, SliceIOModuleType.SSI);
        }

        /// <summary>
        /// Maps the requested type to the encoded type or types that identify it and compares them
        /// with the module's description. Returns false for a null module, a missing description or
        /// an encoded type that does not parse as an integer.
        /// </summary>
        public virtual bool IsSpecifiedModule(IDeviceModule module, SliceIOModuleType sliceIOModuleType)
        {
            int moduleType = 0;

            if (module == null)
            {
                return false;
            }

            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return false;
            }

            // Encoder, AbsEncoderR1915, SSI and Pwm each set one expected code and go on to the
            // comparison after the switch. The two AbsEncoderR192 variants accept two codes each
            // and return directly. Any other enum value leaves moduleType at 0, so the result is
            // true only if the encoded type parses to 0.
            switch (sliceIOModuleType)
            {
                case SliceIOModuleType.Encoder: moduleType = 251742145; break;

                case SliceIOModuleType.AbsEncoderR1915: moduleType = 255940577; break;

                case SliceIOModuleType.SSI: moduleType = 163674112; break;

                case SliceIOModuleType.Pwm: moduleType = 151079040; break;

                case SliceIOModuleType.AbsEncoderR192Feod:
                    {
                        int moduletype;

                        if (!int.TryParse(mdesc.Identity.EncodedType, out moduletype))
                        {
                            return false;
                        }
                        return moduletype == 234948352 || moduletype == 167844879;
                    }

                case SliceIOModuleType.AbsEncoderR192Feou:
                    {
                        int moduletype;

                        if (!int.TryParse(mdesc.Identity.EncodedType, out moduletype))
                        {
                            return false;
                        }
                        return moduletype == 239146752 || moduletype == 172039199;
                    }
            }

            int mtype;
            if (!int.TryParse(mdesc.Identity.EncodedType, out mtype))
            {
                return false;
            }
            return mtype == moduleType;
        }

        /// <summary>
        /// Determines whether module is input.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if module is input; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsInput(IDeviceModule module)
        {
            if (module == null)
            {
                return false;
            }

            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return false;
            }

            int encodedType;
            if (!int.TryParse(mdesc.Identity.EncodedType, out encodedType))
            {
                return false;
            }

            // Digital-input and analog-input codes only. Counter, encoder, SSI and PWM codes are
            // absent, so those modules count as neither input nor output.
            switch (encodedType)
            {
                // digital input
                case 106370:
                case 171906:
                case 237444:
                case 302980:
                case 368577:
                case 499649:
                case 565124:
                case 1187649:
                case 1286081:

                // analog input
                case 67179971:
                case 67245507:
                case 67310915:
                case 67376580:
                case 67442116:
                case 67507524:
                case 67573187:
                case 67835203:
                case 67900739:
                case 67966276:
                case 68031812:
                case 68097347:
                case 68228419:
                case 68293956:
                case 138483721:
                case 142878848:
                        return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether module is output.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns>
        /// 	<c>true</c> if module is output; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsOutput(IDeviceModule module)
        {
            if (module == null)
            {
                return false;
            }

            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return false;
            }

            int encodedType;
            if (!int.TryParse(mdesc.Identity.EncodedType, out encodedType))
            {
                return false;
            }

            // The output counterpart of IsInput; no code appears in both lists. A module of one of
            // these types has 0x6000 skipped in GetModuleData and SetModuleData, whereas an input
            // module has 0x7000 skipped.
            switch (encodedType)
            {
                // digital output
                case 16887696:
                case 16953232:
                case 17018768:
                case 17084320:
                case 17149856:
                case 17215432:
                case 17280968:
                case 17346464:
                case 17411984:
                case 18034504:
                case 256071650:

                // analog output
                case 83961304:
                case 84026840:
                case 84092384:
                case 84157920:
                case 84551136:
                case 84616664:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the number of channels for the specified module.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        public virtual int GetNumberOfChannels(IDeviceModule module)
        {
            if (module == null)
            {
                return 0;
            }

            IDeviceModuleDescription mdesc = this.DescriptionManager.GetDescription(module);
            if (mdesc == null)
            {
                return 0;
            }

            // The encoded type is matched as an exact string. A value such as " 106370", which the
            // int-based checks would still accept, falls to the default and reports 0 channels. 0
            // is also returned for a null module, a missing description or an unlisted type.
            switch (mdesc.Identity.EncodedType)
            {
                // 2 channel
                case "106370":
                case "171906":
                case "16887696":
                case "17018768":
                case "16953232":
                case "17411984":
                case "67179971":
                case "67245507":
                case "83961304":
                case "84026840":
                case "84616664":
                case "147011594":
                case "147077259":
                case "151079040":
                case "67900739":
                case "251742145":
                case "255940577":
                case "67310915":
                case "67835203":
                case "68228419":
                case "67573187":
                case "68097347":
                    return 2;

                // 4 channel
                case "237444":
                case "565124":
                case "302980":
                case "251873218":
                case "17084320":
                case "17149856":
                case "17346464":
                case "256071650":
                case "67376580":
                case "67442116":
                case "84092384":
                case "84157920":
                case "84551136":
                case "67507524":
                case "67966276":
                case "68293956":
                case "68031812":
                    return 4;

                // 8 channel
                case "368577":
                case "499649":
                case "1187649":
                case "17215432":
                case "17280968":
                case "1286081":
                case "18034504":
                    return 8;

                // 1 channel
                case "138483721":
                case "142878848":
                case "146880512":
                case "146946049":
                case "163674112":
                case "142682240":
                case "167844879":
                case "234948352":
                case "172039199":
                case "239146752":
                    return 1;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Return list of module-specific indices which are not covered by the auto offsets, which are built-in.
        /// </summary>
        /// <returns>Number-list of the module-specific indices</returns>
        /// <remarks> This strategy is not automatically choosen for devices unknown to it (device specific inheritence). So, 
        /// this method only is called for base classes, i.e. the ParentModules or the InheritedModules themselves.</remarks>
        public int[] GetModuleSpecificIndexListOfBaseDevice()
        {
            // Returns the same array instance that GetModuleData and SetModuleData iterate, which
            // holds only 0xF030.
            return moduleSpecificIndexInBaseDevice;
        }

        // The EtherCAT station addresses each module by its own indices; only the CAN station
        // counts offsets over the modules before it, and only its configuration grid asks.
        int IModuleDataAccess.GetChannelOffset(IDeviceModule module)
        {
            // These offset members are explicit interface implementations, so they are reachable
            // only through an IModuleDataAccess reference, and each of them throws.
            throw new NotSupportedException("An EtherCAT station has no channel offsets.");
        }

        int IModuleDataAccess.GetModuleOffset(IDeviceModule module, bool digitalModules, bool analogModules, bool inputModules, bool outputModules, bool counterModules)
        {
            throw new NotSupportedException("An EtherCAT station has no module offsets.");
        }

        int IModuleDataAccess.GetCounterIndex5400Offset(IDeviceModule module)
        {
            throw new NotSupportedException("An EtherCAT station has no counter offsets.");
        }

        int IModuleDataAccess.GetCounterIndexOffset(IDeviceModule module, int index)
        {
            throw new NotSupportedException("An EtherCAT station has no counter offsets.");
        }

        int IModuleDataAccess.GetCounterIndex5410Offset(IDeviceModule module)
        {
            throw new NotSupportedException("An EtherCAT station has no counter offsets.");
        }

        #endregion

        #region private methods

        /// <summary>
        /// Collects into values every parameter of the module that exists, is readable and reads
        /// without error. Absent, unreadable or failing parameters are left out without notice, so
        /// the dictionary holds only what the device currently provides.
        /// </summary>
        private void GetModuleData(IDeviceModule module, Dictionary<string, object> values)
        {
            if (module == null)
            {
                return;
            }

            // an offset of one elements is needed,
            // because the slot-offset starts with one and the DCP index with zero!
            int moduleOffset = this.DeviceModuleManager.GetSlot(module).Offset - 1;
            // Parameters are looked up on the owning device rather than on the module, which is
            // why the slot offset is needed to address this module's block.
            IDevice device = this.DeviceModuleManager.GetDevice(module);

            // group data by entry
            foreach (int index in this.channelsIndices)
            {
                // The three tests together decide which blocks are read. A digital input reads
                // only 0x6000 and a digital output only 0x7000. An analog input reads 0x3100 and
                // 0x6000, an analog output 0x3100 and 0x7000, and a counter or any unlisted type
                // reads all three.
                if (this.IsDigital(module) && index == 0x3100)
                {
                    continue; // ignore channel index
                }

                if (this.IsInput(module) && index == 0x7000)
                {
                    continue; // ignore channel
                }

                if (this.IsOutput(module) && index == 0x6000)
                {
                    continue; // ignore channel
                }

                // iterate over all possible parameters
                for (int subIndex = 1; subIndex < maxSubIndexNumber + 1; subIndex++)
                {
                    // Only the index is shifted by the module offset; the sub-index is the raw
                    // loop value.
                    IndexId paramId = new IndexId(index + moduleOffset, subIndex);
                    IParameter param = this.ParameterManager.GetParameter(device, paramId);
                    if ((param != null) && ((param.Attributes & ParameterAttributes.Read) == ParameterAttributes.Read))
                    {
                        IParameterResult result = this.ParameterManager.Read(param);
                        if (!result.HasError)
                        {
                            // Keys cannot repeat within one call, because each key combines a
                            // distinct base index with a distinct sub-index, and GetData always
                            // passes a new dictionary.
                            values.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", index, subIndex), result.ParameterValue.Value);
                        }
                    }
                }
            }

            // module-specific indices not in inherited modules
            foreach (int index in this.moduleSpecificIndexInBaseDevice)
            {
                // For 0xF030 the roles are reversed: the index is fixed and the module is selected
                // by a sub-index equal to its slot offset (moduleOffset + 1). A module at slot
                // offset 3 reads 0xF030 sub-index 3.
                IndexId paramId = new IndexId(index, moduleOffset + 1);
                IParameter param = this.ParameterManager.GetParameter(device, paramId);
                if ((param != null) && ((param.Attributes & ParameterAttributes.Read) == ParameterAttributes.Read))
                {
                    IParameterResult result = this.ParameterManager.Read(param);
                    if (!result.HasError)
                    {
                        // The key always ends in ".1", giving "61488.1" whatever sub-index was
                        // actually read, so this entry is independent of the slot like the channel
                        // keys.
                        values.Add(string.Format(CultureInfo.InvariantCulture, "{0}.{1}", index, 1), result.ParameterValue.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Writes values back with the same addressing and skip rules as GetModuleData, so a
        /// dictionary returned by GetData can be passed in unchanged. A parameter is written only
        /// if it exists, is readable, reads without error, and values holds a non-null entry under
        /// its key. Any other keys in values are ignored.
        /// </summary>
        private void SetModuleData(IDeviceModule module, Dictionary<string, object> values)
        {
            if (module == null)
            {
                return;
            }

            // determine the slot/offset of the module
            // an offset of one elements is needed,
            // because the slot-offset starts with one and the DCP index with zero!
            int moduleOffset = this.DeviceModuleManager.GetSlot(module).Offset - 1;
            IDevice device = this.DeviceModuleManager.GetDevice(module);
            foreach (int index in this.channelsIndices)
            {
                if (this.IsDigital(module) && index == 0x3100)
                {
                    continue; // ignore channel index
                }

                if (this.IsInput(module) && index == 0x7000)
                {
                    continue; // ignore channel
                }

                if (this.IsOutput(module) && index == 0x6000)
                {
                    continue; // ignore channel
                }

                // iterate over all possible parameters
                for (int subIndex = 1; subIndex < maxSubIndexNumber + 1; subIndex++)
                {
                    IndexId paramId = new IndexId(index + moduleOffset, subIndex);
                    IParameter param = this.ParameterManager.GetParameter(device, paramId);

                    // The read result is used only for its error flag: a parameter that cannot
                    // currently be read is never written.
                    IParameterResult paramResult = null;
                    if (param != null && (((param.Attributes & ParameterAttributes.Read) == ParameterAttributes.Read)
                                        && (paramResult = this.ParameterManager.Read(param)) != null
                                        && paramResult.HasError == false))
                    {
                        // parameter exists and can be read, check if a value is available && override value if necessary
                        string name = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", index, subIndex);
                        if (values.ContainsKey(name))
                        {
                            object parameterValue = values[name];
                            if (parameterValue != null)
                            {
                                this.WriteParameterValue(param, parameterValue);
                            }
                        }
                    }
                }
            }

            // module-specific indices not in inherited modules
            foreach (int index in this.moduleSpecificIndexInBaseDevice)
            {
                // Same slot-based sub-index as in GetModuleData, with the dictionary key fixed at
                // ".1".
                IndexId paramId = new IndexId(index, moduleOffset + 1);
                IParameter param = this.ParameterManager.GetParameter(device, paramId);
                IParameterResult paramResult = null;
                if (param != null && (((param.Attributes & ParameterAttributes.Read) == ParameterAttributes.Read)
                                    && (paramResult = this.ParameterManager.Read(param)) != null
                                    && paramResult.HasError == false))
                {
                    // parameter exists and can be read, check if a value is available && override value if necessary
                    string name = String.Format(CultureInfo.InvariantCulture, "{0}.{1}", index, 1);
                    if (values.ContainsKey(name))
                    {
                        object parameterValue = values[name];
                        if (parameterValue != null)
                        {
                            this.WriteParameterValue(param, parameterValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a parameter value from the supplied object, passing it for both value arguments,
        /// and writes it through the parameter manager. The outcome of Write is not inspected.
        /// </summary>
        private void WriteParameterValue(IParameter parameter, object value)
        {
            IParameterValue parameterValue = this.ParameterManager.CreateParameterValue(parameter, value, value);
            this.ParameterManager.Write(parameterValue);
        }
        #endregion

    }
}
