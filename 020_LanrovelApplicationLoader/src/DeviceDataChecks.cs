using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationData.Contracts;
using Lanrovel.Engineering.ApplicationData.Contracts.Model;
using Lanrovel.Engineering.ApplicationData.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.FunctionExtensions;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Model;
using Lanrovel.Engineering.LorlatixFilesTransfer.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterSetTransfer.Contracts.Services;
using Lanrovel.Engineering.ProgramBinFileTransfer.Contracts.Services;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;


namespace Lanrovel.ApplicationLoader
{
    /// <summary>
    /// checks if a specific data is valid for the selected device
    /// </summary>
    internal static class DeviceDataChecks
    {
        /// <summary>
        /// get the application data component that is used to check the communication type in differentiate method.
        /// </summary>
        /// <param name="device">the slected device</param>
        /// <param name="applicationData">all applicaitondata in the device and project</param>
        /// <returns>NonBusServerCommunication</returns>
        public static NonBusServerCommunication GetDownloadCommunicationType(IDevice device, IApplicationDataSet applicationData)
        {
            if ((applicationData == null) || (applicationData.Content.Count == 0))
            {
                return NonBusServerCommunication.PreferCommunicationSetting;
            }

            foreach (IApplicationDataFile applicationDataFile in applicationData.Content)
            {
                if (applicationDataFile != null)
                {
                    ApplicationIndexes dataTypeIndex = applicationDataFile.DataType.InternalIndex;

                    // download relevant data exists?
                    if ((dataTypeIndex == ApplicationIndexes.IndexLanrovelEngineeringFiles) || (dataTypeIndex == ApplicationIndexes.IndexLanrovelBackupFiles))
                    {
                        var testService = SystemManager.GetService<ILorlatixProjectFilesDownload>();

                        if (testService != null)
                        {
                            try
                            {
                                if (testService.HasLorlatixProjectFilesDownload(device))
                                {
                                    return testService.NonBusServerCommunicationType(device);
                                }
                            }
                            catch (ArgumentNullException)
                            {
                                return NonBusServerCommunication.PreferCommunicationSetting;
                            }
                        }
                    }
                }
            }

            return NonBusServerCommunication.PreferCommunicationSetting;
        }

