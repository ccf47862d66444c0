/*
 * Wraps product info hub entries and their operating points in types that can also hold selection
 * state for a motor search. The ExtendedProductInfoHubEntry constructor takes the entry's fields,
 * then wraps each entry in OperatingPointList as an ExtendedOperatingPoint. Each wrapped point
 * starts with an empty list of matching description index entries and no selected entry.
 * SearchMotorWithEdsProgress holds only a status value that is fixed when it is built.
 */
using System.Collections.Generic;
using Lanrovel.Engineering.Encoder.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.ParameterDialogs.Devicei900.Basic.Motor
{
    internal class SearchMotorWithEdsProgress
    {
        internal SearchMotorWithEdsStatus SearchMotorWithEdsStatus { get; private set; }
        internal SearchMotorWithEdsProgress(SearchMotorWithEdsStatus searchMotorWithEdsStatus)
        {
            SearchMotorWithEdsStatus = searchMotorWithEdsStatus;
        }
    }
    internal class ExtendedOperatingPoint : OperatingPoint
    {
        /// <summary>
        /// Starts empty for each instance, so callers can add matches at once without a null check.
        /// </summary>
        internal List<IMotorDescriptionIndexEntry> MatchingDescriptionIndexEntries = new List<IMotorDescriptionIndexEntry>();

        internal ExtendedOperatingPoint(OperatingPoint operatingPoint)
        {
            Voltage = operatingPoint.Voltage;
            Frequency = operatingPoint.Frequency;
            CircuitConfiguration = operatingPoint.CircuitConfiguration;
            C86 = operatingPoint.C86;
        }

        /// <summary>
        /// Stays null until a caller assigns one of the matches.
        /// </summary>
        internal IMotorDescriptionIndexEntry SelectedMotorDescriptionIndexEntry { get; set; }
    }

    internal class ExtendedProductInfoHubEntry : ProductInfoHubEntry
    {
        internal List<ExtendedOperatingPoint> ExtendedOperatingPointList { get; set; }

        internal ExtendedProductInfoHubEntry(ProductInfoHubEntry productInfoHubEntry)
        {
            MaterialNumber = productInfoHubEntry.MaterialNumber;
            MotorType = productInfoHubEntry.MotorType;
            ExtendedOperatingPointList = new List<ExtendedOperatingPoint>();
            // The wrapped points keep the source list's order, and a null OperatingPointList
            // throws here.
            foreach (var operatingPoint in productInfoHubEntry.OperatingPointList)
            {
                ExtendedOperatingPointList.Add(new ExtendedOperatingPoint(operatingPoint));
            }
            ThermalSensor = productInfoHubEntry.ThermalSensor;
            FeedbackType = productInfoHubEntry.FeedbackType;
            GearboxType = productInfoHubEntry.GearboxType;
            GearboxRatio = productInfoHubEntry.GearboxRatio;
            GearboxRatioNumerator = productInfoHubEntry.GearboxRatioNumerator;
            GearboxRatioDenominator = productInfoHubEntry.GearboxRatioDenominator;
        }

        /// <summary>
        /// Null after construction until a caller picks a point.
        /// </summary>
        internal ExtendedOperatingPoint SelectedOperatingPoint { get; set; }
    }
}
