using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using System.Collections;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Model
{
	/// <summary>
	/// Defines a factory interface used to create objects of the oscilloscope model.
	/// </summary>
	public interface IModelFactory
	{
		/// <summary>
		/// Gets or sets the base factory to build up a factory hierarchy.
		/// </summary>
		/// <value> The base factory. </value>
		IModelFactory BaseFactory
		{
			// Setting this builds a chain of factories. Avoid cycles, or lookups that delegate to
			// the base could loop.
			get; set;
		}

		/// <summary>
		/// Creates the channel list.
		/// </summary>
		/// <param name="channels">The channels.</param>
		/// <returns></returns>
		IChannelCollection CreateChannelList( IEnumerable<IChannel> channels );

		/// <summary>
		/// Creates the oscillogram list.
		/// </summary>
		/// <returns></returns>
		IOscillogramList CreateOscillogramList();

		/// <summary>
		/// Creates an oscillogram.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="args">The args.</param>
		/// <returns></returns>
		T CreateOscillogram<T>( params object[] args ) where T : IOscillogram;

		/// <summary>
		/// Creates a channel.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		/// <param name="args">The args.</param>
		T CreateChannel<T>( params object[] args ) where T : IChannel;

		/// <summary>
		/// Creates a trigger.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		T CreateTrigger<T>() where T : ITrigger;

		/// <summary>
		/// Creates a parameter.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		/// <param name="args">The args.</param>
		T CreateAddress<T>( params object[] args ) where T : IAddress;

		/// <summary>
		/// Creates a signal source collection.
		/// </summary>
		/// <typeparam name="T">The type.</typeparam>
		/// <param name="args">The args.</param>
		T CreateSignalSourceCollection<T>( params object[] args ) where T : ISignalSourceCollection;

		/// <summary>
		/// Creates a signalsource
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="args"></param>
		/// <returns></returns>
		T CreateSignalSource<T>( params object[] args ) where T : class, ISignalSource;

		/// <summary>
		/// Gets the oscillogram file readers.
		/// </summary>
		/// <returns></returns>
		ReadOnlyCollection<IOscillogramFileReader> GetOscillogramFileReaders( IToolBase toolBase );

		/// <summary>
		/// Gets the oscillogram file writer.
		/// </summary>
		/// <returns></returns>
		IOscillogramFileWriter GetOscillogramFileWriter( IToolBase toolBase );

		/// <summary>
		/// Gets the safety validation functions.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="parameterValueStorage">The parameter value storage.</param>
		/// <returns></returns>
		List<ISafetyFunction> GetSafetyValidationFunctions( IToolBase toolBase, ISafetyParameterValueStorage parameterValueStorage,
			ISafetyBinParameterValueStorage binParameterValueStorage );

		/// <summary>
		/// Creates the safety parameter value storage.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		ISafetyParameterValueStorage CreateSafetyParameterValueStorage( IToolBase toolBase, Hashtable data );

		/// <summary>
		/// Creates the safety parameter value storage.
		/// </summary>
		/// <param name="toolBase">To</param>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		ISafetyBinParameterValueStorage CreateSafetyBinParameterValueStorage( IToolBase toolBase, Hashtable data );

		/// <summary>
		/// Gets the default oscilloscope TOS file image (from embedded resources).
		/// </summary>
		/// <returns>
		/// The default oscilloscope TOS file image (from embedded resources).
		/// </returns>
		byte[] GetDefaultOscilloscopeTosFile();
	}
}
