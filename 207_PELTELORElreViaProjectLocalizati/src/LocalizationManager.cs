using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Globalization;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	/// <summary>
	/// The class implementing the localization manager.
	/// </summary>
	[TypeGuid("{4EA2998B-C8AE-43C4-AA0B-4B6B4D8A3D2C}"), SystemInterface("ProjectLocalization.ILocalizationManager")]
	internal class LocalizationManager : ILocalizationManager, ISystemInstanceRequiresInitialization
	{


		IDictionary<string, string> _translation = new LDictionary<string,string>();
		MappingTable _table = new MappingTable();
		ILocalizationLocationProvider _locationProvider;
		bool _bInitialized;
		IEnumerable<string> _localizationCache = Enumerable.Empty<string>();
		LocalizationContent _localizedContent = LocalizationContent.Undefined;
		ProjectWriteProtectionMode _initialWriteProtection;
		bool _bDuringChangeWriteProtection;

		public LocalizationManager()
		{
			CurrentLocalizationFile = null;
			ParserRequestor = null;
		}

		private void OnEngineUIReady()
		{
			APEnvironment.Engine.Frame.ViewOpened += OnFrameViewOpened;
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			// Switching to a project that is no longer registered is ignored, keeping the current
			// state.
			if (newProject != null && !APEnvironment.ObjectMgr.ExistsProject(newProject.Handle))
			{
				// don't react, if the new project is already removed
				// however it seems to be switched afterwards again...
				return;
			}
		
			_table.Clear();
			_translation.Clear();
			Culture = null;
			Reset();

			// The handler is moved from the old project to the new one so only the primary
			// project's mode changes are tracked.
			if (oldProject is IProject6)
				((IProject6)oldProject).WriteProtectionModeChanged -= this.OnWriteProtectionModeChanged;

			PrimaryProject = newProject;

			if (PrimaryProject is IProject6)
			{
				// The current mode is captured before subscribing, so _initialWriteProtection is
				// set even if no change event follows.
				OnWriteProtectionModeChanged(PrimaryProject);
				((IProject6)PrimaryProject).WriteProtectionModeChanged += this.OnWriteProtectionModeChanged;
			}

			// A localization stored in the options is reapplied to the new project using the saved
			// culture.
			if (OptionsHelper.IsProjectLocalized && OptionsHelper.LocalizationCulture != null)
			{
				Culture = OptionsHelper.LocalizationCulture;
				LocalizeProject(null);
			}

			// Default file detection runs on a background task so switching the project is not
			// delayed by the file search.
			Task initializeTask = new Task(new Action(Initialize));
			initializeTask.Start();
		}

		private void Initialize()
		{
			// only initialize default translation, if not already done
			if (String.IsNullOrEmpty(Common.DefaultLocalizationFile) && PrimaryProject != null)
			{
				UpdateFileCache();
				if (AvailableLocalizationFiles.Count() == 1)
					OptionsHelper.DefaultLocalizationFile = Common.GetLocalizationDisplayName(AvailableLocalizationFiles.First());
				else
					OptionsHelper.DefaultLocalizationFile = String.Empty;
			}
		}

		private void OnWriteProtectionModeChanged(IProject project)
		{
			if (_bDuringChangeWriteProtection)
				return;

			if (project is IProject6)
				this._initialWriteProtection = ((IProject6)project).GetWriteProtectionMode();
		}

		#region ILocalizationManager Members

		/// <summary>
		/// Event that is fired when the localization has been completed.
		/// </summary>
		public event EventHandler<LocalizationDoneEventArgs> LocalizationDone;


		/// <summary>
		/// Event that is fired when the localization has been switched.
		/// </summary>
		public event EventHandler<LocalizationDoneEventArgs> LocalizationSwitched;

		/// <summary>
		/// Event that is fired when the localization has been removed.
		/// </summary>
		public event EventHandler<EventArgs> LocalizationRemoved;
		#endregion

		/// <summary>
		/// Raises the LocalizationDone event.
		/// </summary>
		/// <param name="e">The <see cref="LocalizationDoneEventArgs"/> instance containing the event data.</param>
		protected virtual void OnTranslationDone(LocalizationDoneEventArgs e)
		{
			if (LocalizationDone != null)
				LocalizationDone(this, e);
		}

		/// <summary>
		/// Raises the LocalizationSwitched event.
		/// </summary>
		/// <param name="e">The <see cref="LocalizationDoneEventArgs"/> instance containing the event data.</param>
		protected virtual void OnLocalizationSwitched(LocalizationDoneEventArgs e)
		{
			if (LocalizationSwitched != null)
				LocalizationSwitched(this, e);
		}

		/// <summary>
		/// Raises the LocalizationRemoved event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnLocalizationRemoved(EventArgs e)
		{
			if (LocalizationRemoved != null)
				LocalizationRemoved(this, e);
		}

		/// <summary>
		/// Gets the primary project, where this LocalizationManager is active for.
		/// </summary>
		internal IProject PrimaryProject { get; private set; }

		/// <summary>
		/// Gets the culture, that is used for the actual localization.
		/// </summary>
		public CultureInfo Culture { get; private set; }

		internal string CurrentLocalizationFile { get; private set; }

		/// <summary>
		/// Gets the helper object of the Localization Manager.
		/// </summary>
		public ILocalizationHelper Helper { get { return Common.Helper; } }

		#region localization

		internal void UpdateFileCache()
		{
			if (_locationProvider == null)
				_locationProvider = new DefaultLocationProvider();

			if (PrimaryProject != null)
				_localizationCache = _locationProvider.GetAllLocalizations(PrimaryProject.Path);
		}

		/// <summary>
		/// Gets the localization content options, like Comments, Identifiers or Names.
		/// </summary>
		public LocalizationContent? LocalizedContent
		{
			get
			{
				// Content flags are only reported while a translation is loaded; null means no
				// localization.
				if (_translation != null && _translation.Any())
					return _localizedContent;
				else
					// will be retrieved from the header information of the .po file..
					return null;
			}
		}

		/// <summary>
		/// Gets the localization as a IDictionary<string, string>, mapping original strings to their translation.
		/// </summary>
		public IDictionary<string, string> Localization { get { return _translation; } }

		/// <summary>
		/// Gets an IEnumerable of all available localization files for the current primary project.
		/// </summary>
		public IEnumerable<string> AvailableLocalizationFiles
		{
			get { return _localizationCache; }
		}

		#endregion

		#region methods

		/// <summary>
		/// Initializes the localization for the current primary project.
		/// </summary>
		/// <param name="provider">The provider of the localization file locations; the default provider is used if null.</param>
		public void Initialize(ILocalizationLocationProvider provider)
		{
			PrimaryProject = Common.Projects.PrimaryProject;
			
			if (PrimaryProject == null) 
				throw new InvalidOperationException("No primary project opened.");


			_locationProvider = provider;

			if (_locationProvider == null)
				_locationProvider = new DefaultLocationProvider();

			_bInitialized = true;
		}

		private void Reset()
		{
			_translation.Clear();
			_table.Clear();
		}

		private IEnumerable<ILocalizableText> CollectContent(LocalizationContent content, PositionInformation positionInformation)
		{
			if (PrimaryProject == null)
				throw new Exception("no primary project open");

			LocalizationEventArgs args = new LocalizationEventArgs(positionInformation, content, PrimaryProject.Handle);

			Guid[] aGuidObjects = APEnvironment.ObjectMgr.GetAllObjects(PrimaryProject.Handle);

			IProgressCallback frameProgressCallback = null;
			// A progress bar is only shown for more than 50 objects; the operation cannot be
			// aborted.
			if (aGuidObjects.Length > 50)
			{
				frameProgressCallback = APEnvironment.Engine.StartLengthyOperation();
				frameProgressCallback.Abortable = false;
				frameProgressCallback.NextTask(Strings.CreateTemplateTaskString, aGuidObjects.Length, "Objects");
			}

			IEnumerable<ILocalizationFactory> parsers = APEnvironment.LocalizationFactories;

			LList<ILocalizableText> result = new LList<ILocalizableText>();
			IObject o = null;
			foreach (Guid objectGuid in aGuidObjects)
			{
				try
				{
					IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(PrimaryProject.Handle, objectGuid);
					IEnumerable<ILocalizationFactory> fittingParsers = parsers.Where(
						p => p.AcceptsObjectType(mos.ObjectType));

					// The object is only read when some factory accepts its type; otherwise o
					// stays null from the previous iteration reset.
					if (fittingParsers.Count() > 0)
						o = APEnvironment.ObjectMgr.GetObjectToRead(PrimaryProject.Handle, objectGuid).Object;

					if (o != null)
					{
						foreach (ILocalizationFactory fact in fittingParsers)
						{
							IList<ILocalizableText> currentResult = fact.GetLocalizableTexts(o, args);

							if (currentResult != null)
							{
								foreach (ILocalizableText text in currentResult)
								{
									AddTextToResult(text, result, args);
								}
							}
						}
					}

					if (frameProgressCallback != null)
						frameProgressCallback.TaskProgress(mos.Name);

					// Reset at the end so an object read for one guid is never passed to factories
					// of the next guid.
					o = null;
				}
				catch
				{
					// do nothing
				}
			}

			if (args.Content.HasFlag(LocalizationContent.Names))
			{
				// for the pou icons
				foreach (IPSNode node in APEnvironment.ObjectMgr.GetProjectStructure(args.SourceProject).GetAllNodes())
				{
					// Hidden objects are skipped so their names never reach the template.
					if (typeof(IHiddenObject).IsAssignableFrom(node.ObjectType)) continue;
					ILocalizableText text = new TranslateableText(node.GetName(true));
					text.PositionTexts.Add(Helper.CreatePositionString(args.SourceProject, node.ObjectGuid, Convert.ToInt32(LocalizationContent.Names)));
				    AddTextToResult(text, result, args);
				}
			}

			if (frameProgressCallback != null)
				frameProgressCallback.Finish();

			return result;
		}

		private void AddTextToResult(ILocalizableText text, IList<ILocalizableText> result, LocalizationEventArgs args)
		{
			if (text != null)
			{
                // Texts are trimmed so entries differing only by surrounding whitespace merge into
                // one template entry.
                text.Text = text.Text.Trim();

				// try to find any existing resource within the result list
                ILocalizableText locText = result.FirstOrDefault(
					p => p.Text.Equals(text.Text, StringComparison.InvariantCultureIgnoreCase));

				// and add its position information... 
				// else add it as a new ressource...
				if (locText != null)
				{
					// Positions are merged only with Position set; with PositionRelaxed alone
					// duplicates keep just the first occurrence's positions.
					if (text.PositionTexts != null && args.PositionInformation.HasFlag(PositionInformation.All))
					{
						using (IEnumerator<string> posEnumerator = text.PositionTexts.GetEnumerator())
						{
							while (posEnumerator.MoveNext())
							{
								string currentPosText = posEnumerator.Current;
								if (!locText.PositionTexts.Any(p =>
									p.Equals(currentPosText, StringComparison.InvariantCultureIgnoreCase)))
								{
									locText.PositionTexts.Add(currentPosText);
								}

							}
						}
					}
				}
				else
					result.Add(text);
			}
		}

      

        InternalToken ConvertToInternal(string stTokenText, string stLocalizedTokenText, IToken token)
		{
			if (token == null)
				return null;

			return new InternalToken(stTokenText, stLocalizedTokenText, token.SourceLine, token.SourceOffset, token.Length);
		}

		/// <summary>
		/// Tries to get the localization for the given string. 
		/// This method will return the unchanged string, if there was no 
		/// translation entry in the translation file for the given text key.
		/// </summary>
		/// <param name="stTextToLocalize">String to be localized</param>
		/// <param name="stLocalizedString">OUT: localized text value</param>
		/// <returns>true, if there was a translation found for the given key, false otherwise.</returns>
		public bool TryGetLocalization(string stTextToLocalize, out string stLocalizedString)
		{
			// Null or empty input returns false with an empty output, not the input.
			stLocalizedString = string.Empty;
			if (string.IsNullOrEmpty(stTextToLocalize))
				return false;

			// A key with an empty translation counts as found, returning true while the output is
			// the original text.
			bool bSuccess = _translation.TryGetValue(stTextToLocalize, out stLocalizedString);

			// if no translation found, return text as it is
			if (!bSuccess || string.IsNullOrEmpty(stLocalizedString))
				stLocalizedString = stTextToLocalize;

			return bSuccess;
		}

		private TokenType GetTokenType(string stToken)
		{
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stToken, true /* comments */, false /* pragma */, false /* pou electrical information */, false /* includeWhiteSpaces */);
			IToken token;
			TokenType tokenType = TokenType.None;
			while (scanner.GetNext(out token) != TokenType.EndOfFile)
			{
				if (token.Type != TokenType.EndOfFile)
					tokenType = token.Type;
			}

			return tokenType;
		}

		private long GetPositionFromTextBlock(SearchableTextBlock textBlock, int nSourceOffset)
		{
			long nPositionId = -1;
			for (int i = 1; i <= textBlock.PositionOffsets.Length; i++)
			{
				// Same segment search as in LocalizeEditor: finds the segment containing
				// nSourceOffset and combines its id with the offset inside that segment. Returns
				// -1 only when PositionOffsets is empty.
				if (i == textBlock.PositionOffsets.Length || textBlock.PositionOffsets[i] > nSourceOffset)
				{
					long nPositionPositionId = textBlock.PositionIds[i - 1];
					short nPositionCharOffset = (short)(nSourceOffset - textBlock.PositionOffsets[i - 1]);

					nPositionId = PositionHelper.CombinePosition(nPositionPositionId, nPositionCharOffset);
					break;
				}
			}
			return nPositionId;
		}

		private void LocalizeEditor(IEditorView editorView)
		{
			if (!(editorView is ILocalizableEditor))
				return;

			IMetaObject translatedMetaObject = null;

			// reread with no callback because we want to do modifications on the object
			IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);

			if (metaObject.Object is IFindReplace && Culture != null)
			{
				// The clone is modified and shown in the editor, so the stored object stays
				// unchanged and positions can be mapped back through _table.
				translatedMetaObject = ((ICloneable)metaObject).Clone() as IMetaObject;
				IFindReplace findReplaceObject = translatedMetaObject.Object as IFindReplace;

				SearchableTextBlock[] textBlocks = findReplaceObject.GetSearchableTextBlocks();
				bool bLocalized = false;

				if (textBlocks != null)
				{
					foreach (SearchableTextBlock textBlock in textBlocks)
					{
						if (!string.IsNullOrEmpty(textBlock.Text))
						{
							LList<InternalToken> currentTokens = new LList<InternalToken>();
							string stLocalizedText;
							TokenType stTokenType;

							IDictionary<long, Tuple<long, int>> currentPositions = new LDictionary<long, Tuple<long, int>>();

							// The whole trimmed block is looked up first, so a block whose entire
							// text is one translation key (for example a complete comment) is
							// replaced as one unit; only otherwise the block is split into tokens.
							if (TryGetLocalization(textBlock.Text.Trim(), out stLocalizedText))
							{
								// With whitespace excluded, this is the type of the last non-Eof
								// token, so a multi-token text gets the type of its final token;
								// an empty text keeps NotSet.
								stTokenType = GetTokenType(textBlock.Text);
								long nPositionId = GetPositionFromTextBlock(textBlock, 0);

								// The editor can classify the block as a comment even when the
								// scanner does not, so its decision wins over the scanned token
								// type.
								if ((editorView as ILocalizableEditor).IsComment(nPositionId, textBlock.Text))
									stTokenType = TokenType.Comment;

								switch (stTokenType)
								{
									case TokenType.Comment:
                                        // fallthrough
                                    case TokenType.Pragma:
                                        // Each token kind is only replaced when the loaded file's
                                        // header declared the matching content; with no
                                        // translation loaded LocalizedContent is null and nothing
                                        // is replaced.
                                        if (LocalizedContent != null && LocalizedContent.Value.HasFlag(LocalizationContent.Comments))
											currentTokens.Add(new InternalToken(textBlock.Text, stLocalizedText, 0, 0, textBlock.Text.Length));
										break;
									case TokenType.KwIterationHeader:
										if (LocalizedContent != null && LocalizedContent.Value.HasFlag(LocalizationContent.Identifiers))
											currentTokens.Add(new InternalToken(textBlock.Text, stLocalizedText, 0, 0, textBlock.Text.Length));
										break;

									case TokenType.String:
									case TokenType.StrConstD:
                                    case TokenType.StrConstS:
										if (LocalizedContent != null && LocalizedContent.Value.HasFlag(LocalizationContent.Strings))
											currentTokens.Add(new InternalToken(textBlock.Text, stLocalizedText, 0, 0, textBlock.Text.Length));
										break;

									default:
										break;
								}
							}
							else
							{
								// try to find comments or strings for localization
								IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(textBlock.Text, true /* comments */, false /* pragma */, false /* pou electrical information */, false /* includeWhiteSpaces */);

								IToken token;
								string stTokenText;

								while (scanner.GetNext(out token) != TokenType.EndOfFile)
								{
									stTokenText = scanner.GetTokenText(token);
									if (TryGetLocalization(stTokenText, out stLocalizedText))
									{
										switch (token.Type)
										{
											case TokenType.Comment:
                                            case TokenType.Pragma:
                                                if (LocalizedContent != null && LocalizedContent.Value.HasFlag(LocalizationContent.Comments))
													currentTokens.Add(ConvertToInternal(stTokenText, stLocalizedText, token));
												break;
											case TokenType.KwIterationHeader:
												if (LocalizedContent != null && LocalizedContent.Value.HasFlag(LocalizationContent.Identifiers))
													currentTokens.Add(ConvertToInternal(stTokenText, stLocalizedText, token));
												break;
											case TokenType.String:
                                            case TokenType.StrConstD:
                                            case TokenType.StrConstS:
                                                if (LocalizedContent != null && LocalizedContent.Value.HasFlag(LocalizationContent.Strings))
													currentTokens.Add(ConvertToInternal(stTokenText, stLocalizedText, token));
												break;

											default:
												break;
										}
									}
								}
							}

							// Tokens are replaced from last to first, so each replacement only
							// moves text after it and the source offsets of the earlier tokens
							// still in the list stay valid.
							for (int i = currentTokens.Count; i-- > 0; )
							{
								InternalToken internalToken = currentTokens[i];
								long nPositionId = -1;
								long nPositionPositionId = -1;
								// find the position id for the replaced token
								for (int j = 1; j <= textBlock.PositionOffsets.Length; j++)
								{
									// The last offset at or below the token offset selects the
									// segment; if no later offset is larger, the last segment is
									// used. The char offset is cast to short, so it must fit
									// within that range.
									if (j == textBlock.PositionOffsets.Length || textBlock.PositionOffsets[j] > internalToken.SourceOffset)
									{
										nPositionPositionId = textBlock.PositionIds[j - 1];
										short nPositionCharOffset = (short) (internalToken.SourceOffset - textBlock.PositionOffsets[j - 1]);

										nPositionId = PositionHelper.CombinePosition(nPositionPositionId, nPositionCharOffset);
										break;
									}
								}

								try
								{
									findReplaceObject.Replace(nPositionId, internalToken.Length, internalToken.LocalizedTokenText);
									bLocalized = true;

									// Only when at least one more token remains to be replaced,
									// the entries already recorded in this block are shifted by
									// the length difference of this replacement. Example: original
									// 5 chars, translation 8 chars gives a delta of +3 for
									// recorded positions with the same position id.
									if ((currentTokens.Count() - 2 >= 0) && (i <= currentTokens.Count() - 2))
										AdaptPositions(currentPositions, (short) (internalToken.LocalizedTokenText.Length - internalToken.TokenText.Length), nPositionPositionId);

									// Key is the unlocalized position id, value is the position id
									// in the translated text plus the translated length; a token
									// whose position id was already added makes Add throw, and the
									// catch skips it.
									currentPositions.Add(nPositionId, new Tuple<long, int>(nPositionId, internalToken.LocalizedTokenText.Length));
								}
								catch
								{
									// dont care about invalid replacements, but they should never happen.
								}
							}

							foreach (var keyValuePair in currentPositions)
							{
								_table.Add(translatedMetaObject.ObjectGuid, keyValuePair.Key /* as unlocalized id */, 0 /* offset */, keyValuePair.Value.Item1 /* localized id */, keyValuePair.Value.Item2 /* length */);
							}
						}
					}
				}

				// When nothing was replaced the editor is left as it is; only a non-find-replace
				// object or a missing culture resets the editor to the original.
				if (bLocalized)
				{
					UpdateEditor(editorView, translatedMetaObject, true);
					return;
				}
			}
			else
				UpdateEditor(editorView, null, false);

		}

		private void UpdateEditor(IEditorView editorView, IMetaObject translatedObject, bool bActive)
		{
			long nSelectionStart;
			int nSelectionLength;
			
			editorView.GetSelection(out nSelectionStart, out nSelectionLength);

			if (editorView is ILocalizableEditor)
				(editorView as ILocalizableEditor).SetLocalizedObject(translatedObject, bActive);

			editorView.Editor.Reload();
			APEnvironment.Engine.Frame.UpdateCaption(editorView);
			editorView.Select(nSelectionStart, nSelectionLength);

		}

		/// <summary>
		/// Performs the localization of the project. 
		/// </summary>
		/// <param name="stFileName">The .po filename, where the localization from.</param>
		/// <param name="bOriginal">indicates, if original view should be switched on</param>
		public void LocalizeProject(string stFileName, bool bOriginal = false)
		{
			string stFile = stFileName;
			IGettextParserRequestor parserRequestor = null;

			if (!_bInitialized)
				Initialize(null);

			// Translation and mapping table are cleared before loading, so a failing parse leaves
			// an empty translation rather than a mix of old and new entries.
			Reset();
			// Editors are saved first because localized editors are reloaded with a cloned object
			// and unsaved edits would otherwise be lost.
			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			if (bOriginal)
			{
				stFile = string.Empty;
				Culture = null;
				CurrentLocalizationFile = null;
			}
			else
			{

				if (string.IsNullOrEmpty(stFileName))
				{
					// Without an explicit file, the provider picks the file for the current
					// culture; with Culture null this depends on the provider.
					stFile = _locationProvider.GetLocalizationToRead(PrimaryProject.Path, Culture);
				}

				if (string.IsNullOrEmpty(stFile))
					throw new ArgumentNullException("stFileName");

				if (this.ParserRequestor == null)
					parserRequestor = new DictionaryGettextParserRequestor(StringComparer.InvariantCultureIgnoreCase);
				else
					parserRequestor = ParserRequestor;
			}

            // If the file does not exist and the original view is not requested, nothing happens:
            // no exception, no event, and the translation was already cleared by Reset.
            if (AuthFile.Exists(stFile) || bOriginal)
			{
				CurrentLocalizationFile = stFile;
				if (!bOriginal)
				{
					PoParser poParser = new PoParser(parserRequestor);

                    using (var fs = AuthFile.OpenRead(stFile))
					{
						using (StreamReader sr = new StreamReader(fs))
						{
							CultureInfo culture;
							_translation = poParser.ParseIntoDictionary(sr, out culture, out _localizedContent);
							Culture = culture;
							sr.Close();
						}
					}
				}


				// Reaching this point without a culture means the .po header gave none, which is
				// reported as an invalid culture rather than applying an empty translation.
				if (bOriginal || Culture != null)
				{
					IEditorView[] apOpenEditorViews = APEnvironment.Engine.Frame.GetEditorViews();
					if (apOpenEditorViews != null)
					{
						foreach (IEditorView view in apOpenEditorViews)
						{
							LocalizeEditor(view);
						}					
					}

					OptionsHelper.IsProjectLocalized = bOriginal ? false : true;
					OptionsHelper.LocalizationCulture = Culture;

					// Write protection is only toggled when the project was fully writable before
					// localizing, so a project that was already protected keeps its own mode.
					if (PrimaryProject is IProject6 && this._initialWriteProtection == ProjectWriteProtectionMode.WP_None)
					{
						// The flag stops OnWriteProtectionModeChanged from overwriting
						// _initialWriteProtection with the mode set here.
						_bDuringChangeWriteProtection = true;
						if (bOriginal)
							((IProject6)PrimaryProject).MakeWriteable(ProjectWriteProtectionMode.WP_WholeProject);
						else
							((IProject6)PrimaryProject).SetReadOnlyAttribute();
						_bDuringChangeWriteProtection = false;
					}

					// The navigator is read-only exactly while a localization is active.
					AdaptNavigator(!IsLocalizationActive);
					OnTranslationDone(new LocalizationDoneEventArgs(Culture));
				}
				else
					throw new InvalidCultureException(Strings.NoCultureInLocalizationFile);
			}
		}

		private void AdaptNavigator(bool bOriginal)
		{
			foreach (IView view in APEnvironment.Engine.Frame.GetViews())
			{
				if (view is INavigatorControl)
				{
					(view as INavigatorControl).ReadOnly = bOriginal ? false : true;
				}
			}
		}

		/// <summary>
		/// Saves a localization file.
		/// </summary>
		/// <param name="stSourceFile">name of the current text resource file (which will be saved)</param>
		/// <returns>Filename of the file the localization was saved in or string.empty in case of error.</returns>
		internal string SaveLocalization(string stSourceFile)
		{
			var culture = Common.GetCultureFromFile(stSourceFile);
			string stFilename = _locationProvider.GetLocalizationToWrite(PrimaryProject.Path, culture);

			// The culture is read before the null check; an empty source or target path returns an
			// empty string without copying.
			if (string.IsNullOrEmpty(stSourceFile) || string.IsNullOrEmpty(stFilename))
				return string.Empty;

			// Copying is skipped when source and target are the same file, compared
			// case-insensitively.
			if (!stSourceFile.Equals(stFilename, StringComparison.InvariantCultureIgnoreCase))
				AuthFile.Copy(stSourceFile, stFilename, true);

			return stFilename;
		}

		private void AdaptPositions(IDictionary<long, Tuple<long, int>> handledPositions, short nDeltaOffset, long nCurrentPositionId)
		{
			long nPositionPositionId;
			short nPositionCharOffset;

			// Keys are copied to a list because the dictionary values are replaced during the
			// loop.
			foreach (long nDictPositionId in handledPositions.Keys.ToList())
			{
				PositionHelper.SplitPosition(handledPositions[nDictPositionId].Item1, out nPositionPositionId, out nPositionCharOffset);
				// Only positions in the same position segment as the current replacement are
				// shifted.
				if (nPositionPositionId == nCurrentPositionId)
				{
					nPositionCharOffset += nDeltaOffset;

					handledPositions[nDictPositionId] = new Tuple<long, int>(
						PositionHelper.CombinePosition(nPositionPositionId, nPositionCharOffset),
						handledPositions[nDictPositionId].Item2
					);
				}
            }
        }

        #endregion

        internal ILocalizationLocationProvider LocationProvider
        {
            get
            {
                if (_locationProvider == null)
                    _locationProvider = new DefaultLocationProvider();

                return _locationProvider;
            }
        }

		#region ILocalizationManager Members

		/// <summary>
		/// Gets the localization for the given string. This method will return the unchanged string, if there was no 
		/// translation entry in the translation file for the given text key.
		/// </summary>
		/// <param name="stKey">String to be localized</param>
		/// <returns></returns>
		public string GetLocalization(string stKey)
		{
			string stLocalizedText;
			// Unlike TryGetLocalization, a null key is passed to the dictionary directly.
			if (_translation.TryGetValue(stKey, out stLocalizedText))
			{
				if (!string.IsNullOrEmpty(stLocalizedText))
					return stLocalizedText;
			}

			return stKey;
		}

		/// <summary>
		/// Collects all <see cref="LocalizableText"/> elements tagged with the given <see cref="LocalizationContent"/>.
		/// </summary>
		public void CreateLocalizationTemplate(string stFilename, LocalizationContent content, PositionInformation position)
		{
			if (!_bInitialized)
				Initialize(null);

			APEnvironment.Engine.EditorManager.SaveAllEditors(true);

			IEnumerable<ILocalizableText> result = CollectContent(content, position);

			if (result != null)
			{
				StringBuilder sb = new StringBuilder();
				
                sb.AppendLine();
				string stContent = string.Join("|", GetSelectedContent(content));
				// The content header line records which content kinds the template holds; the
				// parser reads them back into _localizedContent.
				sb.AppendLine(string.Format("#: {0}:{1}", "Content", stContent));

				foreach (ILocalizableText text in result)
				{
					StringBuilder sbLocalizedString = new StringBuilder();
					bool bCorruptedObject = false;

					try
					{
						if (string.IsNullOrEmpty(text.Text))
							continue;

						if (position.HasFlag(PositionInformation.All) || position.HasFlag(PositionInformation.FirstAppereance))
						{
							if(text.PositionTexts != null)
							{
								foreach (string positionText in text.PositionTexts)
										sbLocalizedString.AppendLine(string.Format("#: {0}", positionText.Replace(" ", "_")));
							}
						}
                        // Multi-line texts are written in gettext form: an empty msgid followed by
                        // one quoted line per source line, each but the last ending with \n.
                        // Example: "A\nB" gives msgid "", "A\n", "B".
                        string[] lines = text.Text.TrimEnd(null).GetLines();
                        for (int i = 0; i < lines.Length; i++)
                        {
                            string line = lines[i].Replace("\\", "\\\\").Replace("\"", "\\\"");
                            if (lines.Length > 1 && i == 0)
                                sbLocalizedString.AppendLine("msgid \"\"");
                            if (lines.Length == 1)
                                sbLocalizedString.AppendLine(string.Format("msgid \"{0}\"", line));
                            else if (i < lines.Length - 1)
                                sbLocalizedString.AppendLine(string.Format("\"{0}\\n\"", line));
                            else
                                sbLocalizedString.AppendLine(string.Format("\"{0}\"", line));
                        }
                        sbLocalizedString.AppendLine("msgstr \"\"");
                        sbLocalizedString.AppendLine();
                    }
					catch
					{
						// A text whose output fails is dropped entirely, so a partial entry never
						// reaches the file.
						bCorruptedObject = true;
					}

					if (!bCorruptedObject)
						sb.AppendLine(sbLocalizedString.ToString());
				}

				sb.AppendLine();

				// A null file name falls back to the provider's template location.
				AuthFile.WriteAllText(stFilename ?? _locationProvider.GetTemplateToWrite(PrimaryProject.Path), sb.ToString());
			}

		}

		IEnumerable<string> GetSelectedContent(LocalizationContent content)
		{
			if (content.HasFlag(LocalizationContent.Comments))
				yield return "Comments";

			if (content.HasFlag(LocalizationContent.Identifiers))
				yield return "Identifiers";

			if (content.HasFlag(LocalizationContent.Names))
				yield return "Names";

			if (content.HasFlag(LocalizationContent.Strings))
				yield return "Strings";
		}

		/// <summary>
		/// Tries to get the localized position in the original object for the given <paramref name="nPositionId"/>.
		/// </summary>
		/// <param name="nPositionId">position to localized.</param>
		/// <param name="nPositionOffset">offset on position (can be 0!).</param>
		/// <param name="nLocalizedOffset">localized position that refers to the original object.</param>
		/// <param name="nLocalizedLength">localized length that refers to the original object.</param>
		/// <returns></returns>
		public bool TryGetLocalizedPosition(Guid ObjectGuid, long nPositionId, short nPositionOffset, out short nLocalizedOffset, out int nLocalizedLength)
		{
			nLocalizedOffset = -1;
			nLocalizedLength = -1;
			MappingEntry entry;
			if (_table.TryGetEntry(ObjectGuid, nPositionId, nPositionOffset, out entry))
			{
				nLocalizedOffset = entry.PositionOffset;
				nLocalizedLength = entry.Length;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the localization in the state as specified in <see cref="LocalizedContent"/>.
		/// </summary>
		/// <param name="stExpression">expression, which should be localized.</param>
		/// <returns>localized expression or the original, if no localization is on.</returns>
		public string GetLocalizedExpression(string stExpression)
		{
			StringBuilder sb = new StringBuilder();
			// Whitespace is included so the rebuilt expression keeps the original spacing between
			// tokens.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpression, true /* comments */, false /* pragma */, false /* pou electrical information */, true);

			IToken token;
			while (scanner.GetNext(out token) != TokenType.EndOfFile)
			{
				string stTokenText = scanner.GetTokenText(token);
				TokenType tokenType = token.Type;

				switch (tokenType)
				{
					case TokenType.Comment:
                        // fallthrough
                    case TokenType.Pragma:
						// fallthrough
					case TokenType.String:
                        // fallthrough
                    case TokenType.StrConstS:
                        // fallthrough
                    case TokenType.StrConstD:
                        // fallthrough
                    case TokenType.KwIterationHeader:
						sb.Append(GetLocalization(stTokenText));
						break;
					default:
						sb.Append(stTokenText);
						break;
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Tries to get the localization for the given string. This method will return the unchanged string, if there was no 
		/// translation entry in the translation file for the given text key.
		/// </summary>
		/// <param name="stKey">String to be localized; e.g. "TaskA.aborted"</param>
		/// <param name="requiredContent">localization requiring text tags</param>
		/// <returns>the localized string or the original string, if no translation is given for the specified key</returns>
		public string GetLocalization(string stKey, LocalizationContent requiredContent)
		{
			// The key is only translated when the loaded content includes all flags of
			// requiredContent.
			if (LocalizedContent.HasValue)
				if (LocalizedContent.Value.HasFlag(requiredContent))
					return GetLocalization(stKey);

			return stKey;
		}

		/// <summary>
		/// Gets the localized expression. Identifier and comments can be localized if the correct <see cref="LocalizationContent"/> are specified.
		/// </summary>
		/// <param name="stExpression">The string expression to be localized.</param>
		/// <param name="requiredContent">localization requiring text tags</param>
		/// <returns></returns>
		public string GetLocalizedExpression(string stExpression, LocalizationContent requiredContent)
		{
			if (LocalizedContent.HasValue)
				if (LocalizedContent.Value.HasFlag(requiredContent))
					return GetLocalizedExpression(stExpression);

			return stExpression;
		}

		#endregion

		#region ISystemInstanceRequiresInitialization Members

		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.Engine.Projects.PrimaryProjectSwitched += this.OnPrimaryProjectSwitched;
			APEnvironment.Engine.UIReady += OnEngineUIReady;
		}

		#endregion

		internal IEnumerable<string> GetAllLocalizationFiles()
		{
			if (!_bInitialized)
				Initialize(null);

			IEnumerable<string> result = null;
			if (PrimaryProject != null)
				result = _locationProvider.GetAllLocalizations(PrimaryProject.Path);

			if (result == null)
				result = Enumerable.Empty<string>();

			return result;
		}

		/// <summary>
		/// Returns true, if Localization is anyway active
		/// </summary>
		public bool IsLocalizationActive
		{
			get
			{
				return LocalizedContent != null && Culture != null;
			}
		}


		internal IGettextParserRequestor ParserRequestor { get; set; }


		public void SetParserRequestor(IGettextParserRequestor parserRequestor)
		{
			this.ParserRequestor = parserRequestor;
		}

		private void OnFrameViewOpened(object sender, ViewEventArgs e)
		{
			// Editors opened later are localized as they open, using the state kept in the
			// options.
			if (OptionsHelper.IsProjectLocalized && e.View is IEditorView)
				LocalizeEditor(e.View as IEditorView);
		}

		private class InternalToken
		{
			internal InternalToken(string stTokenText, string stLocalizedTokenText, int nSourceLine, int nSourceOffset, int nLength)
			{
				this.TokenText = stTokenText;
				this.LocalizedTokenText = stLocalizedTokenText;
				this.SourceLine = nSourceLine;
				this.SourceOffset = nSourceOffset;
				this.Length = nLength;
			}

			internal string TokenText { get; private set; }
			internal string LocalizedTokenText { get; private set; }
			internal int SourceLine { get; private set; }
			internal int SourceOffset { get; private set; }
			internal int Length { get; private set; }
		}
	}
}
