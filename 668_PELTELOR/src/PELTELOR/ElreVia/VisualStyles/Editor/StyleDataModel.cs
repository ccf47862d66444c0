/*
 * Holds an editable style in memory: its name, company, version, partial flag, base style name,
 * localization and an ordered entry list. Each entry is also reachable by numeric id through a
 * dictionary that the entry methods keep in step with the list. ResolveBaseStyles walks the chain
 * of base styles, renumbers their entries, merges them in front of the model's own entries and
 * records the resulting order, which FindOriginalExistingPredecessorId searches later. The Check
 * methods produce the messages that Validate collects.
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
using PELTELOR.ElreVia.VisualStyles.Resources;
using PELTELOR.ElreVia.VisualToolsUtilities;
using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
	public partial class StyleDataModel : ILocalizationDataModel
	{
		#region fields

		private string _stName;
		private string _stCompany;
		private string _stVersion;

		private bool _partial;

		private string _baseDisplayName;

		private LocalizationTable _localization;

		#region navigation fields

		/// <summary>
		/// Counter behind every id this model hands out; it is pre-incremented and only increases,
		/// so the first id is 1 and -1 is never issued.
		/// </summary>
		private long _lNextId = 0;
		#endregion

		private Encoding _optEncoding;
		/// <summary>
		/// Set by ResolveBaseStyles when the base chain has a cycle or a missing style; the base
		/// entries are then left out.
		/// </summary>
		private bool _baseResolutionError;

		#region navigation fields
		private List<StyleDataEntry> _lstEntries = new List<StyleDataEntry>();
		private Dictionary<long, StyleDataEntry> _dictId2Entry = new Dictionary<long, StyleDataEntry>();
		/// <summary>
		/// Entry ids in list order, captured right after base resolution;
		/// FindOriginalExistingPredecessorId reads it.
		/// </summary>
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
			// DINT and UDINT are aliases of Integer and DWord, so those cases cover them; their
			// defaults are strings because CheckValidArbitraryTypeValues reads these values as
			// strings. Any other type, such as Hash or FontColor, throws.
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
			// Kept as text: VersionString accepts any non-null text, and Version parses it on each
			// read, throwing on text that CheckVersionValid would reject.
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
			// Null is returned as empty, so callers test for "no base" with IsNullOrEmpty.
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
			// A predecessor of -1 appends the entry at the end.
			return AddEntryAfter(stName, type, value, stComment, string.Join(",", Fun.ToArr(attributes)), -1);
		}

		internal long AddEntryAfter(string stName, VisualizationStyleEntryType type, object value, string stComment, string attributes, long predecessorId)
		{
			// Names are unique regardless of case: adding "Frame" when "frame" exists throws.
			if (_lstEntries.FindIndex(entryExisting => entryExisting.Name.Equals(stName, StringComparison.OrdinalIgnoreCase)) != -1)
			{
				throw new VisualStylesException(string.Format(CultureInfo.CurrentCulture, Strings.DuplicatedStyleEntries, stName));
			}
			StyleDataEntry entry = new StyleDataEntry(stName, type, value, stComment, attributes, ++_lNextId);
			if (predecessorId == -1)
			{
				_lstEntries.Add(entry);
			}
			else
			{
				// This goes through the id dictionary, so an unknown predecessor id throws
				// KeyNotFoundException; a known one places the entry right after it.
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
			// The index is looked up before the dictionary entry is removed, because
			// GetEntryIndexById reads the dictionary.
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
			// The entry is removed under its old id before the change; otherwise the dictionary
			// would keep a stale key.
			_dictId2Entry.Remove(entry.Id);
			entry.Id = lId;
			_dictId2Entry.Add(lId, entry);
		}

		#endregion


		internal void SetEncoding(Encoding encoding)
		{
			_optEncoding = encoding;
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
			// A null result means the check passed and adds nothing; the messages carry no
			// position.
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
			// Null is not checked here because the setters and the constructor refuse it; empty
			// text and characters that are invalid in a path are reported.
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
					// Loading the image is the test: any exception from CreateImage yields a
					// message naming the path and the entry, and a loaded image is disposed at
					// once.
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


		private IEnumerable<string> CheckDuplicateNames()
		{
			// The delegate shares this set across all entries, so each repeat after the first is
			// reported: "Bg", "bg" and "BG" yield two messages.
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
				// Only DINT and UDINT (aliases of Integer and DWord) values are parsed; entries of
				// other types pass.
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
			// Clearing earlier base entries and base-only localization first means every call
			// starts again from the model's own content.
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
				// On failure, the model keeps only its own entries and gets no base localization.
				_baseResolutionError = !TryDeriveBaseStyles(out bases);
				if (!_baseResolutionError)
				{
					// Renumbering must come first, because SortBaseEntriesIntoList adds base
					// entries to the dictionary by id, and fresh counter ids cannot match ids this
					// counter issued before. The order is captured next, and localizations are
					// merged last, direct base first.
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
				// Inserting a base's entries in reverse at index 0 keeps their order and puts them
				// before everything already in the list, so a deeper base lands further in front.
				// Example: own [X], base B [P,Q], and B's base C [R] give [R,P,Q,X].
				foreach (StyleDataEntry entry in Fun.Reversed<StyleDataEntry>(baseModel._lstEntries))
				{
					// The name match here is case-sensitive. A name already present, whether the
					// model's own or from a shallower base, is not added again but is linked to
					// this deeper entry.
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
			// This second pass runs from the end: an entry with a display-after attribute moves
			// right behind the entry it names, and movedEntries stops any entry from being moved
			// twice.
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
							// After a forward move, the element that was at index-1 now sits at
							// index, so the increment makes the loop check this index again.
							// Example: [A,B,C after A] at index 2 becomes [A,C,B], and B is
							// checked next.
							index++;
						}
						else if (targetIndex > index)
						{
							_lstEntries.RemoveAt(index);
							// Removing first shifts the target left by one, hence targetIndex-1.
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
					// This writes into the base models' entry objects, which
					// SortBaseEntriesIntoList then places into this model's list.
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
			// Holds the display names of every style visited so far; a base name already in the
			// set means a cycle. Example: if A is based on B and B on A, A is added, B is loaded
			// and added, and B's base A is found, so the result is false.
			HashSet<string> stRelyingOnBaseBeforeThis = new HashSet<string>();
			while (!string.IsNullOrEmpty(derivedModel.BaseDisplayName))
			{
				stRelyingOnBaseBeforeThis.Add(DisplayNameHelper.BuildDisplayName(derivedModel._stName, derivedModel._stCompany, derivedModel.Version));
				if (stRelyingOnBaseBeforeThis.Contains(derivedModel.BaseDisplayName))
				{
					return false;
				}
				IVisualizationStyle2 optSt;
				// The first lookup finds the source that holds the direct base; each deeper base
				// is looked up in that same source only.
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
			// A position of -1 (not recorded) or 0 (first) has no predecessor and yields the
			// append marker -1.
			if (pos <= 0) { return -1; }
			// This looks backward for the nearest earlier entry of the same type. Example: for
			// original ids [1 Color, 2 Font, 3 Color], entry 3 skips 2 and returns 1.
			for (int k = pos - 1; k >= 0; k--)
			{
				long id = _originalOrderInfo[k];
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
