/*
 * Wraps a base model factory and passes most requests straight to it, changing only two kinds of
 * result. Oscillograms it creates get a maximum value count, and a fixed set of selectable stages
 * when they are staged. Signal source collections are marked non-reloadable and may get a display
 * name looked up from resources. Every method calls BaseFactory, so it must be assigned before the
 * first call; while it is null, each call throws a NullReferenceException.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Oscilloscope2.Tool.i750.Model;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lanrovel.Oscilloscope2.Tool.i750.Model
{
    /// <summary>
    ///  Factory for creation of model instances.
    /// </summary>
    internal class ModelFactory : IModelFactory
    {
        #region IModelFactory Members

        /// <summary>
        ///   The default model factory.
        /// </summary>
        public IModelFactory BaseFactory { get; set; }

        /// <summary>
        ///   The maximum number of values that can be recorded by the oscilloscope.
        /// </summary>
        public uint MaximumValuesCount = 2048;

        /// <inheritdoc cref="IModelFactory.CreateChannelList"/>
        public IChannelCollection CreateChannelList(IEnumerable<IChannel> channels)
        {
            // Channel lists, channels, triggers, addresses, signal sources, file readers and
            // writers, safety objects and the default file all come from the base factory
            // unchanged; only oscillograms and signal source collections are altered here.
            return BaseFactory.CreateChannelList(channels);
        }

        /// <inheritdoc cref="IModelFactory.CreateOscillogramList"/>
        public IOscillogramList CreateOscillogramList()
        {
            return BaseFactory.CreateOscillogramList();
        }

        /// <inheritdoc cref="IModelFactory.CreateOscillogram&lt;T>"/>
        public T CreateOscillogram<T>(params object[] a) where T : IOscillogram
        {
            // Requests are compared by exact type, so asking for an interface derived from
            // IOnlineOscillogram goes straight to the base factory for that type.
            var concreteType = typeof(T);
            // An online oscillogram is built as a staged one; the cast to T succeeds only if the
            // object the base returns also implements IOnlineOscillogram, otherwise it throws
            // InvalidCastException.
            var createdInstance = concreteType == typeof(IOnlineOscillogram)
                                      ? (T)BaseFactory.CreateOscillogram<IStagedOscillogram>(a)
                                      : BaseFactory.CreateOscillogram<T>(a);

            // The stage setup applies to any result that is staged, whichever T was asked for, not
            // only the online case.
            var stagedInstance = createdInstance as IStagedOscillogram;
            if (stagedInstance != null)
            {
                stagedInstance.SelectableStages = new Collection<Stage>
                                                     {
                                                         Stage.OperationEnabled,
                                                         Stage.NoFault,
                                                         Stage.FaultReactionActiveOrPassive,
                                                         Stage.FaultDetectedAndError
                                                     };

                // A new staged oscillogram always starts on the first of the four selectable
                // stages.
                stagedInstance.ActiveStage = Stage.OperationEnabled;
            }

            // Every oscillogram gets the limit from MaximumValuesCount, 2048 unless changed;
            // changing the field affects only oscillograms created afterwards.
            createdInstance.ValueCountMax = MaximumValuesCount;

            return createdInstance;
        }

        /// <inheritdoc cref="IModelFactory.CreateChannel&lt;T>"/>
        public T CreateChannel<T>(params object[] a) where T : IChannel
        {
            return BaseFactory.CreateChannel<T>(a);
        }

        /// <inheritdoc cref="IModelFactory.CreateTrigger&lt;T>"/>
        public T CreateTrigger<T>() where T : ITrigger
        {
            return BaseFactory.CreateTrigger<T>();
        }

        /// <inheritdoc cref="IModelFactory.CreateAddress&lt;T>"/>
        public T CreateAddress<T>(params object[] a) where T : IAddress
        {
            return BaseFactory.CreateAddress<T>(a);
        }

        /// <inheritdoc cref="IModelFactory.CreateSignalSourceCollection&lt;T>"/>
        public T CreateSignalSourceCollection<T>(params object[] a) where T : ISignalSourceCollection
        {
            var result = BaseFactory.CreateSignalSourceCollection<T>(a);

            // Set before the argument checks, so collections are non-reloadable even when no
            // arguments are given.
            result.IsReloadable = false;

            // A null or empty argument array leaves the display name the base factory chose.
            if (a == null)
            {
                return result;
            }

            if (a.Length == 0)
            {
                return result;
            }

            // Only the first argument is read, as a resource key; a non-string yields null and is
            // skipped. For a = { "Name" } the display name becomes the resource text stored under
            // Name, or null if the resources hold no such key.
            var overrideDisplayName = a[0] as string;
            if (!string.IsNullOrWhiteSpace(overrideDisplayName))
            {
                result.DisplayName = Resources.ResourceManager.GetString(overrideDisplayName);
            }

            return result;
        }

        /// <inheritdoc cref="IModelFactory.CreateSignalSource&lt;T>"/>
        public T CreateSignalSource<T>(params object[] a) where T : class, ISignalSource
        {
            return BaseFactory.CreateSignalSource<T>(a);
        }

        /// <inheritdoc cref="IModelFactory.GetOscillogramFileReaders"/>
        public ReadOnlyCollection<IOscillogramFileReader> GetOscillogramFileReaders(Engineering.Oscilloscope.Contracts.IToolBase toolBase)
        {
            return BaseFactory.GetOscillogramFileReaders(toolBase);
        }

        /// <inheritdoc cref="IModelFactory.GetOscillogramFileWriter"/>
        public IOscillogramFileWriter GetOscillogramFileWriter(Engineering.Oscilloscope.Contracts.IToolBase toolBase)
        {
            return BaseFactory.GetOscillogramFileWriter(toolBase);
        }

        /// <inheritdoc cref="IModelFactory.GetSafetyValidationFunctions(Lanrovel.Engineering.Oscilloscope.Contracts.IToolBase, Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyParameterValueStorage, Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation.ISafetyBinParameterValueStorage)"/>
        public List<ISafetyFunction> GetSafetyValidationFunctions(Engineering.Oscilloscope.Contracts.IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage, ISafetyBinParameterValueStorage binParameterValueStorage)
        {
            return BaseFactory.GetSafetyValidationFunctions(toolBase, parameterValueStorage, binParameterValueStorage);
        }

        /// <inheritdoc cref="IModelFactory.CreateSafetyParameterValueStorage"/>
        public ISafetyParameterValueStorage CreateSafetyParameterValueStorage(Engineering.Oscilloscope.Contracts.IToolBase toolBase, System.Collections.Hashtable data)
        {
            return BaseFactory.CreateSafetyParameterValueStorage(toolBase, data);
        }

        /// <inheritdoc cref="IModelFactory.CreateSafetyBinParameterValueStorage"/>
        public ISafetyBinParameterValueStorage CreateSafetyBinParameterValueStorage(Engineering.Oscilloscope.Contracts.IToolBase toolBase, System.Collections.Hashtable data)
        {
            return BaseFactory.CreateSafetyBinParameterValueStorage(toolBase, data);
        }

        /// <inheritdoc cref="IModelFactory.GetDefaultOscilloscopeTosFile"/>
        public byte[] GetDefaultOscilloscopeTosFile()
        {
            // Returns the base factory's array reference as it is.
            return BaseFactory.GetDefaultOscilloscopeTosFile();
        }

        #endregion
    }
}
