using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Projects;
using PELTELOR.ElreVia.Core.Undo;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VisualStyles.UndoOperations;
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

		private string _optPath = null;

		private IRepositoryProfile _optInformationalVisuProfile;

		#endregion

		#region public API

		public void Initialize(bool bReadOnly)
		{
			_readOnly = bReadOnly;
		}

		public void Load(string stFile)
		{
			_dataModel = StylesParser.ParseFileToDataModel(stFile);
			_dataModel.ResolveBaseStyles();

			_optPath = stFile;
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
				// At most 10 messages are listed. With 11 or more, a " <...>" line marks that the
				// list was cut short.
				bool tooManyErrors = msgs.Count() > 10;
				IEnumerable<string> problems = Fun.TakeN(10, Fun.Map<ValidationMessage, string>(msg => msg.Message, msgs));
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
			bool bRet = DoSave(path);
			// The path and the profile option are updated even when DoSave returned false.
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
				SaveVisuProfileToOptions();
				// The change event fires only when the profile reference changes, but the option
				// is stored on every set.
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
			// ModifiedChanged is raised only when the value actually changes. Setting the same
			// value again does nothing.
			bool bModofiedValueChanged = _modified != bNewModifiedValue;
			_modified = bNewModifiedValue;
			if (bModofiedValueChanged) { RaiseModifiedChanged(); }
		}

		public StyleDataModel DataModel { get { return _dataModel; } }

		public ILocalizationDataModel LocalizationDataModel { get { return _dataModel; } }

		#region private implementation

		private void SaveVisuProfileToOptions()
		{
			// Without a file path there is no key under which to store the profile, so nothing is
			// saved.
			if (_optPath != null)
			{
				EditorOptions.SetLastUsedVisualizationProfile(_optPath, _optInformationalVisuProfile != null ? _optInformationalVisuProfile.Profile.Name : null);
			}
		}

		private bool DoSave(string path)
		{
			// Validation failure shows a message and returns false. The file is then not written,
			// Modified stays set, and Saved is not raised.
			string stError = Validate();
			if (stError != null)
			{
				APEnvironment.MessageService.Error(stError, "VisualStyles_SaveValidation_Error");
				return false;
			}
			else
			{
				if (_optPath != null)
				{
					// Images are copied only when the target folder differs. Both a plain
					// case-insensitive check and a comparison of the normalized paths must see a
					// difference.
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
				StyleSerializer ser = new StyleSerializer(this.DataModel, this.DataModel.Encoding);
				ser.Save(path);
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
						// Only images stored by a relative path that lies below the old folder are
						// copied; absolute paths are left as they are. The copy never overwrites
						// an existing file.
						if (visuImg.RelativePath != visuImg.ImageFilePath && Utilities.IsRelativePathBelow(oldPath, visuImg.ImageFilePath))
						{
							string stImgTargetPath = Path.Combine(newPath, visuImg.RelativePath);
							try
							{
								Directory.CreateDirectory(Path.GetDirectoryName(stImgTargetPath));
								AuthFile.Copy(visuImg.ImageFilePath, stImgTargetPath, false);
							}
							catch (Exception ex)
							{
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
			if (profile == null) { throw new ArgumentException("Visualizationprofile \"" + profileName + "\" not found", "profileName"); }
			HashSet<string> stAllowedEntries = new HashSet<string>();
			foreach (IVisualElementIdentification ident in profile.Content.Elements)
			{
				IVisualElementIdentification5 ident2 = ident as IVisualElementIdentification5;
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
						// An entry is added once, even if several elements reference it. Entries
						// that already exist, including inherited ones, are skipped, and so are
						// entries of Unknown type.
						if (!stAllowedEntries.Contains(reqStyleEntry.StyleEntryName) && !ContainsEntryName(reqStyleEntry.StyleEntryName) && reqStyleEntry.Type != VisualizationStyleEntryType.Unknown)
						{
							object defaultValue = null;
							IReferencedStyleEntryWithValue entryWithValue = reqStyleEntry as IReferencedStyleEntryWithValue;
							if (entryWithValue != null && entryWithValue.DefaultValue != null)
							{
								// Integer types keep their default as a string, matching
								// GetDefaultValue and the DINT/UDINT checks, which read Value as a
								// string.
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
			if (english == null)
			{
				english = _dataModel.Localization.AddLanguage("en");
			}
			// An English text equal to the name is added for every local entry, not only the ones
			// just added by this method.
			foreach (StyleDataEntry entry in _dataModel.Entries)
			{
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
			// GetFileNameWithoutExtension is applied twice, so a double extension is stripped. For
			// example, "My.style.vis" gives "My".
			string stName = Path.GetFileNameWithoutExtension(path);
			stName = Path.GetFileNameWithoutExtension(stName);
			// For a new style, the name is also used as the company, and the version starts at
			// 1.0.0.0.
			_dataModel = new StyleDataModel(stName, stName, new Version(1, 0, 0, 0), new LocalizationTable(new LocalizationLanguages()));
			if (optBaseStyle != null)
			{
				_dataModel.BaseDisplayName = optBaseStyle;
				_dataModel.ResolveBaseStyles();
			}
			if (optVisuProfile != null)
			{
				FillFromVisualizationProfile(optVisuProfile);
			}
			SetModified();
		}

		#endregion

	}

	public class StyleDataModel : ILocalizationDataModel
	{
		#region fields

		private string _stName;
		private string _stCompany;
		private string _stVersion;

		private bool _partial;

		private string _baseDisplayName;

		private LocalizationTable _localization;

		#region navigation fields

		private long _lNextId = 0;
		#endregion

		private Encoding _optEncoding;
		private bool _baseResolutionError;

		#region navigation fields
		private List<StyleDataEntry> _lstEntries = new List<StyleDataEntry>();
		private Dictionary<long, StyleDataEntry> _dictId2Entry = new Dictionary<long, StyleDataEntry>();
		private List<long> _originalOrderInfo = new List<long>();
		#endregion

		/// <summary>
		/// Die DINT Konstruktion ist keine eigenständige VisualizationStyleEntryType,
		/// da der VisualizationStyleEntryType-Wert sowohl für die Konstruktion als auch
		/// für die Generierung entnommen wird.
		/// Insbesondere die Informationen welche VisualizationStyleEntryType anzugeben ist, liegen zusätzlich im Generator.
		/// In diese Funktion musste daher eine vereinfachte Implementierung getätigt werden.
		/// </summary>
		internal static object GetDefaultValue(VisualizationStyleEntryType type)
		{
			object defaultValue;
			switch (type)
			{
				case VisualizationStyleEntryType.Color:
					defaultValue = Color.Black;
					break;
				case VisualizationStyleEntryType.DINT:
				case VisualizationStyleEntryType.UDINT:
					defaultValue = "0";
					break;
				case VisualizationStyleEntryType.Font:
					defaultValue = new VisualizationStyleFont("Arial", 16, FontStyle.Regular);
					break;
				case VisualizationStyleEntryType.Image:
					defaultValue = new VisualizationStyleImage(string.Empty, string.Empty);
					break;
				case VisualizationStyleEntryType.String:
					defaultValue = string.Empty;
					break;
				default:
					throw new InvalidOperationException("Unexpected style type: " + type);
			}
			return defaultValue;
		}
		#endregion

		#region internal API

		internal StyleDataModel(string stName, string stCompany, Version version, LocalizationTable localization)
		{
			if (stName == null) { throw new ArgumentNullException("stName"); }
			if (stName == string.Empty) { throw new ArgumentException("stName", "Must be a non empty string"); }
			if (stCompany == null) { throw new ArgumentNullException("stCompany"); }
			if (stCompany == string.Empty) { throw new ArgumentException("stCompany", "Must be a non empty string"); }
			if (localization == null) { throw new ArgumentNullException("localization"); }
			_stName = stName;
			_stCompany = stCompany;
			// The version is kept as a string so an invalid value can be held while editing.
			// CheckVersionValid then reports it instead of it throwing here.
			_stVersion = version.ToString();
			_localization = localization;
		}

		public string Name
		{
			get { return _stName; }
			set { if (value == null) { throw new ArgumentNullException("Name"); } _stName = value; }
		}

		public string Company
		{
			get { return _stCompany; }
			set { if (value == null) { throw new ArgumentNullException("Company"); } _stCompany = value; }
		}

		public Version Version
		{
			get { return new Version(_stVersion); }
		}

		public string VersionString
		{
			get { return _stVersion; }
			set { if (value == null) { throw new ArgumentNullException("VersionString"); } _stVersion = value; }
		}

		internal bool Partial
		{
			get { return _partial; }
			set { _partial = value; }
		}

		internal string BaseDisplayName
		{
			// Null is read as empty, so callers can test for "no base" with IsNullOrEmpty.
			get { return _baseDisplayName != null ? _baseDisplayName : string.Empty; }
			set { _baseDisplayName = value; }
		}

		public bool BaseResolutionError
		{
			get { return _baseResolutionError; }
		}

		public IEnumerable<StyleDataEntry> Entries
		{
			get { return _lstEntries; }
		}

		public LocalizationTable Localization
		{
			get { return _localization; }
		}

		internal Encoding Encoding
		{
			get { return _optEncoding; }
		}

		#region navigation members
		internal long AddEntry(string stName, VisualizationStyleEntryType type, object value, string stComment, IEnumerable<string> attributes)
		{
			// A predecessor id of -1 appends the entry at the end. The attributes are stored as
			// one comma-joined string.
			return AddEntryAfter(stName, type, value, stComment, string.Join(",", Fun.ToArr(attributes)), -1);
		}

		internal long AddEntryAfter(string stName, VisualizationStyleEntryType type, object value, string stComment, string attributes, long predecessorId)
		{
			// Names are compared ignoring case, the same way CheckDuplicateNames does, so adding
			// "Color1" when "color1" exists fails here already.
			if (_lstEntries.FindIndex(entryExisting => entryExisting.Name.Equals(stName, StringComparison.OrdinalIgnoreCase)) != -1)
			{
				throw new VisualStylesException(string.Format(CultureInfo.CurrentCulture, Strings.DuplicatedStyleEntries, stName));
			}
			// Ids come from a counter that only grows, so they are never reused after a removal.
			// The first entry gets 1.
			StyleDataEntry entry = new StyleDataEntry(stName, type, value, stComment, attributes, ++_lNextId);
			if (predecessorId == -1)
			{
				_lstEntries.Add(entry);
			}
			else
			{
				// The entry is placed directly after its predecessor. An unknown predecessor id
				// throws from the dictionary lookup.
				_lstEntries.Insert(GetEntryIndexById(predecessorId) + 1, entry);
			}
			_dictId2Entry.Add(entry.Id, entry);
			return entry.Id;
		}

		internal bool ContainsId(long id)
		{
			return _dictId2Entry.ContainsKey(id);
		}

		internal StyleDataEntry GetEntryById(long id)
		{
			return _dictId2Entry[id];
		}

		internal int GetEntryIndexById(long id)
		{
			return _lstEntries.IndexOf(GetEntryById(id));
		}

		internal void RemoveEntryById(long id)
		{
			_lstEntries.RemoveAt(GetEntryIndexById(id));
			_dictId2Entry.Remove(id);
		}

		internal void InsertEntry(int index, StyleDataEntry entry)
		{
			_lstEntries.Insert(index, entry);
			_dictId2Entry.Add(entry.Id, entry);
		}

		internal void SetEntryId(StyleDataEntry entry, long lId)
		{
			_dictId2Entry.Remove(entry.Id);
			entry.Id = lId;
			_dictId2Entry.Add(lId, entry);
		}

		#endregion


		internal void SetEncoding(Encoding encoding)
		{
			_optEncoding = encoding;
		}

		internal bool Validate(IRepositoryProfile optProfile, out IEnumerable<ValidationMessage> msgs)
		{
			List<ValidationMessage> ret = new List<ValidationMessage>();
			AddCheck(ret, CheckNameValid);
			AddCheck(ret, CheckCompanyValid);
			AddCheck(ret, CheckVersionValid);
			AddCheck(ret, CheckBaseDisplayNameValid);
			AddChecks(ret, CheckDuplicateNames);
			AddChecks(ret, CheckValidArbitraryTypeValues);
			AddChecks(ret, CheckValidImagePaths);
			// Required entries from the profile are checked only for complete styles. Partial
			// styles may leave them out.
			if (optProfile != null && !_partial)
			{
				CheckForMissingRequiredEntries(ret, optProfile);
			}
			msgs = ret;
			return ret.Count == 0;
		}

		internal string CheckNameValid()
		{
			return CheckNameOrCompanyValid(Strings.Name, _stName);
		}

		internal string CheckCompanyValid()
		{
			return CheckNameOrCompanyValid(Strings.Company, _stCompany);
		}

		internal string CheckVersionValid()
		{
			try
			{
				new Version(_stVersion);
				return null;
			}
			catch
			{
				return Strings.InvalidVersion;
			}
		}

		internal string CheckBaseDisplayNameValid()
		{
			if (string.IsNullOrEmpty(_baseDisplayName) || DisplayNameHelper.IsValidDisplayName(_baseDisplayName))
			{
				return null;
			}
			else
			{
				return Strings.InvalidBaseDisplayName;
			}
		}

		private delegate string SingleMessageCheckDelegate();

		private void AddCheck(List<ValidationMessage> lstMsgs, SingleMessageCheckDelegate dlg)
		{
			string stMessage = dlg.Invoke();
			if (stMessage != null)
			{
				lstMsgs.Add(new ValidationMessage(stMessage, null));
			}
		}

		private delegate IEnumerable<string> SeveralMessagesCheckDelegate();

		private void AddChecks(List<ValidationMessage> lstMsgs, SeveralMessagesCheckDelegate dlg)
		{
			IEnumerable<string> stMessages = dlg.Invoke();
			if (stMessages != null)
			{
				foreach (string stMessage in stMessages)
				{
					lstMsgs.Add(new ValidationMessage(stMessage, null));
				}
			}
		}

		private string CheckNameOrCompanyValid(string stMember, string stValue)
		{
			if (stValue == string.Empty)
			{
				return string.Format(CultureInfo.CurrentCulture, Strings.EmptyValueNotAllowed, stMember);
			}
			else
			{
				char invalidChar;
				if (Utilities.ContainsInvalidPathChar(stValue, out invalidChar))
				{
					return string.Format(CultureInfo.CurrentCulture, Strings.CharNotAllowedInNameOrCompany, invalidChar);
				}
				else
				{
					return null;
				}
			}
		}

		private delegate string CheckEntryDelegate(StyleDataEntry entry);

		private IEnumerable<string> CheckValidImagePaths()
		{
			return CheckAllEntries(delegate(StyleDataEntry entry)
			{
				if (entry.Type == VisualizationStyleEntryType.Image)
				{
					// The direct cast throws if an image entry holds a value of another type. Each
					// test image is disposed right after creation.
					IVisualizationStyleImage image = (VisualizationStyleImage)entry.Value;
					Image img = null;
					try
					{
						img = image.CreateImage();
					}
					catch
					{
						return string.Format(CultureInfo.CurrentCulture, Strings.ImageInvalid, image.ImageFilePath, entry.Name);
					}
					finally
					{
						if (img != null) { img.Dispose(); }
					}
				}
				return null;
			});
		}

		private void CheckForMissingRequiredEntries(List<ValidationMessage> ret, IRepositoryProfile optProfile)
		{
			Dictionary<string, VisualizationStyleEntryType> requiredEntries = new Dictionary<string, VisualizationStyleEntryType>();
			foreach (IVisualElementIdentification ident in optProfile.Content.Elements)
			{
				IVisualElementIdentification5 ident2 = ident as IVisualElementIdentification5;
				if (ident2 != null)
				{
					StyleEntriesVisualElementAttributesEvaluator eval = new StyleEntriesVisualElementAttributesEvaluator();
					eval.Initialize(ident2);
					foreach (IReferencedStyleEntry reqEntry in eval.AllRequiredStyleEntries())
					{
						requiredEntries[reqEntry.StyleEntryName] = reqEntry.Type;
					}
				}
			}
			// Names are matched ignoring case. A required entry found with another type gives a
			// type error, and one that is absent gives a missing-entry error.
			Dictionary<string, VisualizationStyleEntryType> allEntries = new Dictionary<string, VisualizationStyleEntryType>(StringComparer.OrdinalIgnoreCase);
			foreach (StyleDataEntry entry in _lstEntries)
			{
				allEntries[entry.Name] = entry.Type;
			}
			foreach (KeyValuePair<string, VisualizationStyleEntryType> reqEntry in requiredEntries)
			{
				VisualizationStyleEntryType type;
				if (allEntries.TryGetValue(reqEntry.Key, out type))
				{
					if (type != reqEntry.Value)
					{
						ret.Add(new ValidationMessage(string.Format(CultureInfo.CurrentCulture, Strings.RequiredStyleEntryInvalidType, reqEntry.Key, reqEntry.Value, type), null));
					}
				}
				else
				{
					ret.Add(new ValidationMessage(string.Format(CultureInfo.CurrentCulture, Strings.RequiredStyleEntryNotAvailable, reqEntry.Key), null));
				}
			}
		}

		private IEnumerable<string> CheckDuplicateNames()
		{
			HashSet<string> entries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			return CheckAllEntries(delegate(StyleDataEntry entry)
			{
				if (!entries.Add(entry.Name))
				{
					return string.Format(CultureInfo.CurrentCulture, Strings.DuplicatedStyleEntries, entry.Name);
				}
				else
				{
					return null;
				}
			});
		}

		private IEnumerable<string> CheckValidArbitraryTypeValues()
		{
			return CheckAllEntries(delegate(StyleDataEntry entry)
			{
				// Integer values are kept as strings, so a null or non-string value fails to parse
				// and is reported like an invalid number.
				if (entry.Type == VisualizationStyleEntryType.DINT)
				{
					string stValue = entry.Value as string;
					int intValue;
					if (!ValueParser.ParseDInt(stValue, out intValue))
					{
						return string.Format(CultureInfo.CurrentCulture, Strings.NoValidIntegralValue, stValue, entry.Name, "DINT");
					}
				}
				else if (entry.Type == VisualizationStyleEntryType.UDINT)
				{
					string stValue = entry.Value as string;
					uint intValue;
					if (!ValueParser.ParseUDint(stValue, out intValue))
					{
						return string.Format(CultureInfo.CurrentCulture, Strings.NoValidIntegralValue, stValue, entry.Name, "UDINT");
					}
				}
				return null;
			});
		}

		private IEnumerable<string> CheckAllEntries(CheckEntryDelegate dlg)
		{
			List<string> works = new List<string>();
			foreach (StyleDataEntry entry in _lstEntries)
			{
				string problem = dlg(entry);
				if (problem != null)
				{
					works.Add(problem);
				}
			}
			return works;
		}

		internal void ResolveBaseStyles()
		{
			// Remove everything existing from a base style.
			for (int i = _lstEntries.Count - 1; i >= 0; i--)
			{
				if (_lstEntries[i].FromBaseStyle)
				{
					_dictId2Entry.Remove(_lstEntries[i].Id);
					_lstEntries.RemoveAt(i);
				}
			}
			_localization.RemoveBaseOnlyContent();
			if (string.IsNullOrEmpty(BaseDisplayName))
			{
				// Nothing to do and nothing should have been filled now.
				BuildOriginalOrderInfo();
				_baseResolutionError = false;
			}
			else
			{
				IEnumerable<StyleDataModel> bases;
				// If the chain cannot be resolved, the model is left with only its own entries.
				// The order info is then not rebuilt and keeps its earlier content.
				_baseResolutionError = !TryDeriveBaseStyles(out bases);
				if (!_baseResolutionError)
				{
					DistributeEntryIdsAndMarkAsBase(bases);
					SortBaseEntriesIntoList(bases);
					BuildOriginalOrderInfo();
					ResolveBaseLocalizations(bases);
				}
			}
		}

		private void ResolveBaseLocalizations(IEnumerable<StyleDataModel> bases)
		{
			foreach (StyleDataModel baseModel in bases)
			{
				_localization.MergeWithBase(baseModel.Localization);
			}
		}

		private void BuildOriginalOrderInfo()
		{
			_originalOrderInfo.Clear();
			foreach (StyleDataEntry entry in _lstEntries)
			{
				_originalOrderInfo.Add(entry.Id);
			}
		}

		private void SortBaseEntriesIntoList(IEnumerable<StyleDataModel> bases)
		{
			foreach (StyleDataModel baseModel in bases)
			{
				// Each base is walked in reverse and its entries inserted at position 0, so each
				// base's own order is kept ahead of the derived entries. Bases are visited from
				// the nearest to the innermost, so the innermost base ends up first in the list.
				foreach (StyleDataEntry entry in Fun.Reversed<StyleDataEntry>(baseModel._lstEntries))
				{
					// A derived entry with the same name is kept in place of the base entry and
					// only linked to it. The base entry is then not put into the list or the id
					// map.
					StyleDataEntry derivedEntry = _lstEntries.Find(e => e.Name == entry.Name);
					if (derivedEntry != null)
					{
						// Already available - then often it is a replacement
						derivedEntry.LinkedEntryFromBase = entry;
					}
					else
					{
						_lstEntries.Insert(0, entry);
						_dictId2Entry.Add(entry.Id, entry);
					}
				}
			}

			HashSet<StyleDataEntry> movedEntries = new HashSet<StyleDataEntry>();
			for (int index = _lstEntries.Count - 1; index >= 0; index--)
			{
				StyleDataEntry entryToInsert = _lstEntries[index];
				string prevName = null;
				if (StyleAttributesHelper.ContainsDisplayAfterAttribute(entryToInsert.Attributes, out prevName) && !movedEntries.Contains(entryToInsert))
				{
					int prevIndex = _lstEntries.FindIndex(e => e.Name == prevName);
					if (prevIndex >= 0)
					{
						movedEntries.Add(entryToInsert);
						int targetIndex = prevIndex + 1;
						if (targetIndex < index)
						{
							_lstEntries.RemoveAt(index);
							_lstEntries.Insert(targetIndex, entryToInsert);
							index++;
						}
						else if (targetIndex > index)
						{
							_lstEntries.RemoveAt(index);
							_lstEntries.Insert(targetIndex - 1, entryToInsert);
						}
					}
				}
			}
		}

		private void DistributeEntryIdsAndMarkAsBase(IEnumerable<StyleDataModel> bases)
		{
			foreach (StyleDataModel baseModel in bases)
			{
				foreach (StyleDataEntry entry in baseModel._lstEntries)
				{
					entry.Id = ++this._lNextId;
					entry.FromBaseStyle = true;
				}
			}
		}

		private bool TryDeriveBaseStyles(out IEnumerable<StyleDataModel> styleModels)
		{
			List<StyleDataModel> derivedAndInnerMostList = new List<StyleDataModel>();
			StyleDataModel derivedModel = this;
			IRepositorySource optSource = null;
			styleModels = new StyleDataModel[0];
			HashSet<string> stRelyingOnBaseBeforeThis = new HashSet<string>();
			// This walks the chain of bases from the nearest to the innermost. Every display name
			// already seen is recorded, so a chain that loops back (A based on B based on A)
			// returns false instead of running forever.
			while (!string.IsNullOrEmpty(derivedModel.BaseDisplayName))
			{
				stRelyingOnBaseBeforeThis.Add(DisplayNameHelper.BuildDisplayName(derivedModel._stName, derivedModel._stCompany, derivedModel.Version));
				if (stRelyingOnBaseBeforeThis.Contains(derivedModel.BaseDisplayName))
				{
					return false;
				}
				IVisualizationStyle2 optSt;
				// The first lookup fixes the repository source. All deeper bases are then looked
				// up in that same source.
				if (optSource == null)
				{
					optSt = Repository.Singleton.FindStyleUnchecked(derivedModel.BaseDisplayName, out optSource);
				}
				else
				{
					optSt = Repository.Singleton.FindStyleUnchecked(derivedModel.BaseDisplayName, optSource);
				}
				if (optSt == null)
				{
					return false;
				}
				derivedModel = StylesParser.ParseFileToDataModel(optSource.GetFilePath(optSt.Identification));
				derivedAndInnerMostList.Add(derivedModel);
			}
			styleModels = derivedAndInnerMostList;
			return true;
		}

		internal long FindOriginalExistingPredecessorId(StyleDataEntry entry)
		{
			int pos = _originalOrderInfo.FindIndex(id => id == entry.Id);
			if (pos <= 0) { return -1; }
			for (int k = pos - 1; k >= 0; k--)
			{
				long id = _originalOrderInfo[k];
				// GetEntryById uses the dictionary indexer, so an id recorded in the order info
				// that has since been removed throws KeyNotFoundException rather than returning
				// null.
				StyleDataEntry prevEntry = GetEntryById(id);
				if (prevEntry != null && prevEntry.Type == entry.Type)
				{
					return prevEntry.Id;
				}
			}
			return -1;
		}
		#endregion

	}
}
