/*
 * Picks the OPC UA core nodeset once per process and caches it, with its file name, in two static
 * fields. The first call to GetCoreModel loads the copy embedded as an assembly resource, then
 * scans a BaseModels folder beside the application for an XML nodeset whose first model has the
 * core URI. The file copy replaces the embedded one only when its version is strictly higher.
 * Every later call returns the cached nodeset and name without touching the resource or the disk.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    using System;
    using System.IO;
    using System.Reflection;

    using Lanrovel.OpcUaModel.InformationModel.Nodeset;

    using OpcInformationModel;

    using static Lanrovel.OpcUaModel.InformationModel.Util.ModelTableEntryExtensions;

    public class CoreUaModelProvider
    {
        private const string CoreModelUri = "http://opcfoundation.org/UA/";

        private static UANodeSet _coreUaNodeSet;
        private static string _fileName;

        public static string GetCoreModelUri()
        {
            return CoreModelUri;
        }

        public static UANodeSet GetCoreModel(out string fileName)
        {
            // Both sources are loaded only on this first call, and the embedded model is read even
            // when a file copy ends up being used.
            if (_coreUaNodeSet == null)
            {
                // Load the embedded core model.
                var embeddedCoreModel = GetEmbeddedCoreModel(out var embeddedFileName);

                // Is there a different version of the core model in the base-model folder?
                var baseModelCoreModel = GetCoreModelFromFile(out var baseModelFileName);

                if (baseModelCoreModel == null)
                {
                    // Use the embedded core model, because no different core model exists on file system.
                    _fileName = fileName = embeddedFileName;
                    _coreUaNodeSet = embeddedCoreModel;
                }
                else
                {
                    // GetVersion turns a blank version into "1.0.0". The Version constructor
                    // throws on any other text that is not dotted numbers. For example, file
                    // "1.04.7" against embedded "1.04.5" parses as 1.4.7 > 1.4.5, so the file
                    // wins; equal versions keep the embedded copy.
                    var embeddedVersion = new Version(embeddedCoreModel.Models[0].GetVersion());
                    if (new Version(baseModelCoreModel.Models[0].GetVersion()) > embeddedVersion)
                    {
                        // The file-based core model has a larger version than the embedded core model. Use the file-based.
                        _fileName = fileName = baseModelFileName;
                        _coreUaNodeSet = baseModelCoreModel;
                    }
                    else
                    {
                        // The file-based core model has no larger version than the embedded core model. Use the embedded.
                        _fileName = fileName = embeddedFileName;
                        _coreUaNodeSet = embeddedCoreModel;
                    }
                }
            }

            // Assigning here is what gives the out parameter a value on cached calls, where the
            // branch above is skipped.
            fileName = _fileName;
            return _coreUaNodeSet;
        }

        private static UANodeSet GetEmbeddedCoreModel(out string fileName)
        {
            fileName = "Opc.Ua.NodeSet2.xml";
            // The resource name is the namespace of UaNodeSetLoader with ".Opc.Ua.NodeSet2.xml"
            // appended.
            using (
                var stream =
                    Assembly.GetExecutingAssembly()
                        .GetManifestResourceStream(typeof(UaNodeSetLoader).Namespace + ".Opc.Ua.NodeSet2.xml"))
            using (var reader = new StreamReader(stream))
            {
                return UaNodeSetLoader.LoadNodeSetFromXml(reader.ReadToEnd());
            }
        }

        private static UANodeSet GetCoreModelFromFile(out string fileName)
        {
            fileName = string.Empty;
            // GetDirectoryName drops the trailing separator of AppContext.BaseDirectory, which
            // leaves the application folder itself.
            var basePath = Path.GetDirectoryName(AppContext.BaseDirectory);
            var baseModelFolder = Path.Combine(basePath, "BaseModels");

            if (!Directory.Exists(baseModelFolder))
            {
                return null;
            }

            // An exception from listing the folder or loading any single file ends the whole scan
            // with null, so the embedded model is used.
            try
            {
                var files = Directory.GetFiles(baseModelFolder, "*.xml");
                foreach (var file in files)
                {
                    var nodeSet = UaNodeSetLoader.LoadNodeSetFromFile(file);

                    // Only the first model entry is checked, and the URI match ignores case. The
                    // first matching file in GetFiles order is returned and the rest are skipped.
                    if (string.Compare(nodeSet.Models[0].ModelUri, CoreModelUri, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        fileName = Path.GetFileName(file);
                        return nodeSet;
                    }
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
