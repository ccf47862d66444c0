using System;
using System.Collections.Generic;
using DorsaVo;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Iodd.ApplicationConfiguration;

namespace Lanrovel.Engineering.IoLink.Contracts.Model
{
    /// <summary>
    /// Holds the parameter addresses of one signal block. It works out which sub-indices after the
    /// configuration base address are configuration parameters by excluding the live value,
    /// activation and mapping entries.
    /// </summary>
    public class SignalBlock
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignalBlock"/> class.
        /// </summary>
        /// <param name="blockIndex">Index of the block.</param>
        /// <param name="type">The type of the signal pool.</param>
        /// <param name="inversionAddress">The inversion address.</param>
        /// <param name="inputValueAddress">The input value address.</param>
        /// <param name="inputTypeAddress">The input type address.</param>
        /// <param name="inputValidBitsAddress">The input valid bits address.</param>
        /// <param name="minInputValueAddress">The minimal input value address.</param>
        /// <param name="maxInputValueAddress">The maximal input value address.</param>
        /// <param name="outputValueAddress">The output value address.</param>
        /// <param name="outputTypeAddress">The output type address.</param>
        /// <param name="outputValidBitsAddress">The output valid bits address.</param>
        /// <param name="minOutputValueAddress">The minimal output value address.</param>
        /// <param name="maxOutputValueAddress">The maximal output value address.</param>
        /// <param name="configurationBaseAddress">The base address of the configuration parameters of the subblock.</param>
        /// <param name="activationAddress">The activation address.</param>
        /// <param name="countOfSignalBlockParameters">The count of the signal block parameters.</param>
        public SignalBlock(int blockIndex, SignalPoolType type, IndexId inversionAddress, IndexId inputValueAddress, IndexId inputTypeAddress, IndexId inputValidBitsAddress, IndexId minInputValueAddress, IndexId maxInputValueAddress, IndexId outputValueAddress, IndexId outputTypeAddress, IndexId outputValidBitsAddress, IndexId minOutputValueAddress, IndexId maxOutputValueAddress, IndexId configurationBaseAddress, IndexId activationAddress, int countOfSignalBlockParameters)
        {
            // The addresses are stored exactly as given, without any null checks. A null address
            // is simply left out of the exclusion list later.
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
            ActivationAddress = activationAddress;
        }

        /// <summary>
        /// Creates a new signal block by copying the parameter addresses from another source signal block instance.
        /// </summary>
        /// <param name="original">The original source instance to copy the block addresses from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="original"/></exception>
        public SignalBlock(SignalBlock original)
        {
            // The derived copy constructors pass the original straight to this one. This check
            // therefore runs before they read their own members, and a null original throws
            // ArgumentNullException rather than NullReferenceException.
            if (original == null)
            {
                throw new ArgumentNullException(nameof(original));
            }

            BlockIndex = original.BlockIndex;
            Type = original.Type;
            InversionAddress = original.InversionAddress;
            InputValueAddress = original.InputValueAddress;
            InputTypeAddress = original.InputTypeAddress;
            InputValidBitsAddress = original.InputValidBitsAddress;
            MinInputValueAddress = original.MinInputValueAddress;
            MaxInputValueAddress = original.MaxInputValueAddress;
            OutputValueAddress = original.OutputValueAddress;
            OutputTypeAddress = original.OutputTypeAddress;
            OutputValidBitsAddress = original.OutputValidBitsAddress;
            MinOutputValueAddress = original.MinOutputValueAddress;
            MaxOutputValueAddress = original.MaxOutputValueAddress;
            ConfigurationBaseAddress = original.ConfigurationBaseAddress;
            CountOfSignalBlockParameters = original.CountOfSignalBlockParameters;
            ActivationAddress = original.ActivationAddress;
            // The activation and deactivation values are copied only here. The main constructor
            // leaves both at 0 until a caller sets them.
            ActivationValue = original.ActivationValue;
            DeactivationValue = original.DeactivationValue;
        }

        /// <summary>
        /// Index of the block
        /// </summary>
        public int BlockIndex { get; protected set; }

