/*
 * Holds the data shared by parsed device descriptions: acceptance state, available translations,
 * event lists and variable descriptions keyed by id. Text lookups try the per-language external
 * text documents registered through AddFromSeparatedFile first, then the RootElement's
 * dictionaries and texts. ReadVariables replaces the VariableDescriptions dictionary as a whole.
 * GetDataType is a hook that returns null here and is overridden by derived descriptions. Refuse
 * marks the description as not accepted by recording the first invalid file name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Iodd.Abstractions
{
	public class IoLinkDescriptionBase
	{
		#region Group A. Public properties
		public FileInfo FileInfo { get; protected set; }
		public string ReleaseDate { get; internal set; }
		public string DocumentVersion { get; internal set; }
		public string NameOfFirstInvalidFile { get; protected set; }
		public RefuseReason ReasonForRefuse { get; protected set; }
		/// <summary>
		/// True while no invalid file name is recorded, so calling Refuse with a null or empty name
		/// leaves the description accepted.
		/// </summary>
		public bool IsAccepted
		{
			get => string.IsNullOrEmpty(this.NameOfFirstInvalidFile);
		}
		public IList<string> AvailableTranslations { get; } = new List<string>();
		public string PrimaryLanguageId { get; internal set; }
		public IList<Event> EventDefinitions { get; } = new List<Event>();
		public IList<ushort> EventReferences { get; } = new List<ushort>();
		public IDictionary<string, VariableDescription> VariableDescriptions { get; internal set; }
		#endregion

		#region Group B. Internal properties
		internal RootElementBase RootElement { get; set; }
		#endregion

		#region Group C. Internal methods
		/// <summary>
		/// Registers the document under its XmlLang tag, so a second document with the same tag
		/// replaces the first. The tag is also recorded as an available translation. Throws when
		/// the document or its language tag is missing.
		/// </summary>
		internal void AddFromSeparatedFile(ExternalTextDocumentT externalTextDocument)
		{
			if (externalTextDocument == null || externalTextDocument.Language?.XmlLang == null)
			{
				throw new ArgumentNullException(nameof(externalTextDocument));
			}

			// Created only when the first external document arrives; until then it stays null,
			// which the private GetLocalizedText checks before using it.
			if (this.TextCollectionsFromSeparateLanguageFiles == null)
			{
				this.TextCollectionsFromSeparateLanguageFiles = new Dictionary<string, ExternalTextDocumentT>();
			}

			this.TextCollectionsFromSeparateLanguageFiles[externalTextDocument.Language.XmlLang] = externalTextDocument;

			AddAvailableTranslation(externalTextDocument.Language.XmlLang);
		}

		/// <summary>
		/// Keeps AvailableTranslations free of duplicates, using a linear Contains check.
		/// </summary>
		internal void AddAvailableTranslation(string languageId)
		{
			if (this.AvailableTranslations.Contains(languageId))
			{
				return;
			}

			this.AvailableTranslations.Add(languageId);
		}

		internal void AddEventDefinition(string eventType, ushort code, string name, string description)
		{
			var eventDefinition = new Event(code, eventType, name, description);
			this.EventDefinitions.Add(eventDefinition);
		}

		/// <summary>
		/// Unlike AvailableTranslations, duplicate codes are kept here.
		/// </summary>
		internal void AddEventReference(ushort code)
		{
			this.EventReferences.Add(code);
		}

		/// <summary>
		/// Always assigns a new dictionary, which is empty when variableItems is null. Items for
		/// which VariableDescription.Read returns null are skipped, and two items with the same Id
		/// make Dictionary.Add throw ArgumentException.
		/// </summary>
		internal static void ReadVariables(IoLinkDescriptionBase ioLinkDescriptionBase, IEnumerable<VariableT> variableItems, string languageId)
		{
			var variableDescriptions = new Dictionary<string, VariableDescription>();
			if (variableItems != null)
			{
				foreach (var variableT in variableItems)
				{
					var variableDescription = VariableDescription.Read(ioLinkDescriptionBase, variableT, variableT.Index, variableT.DefaultValue, languageId);
					if (variableDescription != null)
					{
						variableDescriptions.Add(variableDescription.Id, variableDescription);
					}
				}
			}

			ioLinkDescriptionBase.VariableDescriptions = variableDescriptions;
		}
		#endregion

		#region Group D. Public methods
		/// <summary>
		/// Resolves the text id through the external documents and the root element first; only
		/// when that yields null does it fall back to the TextRefT's own GetText.
		/// </summary>
		public string GetLocalizedText(TextRefT textRefT, string languageId = null)
		{
			if (textRefT == null)
			{
				throw new ArgumentNullException(nameof(textRefT));
			}

			string result = GetLocalizedText(textRefT.TextId, languageId);
			if (result != null)
			{
				return result;
			}

			return textRefT.GetText(languageId);
		}

		public void Refuse(string nameofFirstInvalidFile, RefuseReason reasonForRefuse)
		{
			this.NameOfFirstInvalidFile = nameofFirstInvalidFile;
			this.ReasonForRefuse = reasonForRefuse;
		}

		/// <summary>
		/// Shows the file name with up to five parent directory names in front of it. For example,
		/// a file at /a/b/c/d/e/f/g/x.xml gives "...c/d/e/f/g/x.xml"; without FileInfo the type
		/// name is returned.
		/// </summary>
		public override string ToString()
		{
			string result = GetType().Name;
			if (this.FileInfo != null)
			{
				result = this.FileInfo.Name;
				var directory = this.FileInfo.Directory;
				for (int i = 1; (directory != null) && (i <= 5); directory = directory.Parent, i++)
				{
					result = String.Format("{0}{1}{2}", directory.Name, Path.DirectorySeparatorChar, result);
				}
				result = "..." + result;
			}
			return result;
		}
		#endregion

		#region Group E. Overridable methods
		/// <summary>
		/// Returns null here, so datatype references resolve to nothing unless a derived class
		/// overrides this.
		/// </summary>
		internal virtual DatatypeT GetDataType(DatatypeRefT datatypeRef)
		{
			return null;
		}
		#endregion

		#region Group F. Internal methods
		/// <summary>
		/// Scans the values comparing each Id instead of using a key lookup; it needs ReadVariables
		/// to have set VariableDescriptions first.
		/// </summary>
		internal VariableDescription GetVariableDescription(string id)
		{
			foreach (var variableDescription in VariableDescriptions.Values)
			{
				if (variableDescription.Id.Equals(id))
				{
					return variableDescription;
				}
			}
			return null;
		}
		#endregion

		#region Group G. Private methods
		/// <summary>
		/// Lookup order: the external document's dictionaries, then that document's text items,
		/// then the root element's dictionaries, then its GetText. The external document is only
		/// consulted when languageId is non-null and a document was registered for it. RootElement
		/// must be set by then.
		/// </summary>
		private string GetLocalizedText(string textId, string languageId = null)
		{
			if (textId == null)
			{
				throw new ArgumentNullException(nameof(textId));
			}

			if (languageId != null && this.TextCollectionsFromSeparateLanguageFiles != null && 0 < this.TextCollectionsFromSeparateLanguageFiles.Count
				&& this.TextCollectionsFromSeparateLanguageFiles.TryGetValue(languageId, out var externalTextDocument))
			{
				{
					string text = externalTextDocument.GetTextFromDictionaries(textId, languageId);
					if (text != null)
					{
						return text;
					}
				}

				{
					foreach (var text in externalTextDocument.Language.TextItems)
					{
						if (text.Id.Equals(textId))
						{
							return text.Value;
						}
					}
				}
			}
			return this.RootElement.GetTextFromDictionaries(textId, languageId) ?? this.RootElement.GetText(textId, languageId);
		}
		#endregion

		#region Group H. Nested objects
		public enum RefuseReason
		{
			Unspecified = 0,
			IntegrityCheckFailed = 1,
			NotSupportedFormat = 2,
		}
		/// <summary>
		/// Keyed by the XmlLang tag of each registered external text document.
		/// </summary>
		protected Dictionary<string, ExternalTextDocumentT> TextCollectionsFromSeparateLanguageFiles;
		#endregion

		/// <summary>
		/// Fallback culture that the parsing helpers use when no culture is passed in.
		/// </summary>
		static public CultureInfo DefaultCulture = new CultureInfo("en-US");
	}
}
