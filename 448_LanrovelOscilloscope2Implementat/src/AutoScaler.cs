/*
 * Fits the vertical scale of an oscillogram's channels to their recorded data. It either spreads
 * the curves into stacked bands or gives each one a fixed five-division span at position zero.
 * Both public entry points run one private routine. That routine filters the channels, then for
 * each channel finds the sample range, applies the source's scaling and inversion, picks a
 * division size from the tool base's selection list, and writes Offset, Div and Position back onto
 * the channel. The band layout depends on how many channels qualify. The tool base given to the
 * constructor supplies numbers, the division list and error reporting until CleanUp releases it.
 */
using System;
using System.Collections.Generic;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;

namespace Lanrovel.Oscilloscope2.Implementations.View
{
    internal class AutoScaler : IAutoScaler
    {
        #region Methods

        /// <summary>
        /// The tool base is stored as given and used later for number creation, the division list
        /// and error display.
        /// </summary>
        public AutoScaler(IToolBase toolBase)
        {
            ToolBase = toolBase;
        }

        /// <summary>
        /// Uses a fixed span of five divisions per channel and puts every valid channel at position
        /// zero instead of stacking them.
        /// </summary>
        public void SetAllToZero(IOscillogram oscillogram)
        {
            AutoScale(oscillogram, true);
        }

        /// <summary>
        /// Stacks the valid channels into separate bands whose height depends on how many channels
        /// there are.
        /// </summary>
        public void AutoScale(IOscillogram oscillogram)
        {
            AutoScale(oscillogram, false);
        }

        #endregion

        #region Methods: Auto-scaling

        /// <summary>
        /// Channels are changed in place one after another, so if an exception stops the loop,
        /// channels already handled keep their new Offset, Div and Position while the rest keep
        /// their old ones; the error is reported quietly and not rethrown.
        /// </summary>
        private void AutoScale(IOscillogram oscillogram, bool setToZeroLevel)
        {
            try
            {
                List<IChannel> validChannels = FindValidChannels(oscillogram);
                // One-based index of the current channel, used to pick its band in
                // CalculateCurveYPosition.
                int channelCounter = 1;
                foreach (IChannel channel in validChannels)
                {
                    int factor = channel.IsInverted ? -1 : 1;
                    // Five divisions when zeroing, otherwise the band height for the channel
                    // count, e.g. 8 for one channel, 4 for two, 0.5 for nine or more.
                    double curveDivCount = setToZeroLevel ? 5 : CalculateCurveYDivCount(validChannels.Count);
                    // The [0] reads cannot run past the end because FindValidChannels drops empty
                    // channels. This one is seeded with the set's maximum and replaced whenever it
                    // is greater than a sample, so it ends as the smallest non-lost sample;
                    // theLowestValue is seeded the opposite way and ends as the largest.
                    INumber theHighestValue = channel.RecordedValues[0].Value.NumberSet.MaxValue;
                    INumber theLowestValue = channel.RecordedValues[0].Value.NumberSet.MinValue;

                    // Find highest and lowest value
                    if (channel.RecordedValues[0].Value.NumberSet.IsBool)
                    {
                        // Analog signals can't occur in boolean channels and if the peaks in the channel are not assigned
                        // the value 0x00 but e.g. 0x80 a very small auto scale will occur here.
                        theHighestValue = channel.RecordedValues[0].Value.NumberSet.MinValue; // soll 0
                        // Boolean channels are not scanned: the pair is seeded with the set's
                        // minimum and maximum, so the range covers the whole boolean set.
                        theLowestValue = channel.RecordedValues[0].Value.NumberSet.MaxValue; // soll 1
                    }
                    else
                    {
                        // If every sample is a lost frame, the seeds stay as they are, so up gets
                        // the set's maximum and low its minimum and the height comes out negative;
                        // Math.Abs in the division step still sees the full span.
                        foreach (IRecordedValue value in channel.RecordedValues)
                        {
                            // Lost samples are not taken into account 
                            if ((RecordedValueQuality)value.Quality != RecordedValueQuality.LostFrame)
                            {
                                if (theHighestValue.IsGreaterThan(value.Value))
                                {
                                    theHighestValue = value.Value;
                                }

                                if (theLowestValue.IsLessThan(value.Value))
                                {
                                    theLowestValue = value.Value;
                                }
                            }
                        }
                    }

                    // Handle up scaled switch
                    INumber up;
                    INumber low;
                    // User scaling is tested first, so a source offering both interfaces is
                    // converted with its user scale; with neither, the raw values are used.
                    if (channel.SignalSource is IUserScalable userScaledChannelSgnalSource)
                    {
                        up = userScaledChannelSgnalSource.Scale(theHighestValue);
                        low = userScaledChannelSgnalSource.Scale(theLowestValue);
                    }
                    else if (channel.SignalSource is IScaled upscaledSignal)
                    {
                        up = upscaledSignal.Scale(theHighestValue);
                        low = upscaledSignal.Scale(theLowestValue);
                    }
                    else
                    {
                        up = theHighestValue;
                        low = theLowestValue;
                    }

                    // Invert switch
                    if (factor < 0)
                    {
                        // Multiplying by -1 reverses which end is smaller, so the two are also
                        // swapped to keep up at or below low; e.g. up 2 and low 5 become up -5 and
                        // low -2, still 3 apart.
                        INumber temp = low;
                        low = up.Mul(factor);
                        up = temp.Mul(factor);
                    }

                    // Calculate values
                    double height = (channel.SignalSource is IUserScalable scaledChannelSignalSource)
                        && channel.RecordedValues[0].Value.NumberSet.IsBool
                        ? scaledChannelSignalSource.UpperLimit.ToDouble() -
                          scaledChannelSignalSource.LowerLimit.ToDouble()
                        : (low.ToDouble() - up.ToDouble());

                    // Div falls back to 1.0 when no entry in the selection list is larger than the
                    // span needed per division.
                    INumber newDiv = ToolBase.CreateNumber(1.0);
                    // The offset is reset to the source's zero, so earlier offsets do not shift
                    // the newly placed curve.
                    channel.Offset = channel.SignalSource.NumberSet
                        .CreateNumber(NumberSymbol.Zero); // Set default value

                    // Set new Div and then optimize it
                    double height_divs = Math.Abs(height / curveDivCount);
                    // height is low minus up, the sample span, except for a boolean channel with
                    // user scaling, where it is the scaler's upper minus lower limit. Dividing by
                    // the band's divisions gives the smallest acceptable Div, and the loop takes
                    // the first list entry larger than that; e.g. a span of 3 over 8 divisions
                    // needs more than 0.375 per division.
                    foreach (INumber newDivTmp in ToolBase.DivYSelectionValues)
                    {
                        if (!newDivTmp.IsLessOrEqualThan(height_divs))
                        {
                            newDiv = newDivTmp;
                            break;
                        }
                    }

                    channel.Div = newDiv;

                    if (setToZeroLevel)
                    {
                        channel.Position = ToolBase.CreateNumber(0.0);
                    }
                    else
                    {
                        // Divisions the curve leaves unused in its band, split evenly above and
                        // below; e.g. 8 divisions, span 3 and Div 0.5 use 6, leaving 1 on each
                        // side.
                        double emptyHeight = (curveDivCount - ((low.Sub(up).Div(channel.Div)).ToDouble())) /
                                             2.0;

                        // Set Position
                        double newPosition = CalculateCurveYPosition(channelCounter, validChannels.Count) -
                                             (curveDivCount / 2.0) + emptyHeight - (up.ToDouble() / channel.Div.ToDouble());
                        // Band centre minus half the band gives the band's lower edge, the margin
                        // lifts the curve off it, and subtracting up/Div moves the smallest value
                        // onto that spot; with one channel, up 2 and the numbers above this is 0 -
                        // 4 + 1 - 4 = -7.
                        channel.Position = ToolBase.CreateNumber(newPosition);
                    }

                    channelCounter++;
                }
            }
            catch (Exception ex)
            {
                ToolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter()
                    .ShowQuietError(ViewResources.ErrorAutoScalingFailed, ex);
            }
        }