        /// <summary>
        /// Signal type
        /// </summary>
        public SignalPoolType Type { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting inversion of the signal
        /// </summary>
        public IndexId InversionAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the signal value with options.
        /// </summary>
        public IndexId InputValueAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the signals type with options.
        /// </summary>
        public IndexId InputTypeAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the valid bits of the signals integral value
        /// </summary>
        public IndexId InputValidBitsAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the process value signals minimal value.
        /// </summary>
        public IndexId MinInputValueAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the process value signals maximal value.
        /// </summary>
        public IndexId MaxInputValueAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the converted process value using output scaling.
        /// </summary>
        public IndexId OutputValueAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the converted process values type.
        /// </summary>
        public IndexId OutputTypeAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the number of valid bits for the scaled output value
        /// </summary>
        public IndexId OutputValidBitsAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the minimum sclaed ouptut value
        /// </summary>
        public IndexId MinOutputValueAddress { get; protected set; }

        /// <summary>
        /// Address within local parameters for setting the maximum scaled output value.
        /// </summary>
        public IndexId MaxOutputValueAddress { get; protected set; }

        /// <summary>
        /// Base address of the configuration parameters of the subblock.
        /// </summary>
        public IndexId ConfigurationBaseAddress { get; protected set; }

        /// <summary>
        /// Gets the count of signal block parameters.
        /// </summary>
        /// <value>The count of signal block parameters.</value>
        public int CountOfSignalBlockParameters { get; protected set; }

        /// <summary>
        /// Unlike the other addresses, these three properties have public setters, so they can
        /// change after construction. A change to ActivationAddress alters which sub-index is
        /// excluded the next time the list is built.
        /// </summary>
        public IndexId ActivationAddress { get; set; }
        public int ActivationValue { get; set; }
        public int DeactivationValue { get; set; }

        /// <summary>
        /// Gets the non configuration parameter addresses.
        /// </summary>
        /// <returns>A list of all <see cref="IndexId"/> of non configuration parameter.</returns>
        protected virtual IList<IndexId> GetNonConfigurationParameterAddresses()
        {
            // A new list is built on each call, so overrides can append to the result without
            // affecting other callers. Null addresses are left out, so a block without a given
            // entry adds nothing to the list.
            IList<IndexId> ignoreList = new List<IndexId>();
            if (null != InputValueAddress)
                ignoreList.Add(InputValueAddress);
            if (null != OutputValueAddress)
                ignoreList.Add(OutputValueAddress);
            if (null != ActivationAddress)
                ignoreList.Add(ActivationAddress);

            return ignoreList;
        }
        #region Init
        /// <summary>
        /// Gets the configuration parameter addresses from a lxd file
        /// </summary>
        /// <param name="lxdObjectList">List of <see cref="LXDObject"/> to get values from</param>
        /// <returns>A list of all <see cref="IndexId"/> of configuration parameter.</returns>
        public IList<IndexId> GetConfigurationParameterAddresses(LXDObjectList lxdObjectList)
        {
            var ignoreList = GetNonConfigurationParameterAddresses();
            // The range runs from one past the base sub-index through base plus count, both ends
            // inclusive, so the base entry itself is never returned. For example, a base sub-index
            // of 10 with a count of 5 yields sub-indices 11 to 15. ConfigurationBaseAddress must
            // be set, because it is read here without a null check.
            return InitializeParametersFromRecordRange(lxdObjectList, ConfigurationBaseAddress.Index, ConfigurationBaseAddress.SubIndex + 1, ConfigurationBaseAddress.SubIndex + CountOfSignalBlockParameters, ignoreList);
        }

        private static IList<IndexId> InitializeParametersFromRecordRange(LXDObjectList lxdObjectList, int index, int subIndexStart, int subIndexEnd, ICollection<IndexId> ignoreList)
        {
            var indexIdList = new List<IndexId>();
            var lxdObject = lxdObjectList.GetObject(index);
            // A missing object, or an object with no sub-object record, gives an empty list rather
            // than an exception. The lxdObjectList itself must not be null.
            if (lxdObject?.SubObjectRecord == null)
            {
                return indexIdList;
            }
            // The result follows the order of the record's sub-objects, not sub-index order.
            // Duplicate sub-indices in the record are not removed.
            foreach (var lxdSubObjRecord in lxdObject.SubObjectRecord.SubObjects)
            {
                // Sub-index 0 is skipped even when the computed range includes it. That can happen
                // when the base sub-index is -1.
                if (lxdSubObjRecord.SubIndex == 0)
                    continue;
                if (lxdSubObjRecord.SubIndex < subIndexStart || lxdSubObjRecord.SubIndex > subIndexEnd)
                    continue;

                var indexId = new IndexId(index, lxdSubObjRecord.SubIndex);
                // Entries in the ignore list are dropped here, so live values, activation and
                // mapping entries never appear among the configuration parameters. The match
                // depends on how IndexId compares for equality.
                if (ignoreList != null && ignoreList.Contains(indexId))
                {
                    continue;
                }
                indexIdList.Add(indexId);
            }
            return indexIdList;
        }
        #endregion
    }

