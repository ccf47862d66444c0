#region Using Directives

using System;
using Lanrovel.Motion.Gui.GraphControl.Implementation;

#endregion
namespace  Lanrovel.Motion.Gui.GraphControl.Contracts
{
	/// <summary>
	/// Declares methods, events properties and properties of a
	/// <see cref="GraphControl"/> scale.
	/// </summary>
	public interface IScale
	{
		/// <summary>
		/// Type of the scale.
		/// </summary>
		ScaleType ScaleType { get; }
		/// <summary>
		/// Actual value of the scale at the minimum pixel.
		/// </summary>
		float ActualRangeMin { get;}

		/// <summary>
		/// Actual value of the scale at the maximum pixel.
		/// </summary>
		float ActualRangeMax { get; set; }

		/// <summary>
		/// Resolution of the scale at the minimum pixel.
		/// </summary>
		float MinResolution { get;}

		/// <summary>
		/// Resolution of the scale at the maximum pixel.
		/// </summary>
		float MaxResolution { get;}

		/// <summary>
		/// Distance applied when selecting a similar object
		/// </summary>
		float SelectionDistance { get; }
		/// <summary>
		/// Event to notify listeners that the <see cref="ActualRangeMin"/>
		/// or <see cref="ActualRangeMax"/> or <see cref="MinResolution"/> or
		/// <see cref="MaxResolution"/> changed.
		/// </summary>
		event EventHandler<ActualRangeChangedEventArgs> ActualRangeChanged;

		/// <summary>
		/// Event to notify listeners that the <see cref="MinResolution"/> changed.
		/// </summary>
		event EventHandler<ResolutionChangedEventArgs> MinResolutionChanged;

		/// <summary>
		/// Event to notify listeners that the <see cref="MaxResolution"/> changed.
		/// </summary>
		event EventHandler<ResolutionChangedEventArgs> MaxResolutionChanged;

		/// <summary>
		/// Event to notify listeners that the <see cref="ActualRangeMin"/>
		/// or <see cref="ActualRangeMax"/> or <see cref="MinResolution"/> or
		/// <see cref="MaxResolution"/> changed.
		/// </summary>
		event EventHandler<RangeChangedEventArgs> RangeChanged;

		/// <summary>
		/// Returns corresponding approximate actual value for the specified coordinate value.
		/// </summary>
		/// <param name="scaleNumber">Scale number associated with the specified coordinate value.</param>
		/// <param name="actualValue">Coodinate value to be approximated.</param>
		/// <param name="minResolution">Minimum resolution to be used for approximation,</param>
		/// <returns>Approximated actual value.</returns>
		float GetApproximateCoordinateValue(byte scaleNumber, float actualValue, float minResolution);

		/// <summary>
		/// Returns corresponding approximate actual value for the specified coordinate value,
		/// using <see cref="IScale.MinResolution"/> value.
		/// </summary>
		/// <param name="scaleNumber">Scale number associated with the specified coordinate value.</param>
		/// <param name="actualValue">Coodinate value to be approximated.</param>
		/// <returns>Approximated actual value.</returns>
		float GetApproximateCoordinateValue(byte scaleNumber, float actualValue);


		/// <summary>
		/// Style of scale based on scale type.
		/// </summary>
		ScaleStyles ScaleStyles { get; set; }

		/// <summary>
		/// Determines whether scale should use its own calculations
		/// for actual range and minimum resolution. But, constraints
		/// still apply, i.e., Scale will not change actual range > 
		/// type limit and MinResolution > native bit, etc.
		/// <remarks>
		/// NativeTransform.Scale class implements this behavior.
		/// </remarks>
		/// </summary>
		bool OverrideCalculations { get; set; }

		/// <summary>
		/// Default Value 3
		/// </summary>
		int DataTypePrecisionLimit { get; set; }
		/// <summary>
		/// Name of the scale.
		/// </summary>
		string ScaleName { get; set; }

		/// <summary>
		/// Property for Unit of the scale.
		/// </summary>
		string ScaleUnit { get; set; }

		/// <summary>
		/// Property for Mulitplier of the Scale
		/// </summary>
		string ScaleMultiplier { get; set; }


		/// <summary>
		/// Enables or Disables the Engineering values on the scales.
		/// </summary>
		/// <param name="scaleNumber">Scale Number to be changed</param>
		/// <param name="status">Enable/Disable status</param>
		void SetScaleEngineeringUnit(int scaleNumber, bool status);

		/// <summary>
		/// Changes the current scale of this scale.
		/// Changes will be reflected to <see cref="ActualRangeMin"/>,
		/// <see cref="ActualRangeMax"/>, <see cref="MinResolution"/> and <see cref="MaxResolution"/>
		/// properties.
		/// </summary>
		/// <param name="scaleNumber">Number of the scale that should be set.</param>
		void GoToScale(byte scaleNumber);

		/// <summary>
		/// Returns corresponding value in actual units of the specified paper pixel value.
		/// </summary>
		/// <param name="pixel">Paper pixel value.</param>
		/// <param name="actualMin">Actual value at the minimum pixel.</param>
		/// <param name="actualMax">Actual value at the maximum pixel.</param>
		/// <returns>Value in actual units.</returns>
		float GetPixelToUnit(float pixel, float actualMin, float actualMax);

		/// <summary>
		/// Determines to display Scale Text if true
		/// </summary>
		bool ShowScaleText { get; set; }

		/// <summary>
		/// Width of the scale.
		/// </summary>
		int Width { get; set; }
		/// <summary>
		/// Height of the scale.
		/// </summary>
		int Height { get; set; }

		/// <summary>
		/// Represents the Rounding  Factor of Scale in Engineering Units.
		/// </summary>
		string UserPrecision { get; set; }

		/// <summary>
		/// Represents the currently selected scale.
		/// </summary>
		byte SelectedScale { get; }

		/// <summary>
		/// Enables or disables KeepCurrentRanges which will not allow the NativeTransforms and
		/// Contacts to make any calls to the change scale or GoToScale methods.
		/// </summary>
		bool CanMove { get; set; }

		/// <summary>
		/// Indicates whether this GraphControl shows time-based curve or position-based curve.
		/// </summary>
		bool TimeBased { get; set; }

		/// <summary>
		/// Gets or sets the reference velocity.
		/// </summary>
		double ReferenceVelocity { get; set; }
	}
}
