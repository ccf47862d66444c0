/*
 * Describes what one device's function blocks can use: per-terminal capabilities keyed by terminal
 * number, the parameters that consume binary or analog pool signals, selection maps, signal block
 * counts, a configuration parameter bag, a communication address and, per signal index,
 * destination parameters with their offsets. Values are fixed in a constructor and exposed through
 * get-only properties. The query methods only look things up and answer with null, false or a new
 * empty collection when nothing is stored. The copying constructor builds new containers for most
 * members and rewraps each terminal entry, but hands over the analog destination map by reference.
 */
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Engineering.DeviceI500.Strategies.FunctionStrategies
{
    /// <summary>Capabilities of a device visible by its function blocks, e.g. number of synchronous output signal blocks</summary>
    public class IoLinkDeviceCapabilities : IoLink.Contracts.Model.IDeviceCapabilities
    {
        /// <summary>
        /// Keyed by terminal number. The main constructor requires it to be non-null, but the
        /// copying constructor leaves it null when the source's map is null, which is why
        /// GetTerminalCapabilities checks for null.
        /// </summary>
        private readonly IDictionary<int, IoLink.Contracts.Model.ITerminalCapabilities> terminalCapabilities;

        public int CountOfTerminals
        {
            // Counts stored entries, so gaps in the numbering do not matter: terminals 1 and 3
            // give 2.
            get { return terminalCapabilities.Count; }
        }

        public IoLink.Contracts.Model.ITerminalCapabilities GetTerminalCapabilities(int terminalNumber)
        {
            // This local shadows the field, so the field is reached as this.terminalCapabilities
            // in the test below.
            IoLink.Contracts.Model.ITerminalCapabilities terminalCapabilities;

            if (this.terminalCapabilities != null && this.terminalCapabilities.TryGetValue(terminalNumber, out terminalCapabilities))
            {
                return terminalCapabilities;
            }

            // An unknown terminal number yields null rather than an exception, so callers must
            // check the result.
            return null;
        }

        /// <summary>
        /// An entry here whose SubIndex is -1 stands for every subindex of its Index; see
        /// IsBinarySignalConsumer.
        /// </summary>
        public IList<IndexId> BinarySignalPoolConsumerList { get; }

        public IDictionary<int, IndexId> SelectionValuesForBinaryInputMapping { get; }

        public IList<IndexId> AnalogSignalPoolConsumerList { get;}

        public IDictionary<int, IndexId> SelectionValuesForAnalogInputMapping { get; }
        /// <summary>
        /// The four block counts are stored exactly as passed in, with no range check.
        /// </summary>
        public int CountOfBinaryInputSignalBlockParameters { get; }
        public int CountOfBinaryOutputSignalBlockParameters { get; }
        public int CountOfAnalogInputSignalBlockParameters { get; }
        public int CountOfAnalogOutputSignalBlockParameters { get; }
        public bool SupportsConnectThrough { get; }
        /// <summary>
        /// Unlike the two consumer lists, this may be null, because no constructor rejects a null
        /// bag.
        /// </summary>
        public IList<IndexId> DeviceConfigurationSetParameterBag { get; }

        public bool IsBinarySignalConsumer(IndexId indexId)
        {
            // Walks the list in order and stops at the first hit. A hit is either an entry equal
            // to the query by Equals, or an entry with the same Index and SubIndex -1. Example:
            // with (Index 70, SubIndex -1) stored, a query for (70, 3) returns true through the
            // second test even when no equal entry exists.
            bool isBinarySignalConsumer = false;

            foreach (IndexId id in BinarySignalPoolConsumerList)
            {
                if (id.Equals(indexId))
                {
                    isBinarySignalConsumer = true;
                    break;
                }
                // The wildcard test reads only the stored entry's SubIndex. A query that itself
                // carries SubIndex -1 gets no wildcard treatment and matches only through Equals.
                if (id.Index == indexId.Index && id.SubIndex == -1)
                {
                    isBinarySignalConsumer = true;
                    break;
                }
            }
            return isBinarySignalConsumer;
        }

        public bool IsAnalogSignalConsumer(IndexId indexId)
        {
            bool isAnalogSignalConsumer = false;

            // Same two-step test as IsBinarySignalConsumer: an equal entry, or an entry with the
            // same Index and SubIndex -1, applied to the analog consumer list.
            foreach (IndexId id in AnalogSignalPoolConsumerList)
            {
                if (id.Equals(indexId))
                {
                    isAnalogSignalConsumer = true;
                    break;
                }
                if (id.Index == indexId.Index && id.SubIndex == -1)
                {
                    isAnalogSignalConsumer = true;
                    break;
                }
            }
            return isAnalogSignalConsumer;
        }

        /// <summary>
        /// No constructor guards this against null; DisplaysAnalogSignalSelection treats null the
        /// same as an empty list.
        /// </summary>
        internal IList<IndexId> AnalogSignalSelectionDisplayParameter { get; }

        public bool DisplaysAnalogSignalSelection(IndexId indexId)
        {
            if (this.AnalogSignalSelectionDisplayParameter == null || this.AnalogSignalSelectionDisplayParameter.Count == 0)
            {
                return false;
            }

            // Only exact matches through Contains count here; unlike the consumer checks, entries
            // with SubIndex -1 are not wildcards.
            return this.AnalogSignalSelectionDisplayParameter.Contains(indexId);
        }

        public IndexId CommunicationParameterAddress { get; }

        public IList<int> AllNumbersOfAnalogInputTerminals
        {
            get
            {
                // Returns the keys of the analog destination map, which are the signal indexes
                // described at that field, as a new list on each call, so callers may change it
                // freely.
                if (_analogInputTerminalSignalDestinations == null || _analogInputTerminalSignalDestinations.Count == 0)
                {
                    return new List<int>();
                }

                return _analogInputTerminalSignalDestinations.Keys.ToList();
            }
        }

        /// <summary>
        /// key: signal index; Value: (key: IndexId of a destination parameter; Value: offset inside a signal)
        /// </summary>
        private readonly IDictionary<int, IDictionary<IndexId, int>> _analogInputTerminalSignalDestinations;

        /// <param name="analogInputSignalIndex">signal index</param>
        /// <returns>key: parameter indexId; value: offset inside a signal</returns>
        public IDictionary<IndexId, int> GetAnalogInputTerminalDestinationCandidates(int analogInputSignalIndex)
        {
            // A missing map and an unknown signal index both yield a new empty dictionary, so
            // callers can iterate the result without a null check.
            if (_analogInputTerminalSignalDestinations == null || 
                !_analogInputTerminalSignalDestinations.TryGetValue(analogInputSignalIndex, out var result))
            {
                return new Dictionary<IndexId, int>();
            }

            // The stored inner dictionary itself is returned. Changes a caller makes to it are
            // seen by later calls and by any copy that shares the map.
            return result;
        }

        internal IoLinkDeviceCapabilities(IDictionary<int, IoLink.Contracts.Model.ITerminalCapabilities> terminalCapabilitiesList, IList<IndexId> binaryIoLinkSignalConsumer,
                                          IDictionary<int, IndexId> selectionValuesForBinaryInputMapping,
                                          IList<IndexId> analogIoLinkSignalConsumer, IList<IndexId> analogSignalSelectionDisplayParameter, IDictionary<int, IndexId> selectionValuesForAnalogInputMapping,
                                          int countOfBinaryInputSignalBlockParameters, int countOfBinaryOutputSignalBlockParameters, int countOfAnalogInputSignalBlockParameters, int countOfAnalogOutputSignalBlockParameters,
                                          bool supportsConnectThrough, IList<IndexId> deviceConfigurationSetParameterBag, IndexId communicationParameterAddress,
                                          IDictionary<int, IDictionary<IndexId, int>> analogInputTerminalSignalDestinations)
        {
            // Only the terminal map and the two consumer lists are rejected when null. Every other
            // argument is stored as given, null included, and the collections are kept by
            // reference rather than copied.
            this.terminalCapabilities = terminalCapabilitiesList ?? throw new System.ArgumentNullException(nameof(terminalCapabilitiesList));
            this.BinarySignalPoolConsumerList = binaryIoLinkSignalConsumer ?? throw new System.ArgumentNullException(nameof(binaryIoLinkSignalConsumer));
            this.AnalogSignalPoolConsumerList = analogIoLinkSignalConsumer ?? throw new System.ArgumentNullException(nameof(analogIoLinkSignalConsumer));
            this.CountOfBinaryInputSignalBlockParameters = countOfBinaryInputSignalBlockParameters;
            this.CountOfBinaryOutputSignalBlockParameters = countOfBinaryOutputSignalBlockParameters;
            this.CountOfAnalogInputSignalBlockParameters = countOfAnalogInputSignalBlockParameters;
            this.CountOfAnalogOutputSignalBlockParameters = countOfAnalogOutputSignalBlockParameters;
            this.SupportsConnectThrough = supportsConnectThrough;
            this.DeviceConfigurationSetParameterBag = deviceConfigurationSetParameterBag;
            this.SelectionValuesForBinaryInputMapping = selectionValuesForBinaryInputMapping;
            this.SelectionValuesForAnalogInputMapping = selectionValuesForAnalogInputMapping;
            this.AnalogSignalSelectionDisplayParameter = analogSignalSelectionDisplayParameter;
            this.CommunicationParameterAddress = communicationParameterAddress;
            _analogInputTerminalSignalDestinations = analogInputTerminalSignalDestinations;
        }

        /// <summary>
        /// The form in which <see cref="IoLinkCapabilitiesFactory"/> builds the capabilities from its
        /// lists: the object counts per signal block and the parameter bag under its names, the
        /// sync request address as the communication parameter. Float32 support is set on the terminals' inputs
        /// afterwards, and the factory's devices do not connect through.
        /// </summary>
        internal IoLinkDeviceCapabilities(IDictionary<int, IoLink.Contracts.Model.ITerminalCapabilities> allTerminalCapabilities, IList<IndexId> binarySignalPoolConsumerList,
                                          IDictionary<int, IndexId> selectionValuesForBinaryInputMapping, IList<IndexId> analogSignalPoolConsumerList,
                                          IList<IndexId> analogSignalSelectionDisplayParameterList, IDictionary<int, IndexId> selectionValuesForAnalogInputMapping,
                                          int maximumCountOfDigitalInputs, int maximumCountOfDigitalOutputs, int maximumCountOfAnalogInputs, int maximumCountOfAnalogOutputs,
                                          bool supportsFloat32, List<IndexId> parameterBag, IndexId parameterAddressSyncRequestNow,
                                          IDictionary<int, IDictionary<IndexId, int>> analogInputTerminalSignalConsumer)
            : this(allTerminalCapabilities, binarySignalPoolConsumerList, selectionValuesForBinaryInputMapping, analogSignalPoolConsumerList,
                   analogSignalSelectionDisplayParameterList, selectionValuesForAnalogInputMapping, maximumCountOfDigitalInputs, maximumCountOfDigitalOutputs,
                   maximumCountOfAnalogInputs, maximumCountOfAnalogOutputs, false, (IList<IndexId>)parameterBag, parameterAddressSyncRequestNow, analogInputTerminalSignalConsumer)
        {
        }

        /// <summary>
        /// Builds a copy of another instance with its own containers, so entries can be added to or
        /// removed from the copy without touching the source's lists and maps.
        /// </summary>
        internal IoLinkDeviceCapabilities(IoLinkDeviceCapabilities original)
        {
            if (original == null)
            {
                throw new System.ArgumentNullException(nameof(original));
            }

            if (original.terminalCapabilities != null)
            {
                // Keeps the same terminal numbers but wraps each source entry in a new
                // IoLinkTerminalCapabilities built from it.
                this.terminalCapabilities = new Dictionary<int, IoLink.Contracts.Model.ITerminalCapabilities>();
                foreach (KeyValuePair<int, IoLink.Contracts.Model.ITerminalCapabilities> pair in original.terminalCapabilities)
                {
                    this.terminalCapabilities.Add(pair.Key, new IoLinkTerminalCapabilities(pair.Value));
                }
            }
            // Each list and selection map is rebuilt as a new container holding the source's
            // items. A member that is null in the source stays null here, so the null checks in
            // the query methods still matter for copies.
            if (original.BinarySignalPoolConsumerList != null)
            {
                this.BinarySignalPoolConsumerList = new List<IndexId>();
                foreach (IndexId item in original.BinarySignalPoolConsumerList)
                {
                    this.BinarySignalPoolConsumerList.Add(item);
                }
            }
            if (original.SelectionValuesForBinaryInputMapping != null)
            {
                this.SelectionValuesForBinaryInputMapping = new Dictionary<int, IndexId>();
                foreach (KeyValuePair<int,  IndexId> pair in original.SelectionValuesForBinaryInputMapping)
                {
                    this.SelectionValuesForBinaryInputMapping.Add(pair.Key, pair.Value);
                }
            }
            
            if (original.AnalogSignalPoolConsumerList != null)
            {
                this.AnalogSignalPoolConsumerList = new List<IndexId>();
                foreach (IndexId item in original.AnalogSignalPoolConsumerList)
                {
                    this.AnalogSignalPoolConsumerList.Add(item);
                }
            }
            if (original.AnalogSignalSelectionDisplayParameter != null)
            {
                this.AnalogSignalSelectionDisplayParameter = new List<IndexId>();
                foreach (IndexId item in original.AnalogSignalSelectionDisplayParameter)
                {
                    this.AnalogSignalSelectionDisplayParameter.Add(item);
                }
            }
            if (original.SelectionValuesForAnalogInputMapping != null)
            {
                this.SelectionValuesForAnalogInputMapping = new Dictionary<int, IndexId>();
                foreach (KeyValuePair<int, IndexId> pair in original.SelectionValuesForAnalogInputMapping)
                {
                    this.SelectionValuesForAnalogInputMapping.Add(pair.Key, pair.Value);
                }
            }
            // The counts, the connect-through flag and the address are assigned directly from the
            // source.
            this.CountOfBinaryInputSignalBlockParameters = original.CountOfBinaryInputSignalBlockParameters;
            this.CountOfBinaryOutputSignalBlockParameters = original.CountOfBinaryOutputSignalBlockParameters;
            this.CountOfAnalogInputSignalBlockParameters = original.CountOfAnalogInputSignalBlockParameters;
            this.CountOfAnalogOutputSignalBlockParameters = original.CountOfAnalogOutputSignalBlockParameters;
            this.SupportsConnectThrough = original.SupportsConnectThrough;
            if (original.DeviceConfigurationSetParameterBag != null)
            {
                this.DeviceConfigurationSetParameterBag = new List<IndexId>();
                foreach (IndexId item in original.DeviceConfigurationSetParameterBag)
                {
                    this.DeviceConfigurationSetParameterBag.Add(item);
                }
            }
            this.CommunicationParameterAddress = original.CommunicationParameterAddress;
            // The analog destination map is not rebuilt: both instances refer to the same
            // dictionary. Edits to it, including through dictionaries returned by
            // GetAnalogInputTerminalDestinationCandidates, show in both.
            _analogInputTerminalSignalDestinations = original._analogInputTerminalSignalDestinations;
        }
    }
}