    /// <summary>
    /// A signal block whose output is mapped elsewhere. It also keeps the value to write to the
    /// activation address to select this block's usage.
    /// </summary>
    public class InputSignalBlock : SignalBlock
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="InputSignalBlock"/> class.
        /// </summary>
        /// <param name="blockIndex">Index of the block</param>
        /// <param name="type">The type of the signal pool.</param>
        /// <param name="inversionAddress">The inversion address.</param>
        /// <param name="inputValueAddress">The input value address.</param>
        /// <param name="inputTypeAddress">The input type address.</param>
        /// <param name="inputValidBitsAddress">The input valid bits address.</param>
        /// <param name="minInputValueAddress">The minimal input value address.</param>
        /// <param name="maxInputValueAddress">The maximal input value address.</param>
        /// <param name="outputMappingAddress">The output mapping address.</param>
        /// <param name="outputValueAddress">The output value address.</param>
        /// <param name="outputTypeAddress">The output type address.</param>
        /// <param name="outputValidBitsAddress">The output valid bits address.</param>
        /// <param name="minOutputValueAddress">The minimal output value address.</param>
        /// <param name="maxOutputValueAddress">The maximal output value address.</param>
        /// <param name="configurationBaseAddress">The base address of the configuration parameters of the subblock.</param>
        /// <param name="activationAddress">The activation address.</param>
        /// <param name="countOfSignalBlockParameters">The count of the signal block parameters.</param>
        /// <param name="destinationUsageSelectionValue">This is the value that needs to be written into the ActivationAddress to use all zero's in the subblock. Example: in 1_SUB8_UI_8_PCT_PD we need to set the ActivationAddress to 5 (-> "Use as input for PDIn"). </param>
        public InputSignalBlock(int blockIndex, SignalPoolType type, IndexId inversionAddress, IndexId inputValueAddress, IndexId inputTypeAddress, IndexId inputValidBitsAddress, IndexId minInputValueAddress, IndexId maxInputValueAddress, IndexId outputMappingAddress, IndexId outputValueAddress, IndexId outputTypeAddress, IndexId outputValidBitsAddress, IndexId minOutputValueAddress, IndexId maxOutputValueAddress, IndexId configurationBaseAddress, IndexId activationAddress, int countOfSignalBlockParameters, int destinationUsageSelectionValue)
            : base(blockIndex, type, inversionAddress, inputValueAddress, inputTypeAddress, inputValidBitsAddress, minInputValueAddress, maxInputValueAddress, outputValueAddress, outputTypeAddress, outputValidBitsAddress, minOutputValueAddress, maxOutputValueAddress, configurationBaseAddress, activationAddress, countOfSignalBlockParameters)
        {
            OutputMappingAddress = outputMappingAddress;
            // The value is stored for callers to use. Nothing in this class writes it to the
            // device.
            DestinationUsageSelectionValue = destinationUsageSelectionValue;
        }

        /// <summary>
        /// Creates a new signal block by copying the parameter addresses from another source signal block instance.
        /// </summary>
        /// <param name="original">The original source instance to copy the block addresses from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="original"/></exception>
        public InputSignalBlock(InputSignalBlock original)
            : base(original)
        {
            // These members are read only after the base constructor has confirmed that the
            // original is not null.
            OutputMappingAddress = original.OutputMappingAddress;
            DestinationUsageSelectionValue = original.DestinationUsageSelectionValue;
        }

        /// <summary>
        /// Address within local parameters for storing the destination address for an output signal
        /// </summary>
        public IndexId OutputMappingAddress { get; }

        /// <summary>
        /// This is the value that needs to be written into the ActivationAddress to use all zero's in the subblock. Example: in 1_SUB8_UI_8_PCT_PD we need to set the ActivationAddress to 5 (-> "Use as input for PDIn"). 
        /// </summary>
        public int DestinationUsageSelectionValue { get; }

