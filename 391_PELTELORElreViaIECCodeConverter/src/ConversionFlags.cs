/*
 * Bit flags selecting conversion options, stored in a 64-bit value so that bits from 32 upward can
 * be used; callers combine members with | and test single bits, for instance through
 * IConverterContext.HasFlag.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// With [Flags], ToString on a combination lists each set name, so CreateTestCode |
    /// GenerateComments (1 + 64 = 65) prints "CreateTestCode, GenerateComments".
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
        /// <summary>
        /// Bit 7 (value 128) is left unassigned, so 256 directly follows 64.
        /// </summary>
        [ReleasedEnumMember] GenerateAssemblyAccess = 256,
        [ReleasedEnumMember] GenerateDebugCode = 512,
        [ReleasedEnumMember] GenerateAdditionalDefines = 1024,
        [ReleasedEnumMember] GenerateEnumValueLookup = 2048,
        [ReleasedEnumMember] SuppressCSharpWarnings = 4096,
        [ReleasedEnumMember] CollectPublicElementInterface = 8192,
        [ReleasedEnumMember] GenerateExtension = 16384,
        // The flags the visual element repository's code converter (665) sets: each its own bit.
        ActivateComments = 1L << 32,
        BreakAfterEachSTInstruction = 1L << 33,
        EncloseSTImplementationLinesInAPersistentSection = 1L << 34,
        FlagArchive = 1L << 35,
        FlagClearRuntimeFiles = 1L << 36,
        FlagForVisuCodeGeneration = 1L << 37,
        FlagForVisuExtensionCodeGeneration = 1L << 38,
        FlagNoSourceFile = 1L << 39,
        FlagOverwriteAcceptedResults = 1L << 40,
        FlagRecompile = 1L << 41,
        FlagTextualOptOff = 1L << 42,
        FlagUseFBDLibraries = 1L << 43,
        FlagUseVirtualDevice = 1L << 44,
        GenerateLibraryMode = 1L << 45,
        GenerateStandardIncludes = 1L << 46,
        GenerateVersionInfo = 1L << 47,
        LogInterfaceConversion = 1L << 48,
        ScreenSharingPaint = 1L << 49,
        VC_GenerateFactoriesAccess = 1L << 50,
        VC_GenerateGlobalInstance = 1L << 51,
        VC_GeneratePaintResult = 1L << 52,
    }
}
