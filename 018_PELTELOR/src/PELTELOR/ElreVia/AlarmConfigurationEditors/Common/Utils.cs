using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup;
using PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup.TableModels;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Stateless helpers shared by the alarm configuration editors, except for one cached column
    /// lookup that is created on first use and then reused for every alarm.
    /// </summary>
    static class Utils
    {
        #region Constants
        /// <summary>
        /// Contents of a row in an alarm can be seen as a structure with columns.
        /// Usually, every row has always the same number of columns - not only in the UI.
        /// The exact number can usually be determined by algorithms.
        /// To speed up these algorithms, this field gives a maximum of columns.
        /// If there are more columns needed - let's do some algorithm changes then, e. g. 
        /// by changing subsequential use of temporary variables.
        /// </summary>
        internal const int MAX_COLUMNS_PER_ROW = 20;       
        #endregion


        #region Attributes
        private static IAlarmColumnLookup2 s_AlarmColumnLookup;
        #endregion

        #region Methods

        /// <summary>
        /// reads <see cref="TypeGuidAttribute"/> of given type
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>type guid</returns>
        internal static Guid GetTypeGuid(System.Type type)
        {
            // Throws IndexOutOfRangeException when the type carries no TypeGuidAttribute, and
            // inherited attributes are not considered, so the attribute must sit on the type
            // itself.
            return ((TypeGuidAttribute)type.GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
        }

        /// <summary>
        /// gets the object guid of the application, that owns an object
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal static Guid GetApplicationGuid(int projectHandle, Guid objectGuid)
        {
            // An empty guid is returned as it is, without asking the object manager.
            if (objectGuid == Guid.Empty)
            {
                return objectGuid;
            }
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            
            Guid appObject = Guid.Empty;
            // An application object owns itself, so its own guid is the answer and the search for
            // an owner is skipped.
            if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
            {
                appObject = objectGuid;
            }
            if (appObject == Guid.Empty)
            {
                // Otherwise the owner chain is searched for an application, and the result stays
                // Guid.Empty when none is found.
                IMetaObjectStub applicationObjectStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(projectHandle, objectGuid, typeof(IApplicationObject));
                if (applicationObjectStub != null)
                {
                    appObject = applicationObjectStub.ObjectGuid;
                }
            }
            return appObject;
        }

        /// <summary>
        /// Gets the display name of an alarm state transition
        /// </summary>
        /// <param name="alarmStateTransition">alarm state transition</param>
        /// <param name="bAckInsteadOfConfirm">shows whether Ack should be returned instead of Confirm</param>
        /// <returns>display name of state transition</returns>
        internal static string GetAlarmStateTransitionName(AlarmStateTransition alarmStateTransition, bool bAckInsteadOfConfirm)
        {
            string stRetVal = null;
            switch (alarmStateTransition)
            {
                case AlarmStateTransition.Activate:
                    stRetVal = Strings.AlarmStateTransitionActivate_Name;
                    break;
                case AlarmStateTransition.Deactivate:
                    stRetVal = Strings.AlarmStateTransitionDeactivate_Name;
                    break;
                case AlarmStateTransition.Ack:
                    stRetVal = Strings.AlarmStateTransitionACK_Name;
                    break;
                case AlarmStateTransition.Confirm:
                    // With bAckInsteadOfConfirm set, Confirm shares the Ack display name, so two
                    // different transitions then show the same text.
                    if (bAckInsteadOfConfirm)
                    {
                        stRetVal = Strings.AlarmStateTransitionACK_Name;
                    }
                    else
                    {
                        stRetVal = Strings.AlarmStateTransitionConfirm_Name;
                    }
                    break;
                default:
                    // Any value not listed falls back to the fixed placeholder "???" rather than
                    // throwing.
                    stRetVal = "???";
                    break;
            }
            return stRetVal;
        }

        /// <summary>
        /// Gets the display name of an alarm state
        /// </summary>
        /// <param name="alarmState">alarm state</param>
        /// <param name="bAckInsteadOfConfirm">shows whether Ack should be returned instead of Confirm</param>
        /// <returns>display name of alarm state</returns>
        internal static string GetAlarmStateName(AlarmState alarmState, bool bAckInsteadOfConfirm)
        {
            string stRetVal = null;
            switch (alarmState)
            {
                case AlarmState.Normal:
                    stRetVal = Strings.AlarmStateNormal_Name;
                    break;
                case AlarmState.Active:
                    stRetVal = Strings.AlarmStateActive_Name;
                    break;
                case AlarmState.ActiveAcknowledged:
                    stRetVal = Strings.AlarmStateActiveAcknowledged_Name;
                    break;
                case AlarmState.WaitingForConfirmation:
                    // This is the same switch as for transitions: with bAckInsteadOfConfirm set,
                    // the waiting state is shown as inactive unacknowledged.
                    if (bAckInsteadOfConfirm)
                    {
                        stRetVal = Strings.AlarmStateInactiveUnacknowledged_Name;
                    }
                    else
                    {
                        stRetVal = Strings.AlarmStateWaitingForConfirmation_Name;
                    }
                    break;
                default:
                    stRetVal = "???";
                    break;
            }
            return stRetVal;
        }

        /// <summary>
        /// Converts size of a font given in pixels into size given in points.
        /// </summary>
        /// <param name="fPxSize">font size in pixels</param>
        /// <returns>font size in points</returns>
        internal static float FontSizePx2Pt(float fPxSize)
        {
            // Uses the fixed ratio of 96 px to 72 pt, e.g. 16 px gives 12 pt, and the display DPI
            // is ignored.
            return fPxSize * 3f / 4f;
        }

        /// <summary>
        /// Converts size of a font given in points into size given in pixels.
        /// </summary>
        /// <param name="fPtSize">font size in points</param>
        /// <returns>font size in pixels</returns>
        internal static float FontSizePt2Px(float fPtSize)
        {
            // This is the inverse of FontSizePx2Pt, e.g. 12 pt gives 16 px.
            return fPtSize * 4f / 3f;
        }

        /// <summary>
        /// gets any of the icon files of this plugin, based on name
        /// (icons are accessible after loading them once, maybe during plugin initialization)
        /// </summary>
        /// <param name="stIconName">icon name without extension, e.g. CopyToolToolbar</param>
        /// <returns></returns>
        internal static Icon GetIcon(string stIconName)
        {
            // The name is resolved as an embedded resource, so "CopyToolToolbar" maps to
            // "PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.CopyToolToolbar.ico".
            return APEnvironment.Engine.ResourceManager.GetIcon(typeof(Utils), string.Format("PELTELOR.ElreVia.AlarmConfigurationEditors.Resources.{0}.ico", stIconName));
        }


        /// <summary>
        /// Checks whether the given id is valid.
        /// It must follow variable naming rules from ST.
        /// </summary>
        /// <param name="stID">id</param>
        /// <returns>true if id is o. k.; false if it is not o. k</returns>
        internal static bool IsValidAlarmID(string stID)
        {
            // stID must not be null, because Contains throws on a null string, and an empty string
            // passes both checks.
            bool bValid = true;
            if (bValid)
            {
                //check for underscore start and double underscore.
                bValid = (!(stID.Contains("__") || stID.StartsWith("_")));
            }
            if (bValid)
            {
                // The ASCII-only class rejects umlauts and other non-ASCII letters, and a leading
                // digit such as "1A" is still accepted.
                string stPattern = "^[a-zA-Z0-9_]*$"; // but: no unicode!
                Regex regex = new Regex(stPattern);
                bool bMatch = regex.IsMatch(stID);
                bValid = bMatch;
            }
            return bValid;
        }

        /// <summary>
        /// Gets the AlarmColumnLook instance used for all alarms
        /// (if the AlarmColumnLookup is currently used, call GetAlarmColumnLookup(IAlarm) instead to consider the maximum of event inputs and latch variables).
        /// </summary>
        /// <returns></returns>
        internal static IAlarmColumnLookup2 AlarmColumnLookup
        {
            get
            {
                return GetAlarmColumnLookup(null);
            }
        }
        /// <summary>
        /// Gets the AlarmColumnLook instance used for the given alarm and initializes it
        /// </summary>
        /// <param name="alarm">The alarm (can be null to give no suggestion about consecutive event inputs and latching variables)</param>
        /// <returns>the initialized lookup</returns>
        internal static IAlarmColumnLookup2 GetAlarmColumnLookup(IAlarm alarm)
        {
            // The lookup is created lazily and shared, so initializing it for one alarm changes
            // what every other caller sees afterwards.
            if (s_AlarmColumnLookup == null)
            {
                s_AlarmColumnLookup = new AlarmTableColumns();                
            }
                       

            // A null alarm returns the lookup with whatever counts it was last initialized with.
            if (alarm != null)
            {
                // These defaults of one event input and two latch variables apply only to alarms
                // that do not implement IAlarm3.
                int iMinCountEventInput = 1;
                int iMinCountLatchVariables = 2;
                IAlarm3 alarm3 = alarm as IAlarm3;
                if (alarm3 != null)
                {
                    iMinCountLatchVariables = alarm3.CountLatchVariables;
                    iMinCountEventInput = alarm3.CountMessages;
                }
                s_AlarmColumnLookup.Initialize(iMinCountEventInput, iMinCountLatchVariables);
            }

            return s_AlarmColumnLookup;
        }

        /// <summary>
        /// Gets the AlarmGroupObjectEditorController instance, if available
        /// Can return null otherwise.
        /// Workaround for no other method to reach the controller at the moment.
        /// </summary>
        /// <returns>Null, or the Controller of the ActiveEditorWindow.</returns>
        internal static AlarmGroupObjectEditorController GetAlarmGroupObjectEditorController()
        {
            AlarmGroupObjectEditorController controller = null;
            // Returns null when the front editor is missing or is a different kind of editor.
            if (APEnvironment.Engine.Frame != null && APEnvironment.Engine.Frame.EditorViewInFront != null &&
               APEnvironment.Engine.Frame.EditorViewInFront is AlarmGroupObjectEditorView)
            {
                controller = ((AlarmGroupObjectEditorView)APEnvironment.Engine.Frame.EditorViewInFront).GetController();
            }

            return controller;
        }

        /// <summary>
        /// Gets the id of the additional text message for the given alarm and message.
        /// </summary>
        /// <param name="alarm">The alarm</param>
        /// <param name="iWhichMessage">The index of the event input (0 for first message, 1 for second message, and so on)</param>
        /// <returns>The message id</returns>
        internal static string GetAdditionalTextID(IAlarm alarm, int iWhichMessage)
        {
            return GetAdditionalTextID(alarm.ID, iWhichMessage);
        }

        /// <summary>
        /// Gets the id of the additional text message for the given alarm and message.
        /// </summary>
        /// <param name="stAlarmID">The id of the alarm</param>
        /// <param name="iWhichMessage">The index of the event input (0 for first message, 1 for second message, and so on)</param>
        /// <returns>The message id</returns>
        internal static string GetAdditionalTextID(string stAlarmID, int iWhichMessage)
        {
            // For example, alarm "A1" with message index 0 gives "##A1##_0".
            return string.Format("##{0}##_{1}", stAlarmID, iWhichMessage);
        }

        /// <summary>
        /// Looks for the operators given in existing ST code which is written at the
        /// current editor position.
        /// If none match, the start and end return values will be -1.
        /// If more than one match (it will not be the case at the moment), just the first
        /// match in the given enumeration will be returned.
        /// </summary>
        /// <param name="stSTSnippet">text for search</param>
        /// <param name="iPosStart">position of first character of operator</param>
        /// <param name="iPosEnd">position of last charakter of operator + 1</param>
        /// <param name="stOperators">list of valid operators</param>
        /// <returns>true if an operator is found, fals otherwise</returns>
        internal static bool FindOperator(String stSTSnippet, out int iPosStart, out int iPosEnd, params string[] stOperators)
        {
            // Both positions stay at -1 unless a match is found.
            iPosStart = -1;
            iPosEnd = -1;
            bool bFound = false;

            if (stOperators != null)
            {
                int i = 0;
                while (!bFound && i < stOperators.Length)
                {
                    // The first operator in the array that occurs anywhere wins, even when a later
                    // operator occurs earlier in the text, so the array order sets the priority.
                    int iPos = stSTSnippet.IndexOf(stOperators[i]);
                    if (0 <= iPos)
                    {
                        bFound = true;
                        iPosStart = iPos;
                        // The end position is exclusive, e.g. ":=" found at 3 gives start 3 and
                        // end 5.
                        iPosEnd = iPos + stOperators[i].Length;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            return bFound;
        }

        /// <summary>
        /// Converts a timestamp to a <see cref="DateTime"/> object with all its components.
        /// </summary>
        /// <param name="lTimestamp">timestamp</param>
        /// <returns>components</returns>
        internal static DateTime ConvertToDateTime(long lTimestamp)
        {
            // shift date range
            DateTime dt = new DateTime(lTimestamp);
            // The stored tick count is taken to count from a base 1600 years later than DateTime's
            // year 1, so the conversion adds the offset; ConvertFromDateTime takes it away again.
            return dt.AddYears(+1600);
        }

        /// <summary>
        /// Converts a <see cref="DateTime"/> object to a timestamp value.
        /// </summary>
        /// <param name="dtTimestamp">components</param>
        /// <returns>timestamp</returns>
        internal static long ConvertFromDateTime(DateTime dtTimestamp)
        {
            // shift date range
            return dtTimestamp.AddYears(-1600).Ticks;
        }

        /// <summary>
        /// Gets the byte ordering of a given application.
        /// The "PritatroByteOrder" compiler option is considered.
        /// <see cref="ICompileContext"/>
        /// </summary>
        /// <param name="gdApplication">application guid</param>
        /// <returns>byte order</returns>
        internal static ByteOrder GetByteOrder(Guid gdApplication)
        {
            // Little endian is the default whenever no compile context or code generator is
            // available.
            ByteOrder nOrder = ByteOrder.LittleEndian;

            ICompileContext ctx = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(gdApplication);
            if (ctx != null && ctx.Codegenerator != null && ctx.Codegenerator.PritatroByteOrder)
            {
                nOrder = ByteOrder.BigEndian;
            }

            return nOrder;
        }

        /// <summary>
        /// Gets the DeviceIdentification for a given object
        /// </summary>
        /// <param name="obj">given object</param>
        /// <returns>DeviceIdentification</returns>
        internal static IDeviceIdentification GetDeviceId(IObject obj)
        {
            IDeviceIdentification deviceIdentification = null;
            if (obj != null && obj.MetaObject != null)
            {
                IMetaObjectStub deviceStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, typeof(IDeviceObject));

                if (deviceStub != null)
                {
                    // The cast throws if the owning object does not implement IDeviceObject.
                    IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(deviceStub.ProjectHandle, deviceStub.ObjectGuid).Object;

                    
                    IDeviceObject5 device5 = device as IDeviceObject5;

                    // IDeviceObject5 gives the identification without simulation, and older device
                    // objects fall back to the plain identification.
                    if (device5 == null)
                    {
                        deviceIdentification = device.DeviceIdentification;
                    }
                    else
                    {
                        deviceIdentification = device5.DeviceIdentificationNoSimulation;
                    }
                }
            }
            return deviceIdentification;
        }

        /// <summary>
        /// Check, if variable in a given signature should be used at all for suggestion.
        /// OPCItem and LibVlIdent variables should be removed here.
        /// The return value is the opposite of IsHiddenVariable of
        /// ILanguageModelManager20 aka LanguageModelManager (ISVariable)
        /// </summary>
        /// <param name="signature">Signature of active input </param>
        /// <param name="variable">Sub element name beeing currently checked against Visibility filter</param>
        /// <returns>True if sub element name shouldn't be filtered</returns>
        internal static bool InputAssistantCallbackCheckShowVariable(ISignature signature, IVariable variable)
        {
            ISignature baseSignature = GetSignatureForVariable(signature, variable); 

            // Both casts throw if the signature or the variable does not implement the newer
            // interfaces.
            if (APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)baseSignature, variable, GUIHidingFlags.ShowNoKeywordsOrCommentVariables))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check for the base signature. Only the base signature knows if the variable is a comment variable or not.
        /// </summary>
        /// <param name="signature">Signature of active input</param>
        /// <param name="variable">Sub element name beeing currently checked against Visibility filter</param>
        /// <returns></returns>
        internal static ISignature GetSignatureForVariable(ISignature signature, IVariable variable)
        {
            ISignature signatureToUse = signature;
            // The variable is matched by precompile id and also by OrgName, because the same id
            // may map to a different variable in a derived signature.
            IVariable4 variableOfBaseSignatureTmp = (IVariable4)((ISignature6)signature).GetVariableForPrecompileId(((IVariable4)variable).PrecompileId);            
          
            // The loop climbs base signatures until one holds the variable under its own name; if
            // the chain runs out, the original signature is returned.
            while (variableOfBaseSignatureTmp==null || variableOfBaseSignatureTmp.OrgName != variable.OrgName)
            {
                signatureToUse = APEnvironment.LanguageModelMgr.GetBaseSignature((ISignature2)signatureToUse);
                if (signatureToUse != null)
                {
                    variableOfBaseSignatureTmp = (IVariable4)((ISignature6)signatureToUse).GetVariableForPrecompileId(((IVariable4)variable).PrecompileId);
                }
                else
                {
                    signatureToUse = signature;
                    break;
                }
            }

            return signatureToUse;
        }


        /// <summary>
        /// Adds an error message to the message store
        /// Used for code generator errors for example
        /// </summary>
        /// <param name="msg">The error message</param>
        /// <param name="projectHandle">Id of the project the object is located</param>
        /// <param name="objectGuid">Guid to the object</param>
        /// <param name="position">line and column of error</param>
        /// <param name="severity">severity of the message</param>
        internal static void AddMessage(string msg, int projectHandle, Guid objectGuid, EditorPosition position, Severity severity)
        {
            APEnvironment.AlarmManagementMessageCategory.AddMessage(msg, projectHandle, objectGuid, position, severity);
        }

        /// <summary>
        /// Gets targetSettings of the DeviceIdentification given via an object(e.g. MCUConfiguration)
        /// </summary>
        /// <param name="obj">The Object from which the DeviceIdentification will be received</param>
        /// <returns></returns>
        internal static ITargetSettings GetTargetSettings(IObject obj)
        {
            IDeviceIdentification deviceId = AlarmConfigurationEditors.Common.Utils.GetDeviceId(obj);

            // deviceId may be null here when no owning device is found.
            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        /// <summary>
        /// Concatenates the namespace path of an object and its name (if namespace not empty) to it.
        /// </summary>
        /// <param name="objectToSearch">Object which path is needed</param>
        /// <param name="projectHandle">Id of the project</param>
        /// <param name="applicationGuid">Id of the runtime system (Codegeneration is specific for runtime systems)</param>
        /// <returns>QualifiedName of object</returns>
        internal static string GetQualifiedNameOfObject(IMetaObject objectToSearch, int projectHandle, Guid applicationGuid)
        {
            if (objectToSearch != null)
            {
                string stNamespace = GetLibraryNameSpace(objectToSearch, projectHandle, applicationGuid);
                
                // Objects outside any library namespace get their bare name, so no leading dot is
                // added.
                if (String.IsNullOrWhiteSpace(stNamespace))
                {
                    return objectToSearch.Name;
                }
                return stNamespace + "." + objectToSearch.Name;
            }
            return string.Empty;            
        }

        /// <summary>
        /// Gets the namespace path of an object without its name.
        /// </summary>
        /// <param name="objectToSearch">Object which path is needed</param>
        /// <param name="projectHandle">Id of the project</param>
        /// <param name="applicationGuid">Id of the runtime system (Codegeneration is specific for runtime systems)</param>
        /// <returns>Namespace of object. Empty string if path not available</returns>
        internal static string GetLibraryNameSpace(IMetaObject objectToSearch, int projectHandle, Guid applicationGuid)
        {
            // objectToSearch must not be null; this lookup uses the object's own project, while
            // projectHandle selects the project the path is searched from.
            IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(objectToSearch.ProjectHandle);

            IPreCompileUtilities4 ppc = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities4;
            if (ppc == null)
            {
                return string.Empty;
            }
            IGetLibInformation libInfo = ppc.CreateLibInfo();
            // 1st: find the project, that has the object beeing attached to
            IProject projectOfObject = Fun.Find(proj => proj.Handle == projectHandle, APEnvironment.Engine.Projects.Projects);
            // 2nd: determine the LibMan items, that build the path to the object.
            //      Also consider dependent projects and their default-namespaces.
            Stack<ILibManItem> stack = new Stack<ILibManItem>();
            if (ppc.GetItemPathFromProjectRec(stack, projectOfObject, applicationGuid, project, libInfo))
            {
                // The namespaces are reversed from the stack order to build the dotted path.
                DPath dPath = new DPath(Fun.Reversed(Fun.Map(lmi => lmi.Namespace, stack)));
                return dPath.ToString(".");
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the AlarmConfigurationObject that corresponds to the given meta object stub.
        /// </summary>
        /// <param name="projHandle">The project handle</param>
        /// <param name="alarmObject">The guid of an alarm group or alarm class object</param>
        /// <returns>The AlarmConfigurationObject, or null</returns>
        internal static IAlarmConfigurationObject GetAlarmConfigurationToRead(int projHandle, Guid alarmObject)
        {
            IMetaObjectStub alarmGroupObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projHandle, alarmObject);

            if (alarmGroupObjectStub == null)
                return null;

            if (typeof(IAlarmGroupObject).IsAssignableFrom(alarmGroupObjectStub.ObjectType) || typeof(IAlarmClassObject).IsAssignableFrom(alarmGroupObjectStub.ObjectType))
            {
                // A group without a parent is resolved only when the project holds exactly one
                // alarm configuration, and otherwise null is returned.
                if (alarmGroupObjectStub.ParentObjectGuid == Guid.Empty)
                {
                    System.Collections.Generic.List<IObject> allAlarmObjects = APEnvironment.ObjectMgrUtilities.GetAllObjects(projHandle, typeof(IAlarmConfigurationObject), Guid.Empty);
                    if (allAlarmObjects != null && allAlarmObjects.Count == 1)
                    {
                        return (IAlarmConfigurationObject)allAlarmObjects[0];
                    }
                }
                else
                {
                    IMetaObjectStub cfgStub = APEnvironment.ObjectMgrUtilities.FindOwningObject(projHandle, alarmObject, typeof(IAlarmConfigurationObject));
                    // cfgStub is not checked for null before its guid is read.
                    IMetaObject cfg = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, cfgStub.ObjectGuid);
                    if (cfg != null)
                    {
                        return (IAlarmConfigurationObject)cfg.Object;
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
