/*
 * Adapts a device-specific base model factory for this tool by passing every creation and lookup
 * call to BaseFactory and adjusting a few results before returning them. Oscillograms get a value
 * cap from MaximumValuesCount. Triggers that carry a value react to both edges. Signal source
 * collections become non-reloadable and get a localized display name. BaseFactory must be assigned
 * before any method is called, since each method dereferences it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;

namespace Lanrovel.Oscilloscope2.Tool.i500.Model
{
    /// <summary>
    /// Implements the same interface as the factory it wraps, so callers see the same contract with
    /// only the adjusted results differing.
    /// </summary>
    internal class ModelFactory : IModelFactory
    {
        /// <summary>
        /// Storage for the device specific base implementation factory
        /// </summary>
        public IModelFactory BaseFactory { get; set; }

        /// <summary>
        /// maximum count for values in oscillogram
        /// </summary>
        public uint MaximumValuesCount = 12800u;
        
        public IChannelCollection CreateChannelList(IEnumerable<IChannel> channels)
        {
            return BaseFactory.CreateChannelList(channels);
        }

        public IOscillogramList CreateOscillogramList()
        {
            return BaseFactory.CreateOscillogramList();
        }

        public T CreateOscillogram<T>(params object[] a) where T : IOscillogram
        {
            var result = BaseFactory.CreateOscillogram<T>(a);
            // The field is read at creation time, so changing MaximumValuesCount affects only
            // oscillograms created afterwards; with the default, each new oscillogram gets
            // ValueCountMax 12800.
            result.ValueCountMax = MaximumValuesCount;
            return result;
        }

        public T CreateChannel<T>(params object[] a) where T : IChannel
        {
            return BaseFactory.CreateChannel<T>(a);
        }

        public T CreateTrigger<T>() where T : ITrigger
        {
            var result = BaseFactory.CreateTrigger<T>();
            // Only triggers implementing ITriggerWithValue have an edge to set; other trigger
            // types are returned exactly as the base factory built them.
            if (result is ITriggerWithValue triggerWithValue)
            {
                triggerWithValue.TriggerEdge = TriggerEdge.AscendingOrDescending;
            }

            return result;
        }

        public T CreateAddress<T>(params object[] a) where T : IAddress
        {
            return BaseFactory.CreateAddress<T>(a);
        }

        public T CreateSignalSourceCollection<T>(params object[] a) where T : ISignalSourceCollection
        {
            var signalSourceCollection = BaseFactory.CreateSignalSourceCollection<T>(a);

            // Set recording only available
            signalSourceCollection.IsReloadable = false;

            // IsReloadable is cleared before this check, so a call with no arguments still yields
            // a non-reloadable collection, just without a new display name.
            if (a == null || a.Length == 0)
            {
                return signalSourceCollection;
            }

            // Set the display name
            var displayName = a[0] as string;
            // The first argument is treated as a resource key; a first argument that is not a
            // string, or is null or whitespace, leaves the base factory's display name untouched.
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                // ResourceManager.GetString returns null when the key has no entry, so an unknown
                // key clears the display name rather than showing the key text.
                signalSourceCollection.DisplayName = Resources.ResourceManager.GetString(displayName);
            }

            return signalSourceCollection;
        }

        public T CreateSignalSource<T>(params object[] a) where T : class, ISignalSource
        {
            return BaseFactory.CreateSignalSource<T>(a);
        }

        public ReadOnlyCollection<IOscillogramFileReader> GetOscillogramFileReaders(IToolBase toolBase)
        {
            return BaseFactory.GetOscillogramFileReaders(toolBase);
        }

        public IOscillogramFileWriter GetOscillogramFileWriter(IToolBase toolBase)
        {
            return BaseFactory.GetOscillogramFileWriter(toolBase);
        }

        public List<ISafetyFunction> GetSafetyValidationFunctions(IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            return BaseFactory.GetSafetyValidationFunctions(toolBase, parameterValueStorage, binParameterValueStorage);
        }

        public ISafetyParameterValueStorage CreateSafetyParameterValueStorage(IToolBase toolBase, System.Collections.Hashtable data)
        {
            return BaseFactory.CreateSafetyParameterValueStorage(toolBase, data);
        }

        public ISafetyBinParameterValueStorage CreateSafetyBinParameterValueStorage(IToolBase toolBase, System.Collections.Hashtable data)
        {
            return BaseFactory.CreateSafetyBinParameterValueStorage(toolBase, data);
        }

        public byte[] GetDefaultOscilloscopeTosFile()
        {
            return BaseFactory.GetDefaultOscilloscopeTosFile();
        }
    }
}
