/*
 * Wraps a base model factory and forwards every call to BaseFactory, which must be assigned before
 * the first call, since each method dereferences it without a null check. Only two results are
 * changed after the base call: oscillograms get their maximum value count set to the D8400 block
 * size, and signal source collections are made non-reloadable and may get a display name from the
 * tool's resources. No other state is kept, so calls may come in any order once BaseFactory is
 * set.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Resources = Lanrovel.Oscilloscope2.Tool.D8400.Resources;

namespace Lanrovel.Oscilloscope2.Tool.D8400.Model
{
	internal class ModelFactory : IModelFactory
	{
		#region Public Properties

		/// <summary>
		/// Settable after construction; nothing in this class assigns it.
		/// </summary>
		public IModelFactory BaseFactory { get; set; }

		#endregion

		#region Disable Functionality

		public IChannelCollection CreateChannelList(IEnumerable<IChannel> channels)
		{
			return BaseFactory.CreateChannelList(channels);
		}

		public IOscillogramList CreateOscillogramList()
		{
			return BaseFactory.CreateOscillogramList();
		}

		/// <summary>
		/// Arguments go to the base factory unchanged, and the limit is written afterwards, so it
		/// replaces whatever ValueCountMax the base factory set.
		/// </summary>
		public T CreateOscillogram<T>(params object[] a) where T : IOscillogram
		{
			// Basis-Oszillogramm erstellen
			T oscillogram = BaseFactory.CreateOscillogram<T>(a);

			// D8400-Blockgröße in "items" (= Werte in Oszillogramm pro Zeitpunkt), hier 2048
			oscillogram.ValueCountMax = 2048u;

			// Gebe ausgefülltes Oszillogramm aus
			return oscillogram;
		}

		public T CreateChannel<T>(params object[] a) where T : IChannel
		{
			return BaseFactory.CreateChannel<T>(a);
		}

		public T CreateTrigger<T>() where T : ITrigger
		{
			return BaseFactory.CreateTrigger<T>();
		}

		public T CreateAddress<T>(params object[] a) where T : IAddress
		{
			return BaseFactory.CreateAddress<T>(a);
		}

		/// <summary>
		/// Only a[0] is read here: for a = { "Foo", 3 }, DisplayName becomes the resource string
		/// stored under the key Foo, while a non-string or blank first argument leaves the base
		/// name in place.
		/// </summary>
		public T CreateSignalSourceCollection<T>(params object[] a) where T : ISignalSourceCollection
		{
			// get object from basic factory
			T signalSourceCollection = BaseFactory.CreateSignalSourceCollection<T>(a);

			// do not allow refreshing the address list
			signalSourceCollection.IsReloadable = false;

			// Both guards run after IsReloadable is cleared, so a null or empty argument array
			// still yields a non-reloadable collection with the base name, and a[0] is never read
			// out of range.
			if (a == null)
				return signalSourceCollection;

			if (a.Length == 0)
				return signalSourceCollection;

			// get the name
			var collectionName = a[0] as string;

			// do we really need to override the name?
			if (!String.IsNullOrWhiteSpace(collectionName))
				signalSourceCollection.DisplayName = Resources.ResourceManager.GetString(collectionName);

			// user interface object
			return signalSourceCollection;
		}

		public T CreateSignalSource<T>(params object[] a) where T : class, ISignalSource
		{
			return BaseFactory.CreateSignalSource<T>(a);
		}

		public ReadOnlyCollection<IOscillogramFileReader> GetOscillogramFileReaders(
			IToolBase toolBase)
		{
			return BaseFactory.GetOscillogramFileReaders(toolBase);
		}

		public IOscillogramFileWriter GetOscillogramFileWriter(IToolBase toolBase)
		{
			return BaseFactory.GetOscillogramFileWriter(toolBase);
		}

		public List<ISafetyFunction> GetSafetyValidationFunctions(IToolBase toolBase, 
			ISafetyParameterValueStorage parameterValueStorage, 
			ISafetyBinParameterValueStorage binParameterValueStorage)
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

		#endregion
	}
}
