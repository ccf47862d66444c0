using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// Each member is a distinct bit, so flags combine with bitwise OR and are tested with HasFlag
    /// or a mask.
    /// </summary>
    [Flags]
    public enum ConversionFlags : long
    {
        [ReleasedEnumMember] None = 0,
        [ReleasedEnumMember] CreateTestCode = 1,
        [ReleasedEnumMember] Obfuscate = 2,
        [ReleasedEnumMember] DeleteSourceFilesAfterCompilation = 4,
        [ReleasedEnumMember] OriginalIdentifiersAsComments = 8,
        [ReleasedEnumMember] GenerateObjectFactory = 16,
        [ReleasedEnumMember] CompileAlways = 32,
        [ReleasedEnumMember] GenerateComments = 64,
        [ReleasedEnumMember] GenerateAssemblyAccess = 256,
        [ReleasedEnumMember] GenerateDebugCode = 512,
        [ReleasedEnumMember] GenerateAdditionalDefines = 1024,
        [ReleasedEnumMember] GenerateEnumValueLookup = 2048,
        [ReleasedEnumMember] SuppressCSharpWarnings = 4096,
        [ReleasedEnumMember] CollectPublicElementInterface = 8192,
        [ReleasedEnumMember] GenerateExtension = 16384,
    }
}
