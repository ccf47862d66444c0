using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a StringTable definition.
	/// </summary>
	internal class StringTable : ITable, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// In detail, there are two dictionaries which handle this issue:
		/// <para/>
		/// - the outer one maps a string table ID ($10) to a dictionary in which the localized
		///   variants are packed for each culture found. So e.g. for $10[de-DE] the "Hallo Welt!" gets
		///   stored and is associated with the "$10" string.
		/// - the second is that one mentioned above which handle the localized string values.
		/// </summary>
		private readonly Dictionary<string, Dictionary<CultureInfo, string>> _localizedStrings = 
			new Dictionary<string, Dictionary<CultureInfo, string>>();
		/// <summary>
		/// Holds exactly one neutral text per ID; Parse adds an ID here and to _localizedStrings
		/// together, so both dictionaries share the same keys after parsing.
		/// </summary>
		private readonly Dictionary<string, string> _neutralStrings = new Dictionary<string, string>();

		#region ITable members
		/// <summary>
		/// Reads every String child of element, with its single Neutral text and any Localized
		/// texts keyed by culture.
		/// </summary>
		public void Parse(XmlElement element)
		{
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			// Only String children are accepted, and the table element itself may carry no
			// attributes.
			XmlHelper.CheckAllowedElementsNoAttributes(element, "String");

			foreach (XmlNode childNode in element.ChildNodes)
			{
				if (childNode.NodeType == XmlNodeType.Element)
				{
					XmlElement stringElement = (XmlElement)childNode;
					string stId = XmlHelper.GetRequiredStringAttribute(stringElement, "Id");
					// Both lookups are done so the debug check can confirm the two dictionaries
					// still share the same keys.
					bool se = _localizedStrings.ContainsKey(stId);
					bool ce = _neutralStrings.ContainsKey(stId);

					Debug.Assert(se == ce); /* as both are always set simultaneously, we don't care about we check */

					// A repeated Id anywhere in the table stops the whole parse rather than
					// overwriting the earlier entry.
					if (se)
					{
						throw new XmlSchemaException(
							string.Format(Resources.DuplicateStringTableEntries, stId));
					}

					XmlHelper.CheckAllowedElements(stringElement, "Neutral", "Localized");
					XmlHelper.CheckAllowedAttributes(stringElement, "Id");

					string neutralString = null;
					Dictionary<CultureInfo, string> localizedStrings =
						new Dictionary<CultureInfo, string>();

					foreach (XmlNode localizedStringNode in stringElement.ChildNodes)
					{
						if (localizedStringNode.NodeType == XmlNodeType.Element)
						{
							XmlElement localizedStringElement = (XmlElement)localizedStringNode;

							if (localizedStringElement.Name == "Neutral")
							{
								// A second Neutral element for the same ID is rejected, even if
								// its text is identical.
								if (neutralString != null)
								{
									throw new XmlSchemaException(
										string.Format(Resources.DuplicateNeutralElement, stId));
								}
								else
								{
									XmlHelper.CheckAllowedElementsNoAttributes(localizedStringElement);
									// An empty Neutral element still yields "" rather than null,
									// so it counts as present.
									neutralString = localizedStringElement.InnerText;
								}
							}
							else if (localizedStringElement.Name == "Localized")
							{
								XmlHelper.CheckAllowedElements(localizedStringElement);
								XmlHelper.CheckAllowedAttributes(localizedStringElement, "Culture");

								CultureInfo culture = XmlHelper.GetRequiredCultureInfoAttribute(
									localizedStringElement, "Culture");
								string localizedString = localizedStringElement.InnerText;

								// Two Localized elements with the same culture under one ID are
								// rejected.
								if (localizedStrings.ContainsKey(culture))
								{
									throw new XmlSchemaException(
										string.Format(Resources.DuplicateLocalizedElement,
											stId, culture));
								}
								else
								{
									localizedStrings[culture] = localizedString;
								}
							}
						}
					}

					// Every String must have a Neutral text, because GetLocalizedString falls back
					// to it when no culture matches.
					if (neutralString == null)
					{
						throw new XmlSchemaException(
							string.Format(Resources.MissingNeutralElement, stId));
					}
					else
					{
						// Both dictionaries are written only after the ID passes every check, so a
						// failing entry leaves neither one changed.
						_localizedStrings[stId] = localizedStrings;
						_neutralStrings[stId] = neutralString;
					}
				}
			}
		}

		/// <summary>
		/// Returns only the cultures with their own text for this ID; the neutral text is not
		/// listed, so the result can be empty.
		/// </summary>
		public CultureInfo[] GetDefinedCultures(string stId)
		{
			if (!_localizedStrings.TryGetValue(stId, out var localizations))
			{
				throw new XmlSchemaException(
					string.Format(Resources.UnresolvedStringTableReference, stId));
			}

			CultureInfo[] cis = new List<CultureInfo>(localizations.Keys).ToArray();
			return cis;
		}

		/// <summary>
		/// Walks from the requested culture up through its parents, e.g. de-AT, then de; it stops
		/// before the invariant culture and then returns the neutral text.
		/// </summary>
		public string GetLocalizedString(string stId, CultureInfo culture)
		{
			if (!_localizedStrings.TryGetValue(stId, out var localizations))
			{
				throw new XmlSchemaException(
					string.Format(Resources.UnresolvedStringTableReference, stId));
			}

			// Parent of a specific culture eventually yields the invariant culture, so this loop
			// always ends; a null culture goes straight to the neutral text.
			while (culture != null && !CultureInfo.InvariantCulture.Equals(culture))
			{
				localizations.TryGetValue(culture, out var str);

				if (str != null)
				{
					return str;
				}
				else
				{
					culture = culture.Parent;
				}
			}

			return GetNeutralString(stId);
		}

		public string GetNeutralString(string stId)
		{
			if (!_neutralStrings.TryGetValue(stId, out var s))
			{
				throw new XmlSchemaException(
					string.Format(Resources.UnresolvedStringTableReference, stId));
			}
			return s;
		}

		/// <summary>
		/// Uses the current thread's UI culture, so the result depends on the calling thread.
		/// </summary>
		public string GetLocalizedString(string stId)
		{
			return GetLocalizedString(stId, System.Threading.Thread.CurrentThread.CurrentUICulture);
		}
		#endregion

		#region IStringTable members

		[Obsolete("The Package Designer is no longer part of the Package Manager, so this member is meaningless now.")]
		public event ItemChangedEventHandler ItemChanged;
		#endregion

		/// <summary>
		/// Returns all (a dictionary of) localizations of a specific string.
		/// </summary>
		/// <param name="stId">Specifies the string table id which determines the specific string in which we are interested in</param>
		/// <returns>The dictionary of all localizations for a specific string. Because there can be no localized variant at all the result may be empty.</returns>
		public Dictionary<CultureInfo, string> GetLocalizations(string stId)
		{
			// An unknown ID yields a new empty dictionary rather than an exception; the returned
			// dictionary is the stored one when the ID exists.
			return _localizedStrings.TryGetValue(stId, out var localization) ? localization : new Dictionary<CultureInfo, string>();
		}

		/// <summary>
		/// Returns all (string table id, (language, string)-tuple)-tuples
		/// for a specific culture.
		/// </summary>
		/// <param name="ci">CultureInfo for which the tuples will be returned.</param>
		public Dictionary<string, string> GetStringByCulture(CultureInfo ci)
		{
			var stringByCulture = new Dictionary<string, string>();
			if (ci == null)
			{
				throw new ArgumentNullException("culture");
			}

			/* Explicitly handle the "neutral" language symbol. */
			if (ci.DisplayName.Equals("neutral", StringComparison.OrdinalIgnoreCase))
			{
				stringByCulture = _neutralStrings;
				return stringByCulture;
			}

			// Only IDs with a text for exactly this culture are included; no parent fallback is
			// done here.
			var localized =
				from localization in _localizedStrings
				where
				localization.Value.Keys.Contains(ci)
				select localization;

			foreach (var str in localized)
			{
				str.Value.TryGetValue(ci, out var stId);
				stringByCulture[str.Key] = stId;
			}

			return stringByCulture;
		}

		/// <summary>
		/// Removes both the neutral and localized variant (if existent) for a specific string.
		/// </summary>
		/// <param name="stId">Specifies the string table id of the string which shall be removed</param>
		public void DeleteEntry(string stId)
		{
			_neutralStrings.Remove(stId);
			_localizedStrings.Remove(stId);
		}

		/// <summary>
		/// Appends or replaces the neutral variant of string STVALUE with
		/// string table id STID.
		/// If it doesnt exist already a new entry will be created.
		/// </summary>
		/// <param name="stId">String table identifier.</param>
		/// <param name="stValue">String value to be added or replaced with.</param>
		public void SetNeutralString(string stId, string stValue)
		{
			_neutralStrings[stId] = stValue;

			if (ItemChanged != null)
			{
				ItemChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Appends or replaces the string STID with language info LANGLBIOE
		/// and its associated texty STTEXT.
		/// Language information is defined by CultureInfo.
		/// </summary>
		/// <remarks>
		/// This method, together with DeleteString implements the logic how
		/// on .NET side the package stringtable is represented and how these
		/// internal rules match up with XML definitions.
		/// </remarks>
		/// <param name="stId">String table identifier.</param>
		/// <param name="culture">CutureInfo instance for actual language.</param>
		/// <param name="stText">Localized string of string table string.</param>
		public void SetLocalizedString(string stId, CultureInfo culture, string stText)
		{
			Dictionary<CultureInfo, string> localStrings = null;

			if (!string.IsNullOrEmpty(stId) && culture != null)
			{
				/* Add or replace string, if exists already */
				_localizedStrings.TryGetValue(stId, out localStrings);
				// An existing inner dictionary is updated in place; otherwise a new one is created
				// and stored below.
				if (localStrings != null)
				{
					localStrings[culture] = stText;
				}
				else
				{
					localStrings = new Dictionary<CultureInfo, string>();
					localStrings[culture] = stText;
				}
			}
			else if (!string.IsNullOrEmpty(stId) && culture == null)
			{
				/* If culture is null, add empty entry only */
				_localizedStrings.TryGetValue(stId, out localStrings);
				// With a null culture only an empty localization set is ensured for the ID, so
				// GetLocalizedString can resolve it to the neutral text.
				if (localStrings == null)
				{
					localStrings = new Dictionary<CultureInfo, string>();
				}
			}

			// A null or empty ID leaves localStrings null, so nothing is stored and no event is
			// raised.
			if (localStrings != null)
			{
				_localizedStrings[stId] = localStrings;
				if (ItemChanged != null)
				{
					ItemChanged(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Removes the string STID if language info is specified by LANG.
		/// LANG can be null, if there is no language depending string with
		/// specified STID.
		/// </summary>
		/// <param name="stId">String table identifier.</param>
		/// <param name="culture">CultureInfo instance which identifies application language.</param>
		public void DeleteString(string stId, CultureInfo culture)
		{
			// A null culture removes the whole entry, neutral and all localized texts.
			if (culture == null)
			{
				_neutralStrings.Remove(stId);
				if (_localizedStrings.ContainsKey(stId))
				{
					_localizedStrings.Remove(stId);
				}
			}
			else
			{
				_localizedStrings.TryGetValue(stId, out var localStrings);
				if (localStrings != null)
				{
					// Removing the last culture keeps an empty inner dictionary, so the ID still
					// resolves to its neutral text.
					localStrings.Remove(culture);
					_localizedStrings[stId] = localStrings;
				}
			}
		}

		/// <summary>
		/// Returns all avaible string table id's.
		/// </summary>
		public string[] GetIdList()
		{
			/* Collect all stids */
			var stids = new List<string>();

			// Only IDs with a neutral text are listed; an ID that was added through
			// SetLocalizedString alone is left out.
			stids.AddRange(_neutralStrings.Keys);

			return stids.Distinct().ToArray();
		}

		/// <summary>
		/// Deletes all localized strings which have local as language info.
		/// </summary>
		/// <param name="culture">CultureInfo of specific projects language which have to be deleted.</param>
		public void DeleteLanguage(CultureInfo culture)
		{
			// Removals are collected first because the outer dictionary cannot be changed while it
			// is enumerated.
			List<string> toRemove = null;
			var cChanges = new Dictionary<string, Dictionary<CultureInfo, string>>();
			foreach (var pair in _localizedStrings)
			{
				/* Get the inner dictionary and modify it... */
				var inner = pair.Value;
				if (inner.Keys.Contains(culture))
				{
					inner.Remove(culture);

					// An ID left with no localized text and no neutral text is dropped from the
					// localized dictionary; an ID with a neutral text keeps an empty entry.
					if (inner.Count == 0 && !_neutralStrings.ContainsKey(pair.Key))
					{
						if (toRemove == null)
						{
							toRemove = new List<string>();
						}
						toRemove.Add(pair.Key);
					}
					else
					{
						cChanges[pair.Key] = inner;
					}
				}
			}
			/* Remove old outer ones */
			if (toRemove != null)
			{
				toRemove.ForEach(p =>
								{ _localizedStrings.Remove(p); });
			}
			/* ... and put them back. */
			foreach (var pair in cChanges)
			{
				_localizedStrings[pair.Key] = pair.Value;
			}
		}

		public CultureInfo[] GetDefinedLanguages()
		{
			var languages = new List<CultureInfo>();

			foreach (var pair in _localizedStrings)
			{
				languages.AddRange(pair.Value.Keys);
			}
			// A NeutralCulture is always appended, so the result is never empty even for an empty
			// table.
			languages.Add(new NeutralCulture());
			return languages.Distinct().ToArray();
		}

		/// <summary>
		/// Returns the OnlineHelp URL.
		/// </summary>
		/// <returns>The OnlineHelp URL.</returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_StringTable.htm";
		}

		/// <summary>
		/// Returns the OnlineHelp Keyword. The string may
		/// contain many keywords seperated by ';' (Automation Help).
		/// </summary>
		/// <returns>The OnlineHelp Keyword.</returns>
		public string GetOnlineHelpKeyword()
		{
			return null;
		}
	}
}
