using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.PLCopenXML;

namespace Lanrovel.PlcDesigner.OEMcustomization.Plugin.StandardWizard
{
    public partial class ProjectWizard
    {
        /// <summary>The host's option storage (the project options go into the workspace object).</summary>
        private static IOptionStorage OptionStorage => ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IOptionStorage>();

        /// <summary>Once the version check's delay has passed: the compiler version the check chose is set for the primary project.</summary>
        private void timerCheckVersionDelay_Tick(object sender, EventArgs e)
        {
            timerCheckVersionDelay.Stop();
            if (forceToUseNewCompilerVersion && newCompilerVersionToUse != null)
            {
                (ComponentManager.Singleton.InstanceFactory.GetSystemInstance<ICompilerVersionManager>() as ICompilerVersionManager5)?.SetCompilerVersion(newCompilerVersionToUse);
                forceToUseNewCompilerVersion = false;
            }
        }

        /// <summary>
        /// A template folder may hold the I/O mapping of a device as "&lt;device name&gt;.csv": the mapping import
        /// command reads it into the project's device of that name.
        /// </summary>
        private void ImportMappingsFromCsv(int nProjectHandle, string templatePath, string stDeviceName)
        {
            if (!Directory.Exists(templatePath))
                return;
            string stCsvPath = Path.Combine(templatePath, stDeviceName + ".csv");
            if (!File.Exists(stCsvPath))
                return;
            foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stDeviceName))
            {
                if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ObjectType))
                {
                    IStandardCommand command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(IMPORT_MAPPING_CSV_CMD);
                    command?.ExecuteBatch(new string[] { nProjectHandle.ToString(), objectGuid.ToString(), stCsvPath });
                    return;
                }
            }
        }

        /// <summary>Adds the digital frequency output (the description of that name and version) below the controller.</summary>
        private void AddDigitalFrequencyOutputNode(int nProjectHandle, IObjectFactory deviceObjectFactory, string stVersion)
        {
            IDeviceRepository devRepository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository>();
            foreach (IDeviceDescription dd in devRepository.GetAllDevices())
            {
                if (dd.DeviceInfo.Name == "DigitalFrequencyOut" && dd.DeviceIdentification.Version == stVersion)
                {
                    IDeviceObject dev = (IDeviceObject)deviceObjectFactory.Create(new string[] { dd.DeviceIdentification.Type.ToString(), dd.DeviceIdentification.Id, dd.DeviceIdentification.Version });
                    Guid deviceGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, evilGlobalDeviceObjectGuid, Guid.NewGuid(), dev, "DigitalFrequencyOut", -1);
                    deviceObjectFactory.ObjectCreated(nProjectHandle, deviceGuid);
                    return;
                }
            }
        }

        /// <summary>The device a script names: type, id and version.</summary>
        private class MyDeviceIdentification : IDeviceIdentification
        {
            public MyDeviceIdentification(int nType, string stId, string stVersion)
            {
                Type = nType;
                Id = stId;
                Version = stVersion;
            }

            public int Type { get; }
            public string Id { get; }
            public string Version { get; }
        }

        /// <summary>Reports of the project information's import: errors and warnings go to the message service, a conflict replaces.</summary>
        private class MyPLCopenXMLImportReporter : IPLCopenXMLImportReporter
        {
            public bool Aborting => false;
            public void ReportError(string stMessage) => APEnvironment.Engine.MessageService.Error(stMessage);
            public void ReportWarning(string stMessage) => APEnvironment.Engine.MessageService.Warning(stMessage);
            public PELTELOR.ElreVia.PLCopenXML.ConflictResolve ResolveConflict(int nProjectHandle, Guid objectGuid) => PELTELOR.ElreVia.PLCopenXML.ConflictResolve.Replace;
            public void ReportAdded(int nProjectHandle, Guid objectGuid) { }
            public void ReportReplaced(int nProjectHandle, Guid objectGuid) { }
            public void ReportSkipped(string stObjectName) { }
        }

        /// <summary>The scripts the wizard runs on the new project.</summary>
        private static class PythonScripts
        {
            /// <summary>
            /// Writes a script that replaces, below the primary project's devices, the device of that type, id and
            /// version by the new id and version (and gives it the new name where one is given); returns its path.
            /// </summary>
            public static string UpdateTreeObject(int nType, string stIdOld, string stVersionOld, string stIdNew, string stVersionNew, string stNameNew)
            {
                var script = new StringBuilder();
                script.AppendLine("def walk(objects):");
                script.AppendLine("    for child in objects:");
                script.AppendLine("        if child.is_device:");
                script.AppendLine("            ident = child.get_device_identification()");
                script.AppendLine(string.Format("            if ident.type == {0} and ident.id == '{1}' and ident.version == '{2}':", nType, stIdOld, stVersionOld));
                script.AppendLine(string.Format("                child.update(type={0}, id='{1}', version='{2}')", nType, stIdNew, stVersionNew));
                if (!string.IsNullOrEmpty(stNameNew))
                    script.AppendLine(string.Format("                child.rename('{0}')", stNameNew));
                script.AppendLine("        walk(child.get_children(False))");
                script.AppendLine("walk(projects.primary.get_children(False))");
                string stPath = Path.Combine(Path.GetTempPath(), "UpdateTreeObject_" + Guid.NewGuid().ToString("N") + ".py");
                File.WriteAllText(stPath, script.ToString());
                return stPath;
            }
        }
    }
}
