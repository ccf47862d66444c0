/*
 * Builds the i700 tool's model objects by handing each request to the parent factory in
 * BaseFactory, which must be set before any call. Most members return the parent's result
 * unchanged. Two requests are adjusted first: oscillograms get a fixed ValueCountMax of 2048, and
 * signal source collections are made non-reloadable and may get a display name looked up in the
 * tool's resources.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections;

namespace Lanrovel.Oscilloscope2.Tool.i700.Model
{
    /// <summary>
    /// Model factory for the tool i700.
    /// </summary>
    internal class ModelFactory : IModelFactory
    {
        #region IModelFactory Members

        /// <summary>
        /// Get or set the base/parent model factory.
        /// </summary>
        public IModelFactory BaseFactory { get; set; }

        /// <summary>
        /// Pure pass-through: the channel list comes entirely from the parent factory, as do the
        /// other members that only return BaseFactory's result.
        /// </summary>
        public IChannelCollection CreateChannelList(IEnumerable<IChannel> channels)
        {
            return BaseFactory.CreateChannelList(channels);
        }

        public IOscillogramList CreateOscillogramList()
        {
            return BaseFactory.CreateOscillogramList();
        }

        /// <summary>
        /// Creates a new instance of IOscillogram.
        /// </summary>
        /// <typeparam name="T">The return type.</typeparam>
        /// <param name="args">The parameter.</param>
        /// <returns>IOscillogram.</returns>
        public T CreateOscillogram<T>(params object[] args) where T : IOscillogram
        {
            var oscillogram = BaseFactory.CreateOscillogram<T>(args);
            // Overwrites whatever ValueCountMax the parent factory set, so every oscillogram made
            // through this factory carries the same cap of 2048.
            oscillogram.ValueCountMax = 2048;
            return oscillogram;
        }

        public T CreateChannel<T>(params object[] args) where T : IChannel
        {
            return BaseFactory.CreateChannel<T>(args);
        }

        public T CreateTrigger<T>() where T : ITrigger
        {
            return BaseFactory.CreateTrigger<T>();
        }

        public T CreateAddress<T>(params object[] args) where T : IAddress
        {
            return BaseFactory.CreateAddress<T>(args);
        }

        public T CreateSignalSourceCollection<T>(params object[] args) where T : ISignalSourceCollection
        {
            var signalSourceCollection = BaseFactory.CreateSignalSourceCollection<T>(args);
            // Set before the argument checks, so the collection is non-reloadable even when no
            // arguments are given.
            signalSourceCollection.IsReloadable = false;

            // A caller can pass an explicit null array to a params parameter, so it is checked
            // before Length is read.
            if (args == null)
            {
                return signalSourceCollection;
            }

            if (args.Length == 0)
            {
                return signalSourceCollection;
            }

            // Only a string first argument names the collection. With args { "Key", 3 } the name
            // comes from the resource "Key", while with args { 5 } the cast gives null and the
            // parent's name is kept.
            var displayName = args[0] as string;
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                // The argument is a resource key, not the name itself. A key with no resource
                // entry makes GetString return null, and that null is assigned as is.
                signalSourceCollection.DisplayName = Resources.ResourceManager.GetString(displayName);
            }

            return signalSourceCollection;
        }

        public T CreateSignalSource<T>(params object[] args)
            where T : class, ISignalSource
        {
            return BaseFactory.CreateSignalSource<T>(args);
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

        public ISafetyParameterValueStorage CreateSafetyParameterValueStorage(IToolBase toolBase, Hashtable data)
        {
            return BaseFactory.CreateSafetyParameterValueStorage(toolBase, data);
        }

        public ISafetyBinParameterValueStorage CreateSafetyBinParameterValueStorage(IToolBase toolBase, Hashtable data)
        {
            return BaseFactory.CreateSafetyBinParameterValueStorage(toolBase, data);
        }

        public byte[] GetDefaultOscilloscopeTosFile()
        {
            return BaseFactory.GetDefaultOscilloscopeTosFile();
        }

        #endregion

    }
}
