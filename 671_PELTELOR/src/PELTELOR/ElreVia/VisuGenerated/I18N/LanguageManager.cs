using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisuGenerated.I18N;
using PELTELOR.ElreVia.VisuGenerated.PluginAccess;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisuGenerated.I18N
{
	/// <summary>
	/// LanguageManager for ElreVia
	///</summary>
	[SystemInterface("PELTELOR.ElreVia.VisuGenerated.ILanguageManager")]
#pragma warning disable 67
    [TypeGuid("{50EEA1A7-0A78-4893-910D-52DFFBA94ED6}")]
	internal sealed class LanguageManager : ILanguageManager3, ISystemInstanceRequiresInitialization
	{
		#region fields

		/// <summary>
		/// Current language
		/// </summary>
		private PELTELOR.ElreVia.VisuGenerated.I18N.LanguageObject _currentLanguageObject;

		/// <summary>
		/// Fallback language
		/// </summary>
		private PELTELOR.ElreVia.VisuGenerated.I18N.LanguageObject _defaultLanguageObject;

		/// <summary>
		/// Array of TextList-Objects
		/// </summary>
		private ITextListObject[] _textlists;

		/// <summary>
		/// array of TextlistObjects or containers in search order
		/// </summary>
		private ITextListObjectOrContainer[] _textListObjectsOrContainers;

		/// <summary>
		/// True if LanguageManager is initialized with TextLists. 
		/// </summary>
		private bool _bInitialized = false;

		/// <summary>
		/// IVisualObjectSearchAlgorithms instance that implements a caching of search results.
		/// </summary>
		private IVisualObjectSearchAlgorithms3 _searchAlgos;

		/// <summary>
		/// The guid of the top application corresponding to the textlist to determine.
		/// </summary>
		private Guid _appGuid = Guid.Empty;

		/// <summary>
		/// A map for TextLibId > ITextLoader.
		/// </summary>
        private Dictionary<string, IVisualizationTextsLocalization> _htLibId2TextLoader = new Dictionary<string, IVisualizationTextsLocalization>(StringComparer.OrdinalIgnoreCase);
		#endregion fields

		#region IInitializeSystemInstance implementation

		/// <summary>
		/// Called when all system instances are available.
		/// </summary>
		/// <remarks>ISystemInstanceRequiresInitialization implementation</remarks>
		public void OnAllSystemInstancesAvailable()
		{
			// if a new application is loaded, the textlists need to be reinitialized. so listen to the application login.
			APEnvironment.OnlineMgr.AfterApplicationLogin += new AfterApplicationLoginEventHandler(OnOnlineMgr_AfterApplicationLogin);
			// Registered once all system instances exist, since the login and logout handlers read
			// the project and object manager through APEnvironment.
			APEnvironment.OnlineMgr.AfterApplicationLogout += new AfterApplicationLogoutEventHandler(OnOnlineMgr_AfterApplicationLogout);
		}		

		/// <summary>
		/// Keeps only the first application login while no guid is set; later logins leave _appGuid
		/// untouched until a logout of that application clears it.
		/// </summary>
		private void OnOnlineMgr_AfterApplicationLogin(object sender, OnlineEventArgs e)
		{			
			// the guid of the top application shall be retrieved, both for local or online target. The order of logins ist typically topmost application first.
			if (_appGuid == Guid.Empty)
			{
				// Assumes a primary project is open when a login event arrives; GetMetaObjectStub
				// is asked within that project.
				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				IMetaObjectStub loggedInObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.GuidObject);
				// Only objects whose type implements IApplicationObject set the guid, so logins of
				// other object kinds do not become the text list scope.
				if(typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(loggedInObj.ObjectType)) // this line is crucial to separate between GlobalVariables, application objects and others. /scm9202
				{ 
					_appGuid = e.GuidObject;
				}
			}
		}

		/// <summary>
		/// A logout of some other application object returns early; any other logout, including one
		/// while no guid is known, drops the cached languages, text lists and search cache so the
		/// next lookup rebuilds them.
		/// </summary>
		private void OnOnlineMgr_AfterApplicationLogout(object sender, OnlineEventArgs e)
		{			
			// the guid of the top application shall be retrieved, both for local or online target. The order of logins ist typically topmost application first.
			if (_appGuid != Guid.Empty)
			{
				int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
				IMetaObjectStub loggedOutObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, e.GuidObject);
				if(typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(loggedOutObj.ObjectType) && loggedOutObj.ObjectGuid != _appGuid) // this line is crucial to separate between GlobalVariables, application objects and others. /scm9202
					return; // the logout concerns not the top app;
			}
			// A logout of the top application clears _appGuid, so the next login sets it again.
			if (e.GuidObject == _appGuid)
				_appGuid = Guid.Empty;
			this._currentLanguageObject = null;
			this._defaultLanguageObject = null;
			this._textlists = null;
			this._bInitialized = false;
			_searchAlgos = null;
		}

		#endregion


		#region private member functions

		/// <summary>
		/// Builds the text list search order and the fallback language once; reset only by the
		/// logout handler.
		/// </summary>
		private void Initialize()
		{	
			if (!this._bInitialized)
			{
				//Determine array of TextList-Objects:
                int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                // Prefers the newest collector interface: version 3 yields objects or containers,
                // version 2 yields plain lists scoped to _appGuid, and the oldest form ignores the
                // application.
                ITextlistCollector collector = new TextlistCollector() as ITextlistCollector;
                if (collector is ITextlistCollector3)
                    this._textListObjectsOrContainers = (collector as ITextlistCollector3).GetTextListObjectsAndContainersInSearchOrder(nProjectHandle, _appGuid);
                else if (collector is ITextlistCollector2)
                    this._textlists = (collector as ITextlistCollector2).GetTextlistsInSearchOrder(nProjectHandle, _appGuid); 
                else
                    this._textlists = collector.GetTextlistsInSearchOrder(nProjectHandle); // Obsolete but still for backward compatibility for 3.0.0.x

				//Fallback Language:
				this._defaultLanguageObject = new LanguageObject(string.Empty, _appGuid);
                // The fallback language uses an empty language name, which GetDefaultText relies
                // on to recognise it.
                FillLanguageObject(this._defaultLanguageObject);
				// Set last so a failure while collecting leaves the manager uninitialized and the
				// next call retries.
				this._bInitialized = true;
			}
		}

        /// <summary>
        /// Containers take precedence over plain lists; when both are null or empty the language
        /// object stays empty and every lookup misses.
        /// </summary>
        private void FillLanguageObject(LanguageObject languageObject)
        {
            if (_textListObjectsOrContainers != null && _textListObjectsOrContainers.Length > 0)
            {
                foreach (ITextListObjectOrContainer textListObjectOrContainer in _textListObjectsOrContainers)
                    languageObject.AddTextlist(textListObjectOrContainer, this.SearchAlgos);
            }
            else if (_textlists != null && _textlists.Length > 0)
            { 
                for (int i = 0; i < this._textlists.Length; i++)		
                    languageObject.AddTextlist(this._textlists[i], this.SearchAlgos);
            }
        }

        /// <summary>
        /// Returns the first library whose title matches ignoring case, or null when the profile,
        /// its library array or a match is missing.
        /// </summary>
        private IVisualizationLibrary FindLibrary(IVisualizationProfile visuProfile, string stLibraryTitel)
        {
            IVisualizationLibrary retLib = null;

            if (visuProfile != null)
            {
                IVisualizationLibrary[] libs = visuProfile.Libraries;
                if (libs != null)
                {
                    bool bfound = false;
                    int idx = 0;
                    while (!bfound && (idx < libs.Length))
                    {
                        if (stLibraryTitel.Equals(libs[idx].Title, StringComparison.OrdinalIgnoreCase))
                            bfound = true;
                        else
                            ++idx;
                    }
                    if (bfound)
                        retLib = libs[idx];
                }
            }
            return retLib;
        }

        /// <summary>
        /// Returns an empty string when no library or loader yields a text, letting GetText fall
        /// back to the project text lists.
        /// </summary>
        private string DetermineTextFromElementLibrary(string stTextList, string stTextId)
        {
            string rettext = string.Empty;

            // Convention for textlist pointing into an element library: ${ActiveProfile}.${LibraryTitle}.${TextListName}
            string stListName = string.Empty;
            string stLibraryTitel = string.Empty;

            // Only the last two segments count, so "Profile.Lib.List" gives library "Lib" and list
            // "List"; with fewer than two segments the title stays empty and no library matches.
            string[] parts = stTextList.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if ((parts != null) && (1 < parts.Length))
            {
                stLibraryTitel = parts[parts.Length - 2];
                stListName = parts[parts.Length - 1];
            }

            // First try to find the element library within the active profile:
            IVisualizationLibrary lib = FindLibrary(APEnvironment.VisualProfileMgr.ActiveProfile, stLibraryTitel);
            // Extensions are searched in their array order and the first one holding a matching
            // title wins.
            if (lib == null)
            { 
                // If not found, try to find the element library within the active extensions, one after another:
                IVisualizationProfile[] extensions = APEnvironment.VisualProfileMgr.ActiveExtensions;
                if (extensions != null)
                {
                    int idx = 0;
                    while ((lib == null) && (idx < extensions.Length))
                    {
                        lib = FindLibrary(extensions[idx], stLibraryTitel);
                        if (lib == null)
                            ++idx;
                    }
                } 
            }

            // A library object was found, now try to find the textlist object within...
            if (lib != null)
            { 
                // A library is identified by title, version and company, e.g. "Elems, 1.2 (X)", so
                // two versions of one library get separate loaders.
                string stLibProviderId = string.Format("{0}, {1} ({2})", lib.Title, lib.Version, lib.Company);

                IVisualizationTextsLocalization textloader = null;
                // Loaders are cached per identifier, ignoring case, and live as long as this
                // manager; the logout handler does not clear them.
                if (!_htLibId2TextLoader.TryGetValue(stLibProviderId, out textloader))
                {
                    textloader = APEnvironment.CreateActiveProfileLocalizationHelper();
                    textloader.Initialize(stLibProviderId);

                    this._htLibId2TextLoader.Add(stLibProviderId, textloader);
                }

                // Get the text from the visual element library:
                if (textloader != null)
                {
					// Without a current language the loader is asked for "<Default>".
					string stLanguageId = string.Empty;
					if (this._currentLanguageObject != null)
						stLanguageId = _currentLanguageObject.Language;
					if (string.IsNullOrEmpty(stLanguageId))
						stLanguageId = "<Default>";
						 
                    // The loader key joins list and text id with a dot, e.g. "List" and "Id" give
                    // "List.Id".
                    string stFullTextId = string.Format("{0}.{1}", stListName, stTextId);
                    LocalizationResult diagnosis = default(LocalizationResult);
                    rettext = textloader.GetLocalizedText(stFullTextId, stLanguageId, out diagnosis);
                }
            }

            return rettext;
        }

        #endregion private member functions

        #region IVisuLanguageManager Implementation

        /// <summary>
        /// Created lazily and dropped on logout, so the search cache is rebuilt after an
        /// application change.
        /// </summary>
        private IVisualObjectSearchAlgorithms3 SearchAlgos
        {
            get
            {
                if (_searchAlgos == null)
                    _searchAlgos = APEnvironment.CreateCachingVisualizationAlgorithmHelper();
                return _searchAlgos;
            }
        }

		/// <summary>
		/// Sets the language for visualization to the language specified.
		/// </summary>
		/// <param name="stLanguage">The language to use for translations</param>
		public void SetLanguage(string stLanguage)
		{
			// Initialize runs first because FillLanguageObject reads the collected text lists.
			Initialize();

			//The language has changed
			if(this._currentLanguageObject == null || this._currentLanguageObject.Language != stLanguage)
			{
                //Determine hashtable with all TextIndex-String-pairs for this language.
				this._currentLanguageObject = new LanguageObject(stLanguage, _appGuid);
                // Rebuilt only when the language name changes, so repeated calls with the same
                // language reuse the filled table.
                FillLanguageObject(this._currentLanguageObject);
			}
		}

		/// <summary>
		/// Returns the Text for the TextId and language specified. If the Text is not found, it will search in the defaultTextTable (fallback language)
		/// If it is not found there aswell, an empty string is returned.
		/// </summary>
		/// <param name="stTextList">The name of the TextList in which to search for the index</param>
		/// <param name="stTextIndex">The TextId</param>
		/// <returns>The Text for the TextId and language specified</returns>
		public string GetText(string stTextList, string stTextIndex)
		{
			// stTextList and stTextIndex must not be null; both are dereferenced below.
			Initialize();

            string rettext = null;

            // first punch it out of an element library
            if (stTextList.Contains("."))
            {
                // Any list name containing a dot is first tried as an element library reference;
                // only a non-empty result short-circuits.
                rettext = DetermineTextFromElementLibrary(stTextList, stTextIndex);
                if (!string.IsNullOrEmpty(rettext)) // text found in elementlibrary => return
                    return rettext;
            }

            // Remove the punctuation, if exists:
            if (stTextIndex.StartsWith("."))
                stTextIndex = stTextIndex.Substring(1);

            // Stays false when no language is set, so lookups before SetLanguage go straight to
            // the fallback language.
            bool found = false;

            //find text in current language
            if(_currentLanguageObject != null)
                rettext = _currentLanguageObject.GetText(stTextList, stTextIndex, out found);

            //if not found, try fallback-language
            if(!found)
                rettext = GetDefaultText(stTextList, stTextIndex);

			// Null and empty results are both returned as an empty string, never null.
			if(string.IsNullOrEmpty(rettext))
				return string.Empty;
			else
				return rettext;
		}

		/// <summary>
		/// Returns The Text for the TextId and the default language. 
		/// If the Text is not found, an empty string will be returned.
		/// </summary>
		/// <param name="stTextList">The name of the TextList in which to search for the index</param>
		/// <param name="stTextIndex">The TextId</param>
		/// <returns>The Text for the textId and default language</returns>
		public string GetDefaultText(string stTextList, string stTextIndex)
		{			
			Initialize();
			// For the empty-named fallback language, GlobalTextList always yields an empty string
			// instead of a lookup.
			if(string.IsNullOrEmpty(_defaultLanguageObject.Language) && stTextList.Equals("GlobalTextList")) //catch GlobalTextList as default textlist to prevent system encoding errors
				return string.Empty;

			bool found = false;
			string stReturnText = _defaultLanguageObject.GetText(stTextList, stTextIndex, out found);

			if(string.IsNullOrEmpty(stReturnText))
				return string.Empty;
			else
				return stReturnText;
		}
		
		/// <summary>
		/// Returns the currently used language for the visualization. If the current language is not initalized, null is returned.
		/// </summary>
		/// <returns>The currently used language</returns>
		public string GetLanguage()
		{
			// Null here means SetLanguage has not run since start or since the last logout.
			if(this._currentLanguageObject == null)
				return null;
			else 
				return this._currentLanguageObject.Language;
		}

		/// <summary>
		/// Set the Application Guid, the user is compiling at the moment
		/// </summary>
		/// <param name="appGuid">The app guid</param>
		public void SetApplicationGuid(Guid appGuid)
		{
			// Changes only the scope of later collections; already filled text lists and languages
			// are kept until a logout resets them.
			_appGuid = appGuid;
		}
        #endregion IVisuLanguageManager Implementation

    }
}
