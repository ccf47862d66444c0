using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Schema;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.PackageManagement.Properties;

namespace PELTELOR.ElreVia.PackageManagement
{
	/// <summary>
	/// Represents a FileTable definition.
	/// </summary>
	internal class FileTable : ITable, IHasAssociatedOnlineHelpTopic
	{
		/// <summary>
		/// Same layout as StringTable: ID to culture to path, plus one neutral path per ID.
		/// </summary>
		private readonly Dictionary<string, Dictionary<CultureInfo, string>> _localizedPaths = 
			new Dictionary<string, Dictionary<CultureInfo, string>>();
		private readonly Dictionary<string, string> _neutralPaths = new Dictionary<string, string>();

		/// <summary>
		/// IDs whose last localized path is removed are dropped after enumeration ends, even with a
		/// neutral path; GetLocalizedPath then falls back to that.
		/// </summary>
		public void DeleteLanguage(CultureInfo culture)
		{
			List<string> toRemove = null;
			var cChanges =
				new Dictionary<string, Dictionary<CultureInfo, string>>();
			foreach (var pair in _localizedPaths)
			{
				/* Get the inner dictionary and modify it... */
				var inner = pair.Value;
				if (inner.Keys.Contains(culture))
				{
					inner.Remove(culture);

					if (inner.Count == 0)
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
								{ _localizedPaths.Remove(p); });
			}
			/* ... and put them back. */
			foreach (var pair in cChanges)
			{
				_localizedPaths[pair.Key] = pair.Value;
			}
		}

		public void SetNeutralString(string stId, string stValue)
		{
			_neutralPaths[stId] = stValue;

			if (ItemChanged != null)
			{
				ItemChanged(this, new EventArgs());
			}
		}

		public void SetLocalizedString(string stId, CultureInfo culture, string stText)
		{
			Dictionary<CultureInfo, string> localPaths = null;

			if (!string.IsNullOrEmpty(stId) && culture != null)
			{
				/* Add or replace string, if exists already */
				_localizedPaths.TryGetValue(stId, out localPaths);
				if (localPaths != null)
				{
					localPaths[culture] = stText;
				}
				else
				{
					localPaths = new Dictionary<CultureInfo, string>();
					localPaths[culture] = stText;
				}
			}
			else if (!string.IsNullOrEmpty(stId) && culture == null)
			{
				/* If culture is null, add empty entry only */
				_localizedPaths.TryGetValue(stId, out localPaths);
				if (localPaths == null)
				{
					localPaths = new Dictionary<CultureInfo, string>();
				}
			}

			if (localPaths != null)
			{
				_localizedPaths[stId] = localPaths;
				if (ItemChanged != null)
				{
					ItemChanged(this, new EventArgs());
				}
			}
		}

		public void DeleteString(string stId, CultureInfo culture)
		{
			// Unlike StringTable, a null or empty ID is ignored here instead of being passed to
			// the dictionary.
			if (string.IsNullOrEmpty(stId))
			{
				return;
			}
			if (culture == null)
			{
				_neutralPaths.Remove(stId);
				if (_localizedPaths.ContainsKey(stId))
				{
					_localizedPaths.Remove(stId);
				}
			}
			else
			{
				_localizedPaths.TryGetValue(stId, out var localPaths);
				if (localPaths != null)
				{
					localPaths.Remove(culture);
					_localizedPaths[stId] = localPaths;
				}
			}
		}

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
				stringByCulture = _neutralPaths;
				return stringByCulture;
			}

			var localized =
				from localization in _localizedPaths
				where
				localization.Value.Keys.Contains(ci)
				select localization;

			foreach (var str in localized)
			{
				str.Value.TryGetValue(ci, out var path);
				stringByCulture[str.Key] = path;
			}

			return stringByCulture;
		}

		public string[] GetIdList()
		{
			// Lists only IDs that have a neutral path.
			return _neutralPaths.Keys.ToArray();
		}

		public CultureInfo[] GetDefinedLanguages()
		{
			var languages = new List<CultureInfo>();

			foreach (var pair in _localizedPaths)
			{
				languages.AddRange(pair.Value.Keys);
			}
			// NeutralCulture is always appended, so there is at least one entry.
			languages.Add(new NeutralCulture());
			return languages.Distinct().ToArray();
		}

		public string GetNeutralString(string stId)
		{
			if (!_neutralPaths.TryGetValue(stId, out var path))
			{
				throw new XmlSchemaException(
					string.Format(Resources.UnresolvedStringTableReference, stId));
			}

			return path;
		}

		/// <summary>
		/// Returns the path for the specified STID string ID in the
		/// specified language CULTURE.
		/// </summary>
		/// <remarks>
		/// This can be the language neutral path, the path in the
		/// current UI language of the desired path.
		/// </remarks>
		/// <param name="stId">String table identifier.</param>
		/// <param name="culture">CultureInfo instance of actual language.</param>
		public string GetLocalizedPath(string stId, CultureInfo culture)
		{
			if (!_localizedPaths.TryGetValue(stId, out var localizations))
			{
				return GetNeutralString(stId);
			}

			// The walk stops at the invariant culture, so a null or invariant culture goes
			// straight to the neutral path.
			while (culture != null && !CultureInfo.InvariantCulture.Equals(culture))
			{
				localizations.TryGetValue(culture, out var path);
				if (path != null)
				{
					return path;
				}
				else
				{
					culture = culture.Parent;
				}
			}

			return GetNeutralString(stId);
		}

		/// <summary>
		/// Implements IStringTable.GetLocalizedString().
		/// </summary>
		public string GetLocalizedString(string stId, CultureInfo culture)
		{
			return GetLocalizedPath(stId, culture);
		}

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
			return _localizedPaths.TryGetValue(stId, out var localization) ? localization : new Dictionary<CultureInfo, string>();
		}

		/// <summary>
		/// Removes both the neutral and localized variant (if existent) for a specific string.
		/// </summary>
		/// <param name="stId">Specifies the string table id of the string which shall be removed</param>
		public void DeleteEntry(string stId)
		{
			_neutralPaths.Remove(stId);
			_localizedPaths.Remove(stId);
		}

		/// <summary>
		/// Returns the OnlineHelp URL.
		/// </summary>
		/// <returns>The OnlineHelp URL.</returns>
		public string GetOnlineHelpUrl()
		{
			return "ELREVIA_Package_Designer.chm::/PD_FileTable.htm";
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
