using System;
using System.Collections.Generic;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;
using DorsaVo;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Describes the addresses of all parameters inside a specific signal block of a logic-pin.
    /// </summary>
    public class SignalBlock
    {
        /// <summary>
        /// Specialisation constructor.
        /// </summary>
        /// <param name="blockIndex">The block index of the signal block.</param>
        /// <param name="type">The type of the signal block.</param>
        /// <param name="inversionAddress">The address of the inversion parameter in the signal block.</param>
        /// <param name="inputValueAddress">The address of the input value parameter in the signal block.</param>
        /// <param name="inputTypeAddress">The address of the input type parameter in the signal block.</param>
        /// <param name="inputValidBitsAddress">The address of the input valid bits parameter in the signal block.</param>
        /// <param name="minInputValueAddress">The address of the minimum input value parameter in the signal block.</param>
        /// <param name="maxInputValueAddress">The address of the maximum input value parameter in the signal block.</param>
        /// <param name="outputValueAddress">The address of the output value parameter in the signal block.</param>
        /// <param name="outputTypeAddress">The address of the output type parameter in the signal block.</param>
        /// <param name="outputValidBitsAddress">The address of the output valid bits in the signal block.</param>
        /// <param name="minOutputValueAddress">The address of the minimum output value parameter in the signal block.</param>
        /// <param name="maxOutputValueAddress">The address of the maximum output value parameter in the signal block.</param>
        /// <param name="configurationBaseAddress">The base address of the configuration range inside the signal block.</param>
        /// <param name="countOfSignalBlockParameters">The number of parameters joint in one signal block.</param>
        public SignalBlock(int blockIndex, SignalPoolType type, IndexId inversionAddress, IndexId inputValueAddress, IndexId inputTypeAddress, IndexId inputValidBitsAddress, IndexId minInputValueAddress, IndexId maxInputValueAddress, IndexId outputValueAddress, IndexId outputTypeAddress, IndexId outputValidBitsAddress, IndexId minOutputValueAddress, IndexId maxOutputValueAddress, IndexId configurationBaseAddress, int countOfSignalBlockParameters)
        {
            // The activation address and values are not constructor arguments; they stay null or 0
            // until the public setters assign them.
            BlockIndex = blockIndex;
            Type = type;
            InversionAddress = inversionAddress;
            InputValueAddress = inputValueAddress;
            InputTypeAddress = inputTypeAddress;
            InputValidBitsAddress = inputValidBitsAddress;
            MinInputValueAddress = minInputValueAddress;
            MaxInputValueAddress = maxInputValueAddress;
            OutputValueAddress = outputValueAddress;
            OutputTypeAddress = outputTypeAddress;
            OutputValidBitsAddress = outputValidBitsAddress;
            MinOutputValueAddress = minOutputValueAddress;
            MaxOutputValueAddress = maxOutputValueAddress;
            ConfigurationBaseAddress = configurationBaseAddress;
            CountOfSignalBlockParameters = countOfSignalBlockParameters;
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="original">The original instance of a signal block.</param>
        public SignalBlock(SignalBlock original)
        {
            // The check runs before any member is read, so a null original gives
            // ArgumentNullException rather than NullReferenceException.
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }

            this.BlockIndex = original.BlockIndex;
            this.Type = original.Type;
            // The IndexId addresses are shared by reference with the original, not copied.
            this.InversionAddress = original.InversionAddress;
            this.InputValueAddress = original.InputValueAddress;
            this.InputTypeAddress = original.InputTypeAddress;
            this.InputValidBitsAddress = original.InputValidBitsAddress;
            this.MinInputValueAddress = original.MinInputValueAddress;
            this.MaxInputValueAddress = original.MaxInputValueAddress;
            this.OutputValueAddress = original.OutputValueAddress;
            this.OutputTypeAddress = original.OutputTypeAddress;
            this.OutputValidBitsAddress = original.OutputValidBitsAddress;
            this.MinOutputValueAddress = original.MinOutputValueAddress;
            this.MaxOutputValueAddress = original.MaxOutputValueAddress;
            this.ConfigurationBaseAddress = original.ConfigurationBaseAddress;
            this.CountOfSignalBlockParameters = original.CountOfSignalBlockParameters;
            // These settable members are copied as well, so any activation configured after
            // construction carries over to the clone.
            this.ActivationAddress = original.ActivationAddress;
            this.ActivationValue = original.ActivationValue;
            this.DeactivationValue = original.DeactivationValue;
        }

        /// <summary>
        /// Gets the block index of this signal block.
        /// </summary>
        public int BlockIndex { get; protected set; }

        /// <summary>
        /// Gets the type of the signal block.
        /// </summary>
        public SignalPoolType Type { get; protected set; }

        /// <summary>
        /// Gets the address of the inversion parameter inside the signal block.
        /// </summary>
        public IndexId InversionAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the input value parameter inside the signal block.
        /// </summary>
        public IndexId InputValueAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the input type parameter inside the signal block.
        /// </summary>
        public IndexId InputTypeAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the input valid bits parameter inside the signal block.
        /// </summary>
        public IndexId InputValidBitsAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the minimum input value parameter inside the signal block.
        /// </summary>
        public IndexId MinInputValueAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the maximum input value parameter inside the signal block.
        /// </summary>
        public IndexId MaxInputValueAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the output value parameter inside the signal block.
        /// </summary>
        public IndexId OutputValueAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the output type parameter inside the signal block.
        /// </summary>
        public IndexId OutputTypeAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the output valid bits parameter inside the signal block.
        /// </summary>
        public IndexId OutputValidBitsAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the minimum output value parameter inside the signal block.
        /// </summary>
        public IndexId MinOutputValueAddress { get; protected set; }

        /// <summary>
        /// Gets the address of the maximum output value parameter inside the signal block.
        /// </summary>
        public IndexId MaxOutputValueAddress { get; protected set; }

        /// <summary>
        /// Gets the base address of the configuration range inside the signal block.
        /// </summary>
        public IndexId ConfigurationBaseAddress { get; protected set; }

        /// <summary>
        /// Gets the number of parameters joint in one signal block.
        /// </summary>
        public int CountOfSignalBlockParameters { get; protected set; }

        /// <summary>
        /// Gets the address of the activation parameter.
        /// </summary>
        public IndexId ActivationAddress { get; set; }

        /// <summary>
        /// Gets or sets the activation value that ensures the activity of this signal block.
        /// </summary>
        public int ActivationValue { get; set; }

        /// <summary>
        /// Gets or sets the deactivation value that brings the signal block into a non-active state.
        /// </summary>
        public int DeactivationValue { get; set; }

        /// <summary>
        /// Returns a list of addresses of all but the configuration parameters inside the signal block.
        /// </summary>
        /// <returns>The list of addresses.</returns>
        protected virtual IList<IndexId> GetNonConfigurationParameterAddresses()
        {
            // Null addresses are skipped, so a block without one of these parameters just
            // contributes fewer entries. Overrides extend this list rather than replacing it.
            List<IndexId> parameterAddresses = new List<IndexId>();

            if (null != InputValueAddress)
            {
                parameterAddresses.Add(InputValueAddress);
            }

            if (null != OutputValueAddress)
            {
                parameterAddresses.Add(OutputValueAddress);
            }

            // The activation address belongs here so that it is never reported as a configuration
            // parameter.
            if (null != ActivationAddress)
            {
                parameterAddresses.Add(ActivationAddress);
            }

            return parameterAddresses;
        }

        /// <summary>
        /// Returns a list of all addresses of all configuration parameters that are joint to this signal block by using the lxdObjectList instance as a source for the information contained.
        /// </summary>
        /// <param name="lxdObjectList">The source data to parse the information from.</param>
        /// <returns>A list of all configuration parameters.</returns>
        public IList<IndexId> GetConfigurationParameterAddresses(LXDObjectList lxdObjectList)
        {
            // This is a virtual call, so subclasses add their own mapping or selection addresses
            // to the exclusion list.
            IList<IndexId> ignoreList = this.GetNonConfigurationParameterAddresses();

            // ConfigurationBaseAddress must be non-null, otherwise this throws.
            int index = ConfigurationBaseAddress.Index;
            // The range starts just after the base subindex and spans CountOfSignalBlockParameters
            // subindices. For example, base subindex 10 with count 5 covers subindices 11 to 15. A
            // count of 0 or less gives an empty range.
            int subIndexStart = ConfigurationBaseAddress.SubIndex + 1;
            int subIndexEnd = ConfigurationBaseAddress.SubIndex + this.CountOfSignalBlockParameters;
            return SignalBlock.InitializeParametersFromRecordRange(lxdObjectList, index, subIndexStart, subIndexEnd, ignoreList);
        }

        /// <summary>
        /// Returns a list of all addresses of a specific range of subindices represented in the given LXDObjectList at the given index.
        /// </summary>
        /// <param name="lxdObjectList">A list of LXDObjects.</param>
        /// <param name="index">The index of the parameter that contains relevant information.</param>
        /// <param name="subIndexStart">The first subindex from which to parse information.</param>
        /// <param name="subIndexEnd">The last subindex from which to parse information.</param>
        /// <param name="ignoreList">A list of addresses that shall not be returned even if they are contained inside the parameter.</param>
        /// <returns>The list of addresses found.</returns>
        private static IList<IndexId> InitializeParametersFromRecordRange(LXDObjectList lxdObjectList, int index, int subIndexStart, int subIndexEnd, ICollection<IndexId> ignoreList)
        {
            List<IndexId> parameterList = new List<IndexId>();
            // Only one record index is searched; configuration parameters at other indices are
            // never returned.
            LXDObject parameter = lxdObjectList.GetObject(index);

            // If there is no object, or the object has no record, the result is an empty list
            // rather than an exception.
            if (parameter?.SubObjectRecord == null)
            {
                return parameterList;
            }

            foreach (LXDSingleRecordSubObject subObject in parameter.SubObjectRecord.SubObjects)
            {
                // Subindex 0 is always excluded, even if the range would include it.
                if ((0 != subObject.SubIndex) && (subObject.SubIndex >= subIndexStart) && (subObject.SubIndex <= subIndexEnd))
                {
                    IndexId id = new IndexId(index, subObject.SubIndex);
                    // Contains relies on IndexId equality to match the ignored addresses, since a
                    // new IndexId is built here for each comparison.
                    if (ignoreList == null || !ignoreList.Contains(id))
                    {
                        parameterList.Add(id);
                    }
                }
            }

            return parameterList;
        }
    }
}
