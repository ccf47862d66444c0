using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedInterface]
    public interface IDataType
    {
        /// <summary>
        /// Returns the platform specific code that correspond the according IEC data type.
        /// </summary>
        string GetCode(IConverterContext converterContext);

        /// <summary>
        /// Builds code that casts stObjectVariable to this data type.
        /// </summary>
        string GetObjectCast(IConverterContext converterContext, ITypeInformation typeInformation, string stObjectVariable);

        string GetObjectVariable(IConverterContext converterContext, string stVariable);
    }
}
