/*
 * Supplies OEM customization values to the host: fixed settings, plus callbacks that hide device
 * editor pages or restyle views. HasValue and GetValue cover the same six section/key pairs, and
 * two of the answers are delegates to the static callbacks below. The device editor callback
 * decides whether SDO startup-parameter pages are shown. It does so by checking the user-inserted
 * SDO parameters of a device's slave connector against the LES device's parameters. The same
 * check, transfer and removal helpers are public, so other code can move those SDOs into LES
 * parameters and then delete them from the connector.
 */
namespace Lanrovel.PlcDesigner.LESAdapter.Plugin.LESAdapter
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    using Lanrovel.Engineering.Parameter.Contracts.Model;
    using Lanrovel.Engineering.HelpManager.Contracts.Services;
    using Lanrovel.PlcDesigner.LESAdapter.Contracts;
    using Lanrovel.PlcDesigner.LESAdapter.Plugin.Properties;

    ///<summary>OEM customization service</summary>
    [TypeGuid("{F29C11B8-CC20-4678-8F06-24489216CBBE}")]
    public class OEMCustomizationProvider: IOEMCustomizationProvider
    {
        /// <summary>
        /// One user-inserted SDO entry, read from a host parameter's sub-elements. Absent
        /// sub-elements leave the defaults (zero or null). parameterID is the host parameter's Id,
        /// which RemoveStartupParameter deletes by.
        /// </summary>
        public class SDOContent
        {
            public UInt16 index;
            public byte subIndex;
            public string value;
            public string valueType;
            public UInt16 size;
            public string name;
            public long parameterID;
        }

        /// <summary>
        /// Result of checking SDOs against a device: validParameters holds entries whose parameter
        /// was found and whose value converted to its type; invalidParameters holds all others.
        /// </summary>
        public class SDOTransferList
        {
            public List<SDOContent> validParameters = new List<SDOContent>();
            public List<SDOContent> invalidParameters = new List<SDOContent>();
        }


        #region IOEMCustomizationProvider Members

        /// <summary>Check if there is an OEM customization value</summary>
        /// <param name="stSection">Section name</param>
        /// <param name="stKey">Key name</param>
        /// <returns>true if the value exists</returns>
        public bool HasValue(string stSection, string stKey)
        {
            // True for exactly the pairs that GetValue answers with a non-null value; a pair added
            // to one method needs a matching branch in the other.
            if (stSection == "DeviceEditor" &&
                (stKey == "AppearanceCallback")) return true;
            if (stSection == "Frame" &&
                (stKey == "ViewAppearance")) return true;
            if (stSection == "WatchList")
            {
                if (stKey == "MaxNumberOfElements") return true;
                if (stKey == "MaxNumberOfArrayElements") return true;
            }
            if (stSection == "ProjectLanguageModelProvider" &&
                (stKey == "DisableLanguageModelCache")) return true;
            if (stSection == "DefaultGatewayClient" &&
                (stKey == "ThreadedEncryptedServiceSupport")) return true;
            if (stSection == "Frame" &&
                (stKey == "ContextSensitiveOnlineHelp2")) return true;
            return false;
        }

        /// <summary>Get OEM customization value</summary>
        /// <param name="stSection">Section name</param>
        /// <param name="stKey">Key name</param>
        /// <returns>OEM value, or null</returns>
        public object GetValue(string stSection, string stKey)
        {
            if (stSection == "DeviceEditor" &&
                (stKey == "AppearanceCallback"))
            {
                // Hands the host a delegate to the static page-visibility callback; a new delegate
                // instance is made on every call.
                return new EditorPageAppearanceCallback(EditorPageAppearanceCallback);
            }

            if (stSection == "Frame" &&
                (stKey == "ViewAppearance"))
            {
                return new ViewAppearanceDelegate(ViewAppearanceCallback);
            }
            
            // Both watch-list keys return boxed int values; any other WatchList key falls through
            // the remaining checks to null.
            if (stSection == "WatchList")
            {
                if (stKey == "MaxNumberOfElements")
                {
                    return 100000;
                }

                if (stKey == "MaxNumberOfArrayElements")
                {
                    return 20000;
                }
            }
            
            if (stSection == "ProjectLanguageModelProvider" &&
                (stKey == "DisableLanguageModelCache"))
            {
                return true;
            }

            if (stSection == "DefaultGatewayClient" &&
                (stKey == "ThreadedEncryptedServiceSupport"))
            {
                return true;
            }

            // Returns 1 when the front editor shows an LES adapter page or a soft-PLC parameter
            // page and one of two things holds. Either a focused leaf control implements
            // IEditControl, or the page is an LES adapter page whose add-in type name contains
            // ParameterListAddInControl. Otherwise it returns 0.
            if (stSection == "Frame" &&
                (stKey == "ContextSensitiveOnlineHelp2"))
            {
                IView view = SystemInstances.Engine.Frame.EditorViewInFront;
                if (view != null)
                {
                    IEditorFrameBase editorFrame = view as IEditorFrameBase;

                    if (editorFrame != null)
                    {
                        IEditorPage editorPage = editorFrame.GetActiveEditorPage();
                        if (editorPage is Editors.LES_AdapterTabPageControlBase ||
                            editorPage is Editors.SoftPlcParameterTabPageCtrl)
                        {
                            // Searches the page's control tree for the focused leaf; the result is
                            // null when nothing inside the page has focus.
                            System.Windows.Forms.Control focusedEditorControl = GetControlWithFocus(editorPage as System.Windows.Forms.Control);

                            if (editorPage is Editors.LES_AdapterTabPageControlBase)
                            {
                                // test if there is any helpfile for defined device
                                LesDevice dev = ((Editors.LES_AdapterTabPageControlBase)editorPage).LesDevice;
                                if (dev.Device != null)
                                {
                                    IHelpProvider helpProvider = APEnvironment.EngineeringSystemProvider.HelpProviderFactory.GetDeviceHelpProvider(dev.Device);

                                    // Ignore if no helpfile was found! No message will be shown and AddIn offers the default help.
                                    bool hasHelpFile = APEnvironment.EngineeringSystemProvider.HelpChmFiles.HelpFileExists(helpProvider, HelpFileSearchPrecision.PresetDeviceVersion);
                                }
                            }

                            // Value edit controls with focus, and parameter list add-in pages,
                            // count as help-relevant; matching is done on the type name text.
                            // The value edit controls (text box and combo box) are the edit controls of 085.
                            if (focusedEditorControl is Gui.EditControls.IEditControl ||
                                editorPage is Editors.LES_AdapterTabPageControlBase && ((Editors.LES_AdapterTabPageControlBase)editorPage).AddInControl.GetType().ToString().Contains("ParameterListAddInControl"))
                            {
                                // On a soft-PLC parameter page only the focused control decides:
                                // an IEditControl gives 1, anything else 0. LES adapter pages also
                                // give 1 when their add-in is a parameter list.
                                return 1;
                            }

                            return 0;
                        }
                    }
                }

                // A missing front view, a view that is not an editor frame, or any other page type
                // also gives 0, never null, so the answer matches HasValue's true.
                return 0;
            }
            // Every pair not handled above returns null.
            return null;
        }

        /// <summary>
        /// Depth-first search in Controls order that tests only controls without children and
        /// returns the first focused one. A focused container that has child controls is never
        /// returned itself. The result is null when no leaf has focus.
        /// </summary>
        private System.Windows.Forms.Control GetControlWithFocus(System.Windows.Forms.Control control)
        {
            if (control.Controls.Count > 0)
            {
                foreach (System.Windows.Forms.Control ctrl in control.Controls)
                {
                    System.Windows.Forms.Control focusedCtrl = GetControlWithFocus(ctrl);
                    if (focusedCtrl != null)
                    {
                        return focusedCtrl;
                    }
                }
            }
            else
            {
                if (control.Focused)
                {
                    return control;
                }
            }
            return null;
        }

        /// <summary>
        /// Host callback that may clear bShowEditor to hide one device editor page. It never sets
        /// it to true, so pages it does not match keep the host's choice. The page is identified by
        /// the full type name of its control.
        /// </summary>
        public static void EditorPageAppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor)
        {
            string name = page.Control.GetType().ToString();
            if (name.CompareTo("PELTELOR.ElreVia.DeviceEditor.ParameterEditorPage") == 0)
            {
                LesDevice lesDeviceObject = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectGuid) as LesDevice;
                                
                // The generic parameter page is hidden only for objects that resolve to an LES
                // device; for any other device it stays visible.
                if (lesDeviceObject != null)
                {
                    // Lanrovel does not support ElreVia parameter workflow -> Hide it in device editor
                    bShowEditor = false; 
                }
                return;
            }
            else if (name.CompareTo("PELTELOR.ElreVia.DeviceCommunicationEditor.BackupAndRestorePage") == 0)
            {
                // The backup and restore page is hidden for every device, LES or not.
                bShowEditor = false;
                return;
            }
            else if (name.IndexOf("RemoteDeviceSDOPage") >= 0 || name.IndexOf(".EtherCATSDOPage") >= 0)
            {
                // SDO pages are matched by a substring of the type name, so any type whose name
                // contains either text is handled here. Objects that are not LES field devices
                // keep the page.
                LesFieldDevice fieldDev = APEnvironment.LanrovelLesAdapter.GetLesDevice(objectGuid) as LesFieldDevice;
                if (fieldDev == null)
                {
                    return;
                }

                // none shows the page only if the device has user-inserted SDOs; hide always hides
                // it; any other state leaves bShowEditor unchanged.
                switch (fieldDev.HideStartUpParameterList)
                {
                    case LesFieldDevice.HideStartUpParListState.none:
                        IDeviceObject devObject = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                        if (devObject == null)
                        {
                            return;
                        }
                        SDOTransferList transferList = CheckTransferStartUpParameterListIntoLesParameter(devObject, fieldDev);

                        // Both lists are empty when the connector holds no parsable user-inserted
                        // SDOs or the LES device yields no device. If even one SDO is found, valid
                        // or invalid, the page stays visible.
                        if (transferList.invalidParameters.Count == 0 && transferList.validParameters.Count == 0)
                        {
                            bShowEditor = false;
                        }
                        break;
                    case LesFieldDevice.HideStartUpParListState.hide:
                        bShowEditor = false;
                        break;
                }

                return;
            }
        }

        public static DeviceObjectProperties GetDeviceObjectProperties(IDeviceObject devObject)
        {
            return GetDeviceObjectProperties(devObject.MetaObject);
        }
        /// <summary>
        /// Looks the property up by DeviceObjectProperties.My_Guid; the as-cast gives null when the
        /// stored property is of another type.
        /// </summary>
        public static DeviceObjectProperties GetDeviceObjectProperties(IMetaObject mob)
        {
            return mob.GetProperty(DeviceObjectProperties.My_Guid)
                as DeviceObjectProperties;
        }

        /// <summary>
        /// Sorts the device's user-inserted SDOs into valid and invalid ones without writing
        /// anything. It returns empty lists when there are no such SDOs or no device from the LES
        /// device, so those cases look the same as a device with nothing to move.
        /// </summary>
        public static SDOTransferList CheckTransferStartUpParameterListIntoLesParameter(IDeviceObject mainDevice, ILesDevice device)
        {
            SDOTransferList transferList = new SDOTransferList();
            List<SDOContent> userInsertedSDOs = GetUserInsertedSDOs(mainDevice);
            if (userInsertedSDOs.Count == 0)
            {
                return transferList;
            }

            Engineering.Parameter.Contracts.Services.IParameterManager parameters = APEnvironment.EngineeringSystemProvider.ParameterManager;
            Model.Device.IDevice dev = device?.GetDeviceFromLes();
            if (dev == null)
            {
                return transferList;
            }

            foreach (SDOContent userInsertedSDO in userInsertedSDOs)
            {
                Engineering.Parameter.Contracts.Model.IParameter paramToProof;

                // check if parameter ID exists
                paramToProof = parameters.GetParameter(dev, new IndexId(userInsertedSDO.index, userInsertedSDO.subIndex));
                
                // if not, try to get parameter by different method
                if (paramToProof == null)
                {
                    // Fallback lookup by a code computed as 0x6000 - 1 - index in int arithmetic;
                    // for example, index 0x2000 with subindex 1 gives code 0x3FFF with subindex 1.
                    paramToProof = parameters.GetParameter(dev, new CodeId(0x6000 - 1 - userInsertedSDO.index, userInsertedSDO.subIndex));
                }

                if (paramToProof != null)
                {
                    object typedValue = APEnvironment.LanrovelUtilities.Online.ConvertStringToGivenType(paramToProof.ValueDataType, userInsertedSDO.value);
                    // An SDO is valid only if its stored text converts to the parameter's value
                    // data type; a null conversion puts it in the invalid list.
                    if (typedValue != null)
                    {
                        transferList.validParameters.Add(userInsertedSDO);
                    }
                    else
                    {
                        transferList.invalidParameters.Add(userInsertedSDO);
                    }
                }
                else
                {
                    transferList.invalidParameters.Add(userInsertedSDO);
                }
            }
            
            return transferList;
        }

        /// <summary>
        /// Writes each valid SDO's value to the matching LES device parameter, found the same two
        /// ways as in the check; invalid SDOs are not touched. Each write stands alone: a failure
        /// is logged and the loop goes on with the next SDO.
        /// </summary>
        public static void TransferStartUpParameterListIntoLesParameter(IDeviceObject mainDevice, ILesDevice device, SDOTransferList transferList)
        {
            if (transferList.validParameters.Count == 0)
            {
                return;
            }

            Model.Device.IDevice dev = device?.GetDeviceFromLes();
            if (dev == null)
            {
                return;
            }

            // Write SDO content to IO-Controller
            Engineering.Parameter.Contracts.Services.IParameterManager parameters = APEnvironment.EngineeringSystemProvider.ParameterManager;
            foreach (SDOContent sdo in transferList.validParameters)
            {
                Engineering.Parameter.Contracts.Model.IParameter paramToWrite;

                // check if parameter ID exists
                paramToWrite = parameters.GetParameter(device.GetDeviceFromLes(), new IndexId(sdo.index, sdo.subIndex));
                
                // if not, try to get parameter by different method
                if (paramToWrite == null)
                {
                    // Same fallback code as the check uses.
                    paramToWrite = parameters.GetParameter(dev, new CodeId(0x6000 - 1 - sdo.index, sdo.subIndex));
                }

                // The try also covers a parameter that was not found at all, because reading
                // ValueDataType then throws; such an SDO is reported like a failed write.
                try
                {
                    IParameterValue paramToWriteValue = parameters.CreateParameterValue(paramToWrite, APEnvironment.LanrovelUtilities.Online.ConvertStringToGivenType(paramToWrite.ValueDataType, sdo.value), null);
                    parameters.Write(paramToWriteValue);
                }
                catch
                {
                    // The error shows index, subindex and value through the SdoTransfer resource
                    // format and is tied to the main device object's GUID.
                    var message = new LesMessage(
                        string.Format(Resources.SdoTransfer, sdo.index, sdo.subIndex, sdo.value),
                        Severity.Error, mainDevice.MetaObject.ObjectGuid);

                    SystemInstances.MessageStorage.AddMessage(LES_Adapter.LesMesgCategory, message);
                }

            }
        }

        /// <summary>
        /// Deletes every SDO in both lists, by parameter Id, from the host parameter set of the
        /// connector obtained through the editor frame. It then stores the device object if it is
        /// marked for modification. Nothing happens when the device has no slave connector.
        /// </summary>
        public static void RemoveStartupParameter(IConnectorEditor editor, IDeviceObject mainDevice, SDOTransferList transferList)
        {

            List<SDOContent> valueList = new List<SDOContent>(transferList.validParameters);
            valueList.AddRange(transferList.invalidParameters);

            IConnector mainCon = APEnvironment.LanrovelUtilities.DeviceObjects.GetSlaveConnectorFromSlaveDevice(mainDevice);
            if (mainCon != null)
            {
                IConnector con = editor.ConnectorEditorFrame.GetConnector(mainCon.ConnectorId, true);
                foreach (SDOContent userInsertedSDO in valueList)
                {
                    con.HostParameterSet.RemoveParameter(userInsertedSDO.parameterID);
                }

                // The object is stored only when its meta object reports IsToModify.
                if (con.GetDeviceObject().MetaObject.IsToModify)
                {
                    SystemInstances.ObjectMgr.SetObject(con.GetDeviceObject().MetaObject, true, editor);
                }
            }
        }

        /// <summary>
        /// Collects the slave connector's host parameters whose ParamType contains
        /// Struct_SDOParameters and that are read-write; only these count as user-inserted, so
        /// read-only SDO structs are left out. The list is empty for a null device object or one
        /// without a slave connector.
        /// </summary>
        private static List<PELTELOR.ElreVia.DeviceObject.IParameter> GetUserInsertedSDOParameters(IDeviceObject devObject)
        {
            List<PELTELOR.ElreVia.DeviceObject.IParameter> sdoParameters = new List<PELTELOR.ElreVia.DeviceObject.IParameter>();

            if (devObject != null)
            {
                IConnector mainCon = APEnvironment.LanrovelUtilities.DeviceObjects.GetSlaveConnectorFromSlaveDevice(devObject);
                if (mainCon != null)
                {
                    foreach (IParameter12 param in mainCon.HostParameterSet)
                    {
                        if ((param as IParameter15)?.ParamType != null && (param as IParameter15)?.ParamType.IndexOf("Struct_SDOParameters") > -1
                            && param.GetAccessRight(false) == AccessRight.readWrite)
                        {
                            sdoParameters.Add(param);
                        }
                    }
                }
            }

            return sdoParameters;
        }

        /// <summary>
        /// Builds one SDOContent for each collected parameter that has sub-elements, reading Index,
        /// Subindex, Value and Size by identifier; other identifiers are ignored.
        /// </summary>
        private static List<SDOContent> GetUserInsertedSDOs(IDeviceObject devObject)
        {
            List<SDOContent> detectedSDOs = new List<SDOContent>();

            foreach (PELTELOR.ElreVia.DeviceObject.IParameter param in GetUserInsertedSDOParameters(devObject))
            {
                if (param.SubElements != null)
                {
                    SDOContent sdo = new SDOContent();
                    sdo.parameterID = param.Id;
                    sdo.name = param.VisibleName;
                    // Set when any sub-element fails to parse; a parameter with even one failing
                    // sub-element is dropped as a whole.
                    bool canParseSDO = false;
                    foreach (IDataElement subElem in param.SubElements)
                    {
                        try
                        {
                            switch (subElem.Identifier)
                            {
                                case "Index":
                                    // Accepts IEC hex or decimal text, so "16#1A00" gives 6656; a
                                    // value above 65535 makes ToUInt16 throw, which drops this
                                    // SDO.
                                    sdo.index = Convert.ToUInt16(ConvertIecHexValue(subElem.Value));
                                    break;
                                case "Subindex":
                                    // A subindex above 255 makes ToByte throw and drops the SDO.
                                    sdo.subIndex = Convert.ToByte(ConvertIecHexValue(subElem.Value));
                                    break;
                                case "Value":
                                    sdo.value = subElem.Value;
                                    sdo.valueType = subElem.BaseType;
                                    break;
                                case "Size":
                                    // Size accepts plain decimal only; text such as "16#4" throws
                                    // and drops the SDO.
                                    sdo.size = UInt16.Parse(subElem.Value);
                                    break;
                            }

                        }
                        catch
                        {
                            canParseSDO = true;
                        }
                    }

                    if (!canParseSDO)
                    {
                        detectedSDOs.Add(sdo);
                    }
                }
            }

            return detectedSDOs;
        }

        /// <summary>
        /// Parses the text after the first "16#" as hex, ignoring anything before it, and parses
        /// other text as decimal: "16#FF" and "255" both give 255. Unparsable text gives 0 rather
        /// than an error. A null value throws, and the caller's catch turns that into a dropped
        /// SDO.
        /// </summary>
        private static UInt32 ConvertIecHexValue(string value)
        {
            int iecPrefixPos = value.IndexOf("16#");
            UInt32 intVal = 0;
            if (iecPrefixPos == -1)
            {
                UInt32.TryParse(value, out intVal);
            }
            else
            {
                UInt32.TryParse(value.Substring(iecPrefixPos + 3), System.Globalization.NumberStyles.HexNumber, null, out intVal);
            }

            return intVal;
        }

        /// <summary>Get OEM-specific device view appearance</summary>
        /// <param name="view">View whose appearance should be changed</param>
        /// <param name="stNewCaption">New view caption, or empty if the caption keeps unchanged</param>
        /// <param name="stNewDescription">New view description, or empty if the description keeps unchanged</param>
        /// <param name="newSmallIcon">New small icon, or null if the small icon keeps unchanged</param>
        /// <param name="newLargeIcon">New large icon, or null if the large icon keeps unchanged</param>
        public static void ViewAppearanceCallback(
            IView view,
            out string stNewCaption,
            out string stNewDescription,
            out System.Drawing.Icon newSmallIcon,
            out System.Drawing.Icon newLargeIcon)
        {
            // Multi-line descriptions become one line, so "Axis\r\nDrive" becomes "Axis - Drive";
            // a null description stays null.
            stNewDescription = (view.Description != null && view.Description.Contains("\r\n"))
                ? view.Description.Replace("\r\n", " - ")
                : view.Description;
            // The outputs start as the view's current values, so the host sees no change unless a
            // later step replaces them.
            stNewCaption = view.Caption;
            newSmallIcon = view.SmallIcon;
            // A large icon getter that throws yields null instead of failing the callback.
            try { newLargeIcon = view.LargeIcon; }
            catch { newLargeIcon = null; }

            // Only device editor views, recognized by their ToString text, get the device's own
            // icon as their small icon; all other views keep theirs.
            if (view.ToString().Contains("DeviceEditor") && view is IEditor)
            {
                IEditor editor = ((IEditor)(view));
                IMetaObject mob = SystemInstances.ObjectMgr.GetObjectToRead(editor.ProjectHandle, editor.ObjectGuid);
                if (mob != null && mob.Object is IDeviceObject)
                {
                    var deviceObj = mob.Object as IDeviceObject;
                    if (deviceObj.DeviceInfo.Icon != null)
                    {
                        try
                        {
                            System.Drawing.Icon newIcon = deviceObj.DeviceInfo.Icon;
                            // An icon of exactly 16 by 16 is used as it is. Any other size, such
                            // as 32 by 32, is scaled to a 16 by 16 bitmap and turned into a new
                            // icon.
                            if (newIcon.Height == 16 && newIcon.Width == 16)
                            {
                                newSmallIcon = deviceObj.DeviceInfo.Icon;
                            }
                            else
                            {
                                using (System.Drawing.Bitmap sourceBitmap = newIcon.ToBitmap())
                                using (System.Drawing.Bitmap bitmap16 = new System.Drawing.Bitmap(sourceBitmap, new System.Drawing.Size(16, 16)))
                                {
                                    IntPtr hIcon = bitmap16.GetHicon();
                                    try
                                    {
                                        // Icon.FromHandle does not take ownership of the handle,
                                        // so the clone is what gets returned. The handle from
                                        // GetHicon is destroyed in finally, even when cloning
                                        // fails.
                                        using (System.Drawing.Icon smallIcon16 = System.Drawing.Icon.FromHandle(hIcon))
                                        {
                                            newSmallIcon = (System.Drawing.Icon)smallIcon16.Clone();
                                        }
                                    }
                                    finally
                                    {
                                        DestroyIcon(hIcon);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Any failure while getting or scaling the device icon falls back to
                            // the view's own small icon.
                            newSmallIcon = view.SmallIcon;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Win32 call that frees the icon handle created by GetHicon.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);
        #endregion
    }
}
