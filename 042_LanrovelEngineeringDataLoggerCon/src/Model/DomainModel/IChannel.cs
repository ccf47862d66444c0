/*
 * Contract for one recorded channel: the variable it shows, visibility, colour, inversion, its
 * curve points and a modified copy, and Y scaling. Scaling is set in internal form and read back
 * in user form as well. Curve values are read by point index, and two events carry
 * PropertyChangedEventArgs for user limit and cursor value changes.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using Lanrovel.Engineering.DataLogger.Contracts.Session;

namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public interface IChannel
    {
        event EventHandler<PropertyChangedEventArgs> UserLimitsChanged;
        event EventHandler<PropertyChangedEventArgs> CursorValuesChanged;
        short ChannelNumber { get; }
        IVariable Variable { get; }
        bool Visible { get; set; }
        bool HasCurvePoints { get; }
        CurvePoints CurvePointCollection { get; set; }
        CurvePoints ModifiedCurvePointCollection { get; set; }
        Color CurveColor { get; set; }
        bool CurveInverse { get; set; }
        /// <summary>
        /// Division and offset are settable only in internal form, and their user forms are
        /// read-only, so scaling changes go through these setters or the slider methods.
        /// </summary>
        double DivYInternValue { get; set; }
        double DivYUserValue { get; }
        double YScalePosition { get; set; }
        double UserDecimalPosition { get; }
        double OffsetYInternValue { get; set; }
        double OffsetYUserValue { get; }
        double OffsetYUserScaled { get; }
        int MaximumDivYSliderIndex { get; }
        int ActualDivYSliderIndex { get; }

        ReadOnlyCollection<double> PossibleDivYSliderValues { get; }

        /// <summary>
        /// Items come back as Object, so callers must cast each value to the numeric type they
        /// expect.
        /// </summary>
        ReadOnlyCollection<Object> GetOriginalCurveYValues { get; }
        /// <summary>
        /// Nullable, so an unset line or ruler reads as null rather than zero, the same form
        /// SetCursorValues takes.
        /// </summary>
        double? LineValue { get; }
        double? RulerValue { get; }
        DeviceStatus Error { get; set; }
        /// <summary>
        /// Nullable and settable, so an unset range end is null, not 0.
        /// </summary>
        double? ActualRangeMin { get; set; }
        double? ActualRangeMax { get; set; }
        double GetOriginalCurveYValue(int index);
        double GetCurveXValueByIndex(int index);
        bool GetCurveValueOkByIndex(int index);
        double GetUserCurveYValueByIndex(int index);
        /// <summary>
        /// Takes a slider index as int and returns a bool, while SetDivYSliderUserValue takes a
        /// double value and returns nothing.
        /// </summary>
        bool SetDivYSliderInternValue(int index);
        void VariableUserLimitsChanged();
        void SetDivYSliderUserValue(double sliderValue);
        ReadOnlyCollection<Object> SortedGetOriginalCurveYValues { get; }
        void SetCursorValues(double? lineValue, double? rulerValue);
    }
}
