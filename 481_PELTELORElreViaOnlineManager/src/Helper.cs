using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// Small jobs the online devices, applications and the download share: download messages, the texts of the
    /// connection errors, the identity of this client, a runtime setting, a single file transfer and the question
    /// before a logout with forced values.
    /// </summary>
    internal static class Helper
    {
        /// <summary>Adds the message to the download messages of the application (nothing where there is no download category).</summary>
        internal static void AddDownloadMessage(string stMessage, Severity severity, Guid guidApplication)
        {
            if (APEnvironment.DownloadMessageCategoryOrNull == null)
                return;
            var msg = new OnlineManagerMessage(stMessage)
            {
                Severity = severity,
                ObjectGuid = guidApplication,
                ProjectHandle = APEnvironment.Engine.Projects.PrimaryProject?.Handle ?? 0,
            };
            APEnvironment.MessageStorage.AddMessage(APEnvironment.DownloadMessageCategoryOrNull, msg);
        }

        /// <summary>The text of the connection error: the installation's own (section OnlineManager), else the online manager's.</summary>
        internal static string GetCustomExceptionText(string stKey)
        {
            var customization = APEnvironment.Engine.OEMCustomization;
            if (customization != null && customization.HasValue("OnlineManager", stKey) && customization.GetValue("OnlineManager", stKey) is string stText)
                return stText;
            return Strings.ResourceManager.GetString(stKey, Strings.Culture) ?? stKey;
        }

        internal static void ThrowDeviceNotConnectedException()
        {
            throw new DeviceNotConnectedException(GetCustomExceptionText("DeviceNotConnected"));
        }

        /// <summary>The name of this computer, as a device lists the clients logged in to it.</summary>
        internal static string GetHostName()
        {
            return Environment.MachineName;
        }

        /// <summary>The name of the user of this client, as a device lists the clients logged in to it.</summary>
        internal static string GetUserName()
        {
            return Environment.UserName;
        }

        /// <summary>The string value of the runtime setting (component and key); null where the device does not have it.</summary>
        internal static string ReadConfigString(IOnlineDevice5 device, string stComponent, string stKey)
        {
            if (device == null)
                return null;
            ITaggedServiceWriter service = device.CreateService(CommandGroups.Settings, (int)SettingCommands.SRV_GET_STRING_VALUE);
            IComplexNodeWriter request = service.AddComplexTag(SettingTags.TAG_GET_STRING_VALUE);
            IDataNodeWriter component = request.AddDataTag(SettingTags.TAG_SETTG_COMPONENT, ContentAlignment.Align40);
            component.Write(stComponent, Encoding.ASCII);
            component.AlignWithFillByte(0);
            IDataNodeWriter key = request.AddDataTag(SettingTags.TAG_SETTG_KEY, ContentAlignment.Align40);
            key.Write(stKey, Encoding.ASCII);
            key.AlignWithFillByte(0);
            foreach (IServiceTagReader tag in device.ExecuteService(service))
            {
                if (tag.TagId == SettingTags.TAG_GET_STRING_RESPONSE)
                    return tag.ReadString(Encoding.ASCII);
            }
            return null;
        }

        /// <summary>Transfers the stream to the file on the device (overwriting it) and waits until the device has it.</summary>
        internal static void DownloadSingleFile(IOnlineDevice2 device, Stream file, string stFileName, string stTargetFileName, IProgressCallback progressCallback)
        {
            if (device == null)
                throw new OnlineManagerException(Strings.FileTransferError_NotSupported);
            progressCallback?.NextTask(stFileName, (int)file.Length, Strings.SyncFilesBytes);
            IFileDownload download = device.CreateFileDownload(file, stTargetFileName);
            download.EndDownload(download.BeginDownload(true, null, null));
        }

        /// <summary>
        /// Whether the application may be logged out: without forced values at once, else only where the user agrees
        /// to log out with the values still forced.
        /// </summary>
        internal static bool CheckForcedValues(IOnlineApplication5 application, string stApplicationName)
        {
            IOnlineVarRef[] forced = application?.GetForcedVarRefs();
            if (forced == null || forced.Length == 0)
                return true;
            string stPrompt = string.Format(Strings.ErrAppHasActiveForces, stApplicationName) + Environment.NewLine + Strings.LogoutWithForcedValues;
            return APEnvironment.MessageService.Prompt(stPrompt, PromptChoice.YesNo, PromptResult.No, "LogoutWithForcedValues") == PromptResult.Yes;
        }
    }

    /// <summary>The project's option of when the sources are downloaded to the device (the DOWNLOAD_SOURCE_ values of DownloadCommand).</summary>
    internal static class ProjectOptionsHelper
    {
        private const string SUB_KEY = "{2A5C1E07-94D3-4F0B-8C61-3E7D2B9F4A18}";
        private const string SOURCE_DOWNLOAD_TIMING = "SourceDownloadTiming";

        /// <summary>0 (only on demand) where the project sets no timing.</summary>
        internal static int SourceDownloadTiming
        {
            get
            {
                var key = APEnvironment.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.Project).OpenSubKey(SUB_KEY);
                if (key != null && key.HasValue(SOURCE_DOWNLOAD_TIMING, typeof(int)))
                    return (int)key[SOURCE_DOWNLOAD_TIMING];
                return 0;
            }
        }
    }

    /// <summary>The texts of the execution points (breakpoint conditions).</summary>
    internal static class ExecutionpointStrings
    {
        internal static string BPCond_VarUnknown => Strings.ResourceManager.GetString("BPCond_VarUnknown", Strings.Culture);
    }

    public partial class OnlineApplication
    {
        /// <summary>The service group of the debugger's system services (start, clear breakpoints, set the next statement).</summary>
        private const ushort SYSTEMSERVICEGROUP = 0x13;
    }
}