        /// <summary>
        /// Gets the non configuration parameter addresses. 
        /// </summary>
        /// <returns>A list of all <see cref="IndexId"/> of non configuration parameter.</returns>
        protected override IList<IndexId> GetNonConfigurationParameterAddresses()
        {
            // The base entries come first, and then this block's output mapping entry is appended.
            // The mapping entry is also not a configuration parameter.
            var ignoreList = base.GetNonConfigurationParameterAddresses();
            if (null != OutputMappingAddress)
                ignoreList.Add(OutputMappingAddress);

            return ignoreList;
        }


    }
    /// <summary>
    /// A signal block whose input comes from a mapped source. Its input mapping and source
    /// selection entries are not configuration parameters.
    /// </summary>
    public class OutputSignalBlock : SignalBlock
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputSignalBlock"/> class.
        /// </summary>
        /// <param name="blockIndex">Index of the block</param>
        /// <param name="type">The type of the signal pool.</param>
        /// <param name="inversionAddress">The inversion address.</param>
        /// <param name="inputMappingAddress">The input mapping address.</param>
        /// <param name="sourceSelectionAddress">The source selection address.</param>
        /// <param name="inputValueAddress">The input value address.</param>
        /// <param name="inputTypeAddress">The input type address.</param>
        /// <param name="inputValidBitsAddress">The input valid bits address.</param>
        /// <param name="minInputValueAddress">The minimal input value address.</param>
        /// <param name="maxInputValueAddress">The maximal input value address.</param>
        /// <param name="outputValueAddress">The output value address.</param>
        /// <param name="outputTypeAddress">The output type address.</param>
        /// <param name="outputValidBitsAddress">The output valid bits address.</param>
        /// <param name="minOutputValueAddress">The minimal output value address.</param>
        /// <param name="maxOutputValueAddress">The maximal output value address.</param>
        /// <param name="configurationBaseAddress">The base address of the configuration parameters of the subblock.</param>
        /// <param name="activationAddress">The activation address.</param>
        /// <param name="countOfSignalBlockParameters">The count of the signal block parameters.</param>
        public OutputSignalBlock(int blockIndex, SignalPoolType type, IndexId inversionAddress, IndexId inputMappingAddress, IndexId sourceSelectionAddress, IndexId inputValueAddress, IndexId inputTypeAddress, IndexId inputValidBitsAddress, IndexId minInputValueAddress, IndexId maxInputValueAddress, IndexId outputValueAddress, IndexId outputTypeAddress, IndexId outputValidBitsAddress, IndexId minOutputValueAddress, IndexId maxOutputValueAddress, IndexId configurationBaseAddress, IndexId activationAddress, int countOfSignalBlockParameters)
            : base(blockIndex, type, inversionAddress, inputValueAddress, inputTypeAddress, inputValidBitsAddress, minInputValueAddress, maxInputValueAddress, outputValueAddress, outputTypeAddress, outputValidBitsAddress, minOutputValueAddress, maxOutputValueAddress, configurationBaseAddress, activationAddress, countOfSignalBlockParameters)
        {
            InputMappingAddress = inputMappingAddress;
            SourceSelectionAddress = sourceSelectionAddress;
        }

        /// <summary>
        /// Creates a new signal block by copying the parameter addresses from another source signal block instance.
        /// </summary>
        /// <param name="original">The original source instance to copy the block addresses from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="original"/></exception>
        public OutputSignalBlock(OutputSignalBlock original)
            : base(original)
        {
            // These members are read only after the base constructor has confirmed that the
            // original is not null.
            InputMappingAddress = original.InputMappingAddress;
            SourceSelectionAddress = original.SourceSelectionAddress;
        }


        /// <summary>
        /// Address within local parameters for storing the source address of the input signal that should be used as output signals source
        /// </summary>
        public IndexId InputMappingAddress { get; }


        /// <summary>
        /// Address within local parameters for setting the signals source
        /// </summary>
        public IndexId SourceSelectionAddress { get; }


        /// <summary>
        /// Gets the non configuration parameter addresses. 
        /// </summary>
        /// <returns>A list of all <see cref="IndexId"/> of non configuration parameter.</returns>
        protected override IList<IndexId> GetNonConfigurationParameterAddresses()
        {
            // The base entries come first, and then this block's input mapping and source
            // selection entries are appended. Neither is treated as a configuration parameter.
            var ignoreList = base.GetNonConfigurationParameterAddresses();
            if (null != InputMappingAddress)
                ignoreList.Add(InputMappingAddress);
            if (null != SourceSelectionAddress)
                ignoreList.Add(SourceSelectionAddress);

            return ignoreList;
        }

    }
}
