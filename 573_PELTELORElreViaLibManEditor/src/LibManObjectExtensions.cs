using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// Extension methods for the <see cref="PELTELOR.ElreVia.LibManObject.ILibManObject"/> type.
	/// </summary>
	public static class LibManObjectExtensions
	{
		/// <summary>
		/// Returns a hash table with <see cref="PELTELOR.ElreVia.LibManObject.ILibManItem"/> elements which were inserted directly into library manager.
		/// Using this list you can distinct between library items you have entered in library manager and placeholder libraries which had been resolved automatically.
		/// </summary>
		/// <param name="lmo">The <see cref="PELTELOR.ElreVia.LibManObject.ILibManObject"/> object to examine.</param>
		/// <returns>
		/// A dictionary containing all library items entered in library manager, keyed by their names.
		/// </returns>
		public static Dictionary<string, PELTELOR.ElreVia.LibManObject.ILibManItem> GetTopLevelLibManItemTable(this PELTELOR.ElreVia.LibManObject.ILibManObject lmo)
		{
			// Keyed by item name. ToDictionary throws ArgumentException if two items share a name,
			// and ArgumentNullException if a name is null.
			return
				lmo.GetAllLibraries(false)
				.ToDictionary(lmi => lmi.Name);
		}

		/// <summary>
		/// Gets all redirect rules.
		/// </summary>
		/// <param name="lmo">ILibManObject</param>
		/// <returns>Hash Dictionary with placeholder libraries as keys and the corresponding resolution as value.</returns>
		public static Dictionary<string, string> GetRedirections(this PELTELOR.ElreVia.LibManObject.ILibManObject lmo)
		{
			if (lmo == null)
			{
				throw new ArgumentNullException(nameof(lmo));
			}

			// Objects without ILibManObject5 yield an empty table, so they compare equal to
			// objects that have no redirections.
			LibManObject.ILibManObject5 lmo5 = lmo as LibManObject.ILibManObject5;
			if (lmo5 != null)
			{
				PELTELOR.ElreVia.LibManObject.IPlaceholderRedirection pR = lmo5.PlaceholderRedirection;
				Dictionary<string, string> stRedirections = new Dictionary<string, string>();
				foreach (var stPlaceholder in pR.GetRedirectedPlaceholderNames())
				{
					// Add throws if the same placeholder name is returned twice.
					stRedirections.Add(stPlaceholder, pR.GetRedirectedPlaceholderResolution(stPlaceholder));
				}
				return stRedirections;
			}
			return new Dictionary<string, string>();
		}

		/// <summary>
		/// Gets all parameter values.
		/// </summary>
		/// <param name="lmo">ILibManObject</param>
		/// <returns>Hash table with library identifications as keys and for every library a hash table with its parameters and
		/// parameter values as values. The parameter values are of type IExpression.</returns>
		public static Dictionary<string, Dictionary<string, Core.LanguageModel.IExpression>> GetParameterValues(this PELTELOR.ElreVia.LibManObject.ILibManObject lmo)
		{
			if (lmo == null)
			{
				throw new ArgumentNullException(nameof(lmo));
			}
			// Objects without ILibManObject11 yield an empty table, the same result as having no
			// parameter values.
			LibManObject.ILibManObject11 lmo11 = lmo as LibManObject.ILibManObject11;
			if (lmo11 != null)
			{
				IEnumerable<string> libraryValues = lmo11.GetAllLibrariesWithParameterValues();
				Dictionary<string, Dictionary<string, Core.LanguageModel.IExpression>> parameterValues =
					new Dictionary<string, Dictionary<string, Core.LanguageModel.IExpression>>();
				foreach (var stLibInfo in libraryValues)
				{
					// Add throws if the same library identification is returned twice.
					parameterValues.Add(stLibInfo, lmo11.GetParameterValues(stLibInfo));
				}
				return parameterValues;
			}
			return new Dictionary<string, Dictionary<string, Core.LanguageModel.IExpression>>();
		}

		/// <summary>
		/// Returns a key used to retrieve parameter values using <see cref="PELTELOR.ElreVia.LibManObject.ILibManObject11.GetParameterValues"/>
		/// </summary>
		/// <param name="lmi">The <see cref="PELTELOR.ElreVia.LibManObject.ILibManItem"/> object to examine.</param>
		/// <returns>
		/// The display name of the managed library if available, otherwise the name of the item.
		/// </returns>
		public static string GetKeyForRetrievingParameterTable(this PELTELOR.ElreVia.LibManObject.ILibManItem lmi)
		{
			PELTELOR.ElreVia.LibManObject.IManagedLibManItem mlmi = lmi as LibManObject.IManagedLibManItem;
			// Falls back to the item name when the item is unmanaged, has no managed library, or
			// the display name is null or empty.
			if (mlmi != null && mlmi.ManagedLibrary != null && (!string.IsNullOrEmpty(mlmi.ManagedLibrary.DisplayName)))
			{
				return mlmi.ManagedLibrary.DisplayName;
			}
			return lmi.Name;
		}

		/// <summary>
		/// Extends <see cref="string"/> with a method convenience to trim version information from a library's display name. 
		/// </summary>
		/// <param name="stDisplayName">The <see cref="string"/> to extended.</param>
		/// <returns>A trimmed version of the extended <see cref="string"/>.</returns>
		public static string GetVersionFreeDisplayName(this string stDisplayName)
		{
			APEnvironment.LibraryLoader.ParseDisplayName(stDisplayName, out string stLibraryName, out string stLibraryVersion, out string stCompanyName);

			// The version is dropped. A parsed name Lib with company Comp gives "Lib, (Comp)",
			// with a comma, a space and parentheses.
			return $"{stLibraryName}, ({stCompanyName})";

		}
	}
}
