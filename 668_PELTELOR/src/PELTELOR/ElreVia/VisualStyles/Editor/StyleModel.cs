/*
 * Holds one visual style being edited, together with its read-only flag, its unsaved-change flag
 * and the file path it belongs to. A model is filled either by Load, which parses an existing
 * file, or by CreateNew, which builds an empty style and can seed it from a base style and from a
 * visualization profile. One of these must run before Validate, Save or DataModel are used, since
 * _dataModel starts out null. Save validates, copies relatively referenced images when the target
 * directory changes, serializes, and then clears the modified flag. The chosen informational
 * profile is remembered per file path through EditorOptions and is the profile Validate checks
 * against.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
	[TypeGuid("{DB613CB4-4201-4cf8-9EA0-CA46EED465CA}")]
	public class StyleModel : IStyleContentModel2
	{

		#region fields

		private bool _readOnly = false;
		private bool _modified = false;
		private StyleDataModel _dataModel;

		/// <summary>
		/// Path of the style file; stays null until Load, CreateNew or Save sets it, and while null
		/// no profile is remembered and no images are copied on save.
		/// </summary>
		private string _optPath = null;

		/// <summary>
		/// Profile passed to the data model's validation and stored in the options under _optPath;
		/// may be null.
		/// </summary>
		private IRepositoryProfile _optInformationalVisuProfile;

		#endregion

		#region public API

		public void Initialize(bool bReadOnly)
		{
			// Only stores the flag, which callers read back through ReadOnly.
			_readOnly = bReadOnly;
		}

		public void Load(string stFile)
		{
			_dataModel = StylesParser.ParseFileToDataModel(stFile);
			// Base styles are resolved right after parsing; the modified flag is not touched, so a
			// freshly loaded model keeps whatever value it had.
			_dataModel.ResolveBaseStyles();

			_optPath = stFile;
			// The profile comes from the options entry kept for this file path, so reopening a
			// file restores the profile last used with it.
			_optInformationalVisuProfile = EditorOptions.GetLastUsedVisualizationProfile(_optPath);
		}

		public void CreateNew(string path, string optVisuProfile)
		{
			CreateNew(path, optVisuProfile, null);
		}

		/// <summary>
		/// Prüft dieses Objekt auf Gültigkeit, z.B. vor einem vorgesehenen Speichervorgang.
		/// </summary>
		/// <returns><c>null</c>, wenn das Objekt gültig ist; anderenfalls wird der Text für eine Messagebox zurückgegeben.</returns>
		public string Validate()
		{
			IEnumerable<ValidationMessage> msgs;
			if (!_dataModel.Validate(_optInformationalVisuProfile, out msgs))
			{
				// Only the first ten messages are listed; for example 12 messages give ten bullets
				// followed by " <...>", while exactly 10 give ten bullets and no marker.
				bool tooManyErrors = msgs.Count() > 10;
				IEnumerable<string> problems = Fun.Map<ValidationMessage, string>(msg => msg.Message, msgs).Take(10);
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(Strings.ErrorsInStyle);
				sb.AppendLine();
				foreach (string problem in problems)
				{
					sb.AppendLine(" • " + problem);
				}
				if (tooManyErrors)
				{
					sb.AppendLine(" <...>");
				}
				sb.AppendLine();
				return sb.ToString();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Saves the style model under the given path.
		/// </summary>
		/// <param name="path">The complete path, including the filename without the ".vis" extension.</param>
		public bool Save(string path)
		{
			if (path == null) { throw new ArgumentNullException("path"); }
			// DoSave runs before _optPath is replaced, so the image copy compares the old
			// directory with the new one; _optPath and the stored profile are updated even when
			// DoSave returns false.
			bool bRet = DoSave(path);
			_optPath = path;
			SaveVisuProfileToOptions();
			return bRet;
		}

		#endregion

		/// <summary>
		/// This event is fired, when the <see cref="Modified"/> property is changed. Not fired when save is done.
		/// <br/>
		/// The event arguments
		/// are an empty object of type <see cref="EventArgs"/>.
		/// </summary>
		public event EventHandler ModifiedChanged;

		/// <summary>
		/// <b>true</b>, if the object contains at least one unsaved change in its data.
		/// </summary>
		public bool Modified
		{
			get { return _modified; }
		}

		/// <summary>
		/// <b>true</b>, if the data is read-only.
		/// </summary>
		public bool ReadOnly
		{
			get { return _readOnly; }
		}

		/// <summary>
		/// Returns the informational visu profile which is applied here; May be changed by this property.
		/// </summary>
		public IRepositoryProfile InformationalVisuProfile
		{
			get { return _optInformationalVisuProfile; }
			set
			{
				IRepositoryProfile oldProfile = _optInformationalVisuProfile;
				_optInformationalVisuProfile = value;
				// The profile is written to the options on every assignment, but the change event
				// is raised only when a different object reference is assigned.
				SaveVisuProfileToOptions();
				if (oldProfile != _optInformationalVisuProfile)
				{
					RaiseInformationalProfileChanged();
				}
			}
		}

		/// <summary>
		/// Returns the file path this editor object is initialized with, or a blank string, if no file path was used on initialization.
		/// </summary>
		public string OptionalFilePath
		{
			get { return _optPath; }
		}

		internal event EventHandler Saved;

		/// <summary>
		/// This event is fired, immediately after this model has changed its informational profile.
		/// <br/>
		/// The event arguments are an empty object of type <see cref="EventArgs"/>.
		/// </summary>
		internal event EventHandler InformationalProfileChanged;

		internal void SetModified()
		{
			SetModified(true);
		}

		internal void SetModified(bool bNewModifiedValue)
		{
			// ModifiedChanged is raised only on an actual transition, so calling SetModified()
			// repeatedly while already modified raises nothing.
			bool bModofiedValueChanged = _modified != bNewModifiedValue;
			_modified = bNewModifiedValue;
			if (bModofiedValueChanged) { RaiseModifiedChanged(); }
		}

		public StyleDataModel DataModel { get { return _dataModel; } }

		public ILocalizationDataModel LocalizationDataModel { get { return _dataModel; } }

		#region private implementation

		private void SaveVisuProfileToOptions()
		{
			if (_optPath != null)
			{
				// Stores the profile's name, or null when no profile is set, keyed by the current
				// file path.
				EditorOptions.SetLastUsedVisualizationProfile(_optPath, _optInformationalVisuProfile != null ? _optInformationalVisuProfile.Profile.Name : null);
			}
		}

		private bool DoSave(string path)
		{
			string stError = Validate();
			// On validation errors the message box is shown and nothing is written, and the
			// modified flag stays set.
			if (stError != null)
			{
				APEnvironment.MessageService.Error(stError, "VisualStyles_SaveValidation_Error");
				return false;
			}
			else
			{
				if (_optPath != null)
				{
					// A cheap case-insensitive comparison comes first, and the normalized
					// comparison then avoids copying when both paths name the same directory in
					// different forms.
					if (!Path.GetDirectoryName(_optPath).Equals(Path.GetDirectoryName(path), StringComparison.OrdinalIgnoreCase))
					{
						string oldDirNormalized = Utilities.NormalizePath(Path.GetDirectoryName(_optPath), true);
						string newDirNormalized = Utilities.NormalizePath(Path.GetDirectoryName(path), true);
						if (oldDirNormalized != newDirNormalized)
						{
							CopyAllRelativeImages(oldDirNormalized, newDirNormalized);
						}
					}
				}
				// The model's own encoding is passed on, so a loaded file is written back with the
				// encoding it was read with.
				StyleSerializer ser = new StyleSerializer(this.DataModel, this.DataModel.Encoding);
				ser.Save(path);
				// Clearing the flag raises ModifiedChanged if the model had been modified, and
				// Saved is raised afterwards.
				SetModified(false);
				RaiseSaved();
				return true;
			}
		}

		private void CopyAllRelativeImages(string oldPath, string newPath)
		{
			foreach (StyleDataEntry entry in _dataModel.Entries)
			{
				if (entry.Type == VisualizationStyleEntryType.Image)
				{
					VisualizationStyleImage visuImg = entry.Value as VisualizationStyleImage;
					if (visuImg != null)
					{
						// Only images referenced relatively and lying below the old directory are
						// copied; for example an image at C:\a\img\x.png with relative path
						// img\x.png, moved from C:\a to D:\b, is copied to D:\b\img\x.png.
						if (visuImg.RelativePath != visuImg.ImageFilePath && Utilities.IsRelativePathBelow(oldPath, visuImg.ImageFilePath))
						{
							string stImgTargetPath = Path.Combine(newPath, visuImg.RelativePath);
							try
							{
								Directory.CreateDirectory(Path.GetDirectoryName(stImgTargetPath));
								// Existing files are not overwritten, so an image already at the
								// target makes the copy throw.
								AuthFile.Copy(visuImg.ImageFilePath, stImgTargetPath, false);
							}
							catch (Exception ex)
							{
								// Any copy failure is ignored when the target already holds
								// identical content; otherwise it is rethrown as
								// VisualStylesException with the original error as inner
								// exception.
								if (!Utilities.IsFileContentIdentical(visuImg.ImageFilePath, stImgTargetPath))
								{
									throw new VisualStylesException(string.Format(CultureInfo.CurrentCulture, Strings.ImageFileAlreadyExisting, visuImg.ImageFilePath), ex);
								}
							}
						}
					}
				}
			}
		}

		private void RaiseModifiedChanged()
		{
			if (ModifiedChanged != null)
			{
				ModifiedChanged(this, EventArgs.Empty);
			}
		}

		private void RaiseSaved()
		{
			if (Saved != null)
			{
				Saved(this, EventArgs.Empty);
			}
		}

		private void RaiseInformationalProfileChanged()
		{
			if (InformationalProfileChanged != null)
			{
				InformationalProfileChanged(this, EventArgs.Empty);
			}
		}

		private void FillFromVisualizationProfile(string profileName)
		{
			IRepositoryProfile profile = Utilities.FindVisuProfileByName(profileName);
			// An unknown profile name aborts the fill before any entry is added.
			if (profile == null) { throw new ArgumentException("Visualizationprofile \"" + profileName + "\" not found", "profileName"); }
			HashSet<string> stAllowedEntries = new HashSet<string>();
			foreach (IVisualElementIdentification ident in profile.Content.Elements)
			{
				IVisualElementIdentification5 ident2 = ident as IVisualElementIdentification5;
				// Elements that do not implement IVisualElementIdentification5 contribute no
				// entries.
				if (ident2 != null)
				{
					StyleEntriesVisualElementAttributesEvaluator eval = new StyleEntriesVisualElementAttributesEvaluator();
					eval.Initialize(ident2);
					List<IReferencedStyleEntry> requiredStyleEntries = new List<IReferencedStyleEntry>();
					requiredStyleEntries.AddRange(eval.AllRequiredStyleEntries());
					requiredStyleEntries.AddRange(eval.AllRecommendedStyleEntries());
					requiredStyleEntries.AddRange(eval.GetStyleInitializations());
					foreach (IReferencedStyleEntry reqStyleEntry in requiredStyleEntries)
					{
						// The first occurrence of a name wins, in the order required, recommended,
						// then initializations, element by element; names already in the model and
						// entries of type Unknown are skipped.
						if (!stAllowedEntries.Contains(reqStyleEntry.StyleEntryName) && !ContainsEntryName(reqStyleEntry.StyleEntryName) && reqStyleEntry.Type != VisualizationStyleEntryType.Unknown)
						{
							object defaultValue = null;
							IReferencedStyleEntryWithValue entryWithValue = reqStyleEntry as IReferencedStyleEntryWithValue;
							if (entryWithValue != null && entryWithValue.DefaultValue != null)
							{
								// UDINT and DINT defaults are taken in their string form; other
								// types use the default object as is, and with no usable default
								// the type's general default from StyleDataModel is used.
								if (reqStyleEntry.Type == VisualizationStyleEntryType.UDINT || reqStyleEntry.Type == VisualizationStyleEntryType.DINT)
								{
									defaultValue = entryWithValue.DefaultValueAsString;
								}
								else
								{
									defaultValue = entryWithValue.DefaultValue;
								}
							}
							if (defaultValue == null)
							{
								defaultValue = StyleDataModel.GetDefaultValue(reqStyleEntry.Type);
							}
							_dataModel.AddEntry(reqStyleEntry.StyleEntryName, reqStyleEntry.Type, defaultValue, string.Empty, new string[] { });
							stAllowedEntries.Add(reqStyleEntry.StyleEntryName);
						}
					}
				}
			}

			// Add texts to language 'en' for added entries
			LocalizationLanguage english = Fun.Find<LocalizationLanguage>(langInList => langInList.Language == "en", _dataModel.Localization.GetAllLanguages());
			// The English language is created only when the localization table has none yet.
			if (english == null)
			{
				english = _dataModel.Localization.AddLanguage("en");
			}
			foreach (StyleDataEntry entry in _dataModel.Entries)
			{
				// Every entry not inherited from a base style gets its own name as English text,
				// including entries present before this fill.
				if (!entry.FromBaseStyle)
				{
					english.AddText(entry.Name, entry.Name);
				}
			}
		}

		private bool ContainsEntryName(string entry)
		{
			return Fun.Exists<StyleDataEntry>(_dataModel.Entries, entryInList => entryInList.Name == entry);
		}

		public void CreateNew(string path, string optVisuProfile, string optBaseStyle)
		{
			if (path == null) { throw new System.ArgumentNullException("path"); }
			_optPath = path;
			_optInformationalVisuProfile = EditorOptions.GetLastUsedVisualizationProfile(_optPath);
			// Two extensions are stripped, so a file named Foo.a.b yields the name Foo.
			string stName = Path.GetFileNameWithoutExtension(path);
			stName = Path.GetFileNameWithoutExtension(stName);
			_dataModel = new StyleDataModel(stName, stName, new Version(1, 0, 0, 0), new LocalizationTable(new LocalizationLanguages()));
			// The base style is resolved before the profile fill, so the fill's duplicate check
			// sees the model as it stands after resolution.
			if (optBaseStyle != null)
			{
				_dataModel.BaseDisplayName = optBaseStyle;
				_dataModel.ResolveBaseStyles();
			}
			if (optVisuProfile != null)
			{
				FillFromVisualizationProfile(optVisuProfile);
			}
			// A new model counts as unsaved from the start, so the editor treats it as changed
			// until the first successful save.
			SetModified();
		}

		#endregion

	}
}
