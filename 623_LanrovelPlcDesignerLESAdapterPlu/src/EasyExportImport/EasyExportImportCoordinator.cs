/*
 * Keeps a list of registered export owners and routes export queries and commands to them.
 * InitExportHelper collects object GUIDs, either from tree nodes or from one parsed device GUID,
 * and writes "true" or "false" into column 1 of each row of a caller's table. StartExportHelper
 * maps a command word to a function name and runs it through the owners. Every check and command
 * goes through the shared owner list, so Register has to run first. With no owners, every query
 * returns false and no command runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.EasyExportImport
{
    internal class EasyExportImportCoordinator
    {
        /// <summary>
        /// Null and already-registered owners are ignored, so each owner is asked at most once per
        /// query or command.
        /// </summary>
        internal void Register(IEasyExportImport easyExportImportOwner)
        {
            if (easyExportImportOwner == null || easyExportImportOwners.Contains(easyExportImportOwner))
            {
                return;
            }

            easyExportImportOwners.Add(easyExportImportOwner);
        }

        /// <summary>
        /// Tree nodes take precedence over deviceGuid, and their GUIDs are used as given. A device
        /// GUID counts only if it parses and resolves to a device object in the primary project.
        /// Any other input leaves the table untouched.
        /// </summary>
        public void InitExportHelper(string[,] possibleExports, ISVNode[] treeNodes = null, string deviceGuid = null)
        {
            // Rows need at least two columns, because column 0 holds the identifier and column 1
            // receives the result.
            if (possibleExports == null || possibleExports.GetLength(1) < 2)
            {
                return;
            }

            if (treeNodes != null)
            {
                Guid[] objectGuids = treeNodes.Select(node => node.ObjectGuid).ToArray();

                SetPossibleExports(possibleExports, objectGuids);

                return;
            }

            if (string.IsNullOrEmpty(deviceGuid))
            {
                return;
            }

            if (!Guid.TryParse(deviceGuid, out Guid guid))
            {
                return;
            }

            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, guid).Object;
            if (!(obj is IDeviceObject device))
            {
                return;
            }

            SetPossibleExports(possibleExports, new[] { device.MetaObject.ObjectGuid });
        }

        /// <summary>
        /// Arguments need at least three entries: index 1 can carry a device GUID and index 2 is
        /// the command. Any exception is shown as an error message instead of being thrown to the
        /// caller.
        /// </summary>
        public void StartExportHelper(string[] arguments, ISVNode[] nodes)
        {
            if (arguments == null || arguments.Length < 3)
            {
                return;
            }

            try
            {
                List<Guid> objectGuids = GetObjectGuids(arguments, nodes);
                if (objectGuids.Count == 0)
                {
                    return;
                }

                string exportCommand = arguments[2] ?? string.Empty;

                // This is a substring test, checked first, so "par" or "param" in any case selects
                // parameter export. The other commands must match exactly, ignoring case. A
                // command that matches none of them does nothing.
                if (exportCommand.IndexOf("par", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    ExecuteFunction("ExportParameter", objectGuids.ToArray(), arguments);
                }
                else if (string.Equals(exportCommand, "devdesc", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteFunction("ExportLpk", objectGuids.ToArray(), arguments);
                }
                else if (string.Equals(exportCommand, "lda", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteFunction("ExportLda", objectGuids.ToArray(), arguments);
                }
                else if (string.Equals(exportCommand, "lfl", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteFunction("ExportLfl", objectGuids.ToArray(), arguments);
                }
                else if (string.Equals(exportCommand, "etc", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteFunction("ExportEsi", objectGuids.ToArray(), arguments);
                }
                else if (string.Equals(exportCommand, "can", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteFunction("ExportEds", objectGuids.ToArray(), arguments);
                }
                else if (string.Equals(exportCommand, "ui", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteFunction("ExportEUI", objectGuids.ToArray(), arguments);
                }
            }
            catch (Exception e)
            {
                // Only the exception message is reported; the stack trace is not.
                APEnvironment.Engine.MessageService.Error(e.Message);
            }
        }

        /// <summary>
        /// Returns true when any owner enables parameter, combined lda/lfl or package export for
        /// the given objects. It returns false when nothing is registered.
        /// </summary>
        public bool IsExportPossible(Guid[] objectsGuid)
        {
            foreach (IEasyExportImport functionOwner in easyExportImportOwners)
            {
                if (IsFunctionEnabled("ExportParameter", objectsGuid))
                {
                    return true;
                }

                if (IsFunctionEnabled("ExportLdaLfl", objectsGuid))
                {
                    return true;
                }

                if (IsFunctionEnabled("ExportLpk", objectsGuid))
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsLdaExportPossible(Guid[] objectsGuid)
        {
            return IsFunctionEnabled("ExportLda", objectsGuid);
        }

        /// <summary>
        /// True as soon as one registered owner reports the function as enabled.
        /// </summary>
        private bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            return easyExportImportOwners.Any(functionOwner => functionOwner.IsFunctionEnabled(functionName, objectsGuid));
        }

        /// <summary>
        /// For example, the row {"lda", null} becomes {"lda", "true"} when some owner enables
        /// ExportLda. Otherwise it becomes {"lda", "false"}.
        /// </summary>
        private void SetPossibleExports(string[,] possibleExports, Guid[] objectGuids)
        {
            for (int i = 0; i < possibleExports.GetLength(0); i++)
            {
                possibleExports[i, 1] = IsExportEnabled(possibleExports[i, 0], objectGuids) ? "true" : "false";
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, unlike the command matching in StartExportHelper.
        /// So "LDA" yields false, as do null, blank and unknown identifiers.
        /// </summary>
        private bool IsExportEnabled(string exportIdentifier, Guid[] objectGuids)
        {
            if (string.IsNullOrWhiteSpace(exportIdentifier))
            {
                return false;
            }

            switch (exportIdentifier)
            {
                case "lda lfl":
                    return IsFunctionEnabled("ExportLdaLfl", objectGuids);
                case "lda":
                    return IsFunctionEnabled("ExportLda", objectGuids);
                case "lfl":
                    return IsFunctionEnabled("ExportLfl", objectGuids);
                case "par":
                    return IsFunctionEnabled("ExportParameter", objectGuids);
                case "devdesc":
                    return IsFunctionEnabled("ExportLpk", objectGuids);
                case "etc":
                    return IsFunctionEnabled("ExportEsi", objectGuids);
                case "ui":
                    return IsFunctionEnabled("ExportEUI", objectGuids);
                case "can":
                    return IsFunctionEnabled("ExportEds", objectGuids);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Owners are tried in registration order, and owners that do not enable the function are
        /// skipped. The first owner returning true ends the search. If every owner returns false,
        /// nothing further happens and no error is raised.
        /// </summary>
        private void ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            foreach (IEasyExportImport functionOwner in easyExportImportOwners)
            {
                if (!functionOwner.IsFunctionEnabled(functionName, objectsGuid))
                {
                    continue;
                }

                if (functionOwner.ExecuteFunction(functionName, objectsGuid, arguments))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// When nodes is non-null, only nodes whose objects are device objects contribute, and
        /// arguments[1] is not consulted even if the list ends up empty. Otherwise arguments[1]
        /// must parse as a GUID of a device in the primary project. Failure yields an empty list.
        /// </summary>
        private static List<Guid> GetObjectGuids(string[] arguments, ISVNode[] nodes)
        {
            List<Guid> objectGuids = new List<Guid>();

            if (nodes != null)
            {
                foreach (ISVNode node in nodes)
                {
                    if (node.GetObjectToRead().Object is IDeviceObject deviceObject)
                    {
                        objectGuids.Add(deviceObject.MetaObject.ObjectGuid);
                    }
                }

                return objectGuids;
            }

            if (arguments.Length < 2 || !Guid.TryParse(arguments[1], out Guid guid))
            {
                return objectGuids;
            }

            int primaryProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(primaryProjectHandle, guid).Object;

            if (!(obj is IDeviceObject device))
            {
                return objectGuids;
            }

            objectGuids.Add(device.MetaObject.ObjectGuid);
            return objectGuids;
        }

        /// <summary>
        /// Registration order decides which owner ExecuteFunction tries first.
        /// </summary>
        private readonly List<IEasyExportImport> easyExportImportOwners = new List<IEasyExportImport>();
    }
}