        /// <summary>
        /// determines if the selected device supports the current data
        /// </summary>
        /// <param name="currentDevice">selected device</param>
        /// <param name="applicationData">Data to check</param>
        /// <returns>int.Zero if check was successfull otherwise error code</returns>
        public static IResult<int> CheckIfDeviceSupportsDownload(IDevice currentDevice, IApplicationDataSet applicationData)
        {
            if (SystemManager.IsInitialized == false)
            {
                return new Result<int>(1, false);
            }

            if ((applicationData == null) || (applicationData.Content.Count == 0))
            {
                return new Result<int>(1, false);
            }

            bool curveOnlyEnabled = CheckCurveDataWithoutBinData(applicationData.Content);

            string[] errorParas = new string[2] { currentDevice.DisplayName, GetCurrentApplicationData(applicationData) };

            foreach (IApplicationDataFile applicationDataFile in applicationData.Content)
            {
                Lanrovel.Engineering.IReadOnlyCollection<Lanrovel.Engineering.Compression.FileSystem.File.AbstractFile> appFiles = applicationDataFile.ApplicationDataAbstractFiles;
                if (appFiles == null)
                {
                    return new Result<int>(0, errorParas);
                }

                // First check for different application data identifiers (not single indexes)
                ApplicationIndexes dataTypeIndex = applicationDataFile.DataType.InternalIndex;
                switch (dataTypeIndex)
                {
                    case ApplicationIndexes.IndexLanrovelEngineeringFiles:
                    case ApplicationIndexes.IndexLanrovelBackupFiles:
                        ILorlatixProjectFilesDownload testService = SystemManager.GetService<ILorlatixProjectFilesDownload>();
                        if (testService != null)
                        {
                            try
                            {
                                if (!testService.HasLorlatixProjectFilesDownload(currentDevice))
                                {
                                    return new Result<int>(0, errorParas);
                                }
                            }
                            catch (ArgumentNullException)
                            {
                                return new Result<int>(0, errorParas);
                            }
                        }

                        break;

                    case ApplicationIndexes.IndexLanrovelGDC:
                    case ApplicationIndexes.IndexLanrovelParameterSet:
                        var testFctPLC = SystemManager.GetService<ICompleteParameterSetDownload>();

                        switch (applicationDataFile.DataType.Index)
                        {
                            case ApplicationIndexes.IndexLanrovelParameterFile:

                                if (testFctPLC != null)
                                {
                                    if (testFctPLC.HasParameterSetDownload(currentDevice) == false)
                                    {
                                        // extend the output parameter with a value, so we know which data cannot be transmited
                                        if (errorParas[1].Contains("application"))
                                        {
                                            return new Result<int>(7, errorParas); // parameters depend on application
                                        }

                                        return new Result<int>(0, errorParas);
                                    }
                                }

                                break;

                            case ApplicationIndexes.IndexLanrovelGDC:
                                var gdcData = applicationDataFile as IApplicationDataFileGdc;
                                if (gdcData != null)
                                {
                                    switch (gdcData.Source)
                                    {
                                        case GdcDataSource.IEC_GDC:
                                            var lpgFct = SystemManager.GetService<IParameterSetDownload>();
                                            if (lpgFct != null)
                                            {
                                                if (lpgFct.HasParameterSetDownload(currentDevice) == false)
                                                {
                                                    if (errorParas[1].Contains("application"))
                                                    {
                                                        return new Result<int>(7, errorParas); // parameters depend on application
                                                    }

                                                    return new Result<int>(0, errorParas);                                                }
                                            }

                                            break;
                                        case GdcDataSource.PLC_GDC:
                                            if (testFctPLC != null)
                                            {
                                                if (testFctPLC.HasParameterSetDownload(currentDevice) == false)
                                                {
                                                    if (errorParas[1].Contains("application"))
                                                    {
                                                        return new Result<int>(7, errorParas); // parameters depend on application
                                                    }

                                                    return new Result<int>(0, errorParas);                                                }
                                            }

                                            break;
                                        case GdcDataSource.GdcFile:
                                            if (errorParas[1].Contains("application"))
                                            {
                                                return new Result<int>(7, errorParas); // parameters depend on application
                                            }

                                            return new Result<int>(0, errorParas);                                        }
                                }

                                break;

                            case ApplicationIndexes.IndexLanrovelCompleteParameterFile:
                                if (testFctPLC != null)
                                {
                                    var lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();
                                    var lxd = lxdDescriptionManager.GetLxd(currentDevice);
                                    var softwareIdent = lxd.Identity.LanrovelSoftwareIdentification.EncodedType;

                                    // Check if the data that should be loaded to the device is inverter IOFW5 data. If not check for the complete param file. Inverter data does not have complete param files, only regular parameter files. They are cloned back from the inverter only.
                                    if (string.IsNullOrEmpty(softwareIdent) || !softwareIdent.StartsWith("IOFW5", StringComparison.OrdinalIgnoreCase))
                                    {
                                        if (testFctPLC.HasParameterSetDownload(currentDevice) == false)
                                        {
                                            // extend the output parameter with a value, so we know which data cannot be transmited
                                            if (errorParas[1].Contains("application"))
                                            {
                                                return new Result<int>(7, errorParas); // parameters depend on application
                                            }

                                            return new Result<int>(0, errorParas);                                        }
                                    }
                                }

                                break;
                            default:
                                return new Result<int>(0, errorParas);
                        }

                        break;
                    case ApplicationIndexes.IndexLanrovelProgramBinFile:
                        var testFctBINFile = SystemManager.GetService<IProgramBinFileDownload>();

                        if (testFctBINFile != null)
                        {
                            if (testFctBINFile.HasProgramBinFileDownload(currentDevice) == false)
                            {
                                return new Result<int>(0, errorParas);
                            }
                        }

                        break;
                    case ApplicationIndexes.IndexLanrovelCurvesLocal:
                        if (curveOnlyEnabled)
                        {
                            testFctBINFile = SystemManager.GetService<IProgramBinFileDownload>();

                            if (testFctBINFile != null)
                            {
                                if (testFctBINFile.HasProgramBinFileDownload(currentDevice) == false)
                                {
                                    return new Result<int>(0, errorParas);
                                }

                                if (testFctBINFile.HasCurveDataSupport(currentDevice) == false)
                                {
                                    return new Result<int>(0, errorParas);
                                }

                                if (testFctBINFile.HasSecondFlash(currentDevice) == false)
                                {
                                    return new Result<int>(1000, errorParas);
                                }
                            }
                        }

                        break;
                    case ApplicationIndexes.IndexLanrovelPlcCurves:
                        var testFctCurvePLC = SystemManager.GetService<Lanrovel.Engineering.CurveLC7FileTransfer.Contracts.Services.ICurveLC7FileDownload>();

                        if (testFctCurvePLC != null)
                        {
                            if (testFctCurvePLC.HasCurveLC7FileDownload(currentDevice) == false)
                            {
                                return new Result<int>(0, errorParas);
                            }
                        }

                        break;
                    default:
                        return new Result<int>(1, false);
                }
            }

            return new Result<int>(0, null);
        }

