/*
 * Wraps another IModelFactory held in BaseFactory and passes most requests straight through to it,
 * so BaseFactory must be assigned before any create or get call. Three requests are changed on the
 * way: oscillograms get a value limit of 2048, channels are always built by the base as
 * IPlcChannel and cast to the requested type, and a signal source collection takes its display
 * name from a resource key given as the first argument.
 */
using Contracts = Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Oscilloscope2.Tool.D9400.Model
{
    class ModelFactory : IModelFactory
    {
        
        /// <summary>
        /// Inner factory that does the actual construction; nothing in this class sets it, so the
        /// owner assigns it after construction.
        /// </summary>
        public IModelFactory BaseFactory
        {
            get;
            set;
        }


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
            T oscillogram = BaseFactory.CreateOscillogram<T>(a);
            // The base builds the oscillogram, and only the cap on stored values is overridden,
            // fixed at 2048 whatever the arguments.
            oscillogram.ValueCountMax = 2048u;
            return oscillogram;
        }

        /// <summary>
        /// T only drives the final cast: the base is always asked for an IPlcChannel, so a T that
        /// the returned object does not implement throws InvalidCastException.
        /// </summary>
        public T CreateChannel<T>(params object[] a) where T : IChannel
        {
            //allow each tool to create a channel with toolspecific settings
            return (T)(object)BaseFactory.CreateChannel<IPlcChannel>(a);
        }

        public T CreateTrigger<T>() where T : Contracts.Model.Oscillogram.ITrigger
        {
            return BaseFactory.CreateTrigger<T>();
        }

        public T CreateAddress<T>(params object[] a) where T : Contracts.Model.Oscillogram.IAddress
        {
            return BaseFactory.CreateAddress<T>(a);
        }

        public T CreateSignalSourceCollection<T>(params object[] a) where T : Contracts.Model.Oscillogram.ISignalSourceCollection
        {
            T item = BaseFactory.CreateSignalSourceCollection<T>(a);

            // With no arguments there is no resource key, so the collection keeps whatever display
            // name the base gave it.
            if (a == null)
            {
                return item;
            }

            if (a.Length == 0)
            {
                return item;
            }

            // Only a string in the first slot counts as a key; any other type becomes null here,
            // and the blank check leaves the name untouched.
            var resourceKey = a[0] as String;
            try
            {
                if (!String.IsNullOrWhiteSpace(resourceKey))
                {
                    item.DisplayName = Resources.ResourceManager.GetString(resourceKey);
                }
            }
            catch
            {
                // If the resource lookup throws, the raw key is used as the display name.
                item.DisplayName = resourceKey;
            }           

            return item;
        }

        public T CreateSignalSource<T>(params object[] a) where T : class, Contracts.Model.Oscillogram.ISignalSource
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
