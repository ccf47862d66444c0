/*
 * Offers the same services as ISliceEditorHost, except that the write methods take an
 * IGridValueProvider2, which is bound to a DataGridViewCell. Values, names, enumerations and
 * ranges are still exchanged as strings keyed by parameter id, and the range query reports through
 * its return value whether a range exists.
 */
using System.Windows.Forms;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules
{
    internal interface ISliceEditorHost2
    {
        void WriteParameterValue(GridValueProvider.IGridValueProvider2 gridValueProvider, ParameterValue newValue);
        void WriteParameterValues(GridValueProvider.IGridValueProvider2 gridValueProvider, ParameterValue[] newValues);
        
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
