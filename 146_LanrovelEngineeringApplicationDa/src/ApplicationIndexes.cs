namespace Lanrovel.Engineering.ApplicationData.Contracts.Model
{
    using Lanrovel.Engineering.Compression.FileSystem.File;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Holds all types which are known in <see cref="IApplicationDataProvider"/> component.
    /// </summary>
    [Flags]
    public enum ApplicationIndexes : long
    {
        /// <summary>
        /// Each value is a single bit, so several types can be combined in one mask.
        /// GetKnownDataTypes walks these bits by position.
        /// </summary>
        None = 0x00,
        LflApplication = 0x01,
        BinProgram = 0x02,
        LC9Curve = 0x04,
        LC7Curve = 0x08,
        GdcParameter = 0x10,
        LdaArchive = 0x20,
        /// <summary>
        /// LdaXml has no extension in GetExtensionForIndex or GetKnownDataTypes, so it maps to an
        /// empty string and is left out of the known list.
        /// </summary>
        LdaXml = 0x40,
        IndexLanrovelEngineeringFiles = 0x80,
        IndexLanrovelBackupFiles = 0x100,
        IndexLanrovelGDC = 0x200,
        IndexLanrovelParameterSet = 0x400,
        IndexLanrovelParameterFile = 0x800,
        IndexLanrovelCompleteParameterFile = 0x1000,
        IndexLanrovelProgramBinFile = 0x2000,
        IndexLanrovelCurvesLocal = 0x4000,
        IndexLanrovelPlcCurves = 0x8000,
        RawDataAndWk5File = 0x10000,
        LcdaTXTDataFile = 0x20000,
        CurveData = 0x40000,
        ParameterData = 0x80000,
        ParameterSetData = 0x100000,
        ProgramFile = 0x200000,
        ProgramData = 0x400000,
        AifEkzAifBatch = 0x800000,
        DeviceEkz = 0x1000000,
        DeviceParameter = 0x2000000,
        DeviceGdc = 0x4000000,
        DeviceLxd = 0x8000000,
        DeviceBin = 0x10000000,
        DeviceBinExt = 0x20000000,
        DeviceLc9 = 0x40000000,
        LdaMotionFile = 0x80000000,
        DeviceDescription = 0x100000000,
        SafetyDataAndDeviceLogic = 0x200000000,
        OLD_ENCODER_MOTOR = 0x400000000,
        OLD_ENCODER_COM = 0x800000000,
        Module = 0x1000000000,
        LdaReplaceModule = 0x2000000000,
        LdaParameterGenerationNoMotion = 0x4000000000,
        LdaParameterGeneration = 0x8000000000,
        LdaLanrovelParameter = 0x10000000000,
        CompactProject = 0x20000000000,
        Cfc = 0x40000000000,
        BootData = 0x80000000000
    }

    /// <summary>
    /// This class is used to know how many Application Data type are supported.
    /// </summary>
    public class ApplicationDataType
    {
        /// <summary>
        /// The Name of the application.
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// The enum application index.
        /// </summary>
        public ApplicationIndexes Index
        {
            get; set;
        }

        /// <summary>
        /// The internal index of the application.
        /// </summary>
        public ApplicationIndexes InternalIndex
        {
            get; set;
        }

        /// <summary>
        /// The Extension of the application.
        /// </summary>
        public string Extension
        {
            get; set;
        }

        /// <summary>
        /// The number of types known/implemented.
        /// </summary>
        private const int NumberOfKnownTypes = 7;

        /// <summary>
        /// Share the Extension for the given index for all the files.
        /// </summary>
        /// <param name="applicationIndex">The given application data type.</param>
        /// <returns>the extension for the given index</returns>
        public static string GetExtensionForIndex(ApplicationIndexes applicationIndex)
        {
            if (ApplicationIndexes.LflApplication == applicationIndex)
            {
                return "lfl";
            }
            if (ApplicationIndexes.GdcParameter == applicationIndex)
            {
                return "gdc";
            }
            if (ApplicationIndexes.BinProgram == applicationIndex)
            {
                return "bin";
            }
            if (ApplicationIndexes.LC9Curve == applicationIndex)
            {
                return "lc9";
            }
            if (ApplicationIndexes.LC7Curve == applicationIndex)
            {
                return "lc7";
            }
            if (ApplicationIndexes.LdaArchive == applicationIndex)
            {
                return "lda";
            }
            return string.Empty;
        }

        /// <summary>
        /// Generates result list containig an instance of each known applicationIndex.
        /// </summary>
        public static ReadOnlyCollection<ApplicationExtension> GetKnownDataTypes
        {
            get
            {
                List<ApplicationExtension> listOfApplicationIndexState = new List<ApplicationExtension>();
                // The list order follows bit position, not the case order below. For example i = 4
                // gives 1 << 4 = 16 = GdcParameter, so the order is lfl, bin, lc9, lc7, gdc, lda.
                for (int i = 0; i < NumberOfKnownTypes; i++)
                {
                    ApplicationExtension applicationExtension = new ApplicationExtension() { Index = ApplicationIndexes.None, Extension = string.Empty };
                    // Extensions here are repeated from GetExtensionForIndex and must be kept in
                    // step with it.
                    switch (1 << i)
                    {
                        case (int)ApplicationIndexes.LflApplication:
                            applicationExtension.Index = ApplicationIndexes.LflApplication;
                            applicationExtension.Extension = "lfl";
                            break;
                        case (int)ApplicationIndexes.GdcParameter:
                            applicationExtension.Index = ApplicationIndexes.GdcParameter;
                            applicationExtension.Extension = "gdc";
                            break;
                        case (int)ApplicationIndexes.BinProgram:
                            applicationExtension.Index = ApplicationIndexes.BinProgram;
                            applicationExtension.Extension = "bin";
                            break;
                        case (int)ApplicationIndexes.LC9Curve:
                            applicationExtension.Index = ApplicationIndexes.LC9Curve;
                            applicationExtension.Extension = "lc9";
                            break;
                        case (int)ApplicationIndexes.LC7Curve:
                            applicationExtension.Index = ApplicationIndexes.LC7Curve;
                            applicationExtension.Extension = "lc7";
                            break;
                        case (int)ApplicationIndexes.LdaArchive:
                            applicationExtension.Index = ApplicationIndexes.LdaArchive;
                            applicationExtension.Extension = "lda";
                            break;
                    }

                    // Bits with no case, here only 0x40 (LdaXml), keep None and are skipped.
                    if (applicationExtension.Index != ApplicationIndexes.None)
                    {
                        listOfApplicationIndexState.Add(applicationExtension);
                    }
                }

                return new ReadOnlyCollection<ApplicationExtension>(listOfApplicationIndexState);
            }
        }

        /// <summary>
        /// Gets single value of a ApplicationDataIndex datas.
        /// </summary>
        /// <param name="appDataFile">ApplicationDataFile object.</param>
        /// <param name="appDataIndex">Application Data Index</param>
        /// <returns></returns>
        public static string GetSingleApplicationDataIndexValue(IApplicationDataFile appDataFile, ApplicationDataIndex appDataIndex)
        {
            // A null file or null FileInfo gives an empty string, the same result as a missing
            // index or a DataText that is empty.
            if (appDataFile != null && appDataFile.FileInfo != null)
            {
                // Returns the first entry whose DataIndex matches. Later duplicates are ignored.
                foreach (IApplicationFileDisplayData fileData in appDataFile.FileInfo)
                {
                    if (fileData.DataIndex == (int)appDataIndex)
                    {
                        return fileData.DataText;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the subtype of a lfl file based on it`s application data index.
        /// </summary>
        /// <param name="subType">the application archive sub type as string</param>
        /// <returns>the app type as <see cref="ApplicationArchiveSubType" /></returns>
        public static ApplicationArchiveSubType GetLflSubTypeFromApplicationDataIndexString(string subType)
        {
            // The match is exact and case sensitive, so the same identifier written in other
            // letter case gives Undefined. A null argument also falls to Undefined.
            switch (subType)
            {
                // These strings must stay identical to those in
                // GetApplicationDataIndexStringFromLflSubType so that conversion in both
                // directions round-trips.
                case "c4ef607b-ab64-4aeb-b4cf-98a094ed5ce2":
                    return ApplicationArchiveSubType.LflClassic;
                case "2fffc10a-452b-4c58-8fd0-36b2387a6abf":
                    return ApplicationArchiveSubType.LflIncludedFolders;
                case "9630D931-6A8D-483E-A2E5-20931A207D8A":
                    return ApplicationArchiveSubType.Lda;
                default:
                    return ApplicationArchiveSubType.Undefined;
            }
        }

        /// <summary>
        /// Returns the application data index based on the <see cref="ApplicationArchiveSubType" />.
        /// </summary>
        /// <param name="subType">the <see cref="ApplicationArchiveSubType" /> to be converted to the data index</param>
        /// <returns>the respective application data index for the given app type</returns>
        public static string GetApplicationDataIndexStringFromLflSubType(ApplicationArchiveSubType subType)
        {
            switch (subType)
            {
                case ApplicationArchiveSubType.LflClassic:
                    return "c4ef607b-ab64-4aeb-b4cf-98a094ed5ce2";
                case ApplicationArchiveSubType.LflIncludedFolders:
                    return "2fffc10a-452b-4c58-8fd0-36b2387a6abf";
                case ApplicationArchiveSubType.Lda:
                    return "9630D931-6A8D-483E-A2E5-20931A207D8A";
                default:
                    // Undefined, and any value outside the enum, yields an empty string. Passing
                    // that back through GetLflSubTypeFromApplicationDataIndexString gives
                    // Undefined.
                    return string.Empty;
            }
        }
    }
}
