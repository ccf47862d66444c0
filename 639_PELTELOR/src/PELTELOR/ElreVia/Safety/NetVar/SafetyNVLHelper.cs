/*
 * Shared helper routines for safety network variable lists, covering sender and receiver objects.
 * They check and find sender–receiver links across the primary project, allocate the next free
 * FSoE address, list ident range or connection ID, and decide from the device hierarchy and target
 * settings whether the feature is available. They also build print tables, editor navigation
 * positions and task names, and draw table cells and edit-state colours. Most methods take the
 * primary project handle, scan every object through the object manager, and filter the meta stubs
 * by interface type before reading an object. GetSortedReceiverList builds on
 * GetReceiverGuidListForSender, and GetReceiverListForPrinting builds on the sorted list. The
 * class keeps no state between calls apart from its constants and GUID fields.
 */
using PELTELOR.ElreVia.Safety.LogicalIO;
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Controls.Controls;
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.SafetyChecker;
using System.Linq;
using PELTELOR.ElreVia.Safety.LogicalIO;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using System.Xml;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.DeviceTemplatePool;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.SafetyEditor.TargetSettings;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    public static class SafetyNVLHelper
    {

        /// <summary>
        /// First candidate tried by both GetNextFSoEAdress and GetNextConnetionID, so values handed
        /// out automatically start at 1000 and count upward past any that are taken.
        /// </summary>
        private const ushort DEFAULT_ADDR = 1000;
        /// <summary>
        /// Inclusive bounds of the list ident range search in GetNextListIdentRange. The upper
        /// bound is also the fallback value returned when nothing is free, and the number reported
        /// in the error text.
        /// </summary>
        private const UInt16 DEFAULT_LISTIDENTRANGE = 1;
        private const UInt16 DEFAULT_LISTIDENTRANGE_MAX = 255;

        /// <summary>
        /// Fixed identifiers available to the rest of the assembly; any comparison against them
        /// depends on these exact values staying unchanged.
        /// </summary>
        internal static readonly Guid GUID_SHOWALLSNVLRECEIVERS = new Guid("{310E4912-6643-4971-A469-65B04FFDCC6B}");
        internal static readonly Guid GUID_GOTOSNVLSENDER = new Guid("{E7F51E6C-E2AB-4C45-9EDB-E5E4EC2ADA61}");
        internal static readonly Guid GUID_REFRESHSNVLSENDERINFORMATION = new Guid("{27E9EEE8-86B3-42DA-BA9C-B6B2DCDE6E7C}");

        /// <summary>
        /// Flags an edited field by colouring the container behind the text box. The border is
        /// switched to FixedSingle only while the box has no focus, so the border of the control
        /// being typed in is left alone. A null box or a box without a parent is ignored.
        /// </summary>
        public static void MarkTexteditChanged(ref SafetyUndoableMaskedTextBox inputTextBox)
        {
            if (inputTextBox != null && inputTextBox.Parent != null)
            {
                inputTextBox.Parent.BackColor = APEnvironment.SafetyColors.Colors.SafetyColorEditChanged;

                if (!inputTextBox.Focused)
                {
                    inputTextBox.BorderStyle = BorderStyle.FixedSingle;
                }
            }
        }

        /// <summary>
        /// Counterpart of MarkTexteditChanged: clears the container colour to Transparent and
        /// restores the Fixed3D border when the box is not focused. A null box or a box without a
        /// parent is ignored.
        /// </summary>
        public static void MarkTexteditUnchanged(ref SafetyUndoableMaskedTextBox inputTextBox)
        {
            if (inputTextBox != null && inputTextBox.Parent != null)
            {
                inputTextBox.Parent.BackColor = Color.Transparent;

                if (!inputTextBox.Focused)
                {
                    inputTextBox.BorderStyle = BorderStyle.Fixed3D;
                }
            }
        }

        /// <summary>
        /// True only when all three checks pass in order: the GUID is non-empty, the object exists
        /// in the primary project, and its stub type implements ISafetyNVLSenderObject. Each check
        /// is made only after the one before it has passed.
        /// </summary>
        public static bool IsAssociatedSenderValid(Guid senderGUID)
        {
            if ((senderGUID != Guid.Empty) && 
                (APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, senderGUID)))
            {
                //check for a safety netVar sender object
                IMetaObjectStub mosSender = APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, senderGUID);
                if (mosSender != null)
                {
                    if (typeof(ISafetyNVLSenderObject).IsAssignableFrom(mosSender.ObjectType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Collects the GUIDs of every receiver object whose AssociatedSender equals the given
        /// sender. The whole project is scanned, so the cost grows with the total object count. The
        /// list is empty when no primary project is open or nothing matches, and it keeps the
        /// object manager's order.
        /// </summary>
        public static List<Guid> GetReceiverGuidListForSender(Guid senderGuid)
        {
            List<Guid> receiverGuids = new List<Guid>();

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                //iterate through all netVar receiver objects and register them if their sender
                //matches the requested senderGuid
                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                foreach (Guid guidObject in allObjects)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
                    if (mos != null)
                    {
                        // The stub type is checked first so that only receiver candidates are
                        // loaded for reading.
                        if (typeof(ISafetyNVLReceiverObject).IsAssignableFrom(mos.ObjectType))
                        {
                            //ok, we have a receiver-object-guid, now get the associated sender object and register the receivers
                            SafetyNVLReceiverObject receiver = (SafetyNVLReceiverObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject).Object;

                            if (receiver != null)
                            {
                                if (senderGuid == receiver.AssociatedSender)
                                {
                                    //register the receiver object
                                    receiverGuids.Add(receiver.MetaObject.ObjectGuid);
                                }
                            }
                        }
                    }
                }
            }

            return receiverGuids;
        }


        /// <summary>
        /// Builds a string table whose first row is the path/variable-list header, followed by one
        /// or more rows per receiver. MultiLineTableEntry.ConvertTo gets each path/name pair
        /// together with the value 40 and returns rows, which are appended with AddRange. Rows
        /// follow the sorted order, including the placeholder rows for safety applications without
        /// receivers, because skipEmpty is false.
        /// </summary>
        public static List<List<string>> GetReceiverListForPrinting(Guid senderGuid)
        {
            //receiver List
            List<SafetyNVLTableNode> receivers = SafetyNVLHelper.GetSortedReceiverList(senderGuid, false);

            List<List<string>> tableForPrinting = new List<List<string>>();

            List<string> headerEntry = new List<string>();
            headerEntry.Add(StringsSafety.NVLListHeaderPath);
            headerEntry.Add(StringsSafety.NVLListHeaderVarList);

            tableForPrinting.Add(headerEntry);

            for (int index = 0; index < receivers.Count; index++)
            {
                SafetyNVLTableNode node = receivers[index];

                List<string> entries = new List<string>();
                entries.Add(node.Path);
                entries.Add(node.Name);

                tableForPrinting.AddRange(MultiLineTableEntry.ConvertTo(entries, 40));
            }

            return tableForPrinting;
        }




        /// <summary>
        /// Returns one row per receiver of the sender, plus one placeholder row for each safety
        /// application that has no receiver of this sender (unless skipEmpty is set). The result is
        /// sorted ascending by receiver path and name. First every safety application in the
        /// project is listed. Each receiver then removes its parent from that list, so only
        /// applications without a matching receiver are left.
        /// </summary>
        public static List<SafetyNVLTableNode> GetSortedReceiverList(Guid senderGuid, bool skipEmpty = false)
        {
            List<Guid> guidRecVars = GetReceiverGuidListForSender(senderGuid);
            List<Guid> listSafetyAnchestorGuids = new List<Guid>();
            List<SafetyNVLTableNode> receiverList = new List<SafetyNVLTableNode>();

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                //get list of safety netVar capable application programs
                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                for (int i = 0; i < allObjects.Length; ++i)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, allObjects[i]);

                    if (mos != null)
                    {
                        if (typeof(ISafetyApplicationObject).IsAssignableFrom(mos.ObjectType))
                        {
                            listSafetyAnchestorGuids.Add(mos.ObjectGuid);
                        }
                    }
                }

                foreach (Guid varGuid in guidRecVars)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, varGuid);

                    //get the full path of the object
                    string strPath = APEnvironment.ObjectMgr.GetFullName(mos.ProjectHandle, mos.ObjectGuid);
                    // Removes as many leading characters as the object name has from the full
                    // name, leaving only the path part for the row.
                    strPath = strPath.Substring(mos.Name.Length); //remove "object name"

                    SafetyNVLTableNode rec = new SafetyNVLTableNode(mos.Name, strPath);
                    receiverList.Add(rec);

                    // An application that owns several receivers is removed on the first one;
                    // later matches find it gone and do nothing.
                    if (listSafetyAnchestorGuids.Contains(mos.ParentObjectGuid))
                    {
                        listSafetyAnchestorGuids.Remove(mos.ParentObjectGuid);
                    }
                }

                if (!skipEmpty)
                {
                    foreach (Guid safetyAppAncestor in listSafetyAnchestorGuids)
                    {
                        IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, safetyAppAncestor);

                        //get the full path of the object
                        string strPath = APEnvironment.ObjectMgr.GetFullName(mos.ProjectHandle, mos.ObjectGuid);
                        // The trailing character is cut off and replaced by ": <name>]", which
                        // puts the application name inside the closing bracket. For example, a
                        // remainder "X]" becomes "X: App]" for an application named App.
                        strPath = strPath.Substring(mos.Name.Length); //remove "object name"
                        strPath = strPath.Substring(0, strPath.Length - 1);
                        strPath = strPath + ": " + mos.Name + "]";

                        // Placeholder row: the localized no-receivers text in angle brackets
                        // stands in the name column, so these rows sort by path together with the
                        // real receivers.
                        SafetyNVLTableNode rec = new SafetyNVLTableNode("<" + StringsSafety.SafetyNVLNoReceivers + ">", strPath);
                        receiverList.Add(rec);
                    }
                }
            }

            // The sort runs even when no project is open, and then it only sorts an empty list.
            receiverList.Sort(new SafetyNVLTableEntryComparer(NVLShowRecTableCol.ReceicerPathAndName, SortOrder.Ascending));

            return receiverList;
        }


        /// <summary>
        /// Draws one text cell of a tree table. The content rectangle is inset by 2 pixels on the
        /// left, filled with the given brush, and the text is drawn with a temporary brush and a
        /// font variant in the requested style. Both are disposed after drawing. When the text is
        /// null nothing is drawn, not even the background fill.
        /// </summary>
        public static void DrawTextWithFontAndColor(TreeTableViewNode node, Int32 nColumnIndex, Graphics g, string stText, StringFormat format, Brush brushFill, Color textColor, Font textFont, FontStyle textFontstyle)
        {
            // draw the text itself:
            if (stText != null)
            {
                // remove line feeds and carriage returns
                stText = stText.Replace("\r\n", "  ");
                // The CR+LF pair is replaced first, so a Windows line break becomes two spaces and
                // not four. Single CR or LF characters that remain are then replaced on their own.
                stText = stText.Replace("\r", "  ");
                stText = stText.Replace("\n", "  ");

                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.Content);
                rect.X += 2;
                rect.Width -= 2;

                g.FillRectangle(brushFill, rect);

                using (Brush textBrush = new SolidBrush(textColor))
                {
                    using (Font myFont = new Font(textFont, textFontstyle))
                    {
                        g.DrawString(stText, myFont, textBrush, rect, format);
                    }
                }
            }
        }

        #region Support Info for Address Handling


        /// <summary>
        /// True only when the child is a receiver, sender or safety GVL, its direct parent object
        /// is a safety application, and the online manager has an application for that parent that
        /// is logged in. Every other case returns false, including when no primary project is open.
        /// </summary>
        internal static bool IsParentOnline(Guid childGUID)
        {
            //check whether its parent is a safety application which is logged in
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                IMetaObjectStub mosChild = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGUID);

                if (mosChild != null &&
                    (typeof(ISafetyNVLReceiverObject).IsAssignableFrom(mosChild.ObjectType) ||
                    typeof(ISafetyNVLSenderObject).IsAssignableFrom(mosChild.ObjectType) ||
                    typeof(ISafetyGVLObject).IsAssignableFrom(mosChild.ObjectType)))
                {
                    ISafetyApplicationObject safetyAppObj = null;

                    safetyAppObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mosChild.ParentObjectGuid).Object as ISafetyApplicationObject;
                    if (safetyAppObj != null)
                    {
                        IOnlineApplication onlineApplication = APEnvironment.OnlineMgr.GetApplication(mosChild.ParentObjectGuid);

                        if (onlineApplication != null)
                        {
                            return onlineApplication.IsLoggedIn;
                        }
                    }
                }
             }
            
            return false;
            
        }


        /// <summary>
        /// Asks every navigator view in the frame to refresh the node of one sender. The views are
        /// collected into a list first, and only then is UpdateNodes called on each one. Nothing
        /// happens when no frame exists.
        /// </summary>
        internal static void UpdateSenderNavControl(Guid senderToUpdate)
        {
            //check whether our sender has a navigator control which has to be updated
            if (APEnvironment.Engine.Frame != null)
            {
                //search the GUI Frame for Navigator controls
                List<INavigatorControl> listNavControls = new List<INavigatorControl>();
                foreach (IView view in APEnvironment.Engine.Frame.GetViews())
                {
                    if (view is INavigatorControl)
                    {
                        listNavControls.Add((INavigatorControl)view);
                    }
                }

                foreach (INavigatorControl navControl in listNavControls)
                {
                    navControl.UpdateNodes(new Guid[] { senderToUpdate });
                }
            }
        }


        /// <summary>
        /// Gathers the FSoE address of every sender in the project and returns the lowest unused
        /// value starting at 1000. For example, if 1000 and 1001 are taken but 1002 is not, the
        /// result is 1002. Without a primary project it returns 0.
        /// </summary>
        internal static UInt16 GetNextFSoEAdress()
        {
            //find the first FSoE Address which is NOT in use by any other netVar sender object
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                List<UInt16> myValues = new List<UInt16>();

                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                for (int i = 0; i < allObjects.Length; ++i)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, allObjects[i]);
                    
                    if (mos != null)
                    {
                        if (typeof(ISafetyNVLSenderObject).IsAssignableFrom(mos.ObjectType))
                        {
                            SafetyNVLSenderObject nvlSender = (SafetyNVLSenderObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, allObjects[i]).Object;

                            if (nvlSender != null)
                            {
                                myValues.Add(nvlSender.FSoEAddress);
                            }
                        }
                    }
                }

                //find the first unused address
                for (UInt16 nextCandidate = DEFAULT_ADDR; nextCandidate <= UInt16.MaxValue; ++nextCandidate)
                {
                    if (!myValues.Contains(nextCandidate))
                    {
                        return nextCandidate;
                    }
                }
            }

            return 0;
        }




        /// <summary>
        /// Same scan as GetNextFSoEAdress, but over the senders' list ident ranges, searching 1 to
        /// 255.
        /// </summary>
        internal static UInt16 GetNextListIdentRange()
        {
            //find the first list ident range which is NOT in use by any other netVar sender object
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                List<UInt16> myValues = new List<UInt16>();

                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                for (int i = 0; i < allObjects.Length; ++i)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, allObjects[i]);

                    if (mos != null)
                    {
                        if (typeof(ISafetyNVLSenderObject).IsAssignableFrom(mos.ObjectType))
                        {
                            SafetyNVLSenderObject nvlSender = (SafetyNVLSenderObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, allObjects[i]).Object;

                            if (nvlSender != null)
                            {
                                myValues.Add(nvlSender.SNVLIdentRange);
                            }
                        }
                    }
                }

                //find the first unused range
                for (UInt16 nextCandidate = DEFAULT_LISTIDENTRANGE; nextCandidate <= DEFAULT_LISTIDENTRANGE_MAX; ++nextCandidate)
                {
                    // If 1 to 3 are taken, the result is 4.
                    if (!myValues.Contains(nextCandidate))
                    {
                        return nextCandidate;
                    }
                }
            }

            // Reached when every value from 1 to 255 is in use, and also when no primary project
            // is open. In both cases an error is shown and 255 is returned, a value that may
            // already belong to another sender.
            ReportUnableToFindUnique(StringsSafety.NVLGroupOfListIdents);
            return DEFAULT_LISTIDENTRANGE_MAX;
        }




        /// <summary>
        /// Gathers the connection IDs of all receivers, not senders, and returns the lowest free
        /// one starting at 1000. Without a primary project it returns 0.
        /// </summary>
        internal static UInt16 GetNextConnetionID()
        {
            //find the first connection ID which is NOT in use by any other netVar receiver object
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                List<UInt16> myValues = new List<UInt16>();

                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                for (int i = 0; i < allObjects.Length; ++i)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, allObjects[i]);

                    if (mos != null)
                    {
                        if (typeof(ISafetyNVLReceiverObject).IsAssignableFrom(mos.ObjectType))
                        {
                            SafetyNVLReceiverObject nvlReceiver = (SafetyNVLReceiverObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, allObjects[i]).Object;

                            if (nvlReceiver != null)
                            {
                                myValues.Add(nvlReceiver.ConnectionID);
                            }
                        }
                    }
                }

                //find the first unused connection ID
                for (UInt16 nextCandidate = DEFAULT_ADDR; nextCandidate <= UInt16.MaxValue; ++nextCandidate)
                {
                    if (!myValues.Contains(nextCandidate))
                    {
                        return nextCandidate;
                    }
                }
            }

            return 0;
        }




        //check how many safety application parents there are, remove one of them (since the amount of parents includes the current receiver) 
        //use at least 4 and limit it to be 20 parents max
        internal static UInt16 GetCalculatedMaxNumReceivers()
        {
           
            // Counts every safety application in the project and clamps count−1 to the range 4…20.
            // For example, 3 applications give max(4, 2) = 4, 10 give 9, and 30 give 29, which is
            // cut to 20. Without a primary project the result is 0.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                int nNumSafetyApps = 0;

                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

                Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
                for (int i = 0; i < allObjects.Length; ++i)
                {
                    IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, allObjects[i]);

                    if (mos != null)
                    {
                        if (typeof(ISafetyApplicationObject).IsAssignableFrom(mos.ObjectType))
                        {
                            ++nNumSafetyApps;
                        }
                    }
                }

                int nMaxReceivers = Math.Max(4, nNumSafetyApps - 1);
                nMaxReceivers = Math.Min(nMaxReceivers, 20);

                return (UInt16)nMaxReceivers;
            }
           
            return 0;
        }


        /// <summary>
        /// An OEM customization flag set to true enables the feature immediately. Otherwise the
        /// method walks up from the parent object through every ancestor. Along the way it gathers
        /// the net-var protocol library from the PLC logic applications of each device, and the
        /// SafetyNetVarsSupported target setting. The feature is supported only when the protocol
        /// found is "NetVarUdp" and the setting equals 1.
        /// </summary>
        internal static bool IsNetVarFeatureSupported(IObject parentObject)
        {
            if (APEnvironment.Engine.OEMCustomization.HasValue(null, "SafetyEnableCustomNetVars"))
            {
                if (APEnvironment.Engine.OEMCustomization.GetBoolValue(null, "SafetyEnableCustomNetVars"))
                {
                    return true;
                }
            }

            //check the device's target-settings for their netVar setting
            string activeProtocol = string.Empty;
            int nRequestedFeatureSupport = 0;

            // A null parent or a parent without a meta object leaves the GUID empty, so the loop
            // is skipped and the result is false unless the OEM flag allowed the feature.
            Guid guidDevice = parentObject != null && parentObject.MetaObject != null ? parentObject.MetaObject.ObjectGuid : Guid.Empty;
            //traverse up the hierarchy and check every device on the way
            while (guidDevice != Guid.Empty)
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidDevice);

                bool isDevice = typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType);
                if (isDevice)
                {
                    //found it - but is there a valid device id ?
                    IDeviceObject deviceObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;

                    IDeviceIdentification deviceIdentification = null;

                    // #11000 take the device identification without simulation, for the virtual device the value is not correct
                    if (deviceObj is IDeviceObject5)
                        deviceIdentification = ((IDeviceObject5)deviceObj).DeviceIdentificationNoSimulation;
                    else
                        deviceIdentification = deviceObj.DeviceIdentification;

                    if (deviceIdentification != null)
                    {
                        //check if there even is a plc-logic object (imoplicit only)
                        foreach (Guid guidPlcLogic in deviceObj.MetaObject.SubObjectGuids) //could be multiple plc-objects
                        {
                            IMetaObjectStub mosPlcLogic = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidPlcLogic);

                            if (typeof(IPlcLogicObject).IsAssignableFrom(mosPlcLogic.ObjectType))
                            {
                                //find an appication-object (only one is allowed per PLC Logic
                                foreach (Guid guidAppObj in mosPlcLogic.SubObjectGuids)
                                {
                                    IMetaObjectStub mosAppObj = APEnvironment.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, guidAppObj);

                                    if (typeof(IApplicationObject2).IsAssignableFrom(mosAppObj.ObjectType))
                                    {
                                        IApplicationObject2 plcLogicApp = (IApplicationObject2)APEnvironment.ObjectMgr.GetObjectToRead(mosAppObj.ProjectHandle, mosAppObj.ObjectGuid).Object;

                                        // Each protocol's library overwrites activeProtocol until
                                        // one of them yields "NetVarUdp". From then on every later
                                        // iteration breaks at once, so that value is not
                                        // overwritten by later protocols or by devices higher up.
                                        foreach (string strProtocolName in plcLogicApp.NetVarTargetSettings.GetProtocolNames())
                                        {
                                            if (activeProtocol == "NetVarUdp")
                                            {
                                                break;
                                            }

                                            activeProtocol = plcLogicApp.NetVarTargetSettings.GetLibrary(strProtocolName);
                                        }
                                    }
                                }
                            }
                        }

                        //get the appropriate target settings and check their "net var" settings
                        ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
                        if (settings != null)
                        {
                            // Once a device has reported 1, settings read further up the hierarchy
                            // cannot overwrite it; any other value is replaced by the next
                            // device's setting.
                            if (nRequestedFeatureSupport != 1)
                            {
                                nRequestedFeatureSupport = SafetyEditorTargetSettings.SettingSafetyNetVarsSupported.GetIntValue(settings);
                            }
                        }
                    }
                }

                // Moves to the parent; the walk ends when an object without a parent gives
                // Guid.Empty.
                guidDevice = mos.ParentObjectGuid;
            }

            //check if the target-settings contain a matching netvar-setting
            if (activeProtocol == "NetVarUdp" && nRequestedFeatureSupport == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the nearest parent device and returns its target setting for the safety net-var
        /// UDP configuration mode. It returns -1 when there is no device, no identification or no
        /// target settings.
        /// </summary>
        internal static int GetNetVarUDPConfigMode(IObject callingObject)
        {
            IDeviceObject deviceObj = ObjectsCommon.FindParentDeviceObject(callingObject);
            if (deviceObj != null)
            {
                IDeviceIdentification deviceIdentification = null;

                // #11000 take the device identification without simulation, for the virtual device the value is not correct
                if (deviceObj is IDeviceObject5)
                    deviceIdentification = ((IDeviceObject5)deviceObj).DeviceIdentificationNoSimulation;
                else
                    deviceIdentification = deviceObj.DeviceIdentification;

                if (deviceIdentification != null)
                {
                    //get the appropriate target settings and check their "net var" settings
                    ITargetSettings settings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceIdentification);
                    if (settings != null)
                    {
                        return SafetyEditorTargetSettings.SettingSafetyNetVarsUDPConfMode.GetIntValue(settings);
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns localName when no global variable declaration of another object in the safety
        /// application uses the same name. Otherwise it asks SafetyMappingNameCreator for new
        /// candidates until one is free. Each name that collides is added in upper case to the
        /// synonym list the creator was given, so the creator can see every name already tried.
        /// </summary>
        internal static string GetUniqueVarName(string localName, SafetyNVLReceiverObject receiverObj)
        {
            //through out the target, only unique var names are allowed for varinfo structs
            //check whether our item name is unique

            string uniqueName = localName;
            List<string> listSynonyms = new List<string>();

            // #11304 compile project if not already done
            Guid guidSafetyApp = ObjectsCommon.FindParentSafetyAppObject(receiverObj).MetaObject.ObjectGuid;

            // The precompile context is obtained for the receiver's parent safety application, so
            // its declarations are the ones checked.
            IPreCompileContext context = APEnvironment.LanguageModelMgr.GetPrecompileContext(guidSafetyApp);
            IPrecompileScope scope = context.CreatePrecompileScope(guidSafetyApp);
            if (scope != null)
            {
                SafetyMappingNameCreator nameCreator = new SafetyMappingNameCreator(localName, listSynonyms);
                // Scopes that do not implement IPrecompileScope8 give an empty declaration array.
                // The while loop then does not run, and localName is returned unchanged.
                IIdentifierInfo[] arrayDeclarations = scope is IPrecompileScope8 ? ((IPrecompileScope8)scope).GetAllDeclarations() : new IIdentifierInfo[0];

                bool bNameConflictDetected = true;
                int nArrayLength = arrayDeclarations.Length;
                int nCounter = 0;

                // Each pass checks the current candidate against all declarations and stops at the
                // first conflict. The number of passes is capped at the number of declarations, so
                // after that many renamings the last candidate is returned without a further
                // check.
                while (bNameConflictDetected && nCounter < nArrayLength)
                {
                    bNameConflictDetected = false;

                    foreach (IIdentifierInfo info in arrayDeclarations)
                    {
                        // Only VAR_GLOBAL declarations from other objects count. A declaration in
                        // the receiver's own object with the same name is not treated as a
                        // conflict.
                        if (info.Name == uniqueName && info.Signature != null && Operator.VAR_GLOBAL == info.Signature.POUType &&
                            receiverObj.MetaObject.ObjectGuid != info.Signature.ObjectGuid) // #11508 take care to use the right file
                        {
                            listSynonyms.Add(uniqueName.ToUpperInvariant());
                            uniqueName = nameCreator.CreateName();

                            bNameConflictDetected = true;
                            break;
                        }
                    }
                    ++nCounter;
                }
            }

            return uniqueName;
        }


        /// <summary>
        /// Shows an error built from the invalid value and the field label. A single trailing colon
        /// is removed from the label first, so "Address:" is reported as "Address".
        /// </summary>
        public static void ReportInvalidValueError(string inputValue, string inputIdentification)
        {
            IMessageService messageService = APEnvironment.Engine.MessageService;

            if (inputIdentification.EndsWith(":"))
            {
                inputIdentification = inputIdentification.Substring(0, inputIdentification.Length - 1);
            }

            messageService.Error(string.Format(StringsSafety.SafetyNVLInputValueInvalid, inputValue, inputIdentification));
        }

        /// <summary>
        /// Shows the too-many-senders error text, filled with 255 and the given description.
        /// </summary>
        public static void ReportUnableToFindUnique(string inputText)
        {
            IMessageService messageService = APEnvironment.Engine.MessageService;
            messageService.Error(string.Format(StringsSafety.NVLMaxNumSendersExceeded, DEFAULT_LISTIDENTRANGE_MAX, inputText));
        }

        #endregion

        #region Navigation


        /// <summary>
        /// Encodes an editor position as a 64-bit value. The upper 32 bits hold 1001 plus a
        /// sub-position, and the lower bits hold a field index from 0 to 3. Fixed fields use
        /// sub-position 0. Table-based sender fields use tableRow + 1, so row 2 of
        /// c_SenderSNVLReceiverPath gives (1004 &lt;&lt; 32) | 1 = 4,312,147,165,185. Unknown
        /// positions return 0.
        /// </summary>
        internal static long GetPositionForNetVarItem(NVLPositions editorPosition, int tableRow = 0)
        {
            long nPos = 0; ;
            long nSubPos = 0;

            switch (editorPosition)
            {
                case NVLPositions.c_ReceiverRuntimeVersion:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 0;
                    break;

                case NVLPositions.c_ReceiverSNVLFeatures:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 1;
                    break;

                case NVLPositions.c_ReceiverHashValue:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 2;
                    break;

                // The sender runtime version gets the same value as the receiver runtime version,
                // and the sender hash value the same value as the receiver features entry.
                case NVLPositions.c_SenderRuntimeVersion:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 0;
                    break;

                case NVLPositions.c_SenderSNVLFeatures:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 3;
                    break;

                case NVLPositions.c_SenderHashValue:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 1;
                    break;

                case NVLPositions.c_SenderSNVLDynamicLength:
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 2;
                    break;

                case NVLPositions.c_SenderSNVLSenderPath:
                    nSubPos = tableRow + 1;
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 0;
                    break;

                case NVLPositions.c_SenderSNVLReceiverPath:
                    nSubPos = tableRow + 1;
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 1;
                    break;

                case NVLPositions.c_SenderSNVLReceiverLength:
                    nSubPos = tableRow + 1;
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 2;
                    break;

                case NVLPositions.c_SenderSNVLDataStructure:
                    nSubPos = tableRow + 1;
                    nPos = 1001 + nSubPos;
                    nPos = nPos << 32;
                    nPos = nPos | 3;
                    break;

                default:
                    break;
            }

            return nPos;
        }



        #endregion

        #region Support for Printing.

        /// <summary>
        /// Returns a task name from the first task configuration below the application that has at
        /// least one task. When that configuration has more than one task and the application's PLC
        /// device sits at the top level, the task named like the device's bus task is preferred.
        /// Otherwise the first task in the configuration is used. It returns an empty string for an
        /// empty GUID or when no configuration has any task.
        /// </summary>
        public static string GetTaskNameForNetVars(Guid guidAppGuid, int nProjectHandle)
        {
            string returnName = string.Empty;

            //get the appropriate task configuration - if possible defined by the device tasks - else by the application
            if (guidAppGuid != Guid.Empty)
            {
                IMetaObjectStub mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidAppGuid);

                foreach (Guid guidSub in mosApp.SubObjectGuids)
                {
                    if (typeof(ITaskConfigObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidSub).ObjectType))
                    {
                        ITaskConfigObject taskConfigObj = (ITaskConfigObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidSub).Object;
                        if (taskConfigObj.Tasks.Length > 1)
                        {
                            // 8649 cache bus task name and gui
                            IMetaObjectStub mosPLCLogic = APEnvironment.DeviceManager?.GetPlcDevice(nProjectHandle, guidAppGuid);
                            // The bus task is looked up only for a PLC device without a parent
                            // object; other devices go straight to the first-task fallback.
                            if (mosPLCLogic != null && mosPLCLogic.ParentObjectGuid == Guid.Empty)
                            {
                                IDeviceObject2 devicePLC = APEnvironment.ObjectMgr.GetObjectToRead(mosPLCLogic.ProjectHandle, mosPLCLogic.ObjectGuid).Object as IDeviceObject2;
                                Guid guidBusTask = GetBusTask(devicePLC);
                                if (guidBusTask != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(mosPLCLogic.ProjectHandle, guidBusTask))
                                {
                                    IMetaObjectStub mosBusTask = APEnvironment.ObjectMgr.GetMetaObjectStub(mosPLCLogic.ProjectHandle, guidBusTask);
                                    // Tasks are matched by name against the bus task object's
                                    // name. If nothing matches, the code falls through to the
                                    // first task.
                                    ITaskObject taskObject = taskConfigObj.Tasks.FirstOrDefault(task => task.Name == mosBusTask.Name);
                                    if (taskObject != null)
                                        return taskObject.Name;
                                }
                            }
                        }
                        if (taskConfigObj.Tasks.Length > 0)
                        {
                            returnName = taskConfigObj.Tasks[0].Name;
                            break;
                        }
                    }
                }
            }

            return returnName;
        }

        /// <summary>
        /// Calls the device's generic "GetBusTask" function with a document whose only element is
        /// Input, and parses the returned root element's text as a GUID. XmlConvert.ToGuid throws
        /// if that text is not a valid GUID. Devices that do not offer the function yield
        /// Guid.Empty.
        /// </summary>
        internal static Guid GetBusTask(IDeviceObject2 device)
        {
            if (device is IGenericInterfaceExtensionProvider && ((IGenericInterfaceExtensionProvider)device).IsFunctionAvailable("GetBusTask"))
            {
                // XmlResolver set to null stops the document from resolving external resources.
                XmlDocument inputDoc = new XmlDocument() { XmlResolver = null };
                inputDoc.AppendChild(inputDoc.CreateElement("Input"));
                XmlDocument output = ((IGenericInterfaceExtensionProvider)device).CallFunction("GetBusTask", inputDoc);
                return XmlConvert.ToGuid(output.DocumentElement.InnerText);
            }
            return Guid.Empty;
        }

        #endregion

    }
}
