/*
 * Finds the safety parameter set under a PLC device and turns it into LDA files. Create walks the
 * PLC's sub-objects, takes the first safety data object with a non-empty parameter set, and asks
 * the user for the safety password through a dialog. It then returns the parameter set together
 * with the password computed by the safety manager. AddFiles adds the parameter set and the
 * password as two config files to a device application. It also tags the parameter file with
 * version, drive mode and CRC supplements. Builder methods are found by name and parameter shape
 * through reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.SafetyEditor.Contracts.Services;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.SoftPlcParameter;
using Lanrovel.PlcDesigner.SafetyParameterList.Contracts;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LdaGeneration
{
  internal static class LdaSafetyFileCreator
  {
    public static LdaSafetyFileCreationStatus Create(
      int projectHandle,
      IDeviceObject devicePlc,
      IObjectManager13 objectManager,
      ISafetyManager safetyManager,
      IWin32Window owner,
      out LdaSafetyFileData safetyFileData)
    {
      if (devicePlc == null)
        throw new ArgumentNullException(nameof (devicePlc));
      if (objectManager == null)
        throw new ArgumentNullException(nameof (objectManager));
      if (safetyManager == null)
        throw new ArgumentNullException(nameof (safetyManager));
      // Stays null unless Create returns Created.
      safetyFileData = (LdaSafetyFileData) null;
      foreach (Guid subObjectGuid in ((IObject) devicePlc).MetaObject.SubObjectGuids)
      {
        IMetaObjectStub metaObjectStub = objectManager.GetMetaObjectStub(projectHandle, subObjectGuid);
        // The stub's type is checked first, so only objects whose type implements ISafetyData are
        // loaded.
        if (metaObjectStub != null && typeof (ISafetyData).IsAssignableFrom(metaObjectStub.ObjectType))
        {
          ISafetyData safetyData = objectManager.GetObjectToRead(projectHandle, subObjectGuid).Object as ISafetyData;
          if (safetyData != null)
          {
            byte[] safeyParameterset = safetyData.SafeyParameterset;
            // A null or empty parameter set is skipped and the search goes on.
            if (safeyParameterset != null && safeyParameterset.Length != 0)
            {
              // Create returns inside this block, so the dialog is shown at most once and any
              // later safety objects are not examined.
              using (EnterSafteyPasswordForm safetyPasswordForm = new EnterSafteyPasswordForm())
              {
                // Any dialog result other than OK returns Canceled with safetyFileData still null.
                if (safetyPasswordForm.ShowDialog(owner) != DialogResult.OK)
                  return LdaSafetyFileCreationStatus.Canceled;
                byte[] plainPassword = safetyManager.CalculateSafetyPassword(safetyPasswordForm.Password);
                safetyFileData = new LdaSafetyFileData(safetyData, safeyParameterset, plainPassword);
                return LdaSafetyFileCreationStatus.Created;
              }
            }
          }
        }
      }
      return LdaSafetyFileCreationStatus.NoSafetyParameters;
    }

    public static void AddFiles(
      IDeviceApplicationBuilder deviceApplicationBuilder,
      object deviceApplicationFile,
      LdaSafetyFileData safetyFileData)
    {
      if (deviceApplicationBuilder == null)
        throw new ArgumentNullException(nameof (deviceApplicationBuilder));
      if (deviceApplicationFile == null)
        throw new ArgumentNullException(nameof (deviceApplicationFile));
      if (safetyFileData == null)
        throw new ArgumentNullException(nameof (safetyFileData));
      // The object returned for the parameter file is the handle that the supplements are attached
      // to; the password file gets no supplements.
      object file = LdaSafetyFileCreator.AddBinaryFile(deviceApplicationBuilder, deviceApplicationFile, safetyFileData.SafetyParameterSet, FileType.Config, "SafetyParameters.bin");
      LdaSafetyFileCreator.ApplySupplements(deviceApplicationBuilder, file, safetyFileData.SafetyData);
      LdaSafetyFileCreator.AddBinaryFile(deviceApplicationBuilder, deviceApplicationFile, safetyFileData.HashSafetyParameterSet, FileType.Config, "SafePWD.pwd");
    }

    private static void ApplySupplements(
      IDeviceApplicationBuilder deviceApplicationBuilder,
      object safetyFile,
      ISafetyData safetyData)
    {
      // The version supplement is left out when the version is null.
      string parametersetVersion = safetyData.SafetyParametersetVersion;
      if (parametersetVersion != null)
        LdaSafetyFileCreator.SetSupplement(deviceApplicationBuilder, safetyFile, "ParametersetVersion", parametersetVersion);
      // The drive mode is written as the enum member's name.
      LdaSafetyFileCreator.SetSupplement(deviceApplicationBuilder, safetyFile, "DriveMode", (safetyData.IsLogicDrive ? Lanrovel.Engineering.SafetyEditor.Contracts.Model.DriveMode.LogicSafe : Lanrovel.Engineering.SafetyEditor.Contracts.Model.DriveMode.AdvancedUnsafeSafe).ToString());
      ulong safetyParametersetCrc = safetyData.SafetyParametersetCrc;
      // The format "X8" gives uppercase hex padded to at least eight digits, so 0x1A2B becomes
      // "00001A2B". Values above 32 bits give more digits.
      LdaSafetyFileCreator.SetSupplement(deviceApplicationBuilder, safetyFile, "SafetyParameterCrc", safetyParametersetCrc.ToString("X8", (IFormatProvider) CultureInfo.InvariantCulture));
    }

    private static object AddBinaryFile(
      IDeviceApplicationBuilder deviceApplicationBuilder,
      object deviceApplicationFile,
      byte[] content,
      FileType fileType,
      string fileName)
    {
      // GetMethods on an interface type returns only the methods declared on that interface, not
      // those of interfaces it extends. The first parameter must accept the runtime type of
      // deviceApplicationFile.
      MethodInfo methodInfo = typeof (IDeviceApplicationBuilder).GetMethods().FirstOrDefault<MethodInfo>((Func<MethodInfo, bool>) (method =>
      {
        if (method.Name != "AddFile")
          return false;
        ParameterInfo[] parameters = method.GetParameters();
        return parameters.Length == 4 && parameters[0].ParameterType.IsInstanceOfType(deviceApplicationFile) && parameters[1].ParameterType == typeof (byte[]) && parameters[2].ParameterType == typeof (FileType) && parameters[3].ParameterType == typeof (string);
      }));
      if (methodInfo == (MethodInfo) null)
        throw new InvalidOperationException("No matching AddFile overload was found on IDeviceApplicationBuilder.");
      // Exceptions thrown by the invoked method arrive wrapped in a TargetInvocationException.
      return methodInfo.Invoke((object) deviceApplicationBuilder, new object[4]
      {
        deviceApplicationFile,
        (object) content,
        (object) fileType,
        (object) fileName
      });
    }

    private static void SetSupplement(
      IDeviceApplicationBuilder deviceApplicationBuilder,
      object file,
      string key,
      string value)
    {
      // Matched the same way as AddFile, with three parameters: a file whose type accepts the
      // given object, then a key string and a value string.
      MethodInfo methodInfo = typeof (IDeviceApplicationBuilder).GetMethods().FirstOrDefault<MethodInfo>((Func<MethodInfo, bool>) (method =>
      {
        if (method.Name != "SetSupplement")
          return false;
        ParameterInfo[] parameters = method.GetParameters();
        return parameters.Length == 3 && parameters[0].ParameterType.IsInstanceOfType(file) && parameters[1].ParameterType == typeof (string) && parameters[2].ParameterType == typeof (string);
      }));
      if (methodInfo == (MethodInfo) null)
        throw new InvalidOperationException("No matching SetSupplement overload was found on IDeviceApplicationBuilder.");
      methodInfo.Invoke((object) deviceApplicationBuilder, new object[3]
      {
        file,
        (object) key,
        (object) value
      });
    }
  }
}
