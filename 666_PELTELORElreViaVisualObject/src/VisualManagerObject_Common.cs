using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.SyncDownload;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.Core.Objects;
using System.CodeDom;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.ObjectManager;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.RepositoryElementsResolver;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualObject.FontSettings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Commands;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// Represents the visualization manager object.
    /// </summary>
    public partial class VisualManagerObject : GenericObject2,
        IVisualManagerObject11, IVisualManagerObject10, IVisualManagerObject9, IVisualManagerObject8, IVisualManagerObject7, IVisualManagerObject6, IVisualManagerObject5, IVisualManagerObject4, IVisualManagerObject3, IVisualManagerObject2, IVisualManagerObject,
        ILanguageModelProvider, IMergeableObject, IFindReplace, IStructuredLanguageModelProvider
    {
        /// <summary>
        /// Static, so one callback is shared by all manager instances; it starts as null.
        /// </summary>
        static internal IProgressCallback s_progressCallback = null;

        /// <summary>
        /// Temporary variable, for adding a warning not to do downloads in later Dialogs
        /// </summary>
        internal static bool _bForLT35SP15AddWarningDefaultDialogs = false;

        private static readonly Guid MyPluginGuid = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");

        /// <summary>
        /// The command line option is read once, on the first access of Value, and the result is
        /// then shared by all instances for the rest of the process.
        /// </summary>
        private static Lazy<string> s_DumpUsedVisuVariables = new Lazy<string>(() =>
            APEnvironment.Engine.CommandLineManager.GetOption("dumpUsedVisualizationVariables"));

        private void CheckForOverlayErrors(StringBuilder sb) {
            if (Utilities.IsOverlayVisuDefineSet())
            {
                string stIgnored = string.Empty;
                string stErrMsg = string.Empty;
                // NotUsable and Usable append nothing; only TargetSupport, CompilerVersion and
                // VisuProfileVersion choose a message. A reason outside these five cases leaves
                // stErrMsg empty and still reaches the append below.
                switch(Utilities.IsOverlayUsable(out stIgnored)) {
                    case EOverlayNotUsableReason.NotUsable:
                    case EOverlayNotUsableReason.Usable:
                        return;
                    case EOverlayNotUsableReason.TargetSupport:
                        stErrMsg = Strings.OverlayError_Target;
                        break;
                    case EOverlayNotUsableReason.CompilerVersion:
                        stErrMsg = Strings.OverlayError_Compiler;
                        break;
                    case EOverlayNotUsableReason.VisuProfileVersion:
                        stErrMsg = Strings.OverlayError_Profile;
                        break;
                }
                // The doubled braces are format escapes, so the output is a literal {IF NOT
                // defined(variable:dummyVarForCompiler)} block. Its {error ... show_compile}
                // reports stErrMsg when that variable is not defined at compile time.
                sb.AppendLine(string.Format("\r\n{{IF NOT defined(variable:dummyVarForCompiler)}}\r\n{{error '{0}' show_compile}}\r\n{{END_IF}}", stErrMsg));
            }
            else
            {
                //Check if overlay is set in target and cannot be called after some changes in the targetsettings's Constraints
                IVisualizationTargetProperties2 tprop =
                    TargetProperties as IVisualizationTargetProperties2;
                // Either cast may yield null, in which case the overlay-only check is skipped and
                // no error is written.
                if (tprop != null)
                {
                    IAvailableTargetConstraintsProvider11 constraintProvider =
                        tprop.AvailableTargetConstraints as IAvailableTargetConstraintsProvider11;
                    if (constraintProvider != null && constraintProvider.DeviceSupportsOnlyOverlay)
                    {
                        sb.AppendLine(string.Format("\r\n{{IF NOT defined(variable:dummyVarForCompiler)}}\r\n{{error '{0}' show_compile}}\r\n{{END_IF}}", Strings.OverlayError_Targetsetting));
                    }
                }
            }
        }

        /// <param name="sb">StringBuilder</param>
        /// <param name="versionIdentifier">VisuVersion</param>
        private void VisuProfileTooOldOrCompilerTooNew(StringBuilder sb, string versionIdentifier)
        {
            sb.AppendLine(string.Format("\r\n{{IF NOT defined(variable:{0})}}\r\n    {{IF defined(VISU_NO_FATALERRORS)}}\r\n\t    {{error '{1}' show_compile}}\r\n    {{ELSE}}\r\n        {{fatalerror '{1}' show_compile}}\r\n    {{END_IF}}\r\n{{END_IF}}", versionIdentifier, Strings.VisuProfileTooOldOrCompilerTooNew));
        }

        #region IMergeableObject Members

        public IObjectMerger CreateMerger(IObject obj)
        {
            // Only another VisualManagerObject gets a merger; any other object, or null, yields
            // null.
            if (obj != null && obj as VisualManagerObject != null)
            {
                return new VisualManagerMerger();
            }
            return null;
        }

        #endregion

        #region IFindReplace Members

        /// <summary>
        /// Collects blocks in a fixed order: hotkeys, then view settings, then language fonts. View
        /// settings count only when they implement IVisualManagerViewSettings17, and any source
        /// that does not implement IFindReplace is skipped, so the result can be an empty array.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            LList<SearchableTextBlock> llSearchTextBlocks = new LList<SearchableTextBlock>();

            IFindReplace frHotkeyElements = _hotkeys as IFindReplace;
            if (frHotkeyElements != null)
            {
                llSearchTextBlocks.AddRange(frHotkeyElements.GetSearchableTextBlocks());
            }

            if (_viewSettings is IVisualManagerViewSettings17)
            {
                IFindReplace frViewSettings = _viewSettings as IFindReplace;
                if (frViewSettings != null)
                {
                    llSearchTextBlocks.AddRange(frViewSettings.GetSearchableTextBlocks());
                }
            }

            IFindReplace frLangFonts = _FontsConfig as IFindReplace;
            if (frLangFonts != null)
                llSearchTextBlocks.AddRange(frLangFonts.GetSearchableTextBlocks());

            return llSearchTextBlocks.ToArray();
        }

        /// <summary>
        /// A fresh ClientsCollection is built from this object's project handle and GUID on each
        /// call. The same position, length and text are passed unchanged to the view settings of
        /// every web, target and remote target client that implement IFindReplace.
        /// </summary>
        public void ReplaceInClients(long nPosition, int nLength, string stReplacement)
        {
            ClientsCollection clientsCollection =
                new ClientsCollection(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
            foreach (WebVisuClientInfo webVisuClientInfo in clientsCollection.GetWebVisus())
            {
                IFindReplace frWebClient =
                    webVisuClientInfo.ViewSettings as IFindReplace;
                if (frWebClient != null)
                {
                    frWebClient.Replace(nPosition,
                                        nLength,
                                        stReplacement);
                }
            }
            foreach (TargetVisuClientInfo targetVisuClientInfo in clientsCollection.GetTargetVisus())
            {
                IFindReplace frTargetClient =
                    targetVisuClientInfo.ViewSettings as IFindReplace;
                if (frTargetClient != null)
                {
                    frTargetClient.Replace(nPosition,
                                           nLength,
                                           stReplacement);
                }
            }
            foreach (HMIClientInfo remoteTargetVisuClientInfo in clientsCollection.GetRemoteTargetVisus())
            {
                IFindReplace remoteTargetVisuClient =
                    remoteTargetVisuClientInfo.ViewSettings as IFindReplace;
                if (remoteTargetVisuClient != null)
                {
                    remoteTargetVisuClient.Replace(nPosition,
                                                   nLength,
                                                   stReplacement);
                }
            }
        }

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            // Find and replace packs the match's offset into the position's lower 16 bits.
            long positionId;
            short offset;
            // Only positionId is used to classify the match; every handler below still receives
            // the packed nPosition.
            PositionHelper.SplitPosition(nPosition, out positionId, out offset);
            VisualSourcePosition position = new VisualSourcePosition(positionId);
            // Hotkey positions go only to the hotkeys. Other positions go to the language fonts
            // when the position is a text list position and the fonts implement IFindReplace.
            // Otherwise they go to the view settings, if those implement
            // IVisualManagerViewSettings17 and IFindReplace.
            if (position.HotkeyPosition)
            {
                IFindReplace frHotkeys = _hotkeys as IFindReplace;
                if (frHotkeys != null)
                {
                    frHotkeys.Replace(nPosition,
                                      nLength,
                                      stReplacement);
                }
            }
            else
            {
                IFindReplace frLangFont = null;
                if (position.VisuManagerTextlistPosition)
                    frLangFont = _FontsConfig as IFindReplace;
                if (frLangFont != null)
                    frLangFont.Replace(nPosition,
                                        nLength,
                                        stReplacement);
                else if (_viewSettings is IVisualManagerViewSettings17)
                {
                    IFindReplace viewSettings = _viewSettings as IFindReplace;
                    if (viewSettings != null)
                    {
                        viewSettings.Replace(nPosition,
                                        nLength,
                                        stReplacement);
                    }
                }
            }
            // Runs for every position kind, so client view settings are offered the replacement
            // even after it was applied to the manager itself.
            ReplaceInClients(nPosition, nLength, stReplacement);
        }
        #endregion

        #region IVisualManagerObject3 Members

        public IVisualizationClientInstantiationStorage VisualizationInstantiationStorage
        {
            get
            {
                return _instantiationStorage;
            }
        }

        /// <summary>
        /// Created only once, covering the range given by GetVisuInstantiationRange. Later calls
        /// return the same instance, which the VisualizationInstantiationStorage property exposes
        /// and which is null before the first call.
        /// </summary>
        public IVisualizationClientInstantiationStorage CreateVisualizationInstantiationStorage()
        {
            if (_instantiationStorage == null)
            {
                long startPosition;
                long endPosition;
                VisualSourcePosition.GetVisuInstantiationRange(out startPosition, out endPosition);
                _instantiationStorage = new VisualizationInstantiationStorage(startPosition, endPosition, this);
            }
            return _instantiationStorage;
        }

        #endregion

        #region IVisualManagerObject8 Members

        /// <summary>
        /// Generate the visualization files for every TargetVisualization
        /// </summary>
        /// <param name="stPath">Full path where files are saved to</param>
        /// <param name="bWithSubDirectory">true: html-files are saved in devicespecific directory; otherwise mixed in one directory</param>
        /// <returns>success</returns>
        public bool CreateVisualizationFiles(string stPath, bool bWithSubDirectory)
        {
            // The using block disposes the offline download helper after the files are written,
            // also when CreateVisualizationFiles throws. Synchronized transfer support is looked
            // up for the helper's device GUID and passed on.
            using (VisuDownloadOffline visuDownloadOffline = new VisuDownloadOffline(this)) {
                bool isWebsocketSupported = DownloadTransferHelper.SupportsSynchronizedFileTransfer(visuDownloadOffline.DeviceGuid);
                return visuDownloadOffline.CreateVisualizationFiles(stPath, bWithSubDirectory, isWebsocketSupported);
            }
        }
        #endregion


        #region IVisualManagerObject5 Members
        public IVisuUserManagement VisuUserMgmt
        {
            get
            {
                return _VisuUserMgmt;
            }
            set
            {
                _VisuUserMgmt = value;
            }
        }

        /// <summary>
        /// Lazily creates an empty user management. An existing one, whether created here, set
        /// through VisuUserMgmt or inserted, is returned unchanged.
        /// </summary>
        public IVisuUserManagement CreateVisuUserManagement()
        {
            if (_VisuUserMgmt == null)
            {
                _VisuUserMgmt =
                     new VisualUserManagement.VisuUserManagement();
            }
            return _VisuUserMgmt;
        }

        /// <summary>
        /// After removal, the next CreateVisuUserManagement call builds a new, empty instance.
        /// </summary>
        public void RemoveVisuUserManagement()
        {
            _VisuUserMgmt = null;
        }

        public bool UseLocalUserMgmt
        {
            get
            {
                return _bUseLocalUserMgmt;
            }
            set
            {
                _bUseLocalUserMgmt = value;
            }
        }

        public bool UseUserMgmtInPlc
        {
            get
            {
                return _bUseUserMgmtInPlc;
            }
            set
            {
                _bUseUserMgmtInPlc = value;
            }
        }

        public string RemoteUserMgmtPath
        {
            get
            {
                return _stRemoteUserMgmtPath;
            }
            set
            {
                _stRemoteUserMgmtPath = value;
            }
        }

        /// <summary>
        /// Replaces any existing user management without a null check, so passing null has the same
        /// effect as RemoveVisuUserManagement.
        /// </summary>
        public void InsertVisuUserManagement(IVisuUserManagement insertUserMgmt)
        {
            _VisuUserMgmt = insertUserMgmt;
        }

        #endregion

        #region IVisualManagerObject7 Members

        #region VisuLanguageFontConfig
        public ILanguageFontsConfiguration LanguageFontsConfig
        {
            get
            {
                return _FontsConfig;
            }
            set
            {
                // Null assignments are ignored, so this property can set the configuration but
                // never clear it.
                if (value != null)
                    _FontsConfig = value;
            }
        }

        /// <summary>
        /// Acts only when no configuration exists yet: a new one is created and each language of
        /// tempData is added in order. If a configuration already exists, tempData is ignored; a
        /// null tempData yields an empty configuration.
        /// </summary>
        public void CreateLanguageFontsConfigWithTempData(ILanguageFontsConfiguration tempData)
        {
            if (_FontsConfig == null)
            {
                _FontsConfig = new LanguageFontsConfiguration();                
                if (tempData != null)
                {
                    foreach (ISingleLanguageFont temp in tempData.Configuration)
                    {
                        _FontsConfig.AddLanguage(temp);
                    }
                }
            }
        }

        #endregion VisuLanguageFontConfig

        #region FontDownloadConfig

        public IFontDownloadConfig FontDownloadConfig
        {
            get 
            {
                return _FontDownloadConfig;
            }
        }
        public void CreateEmptyFontDownloadConfig()
        {
            // Creates the configuration only once; FontDownloadConfig stays null until this is
            // called.
            if (_FontDownloadConfig == null)
                _FontDownloadConfig = new FontDownloadConfiguration();
        }

        #endregion FontDownloadConfig

        /// <summary>
        /// Returns the optional visualization initialization method
        /// </summary>
        public string VisuInitializationCode
        {
            get
            {
                return _stVisuInitializationCode;
            }

            set
            {
                _stVisuInitializationCode = value;
            }
        }

        /// <summary>
        /// Returns the FontSettings for VisuManager (for LM model access)
        /// </summary>
        public IVisualManagerFontSettings FontSettings
        {
            get
            {
                return this._fontSettings;
            }
        }
        /// <summary>
        /// Creates the font settings
        /// </summary>
        public void CreateFontSettings()
        {
            // Keeps an existing instance, so repeated calls do not reset settings; FontSettings
            // returns null before the first call.
            if (_fontSettings == null)
            {
                //Create font settings
                _fontSettings = new VisualManagerFontSettings();
            }
        }
        #endregion

        
        #region IVisualManagerObject10 Members

        public bool IsOverlayVisuDefineSet()
        {
            return Utilities.IsOverlayVisuDefineSet();
        }

        public EOverlayNotUsableReason IsOverlayUsable()
        {
            string ignoreMe;
            // The out text from Utilities is discarded; callers get only the reason value.
            return Utilities.IsOverlayUsable(out ignoreMe);
        }

        public string OverlayCompilerAttribute
        {
            get { return Utilities.GENERATE_OVERLAY_VISU; }
        }

        public string UnicodeCompilerAttribute
        {
            get { return Utilities.VISU_USEWSTRING; }
        }



        /// <summary>
        /// Returns true when the target settings declare real paint command support. Otherwise the
        /// answer depends on the display variants of the application that owns this object.
        /// </summary>
        private bool CheckSupportOfRealPaintCommands()
        {
            var targetSettings = new VisualizationTargetsettings(MetaObject);

            if (targetSettings.SupportRealPaintCommands)
                return true;

            var info = APEnvironment.CreateVisualInformationService();
            Guid appGuid = Guid.Empty;
            // An object with an empty GUID, or one not present in the object manager, leaves
            // appGuid empty, which makes the method return false.
            if (MetaObject.ObjectGuid != Guid.Empty
                && APEnvironment.ObjectMgr.ExistsObject(MetaObject.ProjectHandle, MetaObject.ObjectGuid))
            {
                //Unterscheidung multiapp
                if (APEnvironment.ObjectMgr.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid).ParentObjectGuid == Guid.Empty)
                {
                    // A top-level object without a parent is resolved to the project's single
                    // application; a nested object asks Utilities for the application of this
                    // object's GUID.
                    appGuid = Utilities.GetSingleApplicationGuid(MetaObject.ProjectHandle);
                }
                else
                {
                    appGuid = Utilities.GetApplicationGuid(MetaObject.ProjectHandle, MetaObject.ObjectGuid);
                }
            }

            if (appGuid != Guid.Empty)
            {
                var displayVariants = info.GetCurrentDisplayVariants(MetaObject.ProjectHandle, appGuid);
                // Requires the overlay bit set and the normal bit clear: Overlay alone gives true,
                // while Overlay together with Normal gives false.
                if ((displayVariants & EDisplayVariant.eDisplayVariant_Overlay) != 0
                    && EDisplayVariant.eDisplayVariant_Normal != (displayVariants & EDisplayVariant.eDisplayVariant_Normal))
                    return true;
            }

            return false;
        }

        #endregion


    }

}
