using System.Collections.Generic;
using Iodd.ApplicationConfiguration;
using Lanrovel.Model.Parameter;

namespace Engineering.Model.IoLink
{
    /// <summary>
    /// Describes the addresses of all parameters inside a destination signal block of a logic-pin.
    /// </summary>
    public class InputSignalBlock : SignalBlock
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
        /// <param name="outputMappingAddress">The address of the output mapping parameter in the signal block.</param>
        /// <param name="outputValueAddress">The address of the output value parameter in the signal block.</param>
        /// <param name="outputTypeAddress">The address of the output type parameter in the signal block.</param>
        /// <param name="outputValidBitsAddress">The address of the output valid bits in the signal block.</param>
        /// <param name="minOutputValueAddress">The address of the minimum output value parameter in the signal block.</param>
        /// <param name="maxOutputValueAddress">The address of the maximum output value parameter in the signal block.</param>
        /// <param name="configurationBaseAddress">The base address of the configuration range inside the signal block.</param>
        /// <param name="countOfSignalBlockParameters">The number of parameters joint in one signal block.</param>
        /// <param name="destinationUsageSelectionValue">The destination usage selection value.</param>
        public InputSignalBlock(int blockIndex, SignalPoolType type, IndexId inversionAddress, IndexId inputValueAddress, IndexId inputTypeAddress, IndexId inputValidBitsAddress, IndexId minInputValueAddress, IndexId maxInputValueAddress, IndexId outputMappingAddress, IndexId outputValueAddress, IndexId outputTypeAddress, IndexId outputValidBitsAddress, IndexId minOutputValueAddress, IndexId maxOutputValueAddress, IndexId configurationBaseAddress, int countOfSignalBlockParameters, int destinationUsageSelectionValue)
            : base(blockIndex, type, inversionAddress, inputValueAddress, inputTypeAddress, inputValidBitsAddress, minInputValueAddress, maxInputValueAddress, outputValueAddress, outputTypeAddress, outputValidBitsAddress, minOutputValueAddress, maxOutputValueAddress, configurationBaseAddress, countOfSignalBlockParameters)
        {
            // This address is set before any GetConfigurationParameterAddresses call can reach the
            // override below, so it is reliably excluded.
            this.OutputMappingAddress = outputMappingAddress;
            // The value is only stored here; nothing in this class reads it.
            this.DestinationUsageSelectionValue = destinationUsageSelectionValue;
        }

        /// <summary>
        /// Clone constructor.
        /// </summary>
        /// <param name="original">The original instance of an input signal block.</param>
        public InputSignalBlock(InputSignalBlock original)
            : base(original)
        {
            // The base clone constructor has already thrown if original is null, so this
            // dereference is only reached with a non-null original.
            this.OutputMappingAddress = original.OutputMappingAddress;
            this.DestinationUsageSelectionValue = original.DestinationUsageSelectionValue;
        }

        /// <summary>
        /// Gets the address of the output mapping parameter inside the input signal block.
        /// </summary>
        public IndexId OutputMappingAddress { get; }

        /// <summary>
        /// Gets the destination usage selection value that indicates the usage of the destination signal block.
        /// </summary>
        public int DestinationUsageSelectionValue { get; }

        /// <summary>
        /// Returns a list of addresses of all but the configuration parameters inside the input signal block.
        /// </summary>
        /// <returns>The list of addresses.</returns>
        protected override IList<IndexId> GetNonConfigurationParameterAddresses()
        {
            // The base list is extended in place, so the input value, output value and activation
            // addresses stay excluded as well.
            IList<IndexId> parameterAddresses = base.GetNonConfigurationParameterAddresses();

            // The output mapping address is excluded so it is never reported as a configuration
            // parameter of a destination block.
            if (null != OutputMappingAddress)
            {
                parameterAddresses.Add(OutputMappingAddress);
            }

            return parameterAddresses;
        }
    }
}
