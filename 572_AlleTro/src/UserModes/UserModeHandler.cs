/*
 * Adds and removes user-defined modes across a PLC project by editing object text and structure
 * through the object manager. A mode is a (number, name) pair. Adding writes enum entries into the
 * user modes type and Config_ declarations and box networks into the PackML config. For every
 * machine module and the template module, it also pastes a renamed copy of the empty mode template
 * and generates declarations and calls in the App1 object and its Modes method. Deleting undoes
 * these steps, taking the current modes from the type text and removing mode objects numbered 16
 * to 31. Generated text always goes between a start and an end marker comment, and each edit
 * checks an object out with GetObjectToModify and hands it back with SetObject in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using System.IO;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;

namespace AlleTro.UserModes
{
    /// <summary>
    /// Class to handle user modes
    /// </summary>
    internal class UserModeHandler
    {
        #region Member variables

        /// <summary>
        /// Application object used as the root for every lookup by name. GetCurrentUserModes
        /// replaces it with the application of the current selection when it has no sub-object
        /// GUIDs, and every later lookup then uses that replacement.
        /// </summary>
        private IMetaObjectStub _applicationObject = null;

        #endregion // Member variables

        #region Construction

        /// <summary>
        /// Only stores the application object; all project access happens later, in the methods.
        /// </summary>
        public UserModeHandler(IMetaObjectStub applicationObject)
        {
            _applicationObject = applicationObject;
        }

        /// <summary>
        /// The setter lets GetCurrentUserModes swap the application in place, which redirects all
        /// later name lookups of this instance.
        /// </summary>
        internal IMetaObjectStub ApplicationObject
        {
            get { return _applicationObject; }
            set { _applicationObject = value; }
        }

        #endregion // Construction

        #region Properties

        private IObjectManager2 TheObjectManager
        {
            // Fetched from the helper on each access rather than cached in a field.
            get { return AlleTroHelper.GetObjectManager2(); }
        }

        private int TheProjectHandle
        {
            // Read anew on each access; it gives the same primary project handle that several
            // methods read into a local nProjectHandle.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }
        #endregion


        /// <summary>
        /// Deletes custom/user modes
        /// </summary>
        internal void DeleteUserModes()
        {
            // The mode list is read from the type text before that text is cleared. After
            // RemoveTypeFromUserModesPackML it would come back empty.
            List<KeyValuePair<int, string>> lstDefinedUserModes = GetCurrentUserModes();
            // This must run before the type entries are removed. The network removal re-reads the
            // current modes from the type text to decide which Config_ networks to drop, and would
            // find none afterwards.
            RemoveUserModesFromPackMLConfig(lstDefinedUserModes);
            RemoveTypeFromUserModesPackML();

            // Each machine module loses its mode objects numbered 16 to 31 and has both App1
            // marker regions cleared.
            List<string> allMachineModuleNames = GetAllMachineModuleNames();
            foreach (var moduleName in allMachineModuleNames)
            {
                RemoveUserModeFBsInMaschineModules(ApplicationObject, moduleName);
            }

            // empty template deletion
            RemoveUserModeFBsInMaschineModules(ApplicationObject, RefactoringConstants.TEMPLATE_SUB_STRING_PACKML);
        }

        internal void AddUserModes(List<KeyValuePair<int, string>> userModes)
        {
            // The enum entries go in first, then the config declarations and networks, then the
            // per-module copies. The type and config regions are inserted into without being
            // cleared, so any entries already there stay unless DeleteUserModes ran first.
            AddTypeUserModesPackML(userModes);
            AddUserModesToPackMLConfig(userModes);
            // Every machine module, plus the template module named by the placeholder string, gets
            // one pasted copy per mode and regenerated App1 text.
            List<string> allMachineModuleNames = GetAllMachineModuleNames();
            foreach (var moduleName in allMachineModuleNames)
            {
                CreateUserModeFBsInMaschineModules(moduleName, userModes);
            }

            // empty template designated
            CreateUserModeFBsInMaschineModules(RefactoringConstants.TEMPLATE_SUB_STRING_PACKML, userModes);
        }

        /// <summary>
        /// Holt alle Maschinenmodul-Namen aus Structured View
        /// </summary>
        /// <returns>A list with all Machine Module names</returns>
        private List<string> GetAllMachineModuleNames()
        {
            List<string> allMachineModuleNames = new List<string>();
            // The search is delegated to the helper and rooted at the current application object.
            return AlleTroHelper.GetAllMachineModuleNames(ApplicationObject);
        }

        /// <summary>
        /// Creates user mode function blocks
        /// </summary>
        internal void CreateUserModeFBsInMaschineModules(string sMachineModuleName, List<KeyValuePair<int, string>> userModes)
        {
            // empty template will not be created, only reserved
            List<KeyValuePair<int, string>> lstRelevantUserModes = userModes.Where(x => !x.Value.StartsWith(RefactoringConstants.USERDEFINED)).ToList();

            // The template must exist by name before anything is pasted; a missing template throws
            // TemplateObjectNotExistingException and leaves the project unchanged.
            Guid guidEmptyTemplateObject = AlleTroHelper.GetObjectGuidByName(ApplicationObject, RefactoringConstants.EMPTY_MODE_TEMPLATENAME);
            if (guidEmptyTemplateObject == Guid.Empty)
            {
                throw new TemplateObjectNotExistingException(String.Format("The mode template: '{0}' is not existing", RefactoringConstants.EMPTY_MODE_TEMPLATENAME));
            }

            ISVNode svnodeEmptyTemplate = AlleTroHelper.GetSVNode(guidEmptyTemplateObject, TheProjectHandle);

            // The template node is serialized once into this memory stream, and every mode pastes
            // from the same serialized data.
            Stream stream = new MemoryStream();
            // Copies land in the modes folder of the given machine module, the folder the
            // structured view is refreshed for after each paste.
            Guid guidFolderModes = AlleTroHelper.GetModesFolderFromMachineModule(ApplicationObject, TheProjectHandle, sMachineModuleName);

            var svNodeFolderModes = AlleTroHelper.GetSVNode(guidFolderModes, TheProjectHandle);
            var sView = AlleTroHelper.GetStructuredView(TheProjectHandle, AlleTroHelper.GUID_SVDEVICES);
            var atNodes = new ISVNode[]
            {
                svnodeEmptyTemplate,
            };

            // copy to stream
            sView.CopyToStream(atNodes, stream, true);

            // Only modes whose names do not start with USERDEFINED get a copy. If none remain, the
            // loop body never runs and the App1 text is not regenerated at all.
            foreach (KeyValuePair<int, string> userMode in lstRelevantUserModes)
            {
                // The number is padded to two digits. For example, key 17, module Press and mode
                // Clean give M17_Press_Clean, and key 5 becomes 05.
                string sNewFBName = String.Format("M{0}_{1}_{2}", userMode.Key.ToString().PadLeft(2, '0'), sMachineModuleName, userMode.Value);
                // The stream is rewound so that each paste reads the serialized template from its
                // beginning instead of from the end left by the last paste.
                stream.Position = 0;
                // Pasting the template object
                sView.PasteFromStream(svNodeFolderModes, stream, null, null);
                // getting the pasted object guid by name
                string sOutName = RefactoringConstants.EMPTY_MODE_TEMPLATENAME + "_1";
                // The pasted copy is found by the template name plus _1. Each copy is renamed in
                // the same pass before the next paste, so this one lookup name serves every
                // iteration.
                Guid guidObjectGuid = AlleTroHelper.GetObjectGuidByName(ApplicationObject, sOutName);
                if (guidObjectGuid == Guid.Empty)
                {
                    throw new Exception(String.Format("Pasted object: '{0}' not found", sOutName));
                }
                // Rename the object
                TheObjectManager.RenameObject(TheProjectHandle, guidObjectGuid, sNewFBName);
                // Every occurrence of the placeholder inside the copy is replaced with the machine
                // module name.
                AdaptModeFBEmptyTemplate(guidObjectGuid, sMachineModuleName);



                // Every MM_PREFIX occurrence is removed from the module name, then MAP_PREFIX and
                // _App1 are added around it. For example, a module named MM_PREFIX plus Press
                // gives MAP_PREFIX plus Press_App1.
                string sApp1Raw = sMachineModuleName.Replace(RefactoringConstants.MM_PREFIX, String.Empty);
                string sApp1Name = String.Format("{0}{1}_App1", RefactoringConstants.MAP_PREFIX, sApp1Raw);
                Guid guidObjectGuidApp1 = AlleTroHelper.GetObjectGuidByName(ApplicationObject, sApp1Name);
                // Both App1 edits clear their marked region and rebuild it from the full mode
                // list, not the filtered one. Repeating them on each pass therefore leaves the
                // same final text, and IsModeToAdd decides which modes appear.
                AddModeDeclarationToApp1FB(guidObjectGuidApp1, sMachineModuleName, userModes);
                AddModeImplementationToApp1FBModesDir(guidObjectGuidApp1, sMachineModuleName, userModes);
                // update structured view
                AlleTroHelper.ActiveNavigatorControl.UpdateNodes(new Guid[] { guidFolderModes });
            }
        }

        /// <summary>
        /// The App1 declaration region is rewritten. The old content is removed and replaced by a
        /// single tab, and the generated lines are inserted right after the start marker, so they
        /// end up in front of that tab. An object that is not a POU is left untouched.
        /// </summary>
        private void AddModeDeclarationToApp1FB(Guid guidApp1, string sMachineModuleName, List<KeyValuePair<int, string>> userModes)
        {
            IMetaObject metaObjPouApp1 = null;
            try
            {
                IMetaObjectStub pouApplicationStub = TheObjectManager.GetMetaObjectStub(TheProjectHandle, guidApp1);
                if (typeof(IPOUObject).IsAssignableFrom(pouApplicationStub.ObjectType))
                {
                    metaObjPouApp1 = TheObjectManager.GetObjectToModify(TheProjectHandle, guidApp1);
                    IPOUObject pouApplicationObject = metaObjPouApp1.Object as IPOUObject;
                    if (pouApplicationObject == null)
                    {
                        // A POU stub whose object does not cast to IPOUObject throws here, before
                        // any text is changed.
                        throw new NullReferenceException("pouObj");
                    }

                    ITextVarDeclObject varIntApplicationObject = pouApplicationObject.Interface as ITextVarDeclObject;
                    var sbDecl = new StringBuilder(varIntApplicationObject.TextDocument.Text);

                    RemoveModeDeclarationFromApp1FB(ref sbDecl);

                    string strUserModeDeclPart = CreateUserModeDeclarationPart(sMachineModuleName, userModes);
                    if (!string.IsNullOrEmpty(strUserModeDeclPart))
                    {
                        // The position is recomputed on the edited text; after the removal it is
                        // still the index right after the start marker.
                        int nInsertPos = GetUserModeInsertStartPos(sbDecl.ToString());
                        sbDecl.Insert(nInsertPos, strUserModeDeclPart);
                    }

                    varIntApplicationObject.TextDocument.Text = sbDecl.ToString();
                }
            }
            finally
            {
                // The checked-out object is handed back with SetObject whenever it was obtained
                // for modification, including when an exception interrupts the edit after text was
                // already changed.
                if (metaObjPouApp1 != null && metaObjPouApp1.IsToModify)
                {
                    TheObjectManager.SetObject(metaObjPouApp1, true, null);
                }
            }
        }

        /// <summary>
        /// Finds the Modes method under the BasicFunctions child of the App1 node, clears its
        /// marked region, and inserts one generated call per accepted mode after the start marker.
        /// </summary>
        private void AddModeImplementationToApp1FBModesDir(Guid guidApp1, string sMachineModuleName, List<KeyValuePair<int, string>> userModes)
        {
            IMetaObject metaObj = null;
            try
            {
                ISVNode svNodeMachineModule = AlleTroHelper.GetSVNode(guidApp1, TheProjectHandle);

                ISVNode svNodeModesMethod = null;
                //search for the method 'Modes' in the machine module directory structure
                foreach (var svNode in svNodeMachineModule.Children)
                {
                    // Names are compared exactly and case-sensitively. The first BasicFunctions
                    // child that holds a Modes node ends the search.
                    if (svNode.Name.Equals("BasicFunctions"))
                    {
                        foreach (var node in svNode.Children)
                        {
                            if (node.Name.Equals("Modes"))
                            {
                                svNodeModesMethod = node;
                                break;
                            }
                        }
                    }
                    if (svNodeModesMethod != null)
                    {
                        break;
                    }
                }
                if (svNodeModesMethod == null)
                {
                    // A missing Modes method throws a plain Exception before any object is checked
                    // out.
                    throw new Exception("Method 'Modes' not found");
                }

                IMetaObjectStub pouMetaStub = TheObjectManager.GetMetaObjectStub(TheProjectHandle, svNodeModesMethod.ObjectGuid);
                if (typeof(IPOUMethodObject).IsAssignableFrom(pouMetaStub.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(TheProjectHandle, pouMetaStub.ObjectGuid);
                    IPOUMethodObject pouMethodObj = metaObj.Object as IPOUMethodObject;
                    if (pouMethodObj == null)
                    {
                        throw new NullReferenceException("pouMethodObj");
                    }

                    ISTImplementationObject varMethodObj = pouMethodObj.Implementation as ISTImplementationObject;
                    var sbImpl = new StringBuilder(varMethodObj.TextDocument.Text);
                    // Unlike the declaration side, no tab is put back here; the generated call
                    // block ends with its own tab.
                    RemoveModeImplementationFromAppModesFB(ref sbImpl);

                    string strUserModeImplPart = CreateApp1ModesImplementationPart(userModes);
                    if (!string.IsNullOrEmpty(strUserModeImplPart))
                    {
                        int nInsertPos = GetUserModeInsertStartPos(sbImpl.ToString());
                        sbImpl.Insert(nInsertPos, strUserModeImplPart);
                    }

                    varMethodObj.TextDocument.Text = sbImpl.ToString();
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Befülle die Textdeklaration der Datei APP_Xn in den Maschinenmodulen
        /// </summary>
        private string CreateUserModeDeclarationPart(string sMachineModuleName, List<KeyValuePair<int, string>> userModes)
        {
            // An empty list inserts nothing. A non-empty list whose modes are all rejected by
            // IsModeToAdd still yields a newline followed by a tab.
            if (userModes.Count == 0)
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("\n");
            foreach (KeyValuePair<int, string> userMode in userModes)
            {
                if (IsModeToAdd(userMode))
                {
                    // The two-digit number makes the declared type match the name given to the
                    // pasted copy. For example, mode (17, Clean) in module Press yields the line
                    // Clean, a tab, then : M17_Press_Clean:=(parentApp := THIS^);
                    string strModeNr = userMode.Key.ToString().PadLeft(2, '0');
                    // xyz	: M12_ME_xyz:=(parentApp := THIS^);
                    string strLine = String.Format("{0}\t: M{1}_{2}_{0}:=(parentApp := THIS^);", userMode.Value, strModeNr, sMachineModuleName);
                    sb.Append(strLine);
                    sb.Append("\n");
                }
            }
            // The block ends with a tab after its last newline, so the text that follows the
            // insertion point starts indented.
            sb.Append("\t");

            return sb.ToString();
        }

        /// <summary>
        /// Befülle die Textimplementation der Datei MAP_XX_App1\Modes in den Maschinenmodulen
        /// </summary>
        /// <param name="userModes">Die Liste der abzuarbeitenden Modusliste</param>
        private string CreateApp1ModesImplementationPart(List<KeyValuePair<int, string>> userModes)
        {
            // An empty list returns an empty string, and the caller then inserts nothing after the
            // cleared region.
            if (userModes.Count == 0)
            {
                return String.Empty;
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("\n");
            foreach (KeyValuePair<int, string> userMode in userModes)
            {
                if (IsModeToAdd(userMode))
                {
                    // xyzMode( eMode := L_UserModes_PackML.xyz, par := Par, Vis := Vis, IO := IO, PD := PD, scMAL := scMAL);
                    sb.AppendLine(String.Format("{0}(", userMode.Value));
                    // The eMode argument refers to the type entry of the same name that
                    // AddTypeUserModesPackML writes. The remaining arguments pass the calling
                    // method's own Par, Vis, IO, PD and scMAL through unchanged.
                    sb.AppendLine(String.Format("eMode:= L_UserModes_PackML.{0},", userMode.Value));
                    sb.AppendLine(String.Format("par := Par,"));
                    sb.AppendLine(String.Format("Vis := Vis,"));
                    sb.AppendLine(String.Format("IO := IO,"));
                    sb.AppendLine(String.Format("PD := PD,"));
                    sb.AppendLine(String.Format("scMAL := scMAL);"));
                    // An extra newline follows each call, so consecutive calls are separated by an
                    // empty line.
                    sb.Append("\n");
                }
            }
            sb.Append("\t");

            return sb.ToString();
        }

        /// <summary>
        /// Nimmt die nötigen Änderungen des Kopieren/Pasten aus dem Vorlagenmodus, ersetzt den Template String durch den spezifischen Modusnamen
        /// </summary>
        /// <param name="guidModeFB">Der Mode Funktionsblock</param>
        /// <param name="sMachineModuleName">Der Modulname des Maschinenmoduls.</param>
        private void AdaptModeFBEmptyTemplate(Guid guidModeFB, string sMachineModuleName)
        {
            IMetaObject metaObj = null;
            try
            {
                // The copy is checked out directly, without a stub type check; an object that is
                // not a POU throws Wrong POU type.
                metaObj = TheObjectManager.GetObjectToModify(TheProjectHandle, guidModeFB);
                IPOUObject pouObject = metaObj.Object as IPOUObject;
                if (pouObject == null)
                {
                    throw new Exception("Wrong POU type");
                }

                ITextVarDeclObject varIntObject = pouObject.Interface as ITextVarDeclObject;
                string sDecl = varIntObject.TextDocument.Text;
                // String.Replace is ordinal and case-sensitive here, so only exact occurrences of
                // the placeholder are replaced, in both the declaration and the body.
                sDecl = sDecl.Replace(RefactoringConstants.TEMPLATE_SUB_STRING_PACKML, sMachineModuleName);
                varIntObject.TextDocument.Text = sDecl;

                ISTImplementationObject varImpl = pouObject.Implementation as ISTImplementationObject;
                string sImpl = varImpl.TextDocument.Text;
                sImpl = sImpl.Replace(RefactoringConstants.TEMPLATE_SUB_STRING_PACKML, sMachineModuleName);
                varImpl.TextDocument.Text = sImpl;
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Removes user modes from configuration implementation
        /// </summary>
        /// <param name="currentModes">list of user defined modes</param>
        private void RemoveUserModesFromPackMLConfig(List<KeyValuePair<int, string>> currentModes)
        {
            IMetaObject metaObj = null;
            try
            {
                // The config object is looked up by name under the current application. The passed
                // mode list is not used for the networks, because that step re-reads the type
                // text.
                Guid guidPouPackMLConfig = AlleTroHelper.GetObjectGuidByName(ApplicationObject, RefactoringConstants.FB_PACKMLCONFIG);
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub pouMetaStubPackMlConfig = TheObjectManager.GetMetaObjectStub(nProjectHandle, guidPouPackMLConfig);
                if (typeof(IPOUObject).IsAssignableFrom(pouMetaStubPackMlConfig.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(nProjectHandle, guidPouPackMLConfig);
                    IPOUObject pouObj = metaObj.Object as IPOUObject;
                    if (pouObj == null)
                    {
                        throw new NullReferenceException("pouObj");
                    }

                    ITextVarDeclObject varIntObject = pouObj.Interface as ITextVarDeclObject;
                    var sbDecl = new StringBuilder(varIntObject.TextDocument.Text);
                    // Clears the Config_ declarations between the markers and leaves a tab in
                    // their place.
                    RemoveUserModeSlaveDeclaration(ref sbDecl);
                    varIntObject.TextDocument.Text = sbDecl.ToString();

                    INWLImplementationObject varImplObject = pouObj.Implementation as INWLImplementationObject;
                    // Matching networks are removed from the network implementation, and the
                    // implementation is assigned back to the POU.
                    RemoveUserModeSlaveImplementation(ref varImplObject);
                    pouObj.Implementation = varImplObject;
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Removes the needed code of the user mode function block declaration parts
        /// </summary>
        /// <param name="sbDeclaration">string builder of the declaration part</param>
        private void RemoveUserModeSlaveDeclaration(ref StringBuilder sbDeclaration)
        {
            // Example: a start marker ending at 60 and an end marker at 120 remove 60 characters
            // and insert a tab at 60. If the end marker lies at or before 60, nothing is removed,
            // but the tab is still inserted.
            int nModeCompleteRemoveStartPos = GetUserModeInsertStartPos(sbDeclaration.ToString());
            int length = GetUserModeInsertEndPos(sbDeclaration.ToString());
            int nModeCompleteRemoveLength = length - nModeCompleteRemoveStartPos;
            if (nModeCompleteRemoveLength > 0)
            {
                sbDeclaration.Remove(nModeCompleteRemoveStartPos, nModeCompleteRemoveLength);
            }
            sbDeclaration.Insert(nModeCompleteRemoveStartPos, "\t");
        }

        /// <summary>
        /// Erase the instances of the config user modes function blocks
        /// </summary>
        /// <param name="implObj">Implementation object of the corresponding function block</param>
        private void RemoveUserModeSlaveImplementation(ref INWLImplementationObject implObj)
        {
            // The modes are read again from the type text rather than taken from a parameter, so
            // this only finds networks while the enum entries still exist.
            List<KeyValuePair<int, string>> lstCurrentUserDefinedModes = GetCurrentUserModes();
            foreach (var curMode in lstCurrentUserDefinedModes)
            {
                // Modes starting with USERDEFINED, compared without regard to case, never receive
                // a network and are skipped.
                if (!curMode.Value.StartsWith(RefactoringConstants.USERDEFINED, StringComparison.InvariantCultureIgnoreCase))
                {
                    string instanceName = String.Format("Config_{0}", curMode.Value);
                    // At most one network is removed per mode: the first whose first tree is a
                    // L_EATP_ConfigUserMode_PackML box with instance Config_ plus the mode name,
                    // the name CreateModeFB gives. Breaking right after RemoveNetwork keeps the
                    // index from walking the shifted list.
                    for (int networkPos = 0; networkPos < implObj.NetworkList.Count(); networkPos++)
                    {
                        var network = implObj.NetworkList[networkPos];
                        if (network != null && network.NetworkItemCount != 0)
                        {
                            IBoxTree tree = network.GetTree(0);
                            if (tree != null)
                            {
                                IBoxTreeBox treeBox = tree as IBoxTreeBox;
                                if (treeBox != null && treeBox.BoxType == "L_EATP_ConfigUserMode_PackML")
                                {
                                    if (treeBox.Instance.OperandExpr == instanceName)
                                    {
                                        implObj.RemoveNetwork(networkPos);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the other region removals, but puts back a carriage return, a newline and a
        /// tab, and includes the object name in the error when a marker is missing.
        /// </summary>
        private void RemoveUserModeDeclarations(ref StringBuilder sbDeclaration, string sObjectName)
        {
            int nRemoveStartPos = GetUserModeInsertStartPos(sbDeclaration.ToString(), sObjectName);
            int nRemoveLength = GetUserModeInsertEndPos(sbDeclaration.ToString(), sObjectName) - nRemoveStartPos;

            if (nRemoveLength > 0)
            {
                sbDeclaration.Remove(nRemoveStartPos, nRemoveLength);
            }
            sbDeclaration.Insert(nRemoveStartPos, "\r\n\t");
        }

        /// <summary>
        /// Returns the index just past the start marker, where generated text is inserted. For
        /// example, a marker found at 40 with length 25 gives 65.
        /// </summary>
        private int GetUserModeInsertStartPos(string sSearchString, string sObjectName)
        {
            int nStartPos = sSearchString.IndexOf(RefactoringConstants.CUSTOMUSERMODES_START_COMMENT);
            if (nStartPos == -1)
            {
                throw new TemplateDestructedException(String.Format("The needed comment '{0}' was not found in '{1}'",
                    RefactoringConstants.CUSTOMUSERMODES_START_COMMENT, sObjectName));
            }
            return nStartPos + RefactoringConstants.CUSTOMUSERMODES_START_COMMENT.Length;
        }

        /// <summary>
        /// Returns the index where the end marker begins, so the span from the start position up to
        /// here excludes both markers.
        /// </summary>
        private int GetUserModeInsertEndPos(string sSearchString, string sObjectName)
        {
            int nEndPos = sSearchString.IndexOf(RefactoringConstants.CUSTOMUSERMODES_END_COMMENT);
            if (nEndPos == -1)
            {
                throw new TemplateDestructedException(String.Format("The needed comment '{0}' was not found in '{1}'",
                    RefactoringConstants.CUSTOMUSERMODES_END_COMMENT, sObjectName));
            }
            return nEndPos;
        }

        /// <summary>
        /// Removes the user mode entries from the user modes data type declaration
        /// </summary>
        private void RemoveTypeFromUserModesPackML()
        {
            IMetaObject metaObj = null;
            try
            {
                // The user modes type is looked up by name under the current application, and
                // nothing happens when the object found is not a DUT.
                Guid guidDutUserModesPackMLEmpty = AlleTroHelper.GetObjectGuidByName(ApplicationObject, RefactoringConstants.FB_L_USERMODES_PACKML);
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub dutMetaStib = TheObjectManager.GetMetaObjectStub(nProjectHandle, guidDutUserModesPackMLEmpty);
                if (typeof(IDUTObject).IsAssignableFrom(dutMetaStib.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(nProjectHandle, guidDutUserModesPackMLEmpty);
                    IDUTObject dutObj = metaObj.Object as IDUTObject;
                    if (dutObj == null)
                    {
                        throw new NullReferenceException("pouObj");
                    }

                    ITextVarDeclObject varIntObject = dutObj.Interface as ITextVarDeclObject;
                    var sbDeclaration = new StringBuilder(varIntObject.TextDocument.Text);

                    // Passing metaObj.Name lets a missing-marker error name the type being edited.
                    RemoveUserModeDeclarations(ref sbDeclaration, metaObj.Name);
                    varIntObject.TextDocument.Text = sbDeclaration.ToString();
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }


        /// <summary>
        /// Removes the user mode functions blocks in Maschinenmodul directory 'Modes' and it's belonging parts in the other files
        /// </summary>
        /// <param name="applciationObject">The application directory object</param>
        /// <param name="sMachineModuleName">The name of the machine module. It's used for verification, if the mode belongs to the proper machine module</param>
        private void RemoveUserModeFBsInMaschineModules(IMetaObjectStub applciationObject, string sMachineModuleName)
        {
            // Resolves the modes folder of the given module and its structured-view node.
            ISVNode svNodeModes = AlleTroHelper.GetSVNode(AlleTroHelper.GetModesFolderFromMachineModule(applciationObject, TheProjectHandle, sMachineModuleName), TheProjectHandle);
            // With an empty folder the method returns here, before the App1 regions are touched.
            if (svNodeModes.ChildCount == 0)
            {
                // there are currently no user modes children existing
                return;
            }

            foreach (ISVNode node in svNodeModes.Children)
            {
                int nModeNumber;
                // Characters 1 and 2 of a child name hold the mode number, as in the names given
                // to pasted copies; M17_Press_Clean yields 17.
                if (int.TryParse(node.Name.Substring(1, 2), out nModeNumber))
                {
                    // Only copies numbered 16 to 31 are removed; children outside that range or
                    // without digits in those positions stay.
                    if (nModeNumber >= 16 && nModeNumber <= 31)
                        TheObjectManager.RemoveObject(TheProjectHandle, node.ObjectGuid);
                }
            }

            // When the name starts with MM_PREFIX, its first three characters are dropped, and the
            // rest is used to build the App1 object name.
            if (sMachineModuleName.StartsWith(RefactoringConstants.MM_PREFIX))
            {
                sMachineModuleName = sMachineModuleName.Remove(0, 3);
            }
            string sApp1ObjName = String.Format("{0}{1}_App1", RefactoringConstants.MAP_PREFIX, sMachineModuleName);
            Guid guidObjectGuidApp1 = AlleTroHelper.GetObjectGuidByName(ApplicationObject, sApp1ObjName);

            // Both App1 regions are cleared here without inserting new content.
            RemoveModeDeclarationFromApp1FB(guidObjectGuidApp1);
            RemoveModeImplementationFromApp1FBModesDir(guidObjectGuidApp1);
        }

        /// <summary>
        /// Empties the App1 declaration region and puts a single tab right after the start marker.
        /// AddModeDeclarationToApp1FB inserts its new lines in front of that tab.
        /// </summary>
        private void RemoveModeDeclarationFromApp1FB(ref StringBuilder sbDeclaration)
        {
            int nModeCompleteRemoveStartPos = GetUserModeInsertStartPos(sbDeclaration.ToString());
            int nModeCompleteRemoveEndPos = GetUserModeInsertEndPos(sbDeclaration.ToString());
            int nModeCompleteRemoveLength = nModeCompleteRemoveEndPos - nModeCompleteRemoveStartPos;
            if (nModeCompleteRemoveLength > 0)
            {
                sbDeclaration.Remove(nModeCompleteRemoveStartPos, nModeCompleteRemoveLength);
            }
            sbDeclaration.Insert(nModeCompleteRemoveStartPos, "\t");
        }

        /// <summary>
        /// Empties the Modes method region without putting any whitespace back.
        /// </summary>
        private void RemoveModeImplementationFromAppModesFB(ref StringBuilder sbImplementation)
        {
            int nModeCompleteRemoveStartPos = GetUserModeInsertStartPos(sbImplementation.ToString());
            int nModeCompleteRemoveEndPos = GetUserModeInsertEndPos(sbImplementation.ToString());
            int nModeCompleteRemoveLength = nModeCompleteRemoveEndPos - nModeCompleteRemoveStartPos;
            if (nModeCompleteRemoveLength > 0)
            {
                sbImplementation.Remove(nModeCompleteRemoveStartPos, nModeCompleteRemoveLength);
            }
        }

        /// <summary>
        /// Erase mode instances from APP Function Block.
        /// </summary>
        /// <param name="guidApp1">Guid of the APP function block</param>
        private void RemoveModeDeclarationFromApp1FB(Guid guidApp1)
        {
            IMetaObject metaObj = null;
            try
            {
                // The App1 object is only checked out when its stub is a POU; otherwise the method
                // does nothing.
                IMetaObjectStub metaObjMaHand1Stb = TheObjectManager.GetMetaObjectStub(TheProjectHandle, guidApp1);
                if (typeof(IPOUObject).IsAssignableFrom(metaObjMaHand1Stb.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(TheProjectHandle, guidApp1);
                    IPOUObject pouObj = metaObj.Object as IPOUObject;
                    if (pouObj == null)
                    {
                        throw new NullReferenceException("pouObj");
                    }

                    ITextVarDeclObject varIntObject = pouObj.Interface as ITextVarDeclObject;
                    var sbDecl = new StringBuilder(varIntObject.TextDocument.Text);

                    RemoveModeDeclarationFromApp1FB(ref sbDecl);
                    varIntObject.TextDocument.Text = sbDecl.ToString();
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Erase modes instances from APP Function Block in the subdirectory 'Modes'.
        /// </summary>
        /// <param name="guidApp1">Guid of the APP function block</param>
        private void RemoveModeImplementationFromApp1FBModesDir(Guid guidApp1)
        {
            IMetaObject metaObj = null;
            try
            {
                // This uses the same BasicFunctions and Modes search as the add path and throws
                // when the method cannot be found.
                ISVNode svNodeMachineModule = AlleTroHelper.GetSVNode(guidApp1, TheProjectHandle);

                ISVNode svNodeModesMethod = null;
                //search for the method 'Modes' in the machine module directory structure
                foreach (var svNode in svNodeMachineModule.Children)
                {
                    if (svNode.Name.Equals("BasicFunctions"))
                    {
                        foreach (var node in svNode.Children)
                        {
                            if (node.Name.Equals("Modes"))
                            {
                                svNodeModesMethod = node;
                                break;
                            }
                        }
                    }
                    if (svNodeModesMethod != null)
                    {
                        break;
                    }
                }
                if (svNodeModesMethod == null)
                {
                    throw new Exception("Method 'Modes' not found");
                }

                IMetaObjectStub pouMetaStub = TheObjectManager.GetMetaObjectStub(TheProjectHandle, svNodeModesMethod.ObjectGuid);
                // The region is cleared only when the node found is a method object; otherwise the
                // method does nothing.
                if (typeof(IPOUMethodObject).IsAssignableFrom(pouMetaStub.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(TheProjectHandle, pouMetaStub.ObjectGuid);
                    IPOUMethodObject pouMethodObj = metaObj.Object as IPOUMethodObject;
                    if (pouMethodObj == null)
                    {
                        throw new NullReferenceException("pouMethodObj");
                    }

                    ISTImplementationObject varMethodObj = pouMethodObj.Implementation as ISTImplementationObject;
                    var sbImpl = new StringBuilder(varMethodObj.TextDocument.Text);

                    RemoveModeImplementationFromAppModesFB(ref sbImpl);
                    varMethodObj.TextDocument.Text = sbImpl.ToString();
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Writes every given mode, without filtering, as a name := number entry right after the
        /// start marker. For example, (16, Clean) and (17, Dry) insert a newline, then tab Clean :=
        /// 16, a comma and a newline, then tab Dry := 17. An empty list inserts only the newline.
        /// </summary>
        private void AddTypeUserModesPackML(List<KeyValuePair<int, string>> userModes)
        {
            IMetaObject metaObj = null;
            try
            {
                Guid guidDutUserModesPackMLEmpty = AlleTroHelper.GetObjectGuidByName(ApplicationObject, RefactoringConstants.FB_L_USERMODES_PACKML);
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub dutMetaStib = TheObjectManager.GetMetaObjectStub(nProjectHandle, guidDutUserModesPackMLEmpty);
                if (typeof(IDUTObject).IsAssignableFrom(dutMetaStib.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(nProjectHandle, guidDutUserModesPackMLEmpty);
                    IDUTObject dutObj = metaObj.Object as IDUTObject;
                    if (dutObj == null)
                    {
                        throw new NullReferenceException("pouObj");
                    }
                    ITextVarDeclObject varIntObject = dutObj.Interface as ITextVarDeclObject;

                    StringBuilder sbTypeUserModes = new StringBuilder();
                    sbTypeUserModes.Append("\n");

                    StringBuilder sbDeclaration = new StringBuilder(varIntObject.TextDocument.Text);
                    // The insert position is taken from the unedited text. The region is not
                    // cleared first, so existing entries stay behind the new ones.
                    int nInsertPos = GetUserModeInsertStartPos(sbDeclaration.ToString(), metaObj.Name);

                    for (int k = 0; k < userModes.Count; k++)
                    {
                        string sLineToInsert = String.Empty;
                        // Only the last entry omits the trailing comma and newline.
                        if (k == userModes.Count - 1)
                        {
                            sLineToInsert = String.Format("\t{0} := {1}", userModes[k].Value, userModes[k].Key);
                        }
                        else
                        {
                            sLineToInsert = String.Format("\t{0} := {1},\n", userModes[k].Value, userModes[k].Key);
                        }
                        sbTypeUserModes.Append(sLineToInsert);
                    }
                    sbDeclaration.Insert(nInsertPos, sbTypeUserModes);

                    varIntObject.TextDocument.Text = sbDeclaration.ToString();
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// Adds the user modes to PackML configuration implementation
        /// </summary>
        /// <param name="userModes">list of user defined modes</param>
        internal void AddUserModesToPackMLConfig(List<KeyValuePair<int, string>> userModes)
        {
            // Adds one Config_ declaration for each mode IsModeToAdd accepts, and one network
            // holding a configured box for each mode not starting with USERDEFINED.
            IMetaObject metaObj = null;
            try
            {
                Guid guidPouPackMLConfig = AlleTroHelper.GetObjectGuidByName(ApplicationObject, RefactoringConstants.FB_PACKMLCONFIG);
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObjectStub pouMetaStubPackMlConfig = TheObjectManager.GetMetaObjectStub(nProjectHandle, guidPouPackMLConfig);
                if (typeof(IPOUObject).IsAssignableFrom(pouMetaStubPackMlConfig.ObjectType))
                {
                    metaObj = TheObjectManager.GetObjectToModify(nProjectHandle, guidPouPackMLConfig);
                    IPOUObject pouObj = metaObj.Object as IPOUObject;
                    if (pouObj == null)
                    {
                        throw new NullReferenceException("pouObj");
                    }

                    ITextVarDeclObject varIntObject = pouObj.Interface as ITextVarDeclObject;
                    StringBuilder sbApp1VarInput = new StringBuilder();
                    sbApp1VarInput.Append("\n");

                    foreach (KeyValuePair<int, string> userMode in userModes)
                    {
                        if (IsModeToAdd(userMode))
                        {
                            // Config_xyz : L_EATP_ConfigUserMode_PackML;
                            string strDeclLine = String.Format("\tConfig_{0} : L_EATP_ConfigUserMode_PackML;", userMode.Value);
                            sbApp1VarInput.Append(strDeclLine);
                            sbApp1VarInput.Append("\n");
                        }
                    }

                    // The position is computed on the current declaration text, which the
                    // StringBuilder then copies and edits.
                    int nDeclarationInsertPos = GetUserModeInsertStartPos(varIntObject.TextDocument.Text);
                    StringBuilder sbDeclaration = new StringBuilder(varIntObject.TextDocument.Text);
                    sbDeclaration.Insert(nDeclarationInsertPos, sbApp1VarInput);

                    varIntObject.TextDocument.Text = sbDeclaration.ToString();

                    INWLImplementationObject varImplObject = pouObj.Implementation as INWLImplementationObject;
                    foreach (var userMode in userModes)
                    {
                        // This is the same case-insensitive prefix check
                        // RemoveUserModeSlaveImplementation uses, so the networks it later looks
                        // for are the ones created here.
                        if (userMode.Value.StartsWith(RefactoringConstants.USERDEFINED, StringComparison.InvariantCultureIgnoreCase))
                        {
                            continue;
                        }
                        INetwork netw = APEnvironment.CreateNetwork();

                        // The network is appended to the implementation first, and the box tree is
                        // then appended to that network.
                        varImplObject.AppendNetwork(netw);
                        // The box instance is Config_ plus the mode name, matching the declaration
                        // written above and the name the removal searches for.
                        IBoxTreeBox boxTree = CreateModeFB(nProjectHandle, guidPouPackMLConfig, userMode.Value);
                        netw.AppendTree(boxTree);
                    }
                }
            }
            finally
            {
                if (metaObj != null && metaObj.IsToModify)
                {
                    TheObjectManager.SetObject(metaObj, true, null);
                }
            }
        }

        /// <summary>
        /// This overload reports a missing start marker without an object name and otherwise
        /// returns the index just past the marker.
        /// </summary>
        private int GetUserModeInsertStartPos(string sSearchString)
        {
            int nStartPos = sSearchString.IndexOf(RefactoringConstants.CUSTOMUSERMODES_START_COMMENT);
            if (nStartPos == -1)
            {
                throw new TemplateDestructedException(String.Format("The needed comment '{0}' was not found",
                    RefactoringConstants.CUSTOMUSERMODES_START_COMMENT));
            }
            return nStartPos + RefactoringConstants.CUSTOMUSERMODES_START_COMMENT.Length;
        }

        /// <summary>
        /// This overload reports a missing end marker without an object name and otherwise returns
        /// the index where that marker begins.
        /// </summary>
        private int GetUserModeInsertEndPos(string sSearchString)
        {
            int nEndPos = sSearchString.IndexOf(RefactoringConstants.CUSTOMUSERMODES_END_COMMENT);
            if (nEndPos == -1)
            {
                throw new TemplateDestructedException(String.Format("The needed comment '{0}' was not found",
                    RefactoringConstants.CUSTOMUSERMODES_END_COMMENT));
            }
            return nEndPos;
        }

        /// <summary>
        /// Builds a box of type L_EATP_ConfigUserMode_PackML with instance Config_ plus the mode
        /// name, adding one parameter and operand for each input of the first signature found.
        /// </summary>
        private IBoxTreeBox CreateModeFB(int nProjectHandle, Guid guidPackMLConfig, string sModeName)
        {
            var signatures = SigHelper.FindSignaturesByName(nProjectHandle, guidPackMLConfig, "L_EATP_ConfigUserMode_PackML", true, true);

            IBoxTreeBox2 tree = APEnvironment.CreateBoxTreeBox();
            tree.BoxType = "L_EATP_ConfigUserMode_PackML";
            tree.Instance.OperandExpr = String.Format("Config_{0}", sModeName);
            // Null signatures throw after the box is created; nothing has been attached to the
            // project at that point.
            if (signatures == null)
            {
                throw new Exception("Signature for type 'L_EATP_ConfigUserMode_PackML' not found");
            }
            // Every input gets a parameter and an operand, and inputs not matched below get an
            // empty operand expression.
            foreach (IVariable var in signatures[0].AllInputs)
            {
                tree.InputParams.AppendParam(var.OrgName, var.Type.ToString());
                IBoxTreeOperand op = APEnvironment.CreateBoxTreeOperand();
                string sOutput = String.Empty;
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_EMODE, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Example for mode Clean: eMode gets L_UserModes_PackML.Clean, the name input
                    // gets 'Clean' as a quoted literal, and xInUse plus the seven transition
                    // enable inputs get IEC_TRUE. Input names are matched without regard to case.
                    sOutput = String.Format("L_UserModes_PackML.{0}", sModeName);
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XINUSE, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_SNAME, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = String.Format("'{0}'", sModeName);
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSSTOPPED, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSIDLE, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSSUSPENDED, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSEXECUTE, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSABORTED, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSHELD, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                if (var.OrgName.Equals(RefactoringConstants.FB_INP_XENABLEMODETRANSCOMPLETE, StringComparison.InvariantCultureIgnoreCase))
                {
                    sOutput = RefactoringConstants.IEC_TRUE;
                }
                op.Operand.OperandExpr = sOutput;
                tree.AppendInputItem(op);
            }

            // A single output slot is added with a null item.
            tree.Outputs.AppendOutputItem(null);

            return tree;
        }

        /// <summary>
        /// Actual defined user defined custom modes in dut file
        /// </summary>
        internal List<KeyValuePair<int, string>> GetCurrentUserModes()
        {
            // When the stored application has no sub-object GUIDs, it is replaced by the
            // application of the current selection. The replacement persists for all later calls
            // on this instance.
            if (ApplicationObject.SubObjectGuids.Length == 0)
            {
                IMetaObjectStub selectedObject = AlleTroHelper.GetSelectedObject();
                ApplicationObject = AlleTroHelper.GetApplication(selectedObject);
            }

            Guid dutGuid = AlleTroHelper.GetObjectGuidByName(ApplicationObject, RefactoringConstants.FB_L_USERMODES_PACKML);
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // The type is opened for reading only; nothing is written back.
            IMetaObject metaObjDut = TheObjectManager.GetObjectToRead(nProjectHandle, dutGuid);
            if (metaObjDut == null)
            {
                // A missing type throws a plain Exception without a message.
                throw new Exception();
            }

            ITextVarDeclObject dutInterface = (metaObjDut.Object as IDUTObject).Interface as ITextVarDeclObject;

            List<KeyValuePair<int, string>> userModes = new List<KeyValuePair<int, string>>();
            IScanner _scanner = APEnvironment.LanguageModelMgr.CreateScanner(dutInterface.TextDocument.Text, true, true, true, true);
            IToken _token = null;
            // This flag becomes true once the type name token is seen, and from then on every
            // identifier is taken as a mode name.
            bool bIsInUserModesEnum = false;
            while (_scanner.GetNext(ref _token) != TokenType.EOF)
            {
                if (!bIsInUserModesEnum && _token.Type == TokenType.Identifier && _scanner.GetTokenText(_token) == RefactoringConstants.TYPE_L_USERMODES_PACKML)
                {
                    bIsInUserModesEnum = true;
                }
                else if (bIsInUserModesEnum && _token.Type == TokenType.Identifier)
                {
                    // holt sich den Modenamen
                    string sMode = _scanner.GetTokenText(_token);
                    // Tokens are skipped up to the next integer, so each name pairs with the first
                    // integer after it. For example, Clean := 17 gives (17, Clean), while Idle :=
                    // 3 is dropped because 3 lies outside 16 to 31.
                    while (_scanner.GetNext(ref _token) != TokenType.EOF)
                    {
                        if (_token.Type == TokenType.Int)
                        {
                            int nModeNr = Int32.Parse(_scanner.GetTokenText(_token));
                            if (nModeNr < 16 || nModeNr > 31)
                            {
                                break;
                            }
                            userModes.Add(new KeyValuePair<int, string>(nModeNr, sMode));
                            break;
                        }
                    }
                }
            }

            // Modes are returned in text order. Names starting with USERDEFINED are included when
            // their numbers are in range, and callers filter them.
            return userModes;
        }

        /// <summary>
        /// Removes the USERDEFINED text, case-sensitively, and rejects the mode when the rest is an
        /// integer from 1 to 16. For example, USERDEFINED followed by 5 is rejected, followed by 20
        /// is accepted, and a plain name without digits is accepted.
        /// </summary>
        private bool IsModeToAdd(KeyValuePair<int, string> userMode)
        {
            int nModeNr;
            if (Int32.TryParse(userMode.Value.Replace(RefactoringConstants.USERDEFINED, String.Empty), out nModeNr) &&
                    nModeNr >= 1 && nModeNr <= 16)
            {
                return false;
            }
            return true;
        }
    }
}
