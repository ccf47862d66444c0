/*
 * Builds the fixed list of SmartMotor parameters for one ParameterSet and fills a set with default
 * values. CreateSmartMotorParameters pairs each ParameterId with its data type, byte length, unit,
 * category, sort position and a freshly created option. The ListOption helpers supply
 * value-to-text choices, and the error list comes from resource strings cached in a static
 * dictionary on first use. SetDefaultValues assigns through each parameter's Value setter, so the
 * set must already expose these parameters and every literal must have the exact parameter type.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Lanrovel.SmartMotor.Model.ParameterOptions;
using Lanrovel.SmartMotor.Properties;

namespace Lanrovel.SmartMotor.Model
{
    public static class ParameterFactory
    {
        /// <summary>
        /// Maps error code to text; filled on the first GetErrorList call, shared by all later
        /// calls and never cleared.
        /// </summary>
        private static Dictionary<uint, string> errors;

        /// <summary>
        /// Returns a new list on each call, with new Parameter and option objects bound to
        /// parameterSet.
        /// </summary>
        public static IList<Parameter> CreateSmartMotorParameters(ParameterSet parameterSet)
        {
            // List order is not display order; SortIndex gives that. For example,
            // DevicesMechanicallyCoupled sits near the end here but has 211, between
            // ImaxInMotorMode 210 and SettingOfMotorOverload 212. Each numeric DataLength equals
            // the byte size of its TypeCode (Byte 1, Int16 and UInt16 2, UInt32 4), matching what
            // GetValueBytes produces. Each string DataLength equals the length passed to its
            // StringOption. Every entry gets its own option instance because the Parameter
            // constructor sets option.Parameter, so an instance shared by two entries would point
            // at the last one only.
            return new List<Parameter>
            {
                new Parameter(
                    parameterSet, ParameterId.ParameterSetName, TypeCode.String, 16, string.Empty, ParameterCategory.Info, 100,
                    new StringOption(16)),

                new Parameter(
                    parameterSet, ParameterId.Speed1, TypeCode.Int16, 2, "r/min", ParameterCategory.Settings, 200,
                    new SpeedOption(plusValues: true)),

                new Parameter(
                    parameterSet, ParameterId.Speed2, TypeCode.Int16, 2, "r/min", ParameterCategory.Settings, 201,
                    new SpeedOption(plusValues: true)),

                new Parameter(
                    parameterSet, ParameterId.Speed3, TypeCode.Int16, 2, "r/min", ParameterCategory.Settings, 202,
                    new SpeedOption(plusValues: true)),

                new Parameter(
                    parameterSet, ParameterId.Speed4, TypeCode.Int16, 2, "r/min", ParameterCategory.Settings, 203,
                    new SpeedOption(plusValues: true)),

                new Parameter(
                    parameterSet, ParameterId.Speed5, TypeCode.Int16, 2, "r/min", ParameterCategory.Settings, 204,
                    new SpeedOption(plusValues: true)),

                new Parameter(
                    parameterSet, ParameterId.AccelerationTime, TypeCode.UInt32, 4, "s", ParameterCategory.Settings, 205,
                    new RampOption(TypeCode.UInt32, 0, 20000, 1000, 1, true)),

                new Parameter(
                    parameterSet, ParameterId.DecelerationTime, TypeCode.UInt32, 4, "s", ParameterCategory.Settings, 206,
                    new RampOption(TypeCode.UInt32, 0, 20000, 1000, 1, false)),

                new Parameter(
                    parameterSet, ParameterId.MotorControlEco, TypeCode.Byte, 1, string.Empty, ParameterCategory.Settings, 207,
                    GetMotorControlEcoList()),

                new Parameter(
                    parameterSet, ParameterId.VminBoost, TypeCode.UInt16, 2, "%", ParameterCategory.Expert, 208,
                    new RangeOption(TypeCode.UInt16, 0, 1000, 10, 1)),

                new Parameter(
                    parameterSet, ParameterId.SwitchingFrequency, TypeCode.Byte, 1, string.Empty, ParameterCategory.Internal, 209,
                    GetSwitchingFrequencyList()),

                new Parameter(
                    parameterSet, ParameterId.ImaxInMotorMode, TypeCode.UInt16, 2, "A", ParameterCategory.Expert, 210,
                    new ImaxOption(TypeCode.UInt16, 0, 1320, 100, 2)),

                new Parameter(
                    parameterSet, ParameterId.SettingOfMotorOverload, TypeCode.Int16, 2, "%", ParameterCategory.Expert, 212,
                    new RangeOption(TypeCode.Int16, 0, 25000, 100, 2)),

                new Parameter(
                    parameterSet, ParameterId.InitialValueMotorOverload, TypeCode.UInt16, 2, "%", ParameterCategory.Expert, 213,
                    new RangeOption(TypeCode.UInt16, 0, 10000, 100, 2)),

                new Parameter(
                    parameterSet, ParameterId.ThresholdMotorBrake, TypeCode.Int16, 2, "r/min", ParameterCategory.Expert, 214,
                    new SpeedOption(false, (short)0, (short)4999)),

                new Parameter(
                    parameterSet, ParameterId.ValueBrakeResistor, TypeCode.UInt16, 2, "Ω", ParameterCategory.Expert, 215,
                    new RangeOption(TypeCode.UInt16, 1500, 5000, 10, 1)),

                new Parameter(
                    parameterSet, ParameterId.RatedPowerBrakeResistor, TypeCode.UInt16, 2, "W", ParameterCategory.Expert, 216,
                    new RangeOption(TypeCode.UInt16, 10, 65534, 1, 0)),

                new Parameter(
                    parameterSet, ParameterId.HeatCapacityBrakeResistor, TypeCode.UInt16, 2, "kWs", ParameterCategory.Expert, 217,
                    new RangeOption(TypeCode.UInt16, 0, 65534, 10, 1)),

                new Parameter(
                    parameterSet, ParameterId.ReductionBrakeChopperThreshold, TypeCode.Byte, 1, "V", ParameterCategory.Expert, 218,
                    new RangeOption(TypeCode.Byte, 0, 150, 1, 0)),

                new Parameter(
                    parameterSet, ParameterId.OscillationDampingInfluence, TypeCode.UInt16, 2, "%", ParameterCategory.Expert, 219,
                    new RangeOption(TypeCode.UInt16, 0, 25000, 100, 2)),

                new Parameter(
                    parameterSet, ParameterId.FilterTimeOscillationDamping, TypeCode.Byte, 1, "ms", ParameterCategory.Expert, 220,
                    new RangeOption(TypeCode.Byte, 2, 250, 1, 0)),

                new Parameter(
                    parameterSet, ParameterId.Pin, TypeCode.UInt16, 2, string.Empty, ParameterCategory.Internal, 400,
                    new PinOption()),

                new Parameter(
                    parameterSet, ParameterId.NewPin, TypeCode.UInt16, 2, string.Empty, ParameterCategory.Internal, 401,
                    new PinOption()),

                new Parameter(
                    parameterSet, ParameterId.Error1, TypeCode.UInt32, 4, string.Empty, ParameterCategory.History, 300,
                    GetErrorList()),

                new Parameter(
                    parameterSet, ParameterId.Error2, TypeCode.UInt32, 4, string.Empty, ParameterCategory.History, 301,
                    GetErrorList()),

                new Parameter(
                    parameterSet, ParameterId.Error3, TypeCode.UInt32, 4, string.Empty, ParameterCategory.History, 302,
                    GetErrorList()),

                new Parameter(
                    parameterSet, ParameterId.Error4, TypeCode.UInt32, 4, string.Empty, ParameterCategory.History, 303,
                    GetErrorList()),

                new Parameter(
                    parameterSet, ParameterId.ElapsedHourMeter, TypeCode.UInt32, 4, "h", ParameterCategory.History, 306,
                    new RangeOption(TypeCode.UInt32, 0, 2147482800, 3600, 0)),

                new Parameter(
                    parameterSet, ParameterId.PowerOnTimeMeter, TypeCode.UInt32, 4, "h", ParameterCategory.History, 307,
                    new RangeOption(TypeCode.UInt32, 0, 2147482800, 3600, 0)),

                new Parameter(
                    parameterSet, ParameterId.MaterialNumber, TypeCode.UInt32, 4, string.Empty, ParameterCategory.Info, 101,
                    new RawOption()),

                new Parameter(
                    parameterSet, ParameterId.DeviceType, TypeCode.String, 20, string.Empty, ParameterCategory.Internal, 102,
                    new StringOption(20)),

                new Parameter(
                    parameterSet, ParameterId.FirmwareVersion, TypeCode.String, 16, string.Empty, ParameterCategory.Info, 103,
                    new StringOption(16)),

                new Parameter(
                    parameterSet, ParameterId.HardwareVersion, TypeCode.String, 16, string.Empty, ParameterCategory.Info, 104,
                    new StringOption(16)),

                new Parameter(
                    parameterSet, ParameterId.Motor, TypeCode.String, 16, string.Empty, ParameterCategory.Info, 105,
                    new StringOption(16)),

                new Parameter(
                    parameterSet, ParameterId.Gearbox, TypeCode.String, 20, string.Empty, ParameterCategory.Info, 106,
                    new StringOption(20)),

                new Parameter(
                    parameterSet, ParameterId.GearRatio, TypeCode.UInt32, 4, string.Empty, ParameterCategory.Info, 107,
                    new RangeOption(TypeCode.UInt32, uint.MinValue, uint.MaxValue, 1000.0, 3)),

                new Parameter(
                    parameterSet, ParameterId.Brake, TypeCode.String, 16, string.Empty, ParameterCategory.Info, 108,
                    new StringOption(16)),

                new Parameter(
                    parameterSet, ParameterId.SerialNumber, TypeCode.String, 24, string.Empty, ParameterCategory.Info, 109,
                    new StringOption(24)),

                new Parameter(
                    parameterSet, ParameterId.MaxForImaxInMotorMode, TypeCode.UInt16, 2, "A", ParameterCategory.Internal, 110,
                    new RangeOption(TypeCode.UInt16, 0, 10000, 100, 2)),

                new Parameter(
                    parameterSet, ParameterId.Rotation, TypeCode.Byte, 1, string.Empty, ParameterCategory.Internal, 111,
                    new RawOption()),

                new Parameter(
                    parameterSet, ParameterId.BrResistor, TypeCode.Byte, 1, string.Empty, ParameterCategory.Info, 112,
                    GetBrResistorList()),

                new Parameter(
                    parameterSet, ParameterId.DevicesMechanicallyCoupled, TypeCode.Byte, 1, string.Empty, ParameterCategory.Expert, 211,
                    GetDevicesMechanicallyCoupledList()),

                new Parameter(
                    parameterSet, ParameterId.MaximumDeviceUtilisation, TypeCode.Byte, 1, "%", ParameterCategory.History, 304,
                    new RangeOption(TypeCode.Byte, 0, 250, 1, 0)),

                new Parameter(
                    parameterSet, ParameterId.MaximumBrUtilisation, TypeCode.Byte, 1, "%", ParameterCategory.History, 305,
                    new RangeOption(TypeCode.Byte, 0, 250, 1, 0)),
            };
        }

        /// <summary>
        /// Offers two choices, byte codes 4 and 11, with texts from ParameterStrings; the codes are
        /// boxed as byte to match the Byte data type of MotorControlEco.
        /// </summary>
        private static ListOption GetMotorControlEcoList()
        {
            var options = new ListOption();
            options.AddValueText((byte)4, ParameterStrings.Value_MotorControlEco_4);
            options.AddValueText((byte)11, ParameterStrings.Value_MotorControlEco_11);
            return options;
        }

        /// <summary>
        /// Three byte choices for SwitchingFrequency: 2, 6 and 7.
        /// </summary>
        private static ListOption GetSwitchingFrequencyList()
        {
            var options = new ListOption();
            options.AddValueText((byte)2, ParameterStrings.Value_SwitchingFrequency_2);
            options.AddValueText((byte)6, ParameterStrings.Value_SwitchingFrequency_6);
            options.AddValueText((byte)7, ParameterStrings.Value_SwitchingFrequency_7);
            return options;
        }

        /// <summary>
        /// Two byte choices for BrResistor: 66 and 88.
        /// </summary>
        private static ListOption GetBrResistorList()
        {
            var options = new ListOption();
            options.AddValueText((byte)66, ParameterStrings.Value_BrResistor_66);
            options.AddValueText((byte)88, ParameterStrings.Value_BrResistor_88);
            return options;
        }

        /// <summary>
        /// Declared to return the base type ParameterOption but builds a ListOption like the other
        /// helpers, with choices 24 and 77.
        /// </summary>
        private static ParameterOption GetDevicesMechanicallyCoupledList()
        {
            var options = new ListOption();
            options.AddValueText((byte)24, ParameterStrings.Value_DevicesCoupled_24);
            options.AddValueText((byte)77, ParameterStrings.Value_DevicesCoupled_77);
            return options;
        }

        /// <summary>
        /// Each call returns a new ListOption, so the four error history parameters get separate
        /// instances filled from the same cached entries.
        /// </summary>
        private static ListOption GetErrorList()
        {
            // The first call probes ParameterStrings for every key from Error_0 to Error_11999 and
            // keeps only codes that have a string, so later calls skip those 12000 lookups.
            if (errors == null)
            {
                errors = new Dictionary<uint, string>();

                for (uint i = 0; i < 12000; i++)
                {
                    string txt = ParameterStrings.ResourceManager.GetString("Error_" + i.ToString());
                    if (txt != null)
                    {
                        errors.Add(i, txt);
                    }
                }
            }

            var options = new ListOption();
            foreach (KeyValuePair<uint, string> kvp in errors)
            {
                // Keys are uint to match the UInt32 type of the Error parameters.
                options.AddValueText(kvp.Key, kvp.Value);
            }

            return options;
        }

        /// <summary>
        /// Every assignment goes through the Value setter, so each one raises ValueChanged, marks
        /// the set unsaved and clears that parameter's invalid flag. A literal of the wrong type,
        /// such as an int for an Int16 parameter, throws InvalidOperationException. Parameters not
        /// assigned here, such as the error history and device info, keep whatever value they had.
        /// </summary>
        public static void SetDefaultValues(ParameterSet parameterSet)
        {
            // Defaults for all types except SmartMotorType.MSEMAxx_080_42. For that type they
            // become 1320 and 25, so ImaxInMotorMode and MaxForImaxInMotorMode start at 1320
            // instead of 560.
            ushort imax = 560;
            ushort vminBoost = 30;
            if (parameterSet.SmartMotorType == SmartMotorType.MSEMAxx_080_42)
            {
                imax = 1320;
                vminBoost = 25;
            }

            // An empty name fits the 16-byte String parameter and encodes to sixteen zero bytes.
            parameterSet.ParameterSetName.Value = string.Empty;
            // The cast to short is needed because the Speed parameters are Int16; a bare 15000 is
            // an int and would fail the type check.
            parameterSet.Speed1.Value = (short)15000;
            parameterSet.Speed2.Value = (short)15000;
            parameterSet.Speed3.Value = (short)15000;
            parameterSet.Speed4.Value = (short)5000;
            parameterSet.Speed5.Value = (short)26000;
            // The u suffix makes these uint, matching the UInt32 ramp parameters.
            parameterSet.AccelerationTime.Value = 1000u;
            parameterSet.DecelerationTime.Value = 1000u;
            // 4 here and 2 for SwitchingFrequency are codes offered by their ListOption helpers.
            parameterSet.MotorControlEco.Value = (byte)4;
            // vminBoost is already a ushort, matching the UInt16 VminBoost parameter.
            parameterSet.VminBoost.Value = vminBoost;
            parameterSet.SwitchingFrequency.Value = (byte)2;
            // imax is written to both ImaxInMotorMode and MaxForImaxInMotorMode, so the two start
            // equal.
            parameterSet.ImaxInMotorMode.Value = (ushort)imax;
            parameterSet.SettingOfMotorOverload.Value = (short)10000;
            parameterSet.InitialValueMotorOverload.Value = (ushort)5000;
            parameterSet.ThresholdMotorBrake.Value = (short)1000;
            parameterSet.ValueBrakeResistor.Value = (ushort)1500;
            parameterSet.RatedPowerBrakeResistor.Value = (ushort)10;
            parameterSet.HeatCapacityBrakeResistor.Value = (ushort)6;
            parameterSet.ReductionBrakeChopperThreshold.Value = (byte)0;
            parameterSet.OscillationDampingInfluence.Value = (ushort)500;
            parameterSet.FilterTimeOscillationDamping.Value = (byte)50;
            parameterSet.MaxForImaxInMotorMode.Value = (ushort)imax;
            parameterSet.Pin.Value = (ushort)0;
            parameterSet.NewPin.Value = (ushort)0;
            // 24 is one of the two codes offered by GetDevicesMechanicallyCoupledList.
            parameterSet.DevicesMechanicallyCoupled.Value = (byte)24;
        }
    }
}
