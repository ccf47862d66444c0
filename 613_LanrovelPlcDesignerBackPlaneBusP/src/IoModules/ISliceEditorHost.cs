/*
 * Services that a grid value provider calls on its editor. They write one or several parameter
 * values on behalf of an IGridValueProvider and read values, visible names, enumeration lists,
 * enumeration value and text mappings, base types and range limits, all as strings keyed by
 * parameter id. The providers treat a null enumeration list as "not an enumeration" and a false
 * range result as "no range editor".
 */
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    internal interface ISliceEditorHost
    {
        void WriteParameterValue(GridValueProvider.IGridValueProvider gridValueProvider, ParameterValue newValue);
        void WriteParameterValues(GridValueProvider.IGridValueProvider gridValueProvider, ParameterValue[] newValues);
        
        ErrorProvider ErrorProvider { get; }

        string GetParameterValue(long parameterId);
        string GetParameterVisibleName(long parameterId);
        string[] GetParameterEnumerations(long parameterdD);
        string GetEnumerationValue(long parameterId, string enumElementName);
        string GetEnumerationText(long parameterId, string enumValue);
        string GetBaseTypeOfParameter(long parameterId);
        bool GetParameterRangeTypeValues(long parameterId, out string baseType, out string minValue, out string maxValue);
    }
}
