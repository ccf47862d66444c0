using System.Collections.Generic;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Describes the addresses of all parameters inside a source signal block of a logic-pin.
    /// </summary>
    public class OutputSignalBlock : SignalBlock
    {
        /// <summary>
        /// Specialisation constructor.
        /// </summary>
        /// <param name="blockIndex">The block index of the signal block.</param>
        /// <param name="type">The type of the signal block.</param>
        /// <param name="inversionAddress">The address of the inversion parameter in the signal block.</param>
        /// <param name="inputMappingAddress">The address of the input mapping parameter in the signal block.</param>
        /// <param name="sourceSelectionAddress">The address of the source selection parameter in the signal block.</param>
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
        public OutputSignalBlock(int blockIndex, SignalPoolType type, IndexId inversionAddress, IndexId inputMappingAddress, IndexId sourceSelectionAddress, IndexId inputValueAddress, IndexId inputTypeAddress, IndexId inputValidBitsAddress, IndexId minInputValueAddress, IndexId maxInputValueAddress, IndexId outputValueAddress, IndexId outputTypeAddress, IndexId outputValidBitsAddress, IndexId minOutputValueAddress, IndexId maxOutputValueAddress, IndexId configurationBaseAddress, int countOfSignalBlockParameters)
            : base(blockIndex, type, inversionAddress, inputValueAddress, inputTypeAddress, inputValidBitsAddress, minInputValueAddress, maxInputValueAddress, outputValueAddress, outputTypeAddress, outputValidBitsAddress, minOutputValueAddress, maxOutputValueAddress, configurationBaseAddress, countOfSignalBlockParameters)
        {
            // Input mapping and source selection are not passed to the base class; they only take
            // effect through the override below.
            this.InputMappingAddress = inputMappingAddress;
            this.SourceSelectionAddress = sourceSelectionAddress;
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="original">The original instance of an output signal block.</param>
        public OutputSignalBlock(OutputSignalBlock original)
            : base(original)
        {
            // When this runs, the base clone constructor has already rejected a null original.
            this.InputMappingAddress = original.InputMappingAddress;
            this.SourceSelectionAddress = original.SourceSelectionAddress;
        }

        /// <summary>
        /// Gets the address of the input mapping parameter inside the source signal block.
        /// </summary>
        public IndexId InputMappingAddress { get; }

        /// <summary>
        /// Gets the address of the source selection parameter inside the source signal block.
        /// </summary>
        public IndexId SourceSelectionAddress { get; }

        /// <summary>
        /// Returns a list of addresses of all but the configuration parameters inside the source signal block.
        /// </summary>
        /// <returns>The list of addresses.</returns>
        protected override IList<IndexId> GetNonConfigurationParameterAddresses()
        {
            // The base addresses are kept and this block's own addresses are added to the same
            // list.
            IList<IndexId> parameterAddresses = base.GetNonConfigurationParameterAddresses();

            // A null address is skipped, so a block without input mapping simply excludes nothing
            // extra here.
            if (null != InputMappingAddress)
            {
                parameterAddresses.Add(InputMappingAddress);
            }

            // The source selection address is excluded from the configuration parameters even when
            // it lies inside the configured subindex range.
            if (null != SourceSelectionAddress)
            {
                parameterAddresses.Add(SourceSelectionAddress);
            }

            return parameterAddresses;
        }
    }
}
