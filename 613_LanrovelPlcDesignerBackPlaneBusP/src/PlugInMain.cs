/*
 * Hooks backplane-bus checks into the development environment once all system instances exist.
 * When the process name contains "PlcDesigner" or "ElreVia", Init subscribes once to the language
 * model's BeforeCompile event and the object manager's ObjectAdding event. The compile handler
 * first hands off to IoModules.Compile.BeforeCompile. Both handlers then apply one rule to a PLC
 * whose custom item "cp300SpecialBehavour" is activated: a CAN master and an EtherCAT master may
 * not coexist. Adding the second master is cancelled, and a compile that finds both logs an error.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System.Diagnostics;
using Lanrovel.PlcDesigner.Utilities.Contracts;
using PELTELOR.ElreVia.Core;
using Lanrovel.PlcDesigner.BackPlaneBus.Contracts;
using Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.IO;
using System.Xml;

namespace Lanrovel.PlcDesigner.BackPlaneBus.Plugin
{
    [TypeGuid("{41CB91D8-F2F9-4824-8667-3E0E6FEF28E3}")]
    [SystemInterface("Lanrovel.PlcDesigner.BackPlaneBus.Contracts.ILanrovelBackPlaneBus")]
    class PlugInMain : ILanrovelBackPlaneBus, ISystemInstanceRequiresInitialization
    {
        public void OnAllSystemInstancesAvailable()
        {
            // only activate inside the development environment
            string processName = Process.GetCurrentProcess().ProcessName;
            // The match is a case-insensitive substring test, so any process whose name contains
            // either word activates the plugin.
            if (processName.IndexOf("PlcDesigner", StringComparison.OrdinalIgnoreCase) >= 0 || processName.IndexOf("ElreVia", StringComparison.OrdinalIgnoreCase) >= 0)
                Init();
        }

        private bool isInitialized = false;
        void Init()
        {
            if (isInitialized)
                return;

            // The flag is set before the availability check, so a missing utilities service is not
            // retried and no handlers are added on later calls.
            isInitialized = true;

            if (!Common.AreAllReferencedPlugInsAvailable())
            {
                return;
            }

            APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(LanguageModelMgr_BeforeCompile);
            APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(ObjectMgr_ObjectAdding);
        }

        private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            Lanrovel.PlcDesigner.BackPlaneBus.Plugin.IoModules.Compile.BeforeCompile(e);
            #region Check of CAN master and EtherCAT on one controller
            IDeviceObject devObj = APEnvironment.LanrovelUtilities.DeviceObjects.GetPlcDeviceFromApplication(e.ApplicationGuid);
            // When the utilities find no PLC for the application, the mixing check is skipped; the
            // module compile step above has already run.
            if (devObj == null)
                return;
            SpecialControllerBehaviour behaviour = GetSpecialFieldBusAddedBehaviour(devObj);

            // At compile time the presence of both a CAN master and an EtherCAT master is reported as an error.
            if (behaviour.Cp300BehaviorIsActivated)
            {
                List<IConnector5> canConnectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(e.ApplicationGuid, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster);
                List<IConnector5> etherCatConnectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(e.ApplicationGuid, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);

                // Null and empty connector lists both count as absent, so the error is raised only
                // when both kinds of master are present.
                if (canConnectors != null && canConnectors.Count > 0 && etherCatConnectors != null && etherCatConnectors.Count > 0)
                {
                    IMessageCategory messageCategory = APEnvironment.LanrovelUtilities.Messages.GetMessageCompilerCategory();
                    // If no compiler message category is found, nothing is logged.
                    if (messageCategory != null)
                        APEnvironment.MessageStorage.AddMessage(messageCategory, APEnvironment.LanrovelUtilities.Messages.CreateCompilerMessage(Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.cp300NotAllowedMixingCanAndEtherCAT, Severity.Error, devObj.MetaObject.ObjectGuid));
                }
            }
            #endregion
        }

        private void ObjectMgr_ObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            // Any exception in the check is swallowed, so a failing lookup leaves the add
            // uncancelled.
            try
            {
                // Objects added at the top level have no parent and are never checked.
                if (e.ParentObjectGuid != Guid.Empty)
                {
                    IDeviceObject parent = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ParentObjectGuid).Object as IDeviceObject;
                    IDeviceObject iobj = e.Object as IDeviceObject;

                    // Only devices added directly below a device of the SoftPlcLogic type are
                    // checked; that parent's custom items decide whether the rule is active.
                    if (parent != null && parent.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.SoftPlcLogic)
                    {
                        if (iobj != null)
                        {
                            IDeviceObject plcDevObject = parent;
                            SpecialControllerBehaviour behaviour = GetSpecialFieldBusAddedBehaviour(plcDevObject);

                            if (behaviour.Cp300BehaviorIsActivated)
                            {
                                if (iobj.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster)
                                {
                                    List<IConnector5> canConnectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(plcDevObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster);

                                    // Cancel receives the shared message text wrapped in an
                                    // exception; the same text is used for both directions of the
                                    // conflict.
                                    if (canConnectors != null && canConnectors.Count > 0)
                                        e.Cancel(new Exception(Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.cp300NotAllowedMixingCanAndEtherCAT));
                                }
                                else if (iobj.DeviceIdentification.Type == APEnvironment.LanrovelUtilities.DeviceTypeNumbers.CanMaster)
                                {
                                    List<IConnector5> etherCatConnectors = APEnvironment.LanrovelUtilities.DeviceObjects.FindConnector(plcDevObject, APEnvironment.LanrovelUtilities.DeviceTypeNumbers.EtherCatMaster);

                                    if (etherCatConnectors != null && etherCatConnectors.Count > 0)
                                        e.Cancel(new Exception(Lanrovel.PlcDesigner.BackPlaneBus.Plugin.Properties.Resources.cp300NotAllowedMixingCanAndEtherCAT));
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns not-activated by default and reads only the first custom item named
        /// "cp300SpecialBehavour". Its Activated attribute counts as true in any letter case, so
        /// "True" activates while "yes" or a missing attribute does not. Malformed XML makes Read
        /// throw, and this method does not catch it.
        /// </summary>
        private static SpecialControllerBehaviour GetSpecialFieldBusAddedBehaviour(IDeviceObject devObjPLC)
        {
            SpecialControllerBehaviour behaviour = new SpecialControllerBehaviour();
            foreach (ICustomItem item in devObjPLC.CustomItems)
            {
                if (item.Name == "cp300SpecialBehavour")
                {
                    bool tagFound = false;

                    XmlTextReader reader = new XmlTextReader(new System.IO.StringReader(item.Data));
                    // A null resolver keeps the reader from fetching external resources referenced
                    // by the data.
                    reader.XmlResolver = null;
                    // Reading stops at the first matching end tag or at the end of the data; a
                    // self-closing element has no end tag, so in that case the loop runs to the
                    // end.
                    while (tagFound == false && reader.Read())
                    {
                        switch (reader.NodeType)
                        {
                            case XmlNodeType.Element: // The node is an element.
                                if (reader.Name == "cp300SpecialBehavour")
                                {
                                    string attrValue = reader.GetAttribute("Activated");
                                    if (attrValue != null)
                                    {
                                        behaviour.Cp300BehaviorIsActivated = attrValue.ToLower().Equals("true") ? true : false;
                                    }
                                }
                                break;
                            case XmlNodeType.EndElement:
                                if (reader.Name == "cp300SpecialBehavour")
                                {
                                    tagFound = true;
                                }
                                break;
                        }
                    }
                    reader.Close();
                    // Leaves the foreach after the first matching item, even when its data held no
                    // such element.
                    break;
                }
            }
            return behaviour;
        }
    }

    class SpecialControllerBehaviour
    {
        public bool Cp300BehaviorIsActivated { get; set; }
    }
}
