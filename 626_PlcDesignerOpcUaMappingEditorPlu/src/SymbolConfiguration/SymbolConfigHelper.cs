using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PlcDesigner.OpcUaMappingEditor.PlugIn.SymbolConfiguration
{
    /// <summary>
    ///     Helper to retrieve some information which Symbol Configurations used by the current
    ///     PLC.
    /// </summary>
    public abstract class SymbolConfigHelper
    {
        #region Methods

        /// <summary>
        ///     Gets the file names of all symbol configurations used by the application. This includes all
        ///     definitions of symbol configuration files, e. g. "*.app.SaSymbolConfiguration.*.XML".
        /// </summary>
        /// <param name="deviceObjectPlc">
        ///     The device object plc.
        /// </param>
        /// <returns>
        ///     The file names. Returns an empty list, if none was found.
        /// </returns>
        public static string[] GetFileNamesOfSymbolConfigurations(IDeviceObject deviceObjectPlc)
        {
            // Collects matches from two naming schemes; any exception below is swallowed, so a
            // failing lookup yields whatever was gathered so far.
            var filenames = new List<string>();
            try
            {
                // The project path's extension is cut off at the last dot; a path with no dot, or
                // one starting with it, leaves no usable stem.
                var pathEnd = APEnvironment.Engine.Projects.PrimaryProject.Path.LastIndexOf('.');
                if (pathEnd < 1)
                {
                    // Returns null here rather than the empty array promised by the summary, so
                    // callers must handle both.
                    return null;
                }

                // Full path stem plus application name, e.g. "C:\p\Plant.project" with "App" gives
                // "C:\p\Plant.App".
                var def = APEnvironment.Engine.Projects.PrimaryProject.Path.Substring(0, pathEnd) + "."
                    + deviceObjectPlc.MetaObject.Name; // project_name.app
                // File name only, without directory; it is used as a search pattern inside the
                // project directory.
                var defV2 = Path.GetFileNameWithoutExtension(APEnvironment.Engine.Projects.PrimaryProject.Path)
                    + "." + deviceObjectPlc.MetaObject.Name; // project_name.app
                foreach (var metaObjectStub in
                    APEnvironment.ObjectManagerUtilities.GetAllMetaObjectStubs(
                        deviceObjectPlc.MetaObject.ProjectHandle, typeof(IApplicationObject)))
                {
                    // Only applications below this device are considered; other applications in
                    // the project are skipped.
                    if (!Helper.IsChildOfObject(deviceObjectPlc.MetaObject.ObjectGuid, metaObjectStub))
                    {
                        continue;
                    }

                    // First scheme: one exact file per application, added only if it exists.
                    var file = def + '.' + metaObjectStub.Name + ".xml";
                    if (File.Exists(file))
                    {
                        filenames.Add(file);
                    }

                    // Second scheme: wildcard pattern, e.g. "Plant.App.Sub.*.xml", may match
                    // several files.
                    var fileV2 = defV2 + '.' + metaObjectStub.Name + ".*.xml";
                    var files = Directory.GetFiles(
                        Path.GetDirectoryName(APEnvironment.Engine.Projects.PrimaryProject.Path), fileV2);
                    filenames.AddRange(files);
                }
            }
            catch
            {
                // Error handling with return value
            }

            return filenames.ToArray();
        }

        #endregion
    }
}