        /// <summary>
        /// Only channels that are auto-scaled, visible, have a signal source and hold at least one
        /// recorded value take part; this list's count also sets the band layout, so hidden or
        /// empty channels reserve no space.
        /// </summary>
        private static List<IChannel> FindValidChannels(IOscillogram oscillogram)
        {
            List<IChannel> validChannels = new List<IChannel>();
            foreach (IChannel channel in oscillogram.Channels)
            {
                if (channel.IsAutoScaled && channel.SignalSource != null && channel.RecordedValues.Count != 0
                    && channel.IsVisible)
                {
                    validChannels.Add(channel);
                }
            }

            return validChannels;
        }

        /// <summary>
        /// Returns the centre of band channelNumber, counted from 1, going downward from the top;
        /// e.g. two channels give 2 and -2, three give 3, 0 and -3. Beyond eight channels the
        /// centres are 10/channelCount apart, starting one step below 5.
        /// </summary>
        private static double CalculateCurveYPosition(int channelNumber, int channelCount)
        {
            switch (channelCount)
            {
                case 1:
                    return 0;
                case 2:
                    return 6-4*channelNumber;
                case 3:
                    return 6-3*channelNumber;
                case 4: 
                    return 5-2*channelNumber;
                case 5:
                    return 6-2*channelNumber;
                case 6:
                    return 4-channelNumber;
                case 7:
                    return 4-channelNumber;
                case 8:
                    return 4-channelNumber;
                default:
                    return 5-10.0/channelCount * channelNumber;
            }
        }

        /// <summary>
        /// Divisions each curve gets for a given number of bands, used as curveDivCount; more than
        /// eight channels get half a division each.
        /// </summary>
        private static double CalculateCurveYDivCount(int channelCount)
        {
            switch (channelCount)
            {
                case 1:
                    return 8;
                case 2:
                    return 4;
                case 3:
                    return 3;
                case 4:
                    return 2;
                case 5:
                    return 2;
                case 6:
                    return 1;
                case 7:
                    return 1;
                case 8:
                    return 1;
                default:
                    return 0.5;
            }
        }

        #endregion

        /// <summary>
        /// Releases the tool base; every auto-scale path reads it, so the instance is not meant to
        /// be used after this.
        /// </summary>
        public void CleanUp()
        {
            ToolBase = null;
        }

        #region Properties

        private IToolBase ToolBase { get; set; }

        #endregion
    }
}
