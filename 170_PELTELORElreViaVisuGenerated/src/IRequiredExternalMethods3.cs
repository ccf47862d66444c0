using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.IECCodeConverter;

using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>
    /// IRequiredExternalMethods extender with printf function
    /// </summary>
    [ReleasedInterface]
    [RegisterIdentifiers(
    registerIdentifiersOrdinal: RegisterIdentifiersOrdinal.VisuGenerated_IRequiredExternalMethods3)]
    public interface IRequiredExternalMethods3 : IRequiredExternalMethods2 
    {
        /// <summary>
        /// Gets formated text as a result of the <see cref="Printf" /> function. 
        /// </summary>
        /// <param name="pResult">The result of formatting.</param>
        /// <param name="pFormat">The format specification.</param>
        /// <param name="pValue">The value to be formatted.</param>
        /// <param name="lTypeClass">The type of input value.</param>
        /// <returns><c>true</c> if formatting was successful, otherwise <c>false</c>.</returns>
        bool Printf(char[] pResult, char[] pFormat, object pValue, long lTypeClass);
    }
}
