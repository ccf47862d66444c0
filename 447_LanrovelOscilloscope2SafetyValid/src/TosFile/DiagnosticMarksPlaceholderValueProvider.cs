/*
 * Resolves two placeholders, dm_vis and dm_source, from the single parameter at address 10371/0.
 * Both helpers first confirm that the address was created and that the device has the parameter,
 * then read its numeric value from the storage. dm_vis turns that value into "true" or "false".
 * dm_source translates the raw integer into another code through a fixed table.
 */
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.SafetyValidation;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;

namespace Lanrovel.Oscilloscope2.SafetyValidation.TosFile
{
    internal class DiagnosticMarksPlaceholderValueProvider : PlaceholderValueProvider
    {
        internal DiagnosticMarksPlaceholderValueProvider(IToolBase toolBase, ISafetyParameterValueStorage safetyParameterValueStorage)
        {
            Toolbase = toolBase;
            SafetyParameterValueStorage = safetyParameterValueStorage;
        }

        internal override string GetResolvedValue(string placeholder)
        {
            // Unknown placeholders give an empty string, not an exception.
            switch (placeholder)
            {
                case "dm_vis": return this.GetDmVisValue();
                case "dm_source":
                    // The int result is formatted here, so a missing or unmapped parameter still
                    // produces the text "0".
                    return this.GetDmSourceValue().ToString();
                default:
                    return string.Empty;
            }
        }

        private int GetDmSourceValue()
        {
            var dmSourceValue = 0;
            var addressOfDm = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10371, 0 });
            if (addressOfDm == null) return dmSourceValue;
            if (Toolbase.DeviceFacade.DeviceAdapter.HasParameter(addressOfDm) == false) return dmSourceValue;
            var pv = SafetyParameterValueStorage.GetNumericValue(addressOfDm);
            if (pv == null) return dmSourceValue;

            var _pv = pv.Value.ToString();
            // The value is turned into text and parsed back as an int, so a value whose text does
            // not parse as an integer falls back to 0.
            if (int.TryParse(_pv, out var value) == false) return dmSourceValue;


            // Raw 0 and 1 both map to 0, and 2 to 4 each map to one less. 14 maps to 6 and 15 to
            // 7. Anything else, for example 9, gives 0.
            switch (value)
            {
                case 1:
                case 0:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 3;
                case 14:
                    return 6;
                case 15:
                    return 7;
                default:
                    return dmSourceValue;
            }
        }

        private string GetDmVisValue()
        {
            var marksVisibility = "false";
            var addressOfDm = Toolbase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { 10371, 0 });
            if (addressOfDm == null) return marksVisibility;
            if (Toolbase.DeviceFacade.DeviceAdapter.HasParameter(addressOfDm) == false) return marksVisibility;
            var pv = SafetyParameterValueStorage.GetNumericValue(addressOfDm);
            if (pv == null || pv.IsGreaterThan(0) == false) return marksVisibility;

            return "true";
        }
    }
}
