/*
 * Generates the language model for a visual manager: global variable lists, POUs and code snippets
 * are written as raw XML into the writer carried by a LanguageModelMixture.
 * FillStandardLanguageModel is the entry point. It stops early for TargetVisu Light or when no
 * visualization profile is active; otherwise it generates client POUs and memory manager init,
 * then fills three DeclarationHelpers and writes them as GVL 1, 3 and 2, in that order.
 * CreateVisuUserManagementCode adds variables to the second and third helpers, so it must run
 * before those two lists are written. Most steps are gated by CompilerVersions or
 * VisualizationProfileVersions flags, and compiler defines on the parent application can suppress
 * the super-global constant lists.
 */
namespace PELTELOR.ElreVia.VisualObject
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Xml;
    using PELTELOR.ElreVia.Core.Compression;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.ImagePool;
    using PELTELOR.ElreVia.Online;
    using PELTELOR.ElreVia.TextDocument;
    using PELTELOR.ElreVia.TextList;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration;
    using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;
    using PELTELOR.ElreVia.VisualObject.Hotkeys;
    using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

    /// <summary>
    /// This is a part of class <see cref="VisualManagerObject"/>
    /// </summary>
    public partial class VisualManagerObject
    {
        #region Add UserManagement

        /// <summary>
        /// Writes a global variable list named "VisuElems" under a fixed guid field, holding a
        /// single STRING variable CURRENTVISU and marked LinkAlways.
        /// </summary>
        private void Add_CURRENTVISU_SimulatingGVL(LanguageModelMixture lmMix)
        {
            var declHelp = new DeclarationHelper(true);
            declHelp.AddVariable(Operator.VarGlobal, "STRING", "CURRENTVISU");
            TextualLanguageModelUtils.WriteGlobalVarList(lmMix.XmlWriter,
                _guidVisuGVL0_or_CURRENTVISU_SimulatingGVL,
                "VisuElems",
                declHelp,
                MessageGuidPragma,
                string.Empty,
                VisuSignatureFlag.LinkAlways);
        }

        /// <summary>
        /// True only when view settings exist, implement IVisualManagerViewSettings3 and have
        /// UseCurrentVisuGlobally set; any other case yields false.
        /// </summary>
        private bool IsCurrentVisuVariableActivated
        {
            get
            {
                bool bCurrentVisuVariableActivated = false;

                if (_viewSettings != null)
                {
                    var vse3 = _viewSettings as IVisualManagerViewSettings3;
                    if (vse3 != null)
                    {
                        bCurrentVisuVariableActivated = vse3.UseCurrentVisuGlobally;
                    }
                }

                return bCurrentVisuVariableActivated;
            }
        }

        /// <summary>
        /// Emits the user management snippet and its declarations, splitting them between
        /// normalVars (an ordinary list) and superGlobalVars (written as a super-global list by the
        /// caller). Nothing is produced below compiler 3.5.2 or when there is no user management
        /// object. All group-dependent code needs at least one group. __VisuUserMgmt_Exist is
        /// declared even with zero groups. Internal mode drops the cyclic call instance, the
        /// language group flag and the VUM constants list.
        /// </summary>
        private void CreateVisuUserManagementCode(LanguageModelMixture lmmixture, ILibraryIdentifiers idents, DeclarationHelper normalVars, DeclarationHelper superGlobalVars, bool bIsVisualizationUsedInInternalMode)
        {
            if (!CompilerVersions.GE_V35_2)
                return;

            IVisuUserManagement pVisuUserManagement = _VisuUserMgmt;
            if (pVisuUserManagement != null)
            {
                // check if UserManagement is to be considered, i.e. if usermanagement has groups
                if (pVisuUserManagement.GetNumberofGroups() > 0)
                {
                    // May be null when the settings are not the concrete VisualManagerViewSettings
                    // type; the dialog functions are then skipped and null is passed on to the
                    // snippet generator.
                    VisualManagerViewSettings viewSettings = _viewSettings as VisualManagerViewSettings;

                    if (CompilerVersions.GE_V35_7)
                    {
                        if (viewSettings != null)
                        {
                            viewSettings.RemoveObsoleteLanguageModel();
                            // Both dialog functions take their names and guids from the view
                            // settings, so the settings object must be non-null here.
                            CreateShowChangePasswordDialogFunction(lmmixture, viewSettings.ChangePasswordDialog,
                                viewSettings.GuidShowChangePasswordDialogFunctionNameBased, viewSettings);

                            CreateShowChangeConfigDialogFunction(lmmixture, viewSettings.ChangeConfigDialog,
                                viewSettings.GuidShowChangeConfigDialogFunctionNameBased, viewSettings);
                        }
                    }

                    string strVisuUserMgmtInitFbName = "__VisuUserMgmt_Init";

                    // Defaults passed to the snippet when login restrictions are unavailable: an
                    // empty workaround name and -1 as the "not set" marker for attempts and
                    // lockout.
                    string bindWorkaroundVar = string.Empty;
                    bool bApplyLoginRestrictions = false;
                    int  iMaxAttempts = -1;
                    int  iLockoutDuration = -1;

                    if (VisualizationProfileVersions.GE_V35_10 && CompilerVersions.GE_V35_10
                        && pVisuUserManagement is IVisuUserManagement3)
                    {
                        IVisuUserManagement3 vum3 = (IVisuUserManagement3)VisuUserMgmt;
                        bApplyLoginRestrictions = vum3.ApplyLoginRestrictions;
                        iMaxAttempts            = vum3.MaxNumberOfAutenthicationAttempts;
                        iLockoutDuration        = vum3.UserLockout;

                        // The name is built only when both values are set, so it depends on all
                        // three settings. Example: apply=true, 3 attempts, lockout 60 gives 1 + 30
                        // + 60000 = 60031, so the name is "s_dummyVar_60031".
                        if (iMaxAttempts != -1 && iLockoutDuration != -1)
                        {
                            int iBitMask = Convert.ToInt32(bApplyLoginRestrictions);
                            iBitMask += iMaxAttempts     * 10;
                            iBitMask += iLockoutDuration * 1000;

                            bindWorkaroundVar = string.Format("s_dummyVar_{0}", iBitMask);
                        }
                    }

                    // add language model snippet for the UserManagement code
                    lmmixture.XmlWriter.WriteRaw(
                        VisuUserMgmtHelper.GenerateLanguageModelSnippet(
                            this,
                            CreateVisuUserMgmtPou(),
                            strVisuUserMgmtInitFbName,
                            pVisuUserManagement,
                            UseLocalUserMgmt,
                            RemoteUserMgmtPath,
                            bIsVisualizationUsedInInternalMode,
                            viewSettings,
                            // --------------------------------------------
                            bApplyLoginRestrictions,
                            iMaxAttempts,
                            iLockoutDuration,
                            bindWorkaroundVar
                            ));

                    // The cyclic call instance is declared only for a normal (non-internal)
                    // visualization.
                    if (!bIsVisualizationUsedInInternalMode)
                    {
                        // declare global variable
                        normalVars.AddVariable(
                            Operator.VarGlobal,
                            "VisuUserManagement.VisuUserMgmtCyclicCall", /* ENG specific string -> errors */
                            "g_VisuUserMgmtCyclicCall");
                    }

                    if(CompilerVersions.GE_V35_5_20)
                    { // add declaration for the (-> must be) global instance of the usermanagement
                        if (UseLocalUserMgmt)
                        {
                            superGlobalVars.AddVariable(
                                Operator.VarGlobal,
                                "VisuUserManagement.VisuUserMgmt", /* ENG specific string -> errors */
                                "g_VisuUserMgmt_Inst");
                        }
                        else
                        {
                            superGlobalVars.AddVariable(
                                Operator.VarGlobal,
                                "VisuUserManagement.VisuUserMgmtProxy", /* ENG specific string -> errors */
                                "g_VisuUserMgmt_Inst");
                        }
                    }
                    else
                    {
                        // add declaration for the (-> must be) global instance of the usermanagement
                        if (UseLocalUserMgmt)
                        {
                            // Same choice of local or proxy type as above, but declared in the
                            // normal list for older compilers.
                            normalVars.AddVariable(
                                Operator.VarGlobal,
                                "VisuUserManagement.VisuUserMgmt", /* ENG specific string -> errors */
                                "g_VisuUserMgmt_Inst");
                        }
                        else
                        {
                            normalVars.AddVariable(
                                Operator.VarGlobal,
                                "VisuUserManagement.VisuUserMgmtProxy", /* ENG specific string -> errors */
                                "g_VisuUserMgmt_Inst");
                        }
                    }

                    // add declaration of the init fb
                    normalVars.AddVariable(
                        Operator.VarGlobal,
                        strVisuUserMgmtInitFbName,
                        "g_VisuUserMgmt_Init");

                    // add group names (if available)
                    IVisuGroup[] groups = pVisuUserManagement.GetGroups().GetAll();
                    // Each group gets a super-global BOOL constant set to TRUE, named after the
                    // group, so generated code can check whether a group is present.
                    for (int g = 0; g < groups.Length; ++g)
                    {
                        // Leading and trailing whitespace is dropped before the name is turned
                        // into an identifier.
                        string sGroupName = groups[g].Name.Trim();

                        //make valid names
                        string sTmpResult;
                        StringBuilder sbTemp = new StringBuilder();
                        // ASCII letters, digits and underscore are kept; any other character is
                        // replaced by its UTF-16 code in decimal. Example: "Admin Group" becomes
                        // "Admin32Group", lowercased to "__VisuUserMgmt_admin32group".
                        foreach (Char c in sGroupName)
                        {
                            if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c == '_'))
                                sbTemp.Append(c);
                            else
                                sbTemp.Append(Convert.ToUInt16(c));
                        }
                        sTmpResult = sbTemp.ToString();

                        superGlobalVars.AddVariable(
                            Operator.VarGlobal,
                            "BOOL", /* Group present: TRUE else FALSE */
                            string.Format("__VisuUserMgmt_{0}", sTmpResult.ToLowerInvariant()), /* ENG specific string -> errors */
                            "TRUE", true);
                    }

                    // Language group flags and VUM constants are generated only for a normal
                    // (non-internal) visualization.
                    if (!bIsVisualizationUsedInInternalMode)
                    {
                        superGlobalVars.AddVariable(
                            Operator.VarGlobal,
                            "BOOL", /* Fill LanguageGroupObject->Names(Count) */
                            "__VisuUserMgmt_FillLanguageGroupNames" /* ENG specific string -> errors */);

                        // The constants list is emitted only for more than 11 groups, compiler
                        // 3.5.10 or later, and when the application does not set the opt-out
                        // define. Example: 12 groups gives VISU_VUM_MAX_GROUPS_PER_USER := 12.
                        if (groups.Length > 11 && CompilerVersions.GE_V35_10 && !IsCompilerDefineActiveOnApp("VUM_NO_SUPER_GLOBAL_VUM_CONSTANTS"))
                        {
                            // A name-based version 5 guid from the plugin guid, the object guid
                            // and a fixed name, so regenerating the same object gives the same
                            // list guid.
                            Guid guidVUMdeclHelper = GuidHelper.CreateNameBasedGuid(MyPluginGuid, _metaObject.ObjectGuid, "VUM_Constants", GuidHelper.UUIDVersion.Version5);
                            var dh = new DeclarationHelper(true);
                            dh.AddVariable(Operator.VarGlobal, "INT", "VISU_VUM_MAX_GROUPS_PER_USER", string.Format("{0}", groups.Length), true);

                            TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter,
                                    guidVUMdeclHelper,
                                    "VUM_Constants",
                                    dh,
                                    MessageGuidPragma,
                                    string.Empty,
                                    VisuSignatureFlag.LinkAlways | VisuSignatureFlag.SuperGlobal | VisuSignatureFlag.CheckEvenIfSuperGlobal);
                        }
                    }
                }

                // add declaration for checking if VisuUserManagement exists
                // has to be present even if UserManagement has no groups!
                superGlobalVars.AddVariable(
                    Operator.VarGlobal,
                    "BOOL", /* Yes = "True", No = Not defined */
                    "__VisuUserMgmt_Exist", "TRUE" /* ENG specific string -> errors */, true);
            }
        }

        /// <summary>
        /// Determine wether a compiler define is active on the app, i.e. if the compiler define is used for the application
        /// </summary>
        /// <param name="define">Compiler define to check for, e.g. "PLC_FILE_TRANSFER"</param>
        /// <returns>true when the compiler defines is set, false otherwise</returns>
        private bool IsCompilerDefineActiveOnApp(string define)
        {
            // Looks at the parent object of this visual manager and its build property. A missing
            // parent, a missing or wrong property type, or any exception while reading all count
            // as "not active".
            IMetaObject metaAppLogic = null;
            try
            {
                // Cannot use LMgen's this.ParentObject since this may be the wrong object
                metaAppLogic = APEnvironment.ObjectMgr.GetObjectToRead(
                    _metaObject.ProjectHandle,
                    _metaObject.ParentObjectGuid);
                if (metaAppLogic != null)
                {
                    // The "as" cast yields null when the property is absent or of another type,
                    // which leads to false.
                    IBuildProperty build = metaAppLogic.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty;
                    if (build != null && build.CompilerDefines.Contains(define))
                        return true;
                }
            }
            catch(Exception)
            {
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Main generation pass; idents must be non-null. Later steps rely on earlier ones: GVL 2
        /// is written last because the user management step adds to its helper first, and the
        /// default hotkey POU matches the instance name declared in GVL 2.
        /// </summary>
        private void FillStandardLanguageModel(LanguageModelMixture lmmixture, ILibraryIdentifiers idents)
        {
            Debug.Assert(idents != null, "idents != null");

            // --- handle TargetVisu Light ---
            var targetVisu = new TargetVisuLight(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            // TargetVisu Light gets only its visu program, built with all image pools and text
            // lists. No GVLs or init/exit POUs are written on this path.
            if (targetVisu.IsTargetVisuLight())
            {
                var vMgrImagePools = GetAllImagePoolsAndTextLists();
                TargetVisuLightHelper.GenerateVisuPrgForTargetVisuLight(MessageGuidPragma, lmmixture.LMHelp, _metaObject, vMgrImagePools, false);
                return;
            }
            // --- handle TargetVisu Light ---

            var vum = _VisuUserMgmt;
            var clients = new ClientsCollection(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            var targetVisus = clients.GetTargetVisus();
            var webVisus = clients.GetWebVisus();
            var remoteClients = clients.GetRemoteTargetVisus();

            // Without an active visualization profile, only the init and exit POUs are generated.
            if (Utilities.GetActiveVisualizationProfile() == null)
            {
                CreateInitExitPous(lmmixture, idents, clients);
                return;
            }

            // --- handle remote targetvisu ---
            bool bChangeToStartVisu = false;
            // Needs at least one group and ChangeToStartVisuAtLogout. The cast to
            // IVisuUserManagement2 is a direct cast, so a user management object that does not
            // implement it throws here.
            if ((vum != null) && (vum.GetNumberofGroups() > 0) && (vum != null) && (((IVisuUserManagement2)vum).ChangeToStartVisuAtLogout))
                bChangeToStartVisu = true;

            var remoteTargetVisu = clients.GetRemoteTargetVisu();
            
            var hasWebVisus = false;
            var hasEmbeddedWebVisus = false;
            var webvisuStartHtmPath = string.Empty;
            hasWebVisus = clients.ContainsWebvisu;
            // The start page path is only needed with web visus; the same call reports through its
            // out parameter whether any are embedded.
            if (hasWebVisus)
            { // need to specify special webvisu visualization pou
                webvisuStartHtmPath = clients.GetWebVisuStartHtm(out hasEmbeddedWebVisus);
            }
            GenerateTargetAndWebVisuPous(lmmixture, targetVisus, hasWebVisus, idents, bChangeToStartVisu, remoteTargetVisu, webvisuStartHtmPath, hasEmbeddedWebVisus, clients);

            // --- check other prereqs.
            var visuMemoryInitFbName = string.Format("__VisuMemory_Init_{0}", GetPOUName());
            // The memory manager init FB name includes this POU's name, and the same name is
            // declared below as g_LinMemManInit. _viewSettings must be non-null here for
            // MemoryBufferSize.
            lmmixture.XmlWriter.WriteRaw(VisuMemManHelper.GenerateLanguageModelSnippet(CreateMemManInitPou(), visuMemoryInitFbName, _viewSettings.MemoryBufferSize, idents));

            // Compilers older than 3.5.7 also go through the obsolete generation path.
            if (CompilerVersions.LT_V35_7)
                FillBothStandardAndBeforeCompile_Obsolete(lmmixture, idents);

            // GVL 1 collects the text translator, the memory manager objects, the style instances
            // and the optional init callback.
            var declHelp = new DeclarationHelper(true);
            declHelp.AddVariable(Operator.VarGlobal, idents.VisuGlobalDynamicTextTranslator, idents.DynamicTextTranslatorInstDecl);
            if (!VisualizationProfileVersions.GE_V35_12)
                declHelp.AddVariable(Operator.VarGlobal, idents.LinearMemoryManager, "g_LinearMemMan");

            declHelp.AddVariable(Operator.VarGlobal, visuMemoryInitFbName, "g_LinMemManInit");

            // Declare HMI and Groupvariables
            if (CompilerVersions.GE_V35_7)
                DeclareStyleInstances(lmmixture, declHelp, idents); // fill GVL with pointers to Styles

            // The callback instance is declared and its code written only when initialization code
            // exists and the compiler is 3.5.10 or later.
            if (CompilerVersions.GE_V35_10 
                && !string.IsNullOrEmpty(_stVisuInitializationCode))
            {
                var initCallbackGenerator = new VisualizationStartupCallbackGenerator(this, idents);
                declHelp.AddVariable(Operator.VarGlobal,"Visu__VisualManager__VisualizationInitialization_Callback", "g_InitializationCallback");
                lmmixture.XmlWriter.WriteRaw(initCallbackGenerator.GenerateCode());
            }

            TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, _guidVisuGVL1, "Visu__VisualManager__GVL__1", declHelp, MessageGuidPragma, string.Empty, VisuSignatureFlag.LinkAlways);

            var startVisuInitFBName = string.Format("__StartVisu_Init_{0}", GetPOUName());
            const string sDefInputInstName = "VisualManager__DefInp";

            var declHelp2 = new DeclarationHelper(true);

            if (targetVisus.Count == 1  || CompilerVersions.LT_V33 || Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 16, 0))
                declHelp2.AddVariable(Operator.VarGlobal, startVisuInitFBName, "g_VisuManagerStartVisu2");

            // The default key handler uses the same instance name that is later handed to
            // WriteDefaultHotkeysPou, so declaration and POU line up.
            if (CompilerVersions.GE_V33_1_0 && _hotkeys.ConfiguredHotkeys.Count > 0)
                declHelp2.AddVariable(Operator.VarGlobal, Common.GetVisuInputFbName(sDefInputInstName), "g_VisuManagerDefaultKeyHandler");

            // The checksum becomes the initial value of a LINT constant, so any change in
            // instantiation storage changes the generated list and triggers a compile.
            if (CompilerVersions.GE_V34 && _instantiationStorage != null)
            {
                // add a compile relevant checksum of the visualization profile
                // to the language model (inherits the visualization profil from
                // this lmgen.) (note: will trigger compile)
                declHelp2.AddVariable(Operator.VarGlobal, "LINT", "__VisualManagerInstantiationStorageChecksum", _instantiationStorage.CalculateChecksum().ToString(), true);
            }

            if (CompilerVersions.GE_V35_6_20)
            {
                // add webvisu checksums to language model
                AddWebvisuChecksums(declHelp2);
            }

            if (CompilerVersions.GE_V35_8 && _FontDownloadConfig != null)
            {
                // The numeric font download setting is part of the variable name. Example: setting
                // value 2 gives g__SpecialFontDownload__2.
                declHelp2.AddVariable(Operator.VarGlobal, "BOOL", string.Format("g__SpecialFontDownload__{0}", (Int32)(_FontDownloadConfig.FontDownloadSetting)));
            }

            // Super-global helper, filled by user management, image helpers and several view
            // settings flags.
            var declHelp3 = new DeclarationHelper(true);

            // GVL 2's helper serves as the normal list and declHelp3 as the super-global one, and
            // the visualization is treated as not internal.
            CreateVisuUserManagementCode(lmmixture, idents, declHelp2, declHelp3, false);

            // Add ImageHelper Vars only if we are a Targetvisu
            DeclareImageHelpVars(declHelp3, clients.ContainsTargetvisu);

            if (CompilerVersions.GE_V35_6 && _viewSettings is IVisualManagerViewSettings4 && TransferFilesToPlc)
            {
                declHelp3.AddVariable(Operator.VarGlobal, "BOOL", "g_bTransferFilesToPlc");
            }

            if (CompilerVersions.GE_V35_8
                && _ViewSettings.UseStandardKeyboardHandling)
            {
                declHelp3.AddVariable(Operator.VarGlobal, "BOOL", "g_bUseStandardKeyboardHandling");
            }

            var viewSettins13 = _viewSettings as IVisualManagerViewSettings13;
            if (viewSettins13 != null)
            {
                // The initial value comes from bool.ToString, so it is "True" or "False".
                declHelp3.AddVariable(Operator.VarGlobal, "BOOL", 
                    "g_bPaintDeactiveElementsGrayedOut",
                    viewSettins13.PaintDeactiveElementsGrayedOut.ToString());
            }

            // GVL 3 is written only from compiler 3.5.2, the same version at which user management
            // generation starts.
            if (CompilerVersions.GE_V35_2)
                TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, _guidVisuGVL3, "Visu__VisualManager__GVL__3", declHelp3, MessageGuidPragma, string.Empty,
                    VisuSignatureFlag.LinkAlways | VisuSignatureFlag.SuperGlobal | VisuSignatureFlag.CheckEvenIfSuperGlobal);

            TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, _guidVisuGVL2, "Visu__VisualManager__GVL__2", declHelp2, MessageGuidPragma, "55000", VisuSignatureFlag.LinkAlways); // this variable must be generated AFTER the others because the others will be modified when finalizing the generation!

            // The cached constraint checker data provides both the variable count for licensing
            // and the flags for the file transfer constant.
            var constraintCheckerCache = VisualObjectEventWatcher.GetVisualConstraintCheckerCache(_metaObject);
            CreateSuperGlobalLicensingGVL(lmmixture, constraintCheckerCache.UsedVariablesCount);
            CreateSuperGlobalCommonGVL(lmmixture, targetVisus.Count, webVisus.Count, remoteClients.Count, constraintCheckerCache);

            CreateInitExitPous(lmmixture, idents, clients);

            // From compiler 3.3.1 the key mapping list is built from the hotkeys the device
            // reports. The default hotkey POU is written only when hotkeys are configured;
            // otherwise its language model is removed so no stale POU remains.
            if (CompilerVersions.GE_V33_1_0)
            {
                var availableHotkeys = TargetProperties.AvailableHotkeys; /* get from device (added with devicedesc-file) */
                TextualLanguageModelUtils.WriteGlobalVarList(
                    lmmixture.XmlWriter,
                    _guidVisuKeymappingGVL, "KEYMAP52CCF8F172854",
                    HotkeysMappingTable.GetMappingTableDeclaration(availableHotkeys),
                    MessageGuidPragma, string.Empty, VisuSignatureFlag.None, false);

                if (_hotkeys.ConfiguredHotkeys.Count > 0)
                    WriteDefaultHotkeysPou(lmmixture.XmlWriter, sDefInputInstName, _fbDescDefaultInputHandler, idents);
                else
                    LanguageModelUtils.RemoveLanguageModelOfFbDesc(_fbDescDefaultInputHandler, _metaObject.ProjectHandle);
            }

            // The overlay list is marked active only when overlay reports no blocking reason and
            // the overlay define is set.
            if (VisualizationProfileVersions.GE_V35_14)
            {
                string sReason;
                CreateOverlayGVL(lmmixture.XmlWriter, MessageGuidPragma, Utilities.IsOverlayUsable(out sReason) == EOverlayNotUsableReason.NoReason && Utilities.IsOverlayVisuDefineSet());
            }
        }

        /// <summary>
        /// Add code to generated visualization program in order to detect version changes 
		/// of embedded webvisualizations
        /// </summary>
        private void AddWebvisuChecksums(DeclarationHelper dh)
        {
            // dh must be non-null; it receives one BOOL per embedded web visualization.
            System.Diagnostics.Debug.Assert(dh != null, "dh != null");

            // Sorting the sub-object guids makes the declaration order fixed and drops duplicates.
            var webvisu_guids = new SortedSet<Guid>(_metaObject.SubObjectGuids);
            foreach (var objGuid in webvisu_guids)
            {
                var meta = APEnvironment.ObjectMgr.GetMetaObjectStub(_metaObject.ProjectHandle, objGuid);
                // Only sub-objects whose type is a web visualization add a check variable.
                if (typeof(IWebVisualizationObject).IsAssignableFrom(meta.ObjectType))
                {
                    var webvisu = APEnvironment.ObjectMgr.GetObjectToRead(meta.ProjectHandle, meta.ObjectGuid);

                    long crc;
                    if (CompilerVersions.GE_V35_17)
                    {
                        crc = Utilities.CalculateObjectContentCRC((IArchivable)webvisu.Object, null);
                    }
                    else if (CompilerVersions.GE_V35_11)
                    {
                        var profile = new Profile();
                        profile.SetVersionConstraint(PlugInGuidAttribute.FromAssembly(this.GetType().Assembly).Guid, new ExactVersionConstraint(new Version(3, 5, 16, 0)));
                        crc = Utilities.CalculateObjectContentCRC((IArchivable)webvisu.Object, profile);
                    }
                    else
                    {
                        var profile = new Profile();
                        profile.SetVersionConstraint(PlugInGuidAttribute.FromAssembly(this.GetType().Assembly).Guid, new ExactVersionConstraint(new Version(3, 5, 10, 0)));
                        crc = Utilities.CalculateObjectContentCRC((IArchivable)webvisu.Object, profile);
                    }

                    // From compiler 3.5.9 the name holds the object guid as 32 hex digits with the
                    // CRC, e.g. g__<guid>_ConfigurationCheck_12345; earlier it holds only the CRC.
                    // A content change renames the variable and so shows up as a change in the
                    // generated code.
                    if (CompilerVersions.GE_V35_9)
                    {
                        dh.AddVariable(Operator.VarGlobal, "BOOL", string.Format("g__{0}_ConfigurationCheck_{1}", webvisu.ObjectGuid.ToString("N"), crc) /* ENG specific string -> errors */);
                    }
                    else
                    {
                        dh.AddVariable(Operator.VarGlobal, "BOOL", string.Format("g__Webvisualization_ConfigurationCheck_{0}", crc) /* ENG specific string -> errors */);
                    }
                }
            }
        }

        /// <summary>
        /// Creates the initialization program and the after-init program
        /// and, if enabled, the POUs for online change with full init.
        /// </summary>
        private void CreateInitExitPous(LanguageModelMixture lmmixture, ILibraryIdentifiers idents, ClientsCollection clients)
        {
            // The initialization and after-init programs are always written. The
            // online-change-with-full-init POUs are added only when that feature is enabled.
            WriteCallCountVisuelementsPOU(lmmixture.XmlWriter, "Visu__VisualManager__InitializationProgram", _guidAfterInitSlotPou, idents);

            WriteAfterInitPou(lmmixture, "Visu__VisualManager__AfterInitProgram", _guidAfterInit, clients, idents);

            // Visualisierungsinitialisierung beschleunigen
            if (_features.OnlineChangeWithFullInit)
            {
                var onCh = new OnlineChangeWithFullInitHelp(lmmixture, this, idents);
                onCh.CreateAndAddPous();
            }
        }

        /// <summary>
        /// Erstellt die GVL mit der Globalen Anzahl an Clients
        /// Erstellt auch die GVL mit der Version der VisuElementsBasis
        /// </summary>
        /// <param name="lmmixture">Object mit StrinWriter, der das LM generiert </param>
        /// <param name="targetVisuCount">Anzahl der TargetVisus</param>
        /// <param name="webVisuCount">Anzahl der WebVisus</param>
        /// <param name="remoteClientCount">Anzahl der remote TargetVisus</param>
        /// <param name="constraintCheckerCache">ConstraintCheckerCache with cached ConstraintCheckerInfos and ulUsedVariablesCount</param>
        private void CreateSuperGlobalCommonGVL(LanguageModelMixture lmmixture, int targetVisuCount, int webVisuCount, int remoteClientCount, VisualConstraintCheckerCache constraintCheckerCache)
        {
            // Nothing is written in internal mode, for compilers older than 3.5.10, or when the
            // application sets the opt-out define.
            if (VisualModeUtilities.IsVisualizationUsedInInternalMode(MetaObject))
                return;

            if (CompilerVersions.LT_V35_10)
                return;

            if (IsCompilerDefineActiveOnApp("VISUMANAGER_NO_SUPER_GLOBAL_VISU_CONSTANTS"))
                return;

            // Name-based guid, stable across regenerations of the same object.
            var guidSuperglobalConstants = GuidHelper.CreateNameBasedGuid(MyPluginGuid, _metaObject.ObjectGuid, "Visu_Superglobal_Constants", GuidHelper.UUIDVersion.Version5);
            var declHelp = new DeclarationHelper(true);

            // Tracks whether any constant was added, so an empty list is never written.
            var bHasConstants = false;

            var viewSettings9 = ViewSettings as IVisualManagerViewSettings9;
            if (viewSettings9 != null)
            {
                bHasConstants = true;
                AddClientCountToGVL(declHelp, viewSettings9, targetVisuCount, webVisuCount, remoteClientCount);
            }

            IVisualConstraintCheckerCache8 constraintCheckerCache8 = constraintCheckerCache;
            // Set only when a cache exists and its flags include AllowTargetFileWrapper.
            var bAllowFileTransfer = constraintCheckerCache8 != null && ((VisuConstraintCheckerFlags.AllowTargetFileWrapper & constraintCheckerCache8.ConstraintCheckerInfos) != 0);
            if (bAllowFileTransfer)
            {
                bHasConstants = true;
                declHelp.AddVariable(Operator.VarGlobal, "BOOL", "WV_ALLOWFILETRANSFER", "True", true);
            }
            
            if (bHasConstants)
            {
                TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter,
                    guidSuperglobalConstants, "Visu_Superglobal_Constants", declHelp, MessageGuidPragma, string.Empty,
                    VisuSignatureFlag.LinkAlways | VisuSignatureFlag.SuperGlobal | VisuSignatureFlag.CheckEvenIfSuperGlobal);
            }
        }

        /// <summary>
        /// settings9 must also implement IVisualManagerViewSettings6, because the "as" result is
        /// used directly. VISU_MIN_NUMBER_OF_CLIENTS is always -1. The activity flags are declared
        /// only when true, so an absent constant stands for inactive. VISU_ACTIVE is always
        /// declared.
        /// </summary>
        private void AddClientCountToGVL(DeclarationHelper superGlobalVars, IVisualManagerViewSettings9 settings9, int targetVisuCount, int webVisuCount, int remoteClientCount)
        {
            var maxNumOfClients = (settings9 as IVisualManagerViewSettings6).MaxNumOfClients;
            superGlobalVars.AddVariable(Operator.VarGlobal, "INT", "VISU_MAX_NUMBER_OF_CLIENTS", string.Format("{0}", maxNumOfClients), true);
            superGlobalVars.AddVariable(Operator.VarGlobal, "INT", "VISU_MIN_NUMBER_OF_CLIENTS", "-1", true);
            var curVisuElemBaseVersion = Utilities.GetCurrentVisuElemBaseVersion();
            if (curVisuElemBaseVersion != null && curVisuElemBaseVersion >= new Version(3, 5, 17, 0))
            {
                superGlobalVars.AddVariable(Operator.VarGlobal, "UDINT", "VERSION_VISU_ELEM_BASE", Utilities.SerializeVersion(curVisuElemBaseVersion).ToString(), true);
            }
            if (settings9.TouchHandlingActive)
            {
                superGlobalVars.AddVariable(Operator.VarGlobal, "BOOL", "__VISU_MULTITOUCH_ACTIVE", settings9.TouchHandlingActive.ToString(), true);
            }
            if (targetVisuCount > 0)
            {
                superGlobalVars.AddVariable(Operator.VarGlobal, "BOOL", "__VISU_TARGETVISU_ACTIVE", "True", true);
            }
            if (webVisuCount > 0)
            {
                superGlobalVars.AddVariable(Operator.VarGlobal, "BOOL", "__VISU_WEBVISU_ACTIVE", "True", true);
            }
            if (remoteClientCount > 0)
            {
                superGlobalVars.AddVariable(Operator.VarGlobal, "BOOL", "__VISU_REMOTE_ACTIVE", "True", true);
            }
            superGlobalVars.AddVariable(Operator.VarGlobal, "BOOL", "VISU_ACTIVE", "True", true);
        }


        /// <summary>
        /// Outside internal mode, writes a super-global constant list with the visu's variable
        /// count as a DINT. Example: a count of 250 gives gc_nVariablesInVisu := 250.
        /// </summary>
        private void CreateSuperGlobalLicensingGVL(LanguageModelMixture lmmixture, ulong iVariableCount)
        {
            if (!VisualModeUtilities.IsVisualizationUsedInInternalMode(MetaObject))
            {
                var guidSuperglobalConstants = GuidHelper.CreateNameBasedGuid(MyPluginGuid, _metaObject.ObjectGuid, "__GVL_VisuManager_Licensing_Constants", GuidHelper.UUIDVersion.Version5);
                var declHelp = new DeclarationHelper(true);
                declHelp.AddVariable(Operator.VarGlobal, "DINT", "gc_nVariablesInVisu", string.Format("{0}", iVariableCount), true);

                TextualLanguageModelUtils.WriteGlobalVarList(lmmixture.XmlWriter, guidSuperglobalConstants,
                    "__GVL_VisuManager_Licensing_Constants", declHelp, MessageGuidPragma, string.Empty,
                    VisuSignatureFlag.LinkAlways | VisuSignatureFlag.SuperGlobal | VisuSignatureFlag.CheckEvenIfSuperGlobal);

            }
        }

    }
}
