/*
 * Implements a list command with two subcommands, import (index 0) and export (index 1), for the
 * parameter sets of selected LES devices. These are the devices whose description allows parameter
 * set export and import. It is enabled only when an active application exists, has an online
 * application object and is not logged in, and at least one selected device qualifies. It keeps no
 * state beyond its static fields and is shown only outside the context menu.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using Lanrovel.Engineering.Communication.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Contracts;
using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;


namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.Commands {
    /// <summary>
    /// Imports or exports the parameter sets of the selected devices.
    /// </summary>
    [TypeGuid("{0E06DB02-AD45-4951-8F85-3FA0E59C17BB}")]
    public class CommandParameterFile: IListCommand {
        #region Fields

        /// <summary>
        /// Path under which the command is offered for batch use.
        /// </summary>
        private static readonly string[] BATCH_COMMAND = new string[] { "file", "Export parameterset"};
        private static readonly Guid GUID_FILECOMMANDCATEGORY = new Guid("{933fd0d8-81ea-4955-b480-24146f7ddd40}");

        #endregion Fields

        #region Properties

        /// <summary>
        /// The index is passed as text; ExecuteBatch treats "0" as import and "1" as export.
        /// </summary>
        public string[] CreateBatchArguments(int nIndex) {
            return new string[] { nIndex.ToString() };
        }

        /// <summary>
        /// Position matters: the first entry is import and the second is export, matching the cases
        /// in ExecuteBatch.
        /// </summary>
        public string[] Subcommands {
            get {
                return new string[] {
                        Resources.CommandImportParSet,
                        Resources.CommandExportParSet
                        };
            }
        }

        public void AddedToUI() { }
        public string[] BatchCommand {
            get { return BATCH_COMMAND; }
        }

        public Guid Category {
            get { return GUID_FILECOMMANDCATEGORY; }
        }

        public string Description {
            get { return Name; }
        }

        /// <summary>
        /// Returns false without a primary project, without an active application or its online
        /// object, or while that application is logged in. Otherwise it is true as soon as any
        /// selected node maps to an LES device with the export/import flag.
        /// </summary>
        public bool Enabled {
            get {
                if (SystemInstances.Engine.Projects.PrimaryProject != null ) {
                    Guid guidActApp = SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication;
                    if (guidActApp == Guid.Empty) {
                        return false;
                        }

                    IOnlineApplication onlineApp = SystemInstances.OnlineMgr.GetApplication(guidActApp);
                    
                    if (onlineApp is null) {
                        return false; 
                        }

                    // Disable Parameter im/export if uses a device in an online application
                    if (onlineApp.IsLoggedIn) {
                        return false;
                        }

                    foreach (var selected in SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes) {
                        ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selected.GetMetaObjectStub().ObjectGuid);
                        if (lesDevice != null && lesDevice.DevDescCustomItems.ExportImportParameterSet) {
                            return true;
                            }
                        }
                    }
                return false;
            }
        }

        /// <summary>
        /// Switches on the raw argument text, so any value other than "0" or "1" does nothing.
        /// </summary>
        public void ExecuteBatch(string[] arguments) {
            var selected = SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes;
            switch (arguments[0])
            {
                case "0" :
                {
                    // Import needs exactly one selected node, and that node must be a qualifying
                    // LES device; otherwise the call returns without action.
                    if (selected.Length != 1) {
                        return;
                        }
                    ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(selected[0].GetMetaObjectStub().ObjectGuid);
                    if (lesDevice is null || !lesDevice.DevDescCustomItems.ExportImportParameterSet) {
                        return;
                        }
                    ParameterSets.ParameterSetExportImport.ImportParameterSet(lesDevice);
                    return;
                }
                
                case "1" :
                {
                    // Export gathers every qualifying selected device into one list and calls the
                    // exporter once. The exporter is not called when nothing qualifies.
                    List<ILesDevice> lesDevices = new List<ILesDevice>();
                    foreach( var node in SystemInstances.Engine.Projects.PrimaryProject.SelectedSVNodes) {
                        ILesDevice lesDevice = APEnvironment.LanrovelLesAdapter.GetLesDevice(node.GetMetaObjectStub().ObjectGuid);
                        if (lesDevice != null && lesDevice.DevDescCustomItems.ExportImportParameterSet) {
                            lesDevices.Add(lesDevice);
                            }
                        }
                        if (lesDevices.Count > 0) {
                            ParameterSets.ParameterSetExportImport.ExportParameterSets(lesDevices, null);
                        }
                    return;
                    }
            }//switch
        }

        /// <summary>
        /// Visible in menus and toolbars but never in the context menu.
        /// </summary>
        public bool IsVisible(bool bContextMenu) {
            return !bContextMenu;
        }

        /// <summary>
        /// No icon is provided; SmallIcon returns this null as well.
        /// </summary>
        public Icon LargeIcon {
            get { return null; }
        }

        public string Name {
            get { return Resources.DeviceParameter; }
        }

        public void RemovedFromUI() { }

        public Icon SmallIcon {
            get { return LargeIcon; }
        }

        public string ToolTipText {
            get { return Description; }
        }

        #endregion Properties
    }
}
