/*
 * Collects registered IEasyExportImport owners and routes export requests to them by string flag.
 * The owner list filled through Register is the only shared state, and every enablement check asks
 * all owners, counting a function as available if any one accepts it. InitExportHelper marks which
 * of the six export rows can be offered, and IsExportPossible and IsLdaExportPossible answer
 * narrower yes/no questions. StartExportHelper maps the flag in arguments[2] to a function name
 * that ExecuteFunction hands to the first owner willing to run it. Register must be called first,
 * because with no owners every check is false and nothing runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibraryManagement;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using Lanrovel.PlcDesigner.Essential.Contracts;

namespace Lanrovel.PlcDesigner.Essential.Plugin.EasyExportImport
{
    /// <summary>
    /// Handles the export logic for all functions.
    /// </summary>
    class EasyExportImportService
    {
        /// <summary>
        /// Represents all export functions.
        /// </summary>
        public enum ExportFunctions { LdaLfl = 0, Parameter = 1, Lpk = 2, EtherCat = 3, EasyUiDesigner = 4, Can = 5}

        // Defines additional export function flags
        const string ExportLdaLfl = "ExportLdaLfl";
        /// <summary>
        /// Flag names passed to the owners. ExportLdaLfl is used only in enablement checks.
        /// ExportLda and ExportLfl name the concrete functions that StartExportHelper runs, and
        /// IsLdaExportPossible queries ExportLda on its own.
        /// </summary>
        const string ExportLda = "ExportLda"; 
        const string ExportLfl = "ExportLfl";               // export GDC file
        const string ExportParameter = "ExportParameter";
        const string ExportLpk = "ExportLpk";
        const string ExportEtherCatEsi = "ExportEsi";
        const string ExportEasyUiDesigner = "ExportEUI";
        const string ExportCanEds = "ExportEds";
        private readonly Guid guidExportLorlaTixLoaderFileCommand = new Guid("{4037B79A-F0DF-4BCB-B60A-740C6E41A17F}");

        /// <summary>
        /// Owners are kept in registration order. ExecuteFunction walks this order, so an earlier
        /// owner that succeeds keeps later ones from running.
        /// </summary>
        List<IEasyExportImport> easyExportImportOwners = new List<IEasyExportImport>();
        
        IRepositoryFileReference2 fileRefEdsTemplate;                                       // for CAN nodes
        ISVNode[] nodes;

        /// <summary>
        /// Registers the export functions host to the service.
        /// </summary>
        /// <param name="easyExportImportOwner"></param>
        internal void Register(IEasyExportImport easyExportImportOwner)
        {
            this.easyExportImportOwners.Add(easyExportImportOwner);
        }

        /// <summary>
        /// Determines which export functions are possible.
        /// </summary>
        /// <param name="possibleExports">The export functions; the second column receives the enabled state.</param>
        /// <param name="treeNodes">The selected nodes.</param>
        /// <param name="deviceGuid">The device's guid, used if no nodes are given.</param>
        public void InitExportHelper(string[,] possibleExports, ISVNode[] treeNodes = null, string deviceGuid = null)
        {
            // possibleExports rows follow the ExportFunctions values (LdaLfl 0 through Can 5), and
            // column 1 receives the state as the text "true" or "false".
            if (treeNodes  != null)
            {
                this.nodes = treeNodes;
                // The whole selection is checked together, so each owner sees every selected guid
                // in one call. This branch only writes "true", so rows the caller pre-filled with
                // "false" stay false.
                Guid[] ObjectGuids = this.nodes.Select(node => node.ObjectGuid).ToArray();
                if (this.IsFunctionEnabled(ExportLdaLfl, ObjectGuids))
                {
                    possibleExports[0, 1] = "true";
                }
                if (this.IsFunctionEnabled(ExportParameter, ObjectGuids))
                {
                    possibleExports[1, 1] = "true";
                }
                if (this.IsFunctionEnabled(ExportLpk, ObjectGuids))
                {
                    possibleExports[2, 1] = "true";
                }
                if (this.IsFunctionEnabled(ExportEtherCatEsi, ObjectGuids))
                {
                    possibleExports[3, 1] = "true";
                }
                if (this.IsFunctionEnabled(ExportEasyUiDesigner, ObjectGuids))
                {
                    possibleExports[4, 1] = "true";
                }
                if (this.IsFunctionEnabled(ExportCanEds, ObjectGuids))
                {
                    possibleExports[5, 1] = "true";
                }

            }
            else if (deviceGuid != null)
            {
                // Without nodes, the device guid text is parsed, and the Guid constructor throws
                // on a malformed string. Every row is then overwritten with "true" or "false" for
                // that one device.
                Guid devGuid = new Guid(deviceGuid);
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, devGuid).Object as IDeviceObject;
                // A guid naming a non-device object leaves the array untouched.
                if (device  == null)
                {
                    return;
                }
                possibleExports[0, 1] = this.IsFunctionEnabled(ExportLdaLfl, device.MetaObject.ObjectGuid) ? "true" : "false";
                possibleExports[1, 1] = this.IsFunctionEnabled(ExportParameter, device.MetaObject.ObjectGuid) ? "true" : "false";
                possibleExports[2, 1] = this.IsFunctionEnabled(ExportLpk, device.MetaObject.ObjectGuid) ? "true" : "false";
                possibleExports[3, 1] = this.IsFunctionEnabled(ExportEtherCatEsi, device.MetaObject.ObjectGuid) ? "true" : "false";
                possibleExports[4, 1] = this.IsFunctionEnabled(ExportEasyUiDesigner, device.MetaObject.ObjectGuid) ? "true" : "false";
                possibleExports[5, 1] = this.IsFunctionEnabled(ExportCanEds, device.MetaObject.ObjectGuid) ? "true" : "false";
            }
        }

        /// <summary>
        /// When no nodes are given, arguments[1] carries the device guid. arguments[2] is always
        /// the export flag, and the whole array is handed on to the owner. Any exception inside is
        /// caught and dropped, so the caller receives no error.
        /// </summary>
        public void StartExportHelper(string[] arguments, ISVNode[] nodes)
        {
            
            try
            {
                List<Guid> objectsGuid = new List<Guid>();
                if (nodes != null)  // called via the exportDlg (UI)
                {
                    // Only nodes whose object is a device contribute a guid. If none are devices,
                    // the guid array is empty, and each owner's IsFunctionEnabled decides whether
                    // it still runs.
                    foreach (ISVNode node in nodes)
                    {
                        IDeviceObject device = node.GetObjectToRead().Object as IDeviceObject;
                        if (device != null)
                        {
                            objectsGuid.Add(device.MetaObject.ObjectGuid);
                        }
                    }
                }
                else                // called by the Python script
                {
                    Guid devGuid = new Guid(arguments[1]);
                    int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    IDeviceObject device = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, devGuid).Object as IDeviceObject;
                    if (device == null)
                    {
                        return;
                    }
                    objectsGuid.Add(device.MetaObject.ObjectGuid);
                }
   
                // Contains is tested first, so any flag holding "par" (for example "param")
                // selects the parameter export before the exact matches below. A flag matching
                // none of the branches runs nothing.
                if (arguments[2].Contains("par"))
                {
                    this.ExecuteFunction(ExportParameter, objectsGuid.ToArray(), arguments);
                }
                else if (arguments[2] == "devdesc")
                {
                    this.ExecuteFunction(ExportLpk, objectsGuid.ToArray(), arguments);
                }
                else if (arguments[2] == "lda")
                {
                    this.ExecuteFunction(ExportLda, objectsGuid.ToArray(), arguments);
                }                 
                else if (arguments[2] == "lfl")
                {
                    this.ExecuteFunction(ExportLfl, objectsGuid.ToArray(), arguments);
                }
                else if (arguments[2] == "etc")
                {
                    this.ExecuteFunction(ExportEtherCatEsi, objectsGuid.ToArray(), arguments);
                }
                else if (arguments[2] == "can")
                {
                    this.ExecuteFunction(ExportCanEds, objectsGuid.ToArray(), arguments);
                }
                else if (arguments[2] == "ui")
                {
                    this.ExecuteFunction(ExportEasyUiDesigner, objectsGuid.ToArray(), arguments);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns true if any registered owner enables parameter, combined LDA/LFL or LPK export
        /// for the given guids; EtherCAT, UI designer and CAN are not considered. With no owners
        /// registered, false is returned.
        /// </summary>
        public bool IsExportPossible(Guid[] objectsGuid)
        {
            foreach (IEasyExportImport functionOwner in this.easyExportImportOwners)
            {
                if (IsFunctionEnabled(ExportParameter, objectsGuid))
                {
                    return true;
                }
                if (IsFunctionEnabled(ExportLdaLfl, objectsGuid))
                {
                    return true;
                }
                if (IsFunctionEnabled(ExportLpk, objectsGuid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tests ExportLda alone; the dialog uses it to choose between an LDA and an LFL export for
        /// a single node.
        /// </summary>
        public bool IsLdaExportPossible(Guid[] objectsGuid)
        {
            foreach (IEasyExportImport functionOwner in this.easyExportImportOwners)
            {
                if (IsFunctionEnabled(ExportLda, objectsGuid))
                {
                    return true;
                }
            }
            return false;
        }

        private static string stLastPathEsiFiles  = string.Empty;

        /// <summary>
        /// Determines whether the convert function is enabled for the specified nodes.
        /// </summary>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="objectsGuid">The objects' guids.</param>
        /// <returns>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFunctionEnabled(string functionName, Guid[] objectsGuid)
        {
            // Any stops at the first owner that accepts and returns false for an empty owner list.
            return this.easyExportImportOwners.Any(functionOwner => functionOwner.IsFunctionEnabled(functionName, objectsGuid));
        }

        /// <summary>
        /// Determines whether the convert function is enabled for the specified node.
        /// </summary>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="objectGuid">The object's guid.</param>
        /// <returns>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </returns>
        private bool IsFunctionEnabled(string functionName, Guid objectGuid)
        {
            // Wraps the single guid in a one-element array, so owners only need the array form.
            return this.easyExportImportOwners.Any(functionOwner => functionOwner.IsFunctionEnabled(functionName, new Guid[] { objectGuid }));
        }

        private void ExecuteFunction(string functionName, Guid[] objectsGuid, string[] arguments)
        {
            // Only owners that report the function enabled are asked to run it. A false return
            // counts as not handled, so the next enabled owner is tried, and the loop stops at the
            // first true. If no owner handles it, nothing happens and no error is raised.
            foreach (IEasyExportImport functionOwner in this.easyExportImportOwners)
            {
                if (functionOwner.IsFunctionEnabled(functionName, objectsGuid))
                {
                    if (functionOwner.ExecuteFunction(functionName, objectsGuid, arguments))
                    {
                        break;
                    }
                }
            }
        }
    }
}
