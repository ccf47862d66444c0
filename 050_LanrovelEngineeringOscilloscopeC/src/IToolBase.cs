using System;
using System.ComponentModel;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Presenter;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts.SafetyValidation;

namespace Lanrovel.Engineering.Oscilloscope.Contracts
{
	/// <summary>
	/// Defines most common operations of a tool.
	/// </summary>
	public interface IToolBase : INotifyPropertyChanged
	{
		/// <summary>
		///     Gets the object that is the tool's context.
		/// </summary>
		/// <value> The object that is the tool's context. </value>
		object ContextObject
		{
			// The type of this object depends on the host. Callers must cast to what their host
			// supplies.
			get;
		}

		/// <summary>
		/// Gets the oscilloscope control.
		/// </summary>
		/// <value>The oscilloscope control.</value>
		IOscilloscopeView OscilloscopeControl
		{
			get;
		}

		/// <summary>
		/// Gets the factory interface used to create oscilloscope model objects.
		/// </summary>
		/// <value>The model factory.</value>
		IModelFactory ModelFactory
		{
			get;
		}

		/// <summary>
		/// Gets the factory interface used to create oscilloscope presenter objects.
		/// </summary>
		/// <value>The presenter factory.</value>
		IPresenterFactory PresenterFactory
		{
			get;
		}

		/// <summary>
		/// Gets the factory interface used to create oscilloscope view user interface control objects.
		/// </summary>
		/// <value>The view factory.</value>
		IViewFactory ViewFactory
		{
			get;
		}

		/// <summary>
		/// Gets the frame adapter factory.
		/// </summary>
		/// <value>The frame adapter factory.</value>
		IAdapterFactory FrameAdapterFactory
		{
			get;
		}

		/// <summary>
		/// Gets the frame safety validation factory.
		/// </summary>
		/// <value>The frame safety validation factory.</value>
		ISafetyValidationFactory FrameSafetyValidationFactory
		{
			get;
		}

		/// <summary>
		/// Gets the device facade.
		/// </summary>
		/// <value>The device facade.</value>
		IDeviceFacade DeviceFacade
		{
			get;
		}

		/// <summary>
		///     Gets the collection of oscillograms.
		/// </summary>
		/// <value>
		///     The collection of oscillograms.
		/// </value>
		IOscillogramList Oscillograms
		{
			// This is the list that AutoScale, SetAllToZero and ImportOscillogramSettings are
			// expected to act on.
			get;
		}

		/// <summary>
		/// Gets the fitting number set.
		/// This means its minimum - value is less than or equal to the given number and
		/// its maximum - value is greater than or equal to the given number.
		/// </summary>
		/// <remarks>
		/// If the given number is NaN the value result is null. 
		/// If the given number is one of the infinities the result should be on of more general infinity set.
		/// </remarks>
		/// <param name="number">The number.</param>
		/// <returns>An <see cref="INumberSet"/> object or null.</returns>
		INumberSet GetFittingNumberSet( object number );

		/// <summary>
		/// Gets the number set for the given name.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Return the <see cref="INumberSet"/> for the given name.</returns>
		INumberSet GetNumberSet( string name );

		/// <summary>
		/// Creates the number for the fitting number set.
		/// </summary>
		/// <param name="number">The number.</param>
		/// <returns>An <see cref="INumber"/> object.</returns>
		INumber CreateNumber( object number );

		/// <summary>
		/// Creates the specified number.
		/// </summary>
		/// <param name="numberSetName">Name of the number set.</param>
		/// <param name="number">The number.</param>
		/// <returns></returns>
		INumber CreateNumber( string numberSetName, string number );

		/// <summary>
		/// Creates the specified number.
		/// </summary>
		/// <param name="numberSetName">Name of the number set.</param>
		/// <param name="number">The number.</param>
		/// <param name="formatProvider">The format provider.</param>
		/// <returns></returns>
		INumber CreateNumber( string numberSetName, string number, IFormatProvider formatProvider );

		/// <summary>
		/// Adds the specified number value.
		/// </summary>
		/// <param name="v">The number value.</param>
		void AddValue( INumber v );

		/// <summary>
		/// Auto scales the specified oscillogram.
		/// </summary>
		/// <param name="oscillogram">The oscillogram.</param>
		void AutoScale( IOscillogram oscillogram );

		/// <summary>
		/// Set all TOs to zero.
		/// </summary>
		/// <param name="oscillogram">The oscillogram.</param>
		void SetAllToZero( IOscillogram oscillogram );

		/// <summary>
		/// This applies the settings of an archived oscillogram to the current tool.
		/// </summary>
		void ImportOscillogramSettings( IArchivedOscillogram archivedOscillogram );

		/// <summary>
		/// Gets the displacer Y allowed values.
		/// </summary>
		/// <value> The displacer Y selection values. </value>
		List<INumber> DivYSelectionValues
		{
			// These are the allowed values a Y-division selection may take. Callers should pick
			// from this list rather than build their own values.
			get;
		}

		/// <summary>
		/// Link to IsManufacturerFunctionsModeActive property
		/// </summary>
		bool IsManufacturerViewModeActive
		{
			get;
			set;
		}
		/// <summary>
		/// Link to the IsOscillogramAutoLoadActive property
		/// </summary>
		bool IsOscillogramAutoLoadActive
		{
			get;
			set;
		}
		/// <summary>
		/// Link to the IsAutoStartRecordingActive property
		/// </summary>
		bool IsAutoStartRecordingActive
		{
			get;
			set;
		}
		/// <summary>
		/// Link to the IsSymbolicResolvingPreferred property
		/// </summary>
		bool IsSymbolicResolvingPreferred
		{
			// This is read-only through this interface; the underlying option is changed
			// elsewhere.
			get;			
		}
		/// <summary>
		/// Link to the IsBitFieldParameterActive property
		/// </summary>
		bool IsBitFieldParameterActive
		{
			get;
		}

		/// <summary>
		/// This is settable from outside, so code that reacts to GUI state should read it each time
		/// rather than cache it.
		/// </summary>
		bool IsGuiActive
		{
			get; set;
		}

		/// <summary>
		/// Link to the IsSteppedCurveDrawStyleOnlyActive property
		/// </summary>
		bool IsSteppedCurveDrawStyleOnlyActive
		{
			get;
		}

		/// <summary>
		/// Link to the target platform's name (-visibility)
		/// </summary>
		string TargetPlatformName
		{
			get;
		}

		/// <summary>
		/// This and the two flags after it are independent booleans. Nothing here forces
		/// Configuration and Recording to be exclusive.
		/// </summary>
		bool IsSafetyValidationActive
		{
			get; set;
		}
		bool IsSafetyCheckConfiguration
		{
			get; set;
		}
		bool IsSafetyCheckRecording
		{
			get; set;
		}

		/// <summary>
		/// Cleanups this instance.
		/// </summary>
		void Cleanup();
	}
}
