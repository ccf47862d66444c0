/*
 * Validates the arguments and builds a loader configuration from the export options. It writes
 * that configuration to a file in the temporary folder and returns the file's FileInfo.
 */
using System;
using System.IO;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration
{
  internal static class ProjectExportListFileCreator
  {
    /// <summary>
    /// Matches the name that LdaSafetyFileCreator.AddFiles gives the password file.
    /// </summary>
    private const string DefaultSafetyPasswordFileName = "SafePWD.pwd";

    public static FileInfo Create(
      ILoaderConfigurationBuilder configBuilder,
      string tempFolderPath,
      LdaProjectExportListOptions options)
    {
      if (configBuilder == null)
        throw new ArgumentNullException(nameof (configBuilder));
      if (string.IsNullOrWhiteSpace(tempFolderPath))
        throw new ArgumentException("Value cannot be null or whitespace.", nameof (tempFolderPath));
      if (options == null)
        throw new ArgumentNullException(nameof (options));
      if (string.IsNullOrWhiteSpace(options.FileName))
        throw new ArgumentException("Value cannot be null or whitespace.", "FileName");
      // Path.Combine returns FileName alone when FileName is an absolute path.
      string path = Path.Combine(tempFolderPath, options.FileName);
      Lanrovel.Engineering.DeviceApplication.Contracts.Model.ILoaderConfiguration loaderConfiguration = configBuilder.Create(options.LxdEncodedType, options.LxdVersion);
      if (loaderConfiguration == null)
        throw new InvalidOperationException("The project export list configuration could not be created.");
      // The include flags are inverted into exclude flags, so IncludeMotorParameters true means
      // nothing is excluded.
      configBuilder.ExcludeMotorParameter(loaderConfiguration, !options.IncludeMotorParameters);
      configBuilder.ExcludeCommunicationParameter(loaderConfiguration, !options.IncludeCommunicationParameters);
      if (!string.IsNullOrEmpty(options.ApplicationCredits))
        configBuilder.SetApplicationCredit(loaderConfiguration, options.ApplicationCredits);
      if (options.SupportsSafetyParameters)
      {
        // With safety parameters, the loader password is turned off and the safety file is
        // referenced instead.
        configBuilder.SetUseLoaderPassword(loaderConfiguration, false);
        configBuilder.AddSafetyFile(loaderConfiguration, string.IsNullOrWhiteSpace(options.SafetyFileName) ? DefaultSafetyPasswordFileName : options.SafetyFileName);
      }
      // FileMode.Create overwrites any existing file, and the stream is closed before the FileInfo
      // is returned.
      using (FileStream stream = new FileStream(path, FileMode.Create))
        configBuilder.Write(loaderConfiguration, (Stream) stream);
      return new FileInfo(path);
    }
  }
}