        /// <summary>
        /// Check if there are only curve files present in the application data without appropriate bin files.
        /// If so and only if so the result is true.
        /// </summary>
        /// <param name="content">Application file collection</param>
        /// <returns>Curve files present without data files</returns>
        public static bool CheckCurveDataWithoutBinData(IEnumerable<IApplicationDataFile> content)
        {
            bool binFilesPresent = false;
            bool curveFilesPresent = false;

            // check if there are curves enabled
            foreach (IApplicationDataFile appFile in content)
            {
                switch (appFile.DataType.Index)
                {
                    case ApplicationIndexes.IndexLanrovelProgramBinFile:
                        binFilesPresent = true;

                        break;
                    case ApplicationIndexes.IndexLanrovelCurvesLocal:
                        curveFilesPresent = true;

                        break;
                }
            }

            return curveFilesPresent && !binFilesPresent;
        }

        /// <summary>
        /// Checks the application data for download operation
        /// </summary>
        /// <param name="currentDevice">Selected device</param>
        /// <param name="currentData">selected data</param>
        /// <returns>State object</returns>
        public static IEnumerable<IResult<int>> CheckIfDataIsValidForDevice(IDevice currentDevice, IApplicationDataSet currentData)
        {
            var applicationDataProvider = SystemManager.GetService<IApplicationDataProvider>();
            if (applicationDataProvider != null)
            {
                return applicationDataProvider.CheckDataDeviceCombination(currentDevice, currentData);
            }

            return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(1, false) });
        }

        /// <summary>
        /// Checks the current device to be compatible with the selected application data sets
        /// </summary>
        /// <param name="device">Selected device</param>
        /// <returns>True - if succeeded otherwise false</returns>
        public static bool CheckDescription(IDevice device)
        {
            IDescriptionManager deviceManager = SystemManager.GetService<IDescriptionManager>();
            IConnectionManager connManager = SystemManager.GetService<IConnectionManager>();
            var applicationManager = SystemManager.GetService<IApplicationManager>();

            if ((deviceManager == null) || (connManager == null) || (applicationManager == null))
            {
                return false;
            }

            Version currentOnlineSoftwareVersion = null;
            var ident = connManager.GetIdentificationResult(device);
            if (ident != null)
            {
               currentOnlineSoftwareVersion = ident.OnlineSoftwareVersion;
            }

            Version currentDescriptionSoftwareVersion = null;

            var devDesc = deviceManager.GetDescription(device);
            if (devDesc != null)
            {
                currentDescriptionSoftwareVersion = devDesc.Identity.Version;
            }

            // if they have different major numbers we should be able to detect that here
            if ((currentOnlineSoftwareVersion != null) && (currentDescriptionSoftwareVersion != null) && (currentOnlineSoftwareVersion.Major != currentDescriptionSoftwareVersion.Major))
            {
                return false;
            }

            if (ident != null)
            {
                foreach (IDeviceModuleIdentificationResult deviceModule in ident.IdentifiedDeviceModules)
                {
                    if (deviceModule.SelectedDescription == null)
                    {
                        return false;
                    }
                }
            }

            if (applicationManager.ApplicationSupportedBy(device))
            {
                // we could not detect application details
                if (applicationManager.GetApplication(device) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// check if device is locked. it is assumed that lock action will not be undertaken for a longer time period
        /// </summary>
        /// <param name="currentDevice">device object</param>
        /// <returns>true if locked</returns>
        internal static bool CheckDeviceLock(IDevice currentDevice)
        {
            var functionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<ILockApplicationFilesTransferExtension>(currentDevice);
            if (functionStrategy == null)
            {
                return false;
            }

            if (functionStrategy.HasLock == false)
            {
                return false;
            }

            return functionStrategy.LockActive;
        }

        /// <summary>
        /// Checks if the online software version is compatible with all application data versions to get loaded. In the error case false is returned.
        /// </summary>
        /// <param name="device">Selected device</param>
        /// <param name="currentData">Application data sets</param>
        /// <returns>True - if succeeded otherwise false</returns>
        public static IEnumerable<IResult<int>> CheckOnlineVersionAgainstDataVersion(IDevice device, IApplicationDataSet currentData)
        {
            List<IResult<int>> result = new List<IResult<int>>();
            string[] errorParas = new string[2] { "unknown", "unknown" };

            IDescriptionManager deviceManager = SystemManager.GetService<IDescriptionManager>();
            IConnectionManager connManager = SystemManager.GetService<IConnectionManager>();
            var applicationManager = SystemManager.GetService<IApplicationManager>();

            if ((deviceManager == null) || (connManager == null) || (applicationManager == null))
            {
                result.Add(new Result<int>(1, errorParas));
                return new ReadOnlyCollection<IResult<int>>(result);
            }

            // error occurred, so we cannot determine the online software version
            Version currentOnlineSoftwareVersion = null;
            var ident = connManager.GetIdentificationResult(device);
            if (ident != null)
            {
                currentOnlineSoftwareVersion = ident.OnlineSoftwareVersion;
            }

            // This means we could not identify the current inverter type which is mandatory:
            if (null == currentOnlineSoftwareVersion)
            {
                result.Add(new Result<int>(1, errorParas));
                return new ReadOnlyCollection<IResult<int>>(result);
            }

            foreach (IApplicationDataFile appfile in currentData.Content)
            {
                if (ApplicationIndexes.IndexLanrovelEngineeringFiles == appfile.DataType.Index)
                {
                    string appDataSetVersionRange = ApplicationDataType.GetSingleApplicationDataIndexValue(appfile, ApplicationDataIndex.RangeOfApplicationSetVersions);
                    if (!string.IsNullOrEmpty(appDataSetVersionRange))
                    {
                        ApplicationArchiveSubType archiveSubType = ApplicationDataType.GetLflSubTypeFromApplicationDataIndexString(appDataSetVersionRange);
                        // one complete setdataset
                        if (ApplicationArchiveSubType.DeviceDataset == archiveSubType)
                        {
                            string potentialLoadableResource = appfile.GetDataText(ApplicationDataIndex.ResourceVersion);
                            if (!string.IsNullOrEmpty(potentialLoadableResource))
                            {
                                List<int> cloneDataRangeMin = new List<int>();
                                foreach (string versionPart in potentialLoadableResource.Split('.'))
                                {
                                    try
                                    {
                                        cloneDataRangeMin.Add(Convert.ToInt32(versionPart, CultureInfo.InvariantCulture));
                                    }
                                    catch (FormatException)
                                    {
                                        errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                        result.Add(new Result<int>(1, errorParas));
                                        return new ReadOnlyCollection<IResult<int>>(result);
                                    }
                                }

                                try
                                {
                                    if ((currentOnlineSoftwareVersion.Major != cloneDataRangeMin[0]) ||
                                        (currentOnlineSoftwareVersion.Minor != cloneDataRangeMin[1]))
                                    {
                                        if (currentOnlineSoftwareVersion.Major < cloneDataRangeMin[0])
                                        {
                                            errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                            errorParas[1] = potentialLoadableResource;
                                            result.Add(new Result<int>(1, errorParas));
                                            return new ReadOnlyCollection<IResult<int>>(result);
                                        }

                                        if ((currentOnlineSoftwareVersion.Major == cloneDataRangeMin[0]) &&
                                            (currentOnlineSoftwareVersion.Minor < cloneDataRangeMin[1]))
                                        {
                                            errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                            errorParas[1] = potentialLoadableResource;
                                            result.Add(new Result<int>(1, errorParas));
                                            return new ReadOnlyCollection<IResult<int>>(result);
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                    errorParas[1] = potentialLoadableResource;
                                    result.Add(new Result<int>(1, errorParas));
                                    return new ReadOnlyCollection<IResult<int>>(result);
                                }

                                var appDataProv = SystemManager.GetService<IApplicationDataProvider>();

                                if (appDataProv == null)
                                {
                                    errorParas[0] = string.Empty;
                                    errorParas[1] = string.Empty;
                                    result.Add(new Result<int>(8, errorParas));
                                    return new ReadOnlyCollection<IResult<int>>(result);
                                }

                                var compatibleValiesList = appDataProv.GetCompatibleValues(CompatibleValue.ParameterFile, device, appfile);

                                if ((compatibleValiesList != null) && (compatibleValiesList.Count > 0))
                                {
                                    string potentialLoadableResource1 = string.Empty;
                                    foreach (string temp in compatibleValiesList)
                                    {
                                        potentialLoadableResource1 += temp;
                                        potentialLoadableResource1 += ";";
                                    }

                                    var paraManager = SystemManager.GetService<IParameterManager>();
                                    var myParameter = paraManager.GetParameter(device, new CodeId(186, 0));
                                    var parameterResult = paraManager.Read(myParameter);
                                    if (parameterResult.HasError)
                                    {
                                        errorParas[0] = string.Empty;
                                        errorParas[1] = potentialLoadableResource1;
                                        result.Add(new Result<int>(8, errorParas));
                                        return new ReadOnlyCollection<IResult<int>>(result);
                                    }

                                    if ((parameterResult.ParameterValue == null) || (parameterResult.ParameterValue.DeviceValue == null))
                                    {
                                        errorParas[0] = string.Empty;
                                        errorParas[1] = potentialLoadableResource1;
                                        result.Add(new Result<int>(8, errorParas));
                                        return new ReadOnlyCollection<IResult<int>>(result);
                                    }

                                    bool isCompatible = false;

                                    foreach (string temp in compatibleValiesList)
                                    {
                                        if (string.Compare(temp, parameterResult.ParameterValue.DeviceValue.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
                                        {
                                            isCompatible = true;
                                            break;
                                        }
                                    }

                                    if (!isCompatible)
                                    {
                                        errorParas[0] = parameterResult.ParameterValue.DeviceValue.ToString();
                                        errorParas[1] = potentialLoadableResource1;
                                        result.Add(new Result<int>(8, errorParas));
                                        return new ReadOnlyCollection<IResult<int>>(result);
                                    }
                                }
                                else
                                {
                                    errorParas[0] = string.Empty;
                                    errorParas[1] = string.Empty;
                                    result.Add(new Result<int>(8, errorParas));
                                    return new ReadOnlyCollection<IResult<int>>(result);
                                }

                                string finalClonePossible = appfile.GetDataText(ApplicationDataIndex.ResourceFinalVersion);
                                if (!string.IsNullOrEmpty(finalClonePossible))
                                {
                                    List<int> cloneDataRangeMax = new List<int>();
                                    foreach (string versionPart1 in finalClonePossible.Split('.'))
                                    {
                                        try
                                        {
                                            cloneDataRangeMax.Add(Convert.ToInt32(versionPart1, CultureInfo.InvariantCulture));
                                        }
                                        catch (FormatException)
                                        {
                                            errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                            result.Add(new Result<int>(1, errorParas));
                                            return new ReadOnlyCollection<IResult<int>>(result);
                                        }
                                    }

                                    try
                                    {
                                        if ((currentOnlineSoftwareVersion.Major != cloneDataRangeMax[0]) ||
                                            (currentOnlineSoftwareVersion.Minor != cloneDataRangeMax[1]) ||
                                            (currentOnlineSoftwareVersion.Build != cloneDataRangeMax[2]))
                                        {
                                            if (currentOnlineSoftwareVersion.Major < cloneDataRangeMax[0])
                                            {
                                                errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                                errorParas[1] = finalClonePossible;
                                                result.Add(new Result<int>(1, errorParas));
                                                return new ReadOnlyCollection<IResult<int>>(result);
                                            }

                                            if (currentOnlineSoftwareVersion.Major == cloneDataRangeMax[0])
                                            {
                                                if (currentOnlineSoftwareVersion.Minor < cloneDataRangeMax[1])
                                                {
                                                    errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                                    errorParas[1] = finalClonePossible;
                                                    result.Add(new Result<int>(1, errorParas));
                                                    return new ReadOnlyCollection<IResult<int>>(result);
                                                }

                                                if ((currentOnlineSoftwareVersion.Major == cloneDataRangeMax[0]) && (currentOnlineSoftwareVersion.Minor == cloneDataRangeMax[1]) && (currentOnlineSoftwareVersion.Build < cloneDataRangeMax[2]))
                                                {
                                                    errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                                    errorParas[1] = finalClonePossible;
                                                    result.Add(new Result<int>(1, errorParas));
                                                    return new ReadOnlyCollection<IResult<int>>(result);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        errorParas[0] = currentOnlineSoftwareVersion.ToString();
                                        errorParas[1] = finalClonePossible;
                                        result.Add(new Result<int>(1, errorParas));
                                        return new ReadOnlyCollection<IResult<int>>(result);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check if there is a safety in the data file list
        /// </summary>
        /// <param name="currentData">data file collection</param>
        /// <returns>true - no safety inside, false - there is a safety inside with no password</returns>
        public static bool CheckSafetyInData(IApplicationDataSet currentData)
        {
            if (currentData == null)
            {
                return true;
            }

            foreach (IApplicationDataFile appFile in currentData.Content)
            {
                if ((ApplicationIndexes.IndexLanrovelParameterFile == appFile.DataType.Index) && appFile.RequiresLoaderPassword)
                {
                    if (!appFile.HasLoaderPassword)
                    {
                        return false;
                    }

                    if (appFile.LoaderPassword == null)
                    {
                        return false;
                    }

                    if (appFile.LoaderPassword.Length == 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Check if there is a safety in the data file list
        /// </summary>
        /// <param name="currentData">data file collection</param>
        /// <returns>true - no safety inside, false - there is a safety inside with no password</returns>
        public static bool DataContainsSafety(IApplicationDataSet currentData)
        {
            if (currentData == null)
            {
                return false;
            }

            foreach (IApplicationDataFile appFile in currentData.Content)
            {
                if (ApplicationIndexes.IndexLanrovelParameterFile == appFile.DataType.Index)
                {
                    return appFile.RequiresLoaderPassword;
                }
            }

            return false;
        }

        /// <summary>
        /// Check the loader passwords in the application data set
        /// </summary>
        /// <param name="currentData">Application data to get the passwords</param>
        /// <param name="pswd">pswd to check</param>
        /// <returns>true - pswd fine otherwise false</returns>
        public static bool CheckLoaderPswd(IApplicationDataSet currentData, string pswd)
        {
            if (currentData == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(pswd))
            {
                return false;
            }

            foreach (IApplicationDataFile appFile in currentData.Content)
            {
                if ((ApplicationIndexes.IndexLanrovelParameterFile == appFile.DataType.Index) && appFile.HasLoaderPassword)
                {
                    if (appFile.LoaderPassword == null)
                    {
                        return false;
                    }

                    if (appFile.LoaderPassword.Length == 0)
                    {
                        return false;
                    }

                    return CompareHashValues(GetHashForPswd(pswd), appFile.LoaderPassword);
                }
            }

            return false;
        }

        /// <summary>
        /// Get the MD5 hash value for the given pswd string
        /// </summary>
        /// <param name="pswd">string of a pswd</param>
        /// <returns>byte array representing the hash value</returns>
        public static byte[] GetHashForPswd(string pswd)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] bytes = Encoding.Unicode.GetBytes(pswd);
            return md5.ComputeHash(bytes);
        }

        /// <summary>
        /// compare two values (hash values) if they are identical
        /// </summary>
        /// <param name="pswd1">Entry1</param>
        /// <param name="pswd2">Entry2</param>
        /// <returns>true - if they are identical otherwise false</returns>
        public static bool CompareHashValues(byte[] pswd1, byte[] pswd2)
        {
            bool retVal = false;
            if (pswd1.Length != 0)
            {
                if (pswd1.Length == pswd2.Length)
                {
                    int arrayPos = 0;
                    while ((arrayPos < pswd1.Length) && pswd1[arrayPos] == pswd2[arrayPos])
                    {
                        arrayPos++;
                    }

                    if (arrayPos == pswd1.Length)
                    {
                        retVal = true;
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// format the current Application Data component list
        /// </summary>
        /// <param name="applicationData">the data</param>
        /// <returns>the list of names</returns>
        private static string GetCurrentApplicationData(IApplicationDataSet applicationData)
        {
            string resultValue = string.Empty;
            foreach (IApplicationDataFile appFile in applicationData.Content)
            {
                if (!string.IsNullOrEmpty(resultValue))
                {
                    resultValue += ", ";
                }

                resultValue += appFile.DataType.Name;
            }

            return resultValue;
        }

        /// <summary>
        /// Get the correct, sigle error message after all checks have been performed
        /// </summary>
        /// <param name="result">the result id</param>
        /// <param name="device">name of the device</param>
        /// <param name="data">data list</param>
        /// <returns>formatted string for main error check text</returns>
        public static string SetCheckResultText(int result, string device, string data)
        {
            // create the resource entry. this should match with the error codes and their mapping
            string resultKey = string.Format(CultureInfo.InvariantCulture, "DeviceToData_Check{0:D04}", result);

            // get the text and use device and data
            string resultValue = Lanrovel.ApplicationLoader.Resources.Texts.ResourceManager.GetString(resultKey);
            if (!string.IsNullOrEmpty(resultValue) && !string.IsNullOrEmpty(device) && !string.IsNullOrEmpty(data))
            {
                return string.Format(CultureSettings.RegionalSettings, resultValue, device, data);
            }

            return resultValue;
        }

        /// <summary>
        /// Checks if Sd Card is inserted or not.
        /// </summary>
        /// <param name="currentDevice">device object</param>
        /// <returns>true if inserted; false if not inserted.</returns>
        public static bool CheckSDCardInsertedOrNotExists(IDevice currentDevice)
        {
            var paraManager = SystemManager.GetService<IParameterManager>();
            var myParameter = paraManager.GetParameter(currentDevice, new IndexId(8210, 1));
            if (myParameter == null) // This device does not support SD card
            {
                return true;
            }

            var parameterResult = paraManager.Read(myParameter);
            if (parameterResult == null || parameterResult.ParameterValue?.Value == null || parameterResult.HasError == true)
            {
                return false;
            }

            if (Convert.ToInt32(parameterResult.ParameterValue.DeviceValue) == 1) // SD Card is inserted.
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// get the correct, single error message after all checks have been performed
        /// </summary>
        /// <param name="result">result id</param>
        /// <param name="errorObject">error object</param>
        /// <returns>formatted string for main error check text</returns>
        public static string SetCheckResultText(int result, object errorObject)
        {
            // create the resource entry. this should match with the error codes and their mapping
            string resultKey = string.Format(CultureInfo.InvariantCulture, "DeviceToData_Check{0:D04}", result);

            // get the text and use device and data
            string resultValue = Lanrovel.ApplicationLoader.Resources.Texts.ResourceManager.GetString(resultKey);
            string[] errorParas = errorObject as string[];
            if (!string.IsNullOrEmpty(resultValue) && (errorParas != null) && errorParas.Length >= 2)
            {
                return string.Format(CultureSettings.RegionalSettings, resultValue, errorParas[0], errorParas[1]);
            }

            return resultValue;
        }

        /// <summary>
        /// evaluate the communication settings for TCU on ethernet via web and get the IP connection address
        /// for these settings we do not have a static connection path in the lxd filecontent
        /// expected settings:
        /// Connection 1: ID=IPC:{0}.DM.ASE2, Text=Ethernet {0}
        /// Connection 2: ID=ASE2.LC-OPC-COM.IEC, Text=Local OPC Server ASE2 (Port: 54321)
        /// </summary>
        /// <param name="connection">value of the current communication channel setting</param>
        /// <returns>Ip string if parsed value is ip</returns>
        public static string GetFtpIpFromCommunicationSettings(IConnection connection)
        {
            string result = string.Empty;

            if ((connection == null) || (connection.Channel == null) || string.IsNullOrEmpty(connection.Channel.Id))
            {
                return result;
            }

            // ethernet COM setup with IPC connection do we have the direct IP value?
            if (string.Compare(connection.Channel.Id, "5608f7bb-00f9-4b54-a3e6-52c776c200f6", StringComparison.OrdinalIgnoreCase) == 0)
            {
                string[] subPart = connection.Id.Split(new char[] { '.' });
                if (subPart.Length > 2)
                {
                    if (!string.IsNullOrEmpty(subPart[0]) && subPart[0].StartsWith("IPC:", StringComparison.OrdinalIgnoreCase))
                    {
                        result = subPart[0].Substring(4, subPart[0].Length - 4).Replace('_', '.');
                    }

                    if (string.IsNullOrEmpty(subPart[1]) || string.Compare(subPart[1], "DM", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        result = string.Empty; // which graph type?
                    }
                }
            }

            // an OPC based communication establishment?
            if (string.Compare(connection.Channel.Id, "85736b62-990e-445e-925b-95d98d357f99", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // {EPL:DN:TCP:OSO:2:LC-OPC-COM-2:192_168_2_48/LC-OPC-ASE}
                string[] subPart = connection.Id.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if ((subPart.Length >= 2) && !string.IsNullOrEmpty(subPart[0]) && subPart[0].StartsWith("EPL:", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(subPart[1]))
                {
                    result = subPart[1].Replace('_', '.');
                }
            }

            // I2C (EBM) on simulator, ip string?
            if (string.Compare(connection.Channel.Id, "{4E5C5AE5-363F-48A2-8EBB-C0B12BE286BA}", StringComparison.OrdinalIgnoreCase) == 0)
            {
                // a ip string {127.0.0.1_XXXX(port)/56806}
                if (!string.IsNullOrEmpty(connection.Id) && (connection.Id.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Length == 4))
                {
                    result = connection.Id;
                }
            }

            return result;
        }

        /// <summary>
        /// when there is no valid opc connection (in an offline project) we read the connection string from the csv file stored with the application data
        /// analyze the connection path and return the ip address only when the connection type indicates ip based communication
        /// </summary>
        /// <param name="connectionString">valid connection string ending with iec based module type</param>
        /// <returns>the user to check target ip address or string.empty when not ip based connection is active</returns>
        public static string GetFtpIpFromConnectionString(string connectionString)
        {
            string result = string.Empty;

            if (string.IsNullOrEmpty(connectionString))
            {
                return result;
            }

            string[] subPart = connectionString.Split(new char[] { '.' });
            if ((subPart.Length > 2) && !string.IsNullOrEmpty(subPart[0]))
            {
                if (subPart[0].StartsWith("IPC:", StringComparison.OrdinalIgnoreCase))
                {
                    result = subPart[0].Substring(4, subPart[0].Length - 4).Replace('_', '.');
                }

                if (string.IsNullOrEmpty(subPart[1]) || string.Compare(subPart[1], "DM", StringComparison.OrdinalIgnoreCase) != 0)
                {
                    result = string.Empty; // which graph type?
                }
            }

            return result;
        }

        /// <summary>
        /// Check the compatibility of an application data set with a given connection address
        /// all can be done using OPC or in offline mode
        /// </summary>
        /// <param name="applicationData">application data to check</param>
        /// <param name="connection">connection address to use</param>
        /// <returns>the list of compatibility warnings or empty set</returns>
        public static IEnumerable<IResult<int>> CheckIfDataIsValidForCommunication(IApplicationDataSet applicationData, Lanrovel.Engineering.IReadOnlyCollection<IConnection> connection)
        {
            if ((applicationData == null) || (applicationData.Content == null) || (applicationData.Content.Count == 0))
            {
                return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(1, false) });
            }

            // I am done here, without a communication setting there us no check possible
            if ((connection == null) || (connection.Count == 0))
            {
                return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(1, false) });
            }

            var connService = SystemManager.GetService<IConnectionManager>();

            //// the result array is closed to iteration. here is the error case
            foreach (IApplicationDataFile appFile in applicationData.Content)
            {
                // handle "only" parameter sets related to ftp
                if (appFile.DataType.Index == ApplicationIndexes.IndexLanrovelParameterFile)
                {
                    // which part of the ftp download is critical?
                    string subType = ApplicationDataType.GetSingleApplicationDataIndexValue(appFile, ApplicationDataIndex.RangeOfApplicationSetVersions);
                    if (!string.IsNullOrEmpty(subType))
                    {
                        if (ApplicationDataType.GetLflSubTypeFromApplicationDataIndexString(subType) == ApplicationArchiveSubType.DeviceDataset)
                        {
                            // just for complete device setups there is a relation between the cloneability flag and ip based ftp connection possibility
                            string ipAddressFromComSetup = GetFtpIpFromCommunicationSettings(connection[0]);
                            if (string.IsNullOrEmpty(ipAddressFromComSetup))
                            {
                                // simple error here, just ip based communication can be used to download data using ftp
                                string[] errorParas = new string[2] { connService?.GetDisplayAddressPath(connection[0]) ?? string.Empty, appFile.FullFileName };
                                return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(3000, errorParas) });
                            }
                        }
                    }
                }
            }

            return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(0, null) });
        }

        /// <summary>
        /// Check the compatibility of an application data set with a given connection address
        /// all can be done using OPC or in offline mode
        /// </summary>
        /// <param name="applicationData">application data to check</param>
        /// <param name="connectionString">offline connection name (logical ip address or similar)</param>
        /// <returns>the list of compatibility warnings or empty set</returns>
        public static IEnumerable<IResult<int>> CheckIfDataIsValidForCommunication(IApplicationDataSet applicationData, string connectionString)
        {
            if ((applicationData == null) || (applicationData.Content == null) || (applicationData.Content.Count == 0))
            {
                return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(1, false) });
            }

            if (string.IsNullOrEmpty(connectionString))
            {
                return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(1, false) });
            }

            //// the result array is closed to iteration. here is the error case
            foreach (IApplicationDataFile appFile in applicationData.Content)
            {
                // handle "only" parameter sets related to ftp
                if (appFile.DataType.Index == ApplicationIndexes.IndexLanrovelParameterFile)
                {
                    // which part of the ftp download is critical?
                    string subType = ApplicationDataType.GetSingleApplicationDataIndexValue(appFile, ApplicationDataIndex.RangeOfApplicationSetVersions);
                    if (!string.IsNullOrEmpty(subType))
                    {
                        if (ApplicationDataType.GetLflSubTypeFromApplicationDataIndexString(subType) == ApplicationArchiveSubType.DeviceDataset)
                        {
                            // just for complete device setups there is a relation between the cloneability flag and ip based ftp connection possibility
                            string ipAddressFromComSetup = GetFtpIpFromConnectionString(connectionString);
                            if (string.IsNullOrEmpty(ipAddressFromComSetup))
                            {
                                // simple error here, just ip based communication can be used to download data using ftp
                                string[] errorParas = new string[2] { connectionString, appFile.FullFileName };
                                return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(3000, errorParas) });
                            }
                        }
                    }
                }
            }

            return new ReadOnlyCollection<IResult<int>>(new List<IResult<int>> { new Result<int>(0, null) });
        }
    }
}
