/*
 * Maps the working-direction and track-mode enums to fixed localization key strings and back. It
 * also defines two event argument types that carry an extra payload alongside a property change or
 * a tappet/track field. Each converter's Parse is the exact inverse of its ToString, so any string
 * ToString produces parses back to the same member. Any other string or enum value throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.ComponentModel;
using Lanrovel.Motion.Gui.PropertyControl;

namespace Lanrovel.Motion.Gui.PropertyControl
{
    public static class WorkingDirectionValueConverter
    {
        /// <summary>
        /// Returns a key string, not display text. A value outside the three listed members, such
        /// as an integer cast to the enum, reaches the default branch and throws.
        /// </summary>
        public static string ToString(WorkingDirection val)
        {
            switch (val)
            {
                case WorkingDirection.Positive:
                    return "LocalizedStringKey_UsableAxesValueConverter_Positive";
                case WorkingDirection.Negative:
                    return "LocalizedStringKey_UsableAxesValueConverter_Negative";
                case WorkingDirection.Both:
                    return "LocalizedStringKey_UsableAxesValueConverter_Both";
                default:
                    throw new ArgumentOutOfRangeException("Unknown token");
            }
        }

        public static WorkingDirection Parse(string token)
        {
            // Matching is exact and case-sensitive, so only the strings ToString returns are
            // accepted. A null token falls to the default branch and throws.
            switch (token)
            {
                case "LocalizedStringKey_UsableAxesValueConverter_Negative":
                    return WorkingDirection.Negative;
                case "LocalizedStringKey_UsableAxesValueConverter_Positive":
                    return WorkingDirection.Positive;
                case "LocalizedStringKey_UsableAxesValueConverter_Both":
                    return WorkingDirection.Both;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected string token pattern");
            }
        }
    }

    public static class TrackModeConverter
    {
        /// <summary>
        /// Only Normal and OnBlockingDetection have keys; any other value throws.
        /// </summary>
        public static string ToString(TrackMode val)
        {
            switch (val)
            {
                case TrackMode.Normal:
                    return "LocalizedStringKey_TrackModeValueConverter_Normal";
                case TrackMode.OnBlockingDetection:
                    return "LocalizedStringKey_TrackModeValueConverter_OnBlockingDetection";
                default:
                    throw new ArgumentOutOfRangeException("Unknown token");
            }
        }

        public static TrackMode Parse(string token)
        {
            switch (token)
            {
                case "LocalizedStringKey_TrackModeValueConverter_Normal":
                    return TrackMode.Normal;
                case "LocalizedStringKey_TrackModeValueConverter_OnBlockingDetection":
                    return TrackMode.OnBlockingDetection;
                default:
                    throw new ArgumentOutOfRangeException("Unexpected string token pattern");
            }
        }
    }

    /*
    Possibility to receive custom property-changed events
    */
    public class CustomPropertyChangedEventArgs : PropertyChangedEventArgs
    {
        /// <summary>
        /// Carries the caller's own payload next to the property name, so a PropertyChanged handler
        /// can cast its args to this type to read it. The private setter fixes the payload at
        /// construction.
        /// </summary>
        public object EventArgs { get; private set; }

        public CustomPropertyChangedEventArgs(string propertyName, object eventArgs)
            : base(propertyName)
        {
            this.EventArgs = eventArgs;
        }
    }

    /// <summary>
    /// Contains the event regarding of selection of any track or tappet in PropertyViewControl
    /// </summary>
    public class TappetTrackPropertyEventArgs : EventArgs
    {
        /// <summary>
        /// Names the tappet or track field the event refers to, while Value carries the associated
        /// data untyped.
        /// </summary>
        public TappetTrackField Parameter { get; set; }

        public object Value { get; set; }

    }
}
