using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Lanrovel.Engineering;

namespace Lanrovel.SystemManagement.Utilities
{
	/// <summary>
	/// A class for computing the list of all languages the system supports.
	/// The list given back is only updated by calling add.
	/// </summary>
	public class LanguageList : IEnumerable<Language>
	{
		/// <summary>
		/// Kept as CultureInfo rather than Language so display texts can be recomputed against the
		/// whole set on each enumeration.
		/// </summary>
		private readonly List<CultureInfo> languages = new List<CultureInfo>();
		
		/// <summary>
		/// Add a language by its name,
		/// if the language is not supported by the system it won't be
		/// respected.
		/// </summary>
		/// <param name="name">The name to add.</param>
		/// <exception cref="ArgumentException"><paramref name="name"/> is <see langword="null"/> or empty.</exception>
		public void Add(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				// Thrown for both null and empty input; ArgumentNullException derives from
				// ArgumentException, matching the documented exception.
				throw new ArgumentNullException("name");
			}

			CultureInfo cultureInfo;
		    try
		    {
		        // Unknown culture names raise ArgumentException (CultureNotFoundException), which
		        // is caught so unsupported names are skipped silently.
		        cultureInfo = new CultureInfo(name);
		    }
		    catch (ArgumentException)
		    {
                //no culture found do nothing.
		        return;
		    }

		    // CultureInfo equality compares names, so adding "de-DE" twice keeps one entry.
		    if (!languages.Contains(cultureInfo))
			{
				languages.Add(cultureInfo);
			}
		}

		/// <summary>
		/// Adds the names of languages to the list, if they are valid langauges.
		/// </summary>
		/// <param name="names">The languages to add.</param>
		public void AddRange(IEnumerable<string> names)
		{
			// A null sequence is treated as empty instead of throwing.
			if (names == null)
			{
				return;
			}

			foreach (string name in names)
			{
				Add(name);
			}
		}

		/// <summary>
		/// Gets the enumerator of the list, the list is sorted.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public IEnumerator<Language> GetEnumerator()
		{
			// A fresh sorted list is built on every call, so enumerators never see later Add calls
			// and sorting follows the current culture.
			List<Language> list = new List<Language>();

			foreach (CultureInfo cultureInfo in languages)
			{
				list.Add(new Language(GetText(cultureInfo), cultureInfo));
			}
			
			list.Sort(CompareLanguages);

			return list.GetEnumerator();
		}

		private static int CompareLanguages(Language l1, Language l2)
		{
			return string.Compare(l1.Text, l2.Text, StringComparison.CurrentCulture);
		}
		
		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Gets the native name for the culture info.
		/// This will be longer if there are two languages with the same first part
		/// e.g. Portuguese (Portugal) and Portuguese (Brazil) are qualified by their country name.
		/// </summary>
		/// <param name="cultureInfo">The culture for which to get the name.</param>
		/// <returns>The short native name used for the display.</returns>
		private string GetText(CultureInfo cultureInfo)
		{
			foreach(CultureInfo infoInList in languages)
			{
				// Two cultures sharing a parent, e.g. pt-PT and pt-BR, both get their full native
				// name so they stay distinguishable; a lone culture shows only its parent's name.
				if (infoInList != cultureInfo && infoInList.Parent.NativeName == cultureInfo.Parent.NativeName)
				{
					return FirstCharacterToUpper(cultureInfo.NativeName);
				}
			}

			return FirstCharacterToUpper(cultureInfo.Parent.NativeName);
		}

		private static string FirstCharacterToUpper(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			char[] letters = value.ToCharArray();
			// Only the first UTF-16 char is uppercased; the rest keeps the casing of the native
			// name.
			letters[0] = char.ToUpper(letters[0], CultureSettings.RegionalSettings);

			return new string(letters);
		}
	}
}
