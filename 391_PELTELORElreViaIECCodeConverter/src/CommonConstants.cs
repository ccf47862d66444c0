/*
 * Shared constants: -1 as the invalid signature id, a reserved implicit return-value name, and a
 * call suffix text.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedClass]
    public sealed class CommonConstants
    {
        public const int INVALID_SIGNATURE_ID = -1;
        public const string IMPLICT_RETURN_VALUE = "__retVal";
        public const string STRING_GETSTRING_METHOD = ".GetString()";
    }
}
