using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ConvertedIECCode;
using System;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu {
    /// <summary>
    /// Implements the IVisuSettingsMgr which allows to retrieve some settings from the HMI library (= entry in library manager)  
    /// </summary>
    public class VisuSettingsManager : IVisuSettingsMgr {

        public VisuSettingsManager(int nProjectHandle, Guid gdVisuManager) {
            _nProjectHandle = nProjectHandle;
            _gdVisuManager = gdVisuManager;
        }

        #region IVisuSettingsMgr Members

        /// <summary>
        /// Retrieves a setting of type String from the HMI library (= entry in library manager)
        /// </summary>
        /// <param name="stKey">the key of the requested setting</param>
        /// <param name="stDefault">the default value to be returned if the requested setting cannot be found</param>
        /// <param name="globalContext">the global context of the requesting visu element's converted code</param>
        public string GetStringValue(string stKey, string stDefault, IGlobalContext globalContext) {

            // Font keys have the form "<languageId>.LanguageSpecific.Font"; the prefix before that
            // suffix selects the language.
            if (stKey.Contains(".LanguageSpecific.Font")) {
                // Font
                return GetFontnameToUse(stKey, stDefault, globalContext);
            }
            if ("General.VisuStartupLanguage".Equals(stKey)) {
                IVisualManagerObject _visuMgr = VisualizationManager;
                if (_visuMgr != null) {
                    IVisualManagerViewSettings7 _visuMgrSettings7 = _visuMgr.ViewSettings as IVisualManagerViewSettings7;
                    if (_visuMgrSettings7 != null) {
                        // An empty language in the view settings falls back to the caller's
                        // default.
                        if (!string.IsNullOrEmpty(_visuMgrSettings7.Language))
                            return _visuMgrSettings7.Language;
                    }
                }
                return stDefault;
            }
            return stDefault;
        }


        /// <summary>
        /// Retrieves a setting of type Integer from the HMI library (= entry in library manager)
        /// </summary>
        /// <param name="stKey">the key of the requested setting</param>
        /// <param name="stDefault">the default value to be returned if the requested setting cannot be found</param>
        /// <param name="globalContext">the global context of the requesting visu element's converted code</param>
        public int GetDintValue(string stKey, int diDefault, IGlobalContext globalContext) {
            
            // Any key not matched by these branches returns the caller's default unchanged.
            if ("Memory.PaintbufferSize".Equals(stKey))
            {
                IVisualManagerObject _visuMgr = VisualizationManager;
                if (_visuMgr != null)
                    return (int)_visuMgr.ViewSettings.PaintBufferSize;
            }
			else if (stKey.Contains(".LanguageSpecific.Sizefactor"))
			{
				// SizeFactor
				return GetSizeFactorToUse(stKey, diDefault, globalContext);
			}
			else if (stKey.Contains("General.FeatureFlag"))
			{
				IVisualManagerObject10 _visuMgr = VisualizationManager as IVisualManagerObject10;
				if (_visuMgr != null 
					&& _visuMgr.FontSettings != null
					&& _visuMgr.FontSettings.AutoFontSizeReduction) //Flag is stored in visu manager
				{
					// Auto font size reduction sets only bit value 2; the caller's default is
					// discarded when the flag is on.
					return 2; //but used one bit in feature flag parameter
				}
			}
			return diDefault;
        }

        /// <summary>
        /// Retrieves a setting of type Boolean from the HMI library (= entry in library manager)
        /// </summary>
        /// <param name="stKey">the key of the requested setting</param>
        /// <param name="stDefault">the default value to be returned if the requested setting cannot be found</param>
        /// <param name="globalContext">the global context of the requesting visu element's converted code</param>
        public bool GetBoolValue(string stKey, bool bDefault, IGlobalContext globalContext) {

            if ("General.FixDialogPosition".Equals(stKey)) {
                // Only an active compiler define can force true; otherwise the caller's default is
                // kept.
                if (IsCompilerDefineSet("visu_dialogs_in_fix_position"))
                    return true;
            }
            else if ("General.UseCurrentVisuGlobally".Equals(stKey)) {
                IVisualManagerObject _visuMgr = VisualizationManager;
                if (_visuMgr != null) {
                    IVisualManagerViewSettings3 _visuMgrSettings3 = _visuMgr.ViewSettings as IVisualManagerViewSettings3;
                    if (_visuMgrSettings3 != null)
                        return _visuMgrSettings3.UseCurrentVisuGlobally;
                }
            } else if (SETTG_TEXTFIELD_NO_CARET_BLINK.Equals(stKey) || SETTG_TEXTEDITOR_NO_CARET_BLINK.Equals(stKey)) {
                // Each caret setting key maps to its own compiler define.
                string stCompilerDefine = SETTG_TEXTFIELD_NO_CARET_BLINK.Equals(stKey) ? "textfield_no_caret_blink" : "texteditor_no_caret_blink";
                if (IsCompilerDefineSet(stCompilerDefine))
                    return true;
            }
            return bDefault;
        }

        #endregion


        bool IsCompilerDefineSet(string stCompilerDefineToCheck) {

            try {
                // Any exception while looking up the stub or the define is treated as the define
                // not being set.
                IMetaObjectStub _visuAsStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdVisuManager);
                if (_visuAsStub != null && Guid.Empty != _visuAsStub.ParentObjectGuid) {
                    // do we have a global define oder an application define?
                    return Utilities.IsCompilerDefineSet(stCompilerDefineToCheck, _nProjectHandle, _visuAsStub.ParentObjectGuid);
                }

            }
            catch (Exception ) {
                // the visu lib stub could not be found
                return false;
            }

            return false;
        }

        private string GetFontnameToUse(string stKey, string stDefault, IGlobalContext globalContext) {
            int diDotFont = stKey.IndexOf(".LanguageSpecific.Font");
            // For a key such as "de.LanguageSpecific.Font" this leaves "de"; a key that starts
            // with the suffix leaves an empty id and returns the default.
            string stLanguageId = stKey.Remove(diDotFont);
            if (string.IsNullOrEmpty(stLanguageId))
                return stDefault;

            IVisualManagerObject _visuMgr = VisualizationManager;
            if ((_visuMgr != null) && (_visuMgr is IVisualManagerObject7)) {
                IVisualManagerObject7 _visuMgr7 = _visuMgr as IVisualManagerObject7;
                if ((_visuMgr7.LanguageFontsConfig != null) && (_visuMgr7.LanguageFontsConfig.Configuration != null)) {
                    ISingleLanguageFont _singleFont = _visuMgr7.LanguageFontsConfig.GetLanguageSetting(stLanguageId);
                    if (string.IsNullOrEmpty(_singleFont.Fontname))
                        return stDefault;
                    else
                        return _singleFont.Fontname;
                }
            }
            return stDefault;
        }

        private int GetSizeFactorToUse(string stKey, int diDefault, IGlobalContext globalContext) {
            int diDotFont = stKey.IndexOf(".LanguageSpecific.Sizefactor");
            string stLanguageId = stKey.Remove(diDotFont);
            if (string.IsNullOrEmpty(stLanguageId))
                return diDefault;

            IVisualManagerObject _visuMgr = VisualizationManager;
            if ((_visuMgr != null) && (_visuMgr is IVisualManagerObject7)) {
                IVisualManagerObject7 _visuMgr7 = _visuMgr as IVisualManagerObject7;
                if ((_visuMgr7.LanguageFontsConfig != null) && (_visuMgr7.LanguageFontsConfig.Configuration != null)) {
                    ISingleLanguageFont _singleFont = _visuMgr7.LanguageFontsConfig.GetLanguageSetting(stLanguageId);
                    // A factor of exactly 1.0 returns the default; any other factor is sent scaled
                    // by 1000, so 1.25 becomes 1250.
                    if (1.0f == _singleFont.SizeFactor)
                        return diDefault;
                    // The cast truncates, so a factor of 0.9995 becomes 999.
                    return (int)(_singleFont.SizeFactor * 1000);
                }
            }
            return diDefault;
        }

        private const string SETTG_TEXTFIELD_NO_CARET_BLINK = "Textfield.NoCaretBlink";
        private const string SETTG_TEXTEDITOR_NO_CARET_BLINK = "Texteditor.NoCaretBlink";

        public int _nProjectHandle;
        public Guid _gdVisuManager;
        private IVisualManagerObject _visualManagerObject;

        private IVisualManagerObject VisualizationManager {
            get {
                if (_visualManagerObject == null) {
                    // With no manager guid in the primary project a fresh manager object is
                    // created instead of being read from the project.
                    if (Guid.Empty == _gdVisuManager && _nProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle) {
                        _visualManagerObject = APEnvironment.CreateVisualManagerObject();
                    } else {
                    // get the visualization manager
                        IMetaObject _visuMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle,_gdVisuManager);
                        // The result is cached only when found; if not found, later calls repeat
                        // the lookup.
                        if (_visuMetaObject.Object is IVisualManagerObject) {
                            _visualManagerObject = (IVisualManagerObject)_visuMetaObject.Object;
                        }
                    }
                }
                return _visualManagerObject;
            }
        }
    }
}
