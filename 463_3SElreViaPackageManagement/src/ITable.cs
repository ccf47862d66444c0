using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// Table for localized and neutral strings.
	/// </summary>
	/// <remarks>
	/// Tables can contain special keywords for use with various installation actions. Such keywords would (in 
	/// models) be noted as the string ID (e.g. "$ProductName"), but would have an '@' prepended in the table 
	/// entry (e.g. "@$ProductName").
	/// <para>
	/// For a list of such keywords and their meaning, please see the documentation for <see cref="IPackageInstallationContext.TargetUpdateInfo"/>.
	/// </para>
	/// </remarks>
	[ReleasedInterface("3.5.0.0")]
    public interface ITable
    {
        /// <summary>
        /// Sets a neutral string
        /// </summary>
        /// <param name="stId">The string ID</param>
        /// <param name="stValue">The string itself</param>
        [ReleasedMethod("3.5.0.0")]
        void SetNeutralString(string stId, string stValue);
        /// <summary>
        /// Sets a localized string
        /// </summary>
        /// <param name="stId">The string ID</param>
        /// <param name="culture">The culture</param>
        /// <param name="stText">The string itself</param>
        [ReleasedMethod("3.5.0.0")]
        void SetLocalizedString(string stId, CultureInfo culture, string stText);
        /// <summary>
        /// Deletes a string
        /// </summary>
        /// <param name="stId">The string ID</param>
        /// <param name="culture">The string's culture or null if it is the neutral string</param>
        [ReleasedMethod("3.5.0.0")]
        void DeleteString(string stId, CultureInfo culture);
        /// <summary>
        /// Get the strings for the requested culture
        /// </summary>
        /// <param name="ci">The culture</param>
        /// <returns>A dictionary with all strings from the table, mapped to their IDs</returns>
        [ReleasedMethod("3.5.10.0")]
        Dictionary<string, string> GetStringByCulture(CultureInfo ci);
        /// <summary>
        /// Returns all string IDs from the table
        /// </summary>
        /// <returns>An array with string IDs</returns>
        [ReleasedMethod("3.5.0.0")]
        string[] GetIdList();
        /// <summary>
        /// Returns the cultures for which there are strings in the table
        /// </summary>
        /// <returns>An array of defined cultures</returns>
        [ReleasedMethod("3.5.0.0")]
        CultureInfo[] GetDefinedLanguages();
        /// <summary>
        /// Deletes all strings for one culture (except the neutral string)
        /// </summary>
        /// <param name="culture">The culture to delete</param>
        [ReleasedMethod("3.5.0.0")]
        void DeleteLanguage(CultureInfo culture);
        /// <summary>
        /// Returns the neutral string
        /// </summary>
        /// <param name="stId">The ID of the string</param>
        /// <returns>The string</returns>
        [ReleasedMethod("3.5.0.0")]
        string GetNeutralString(string stId);
        /// <summary>
        /// Returns the string for one culture
        /// </summary>
        /// <param name="stId">The ID of the string</param>
        /// <param name="culture">The requested culture</param>
        /// <returns>The string if it is available for the requested culture, else the neutral string</returns>
        [ReleasedMethod("3.5.0.0")]
        string GetLocalizedString(string stId, CultureInfo culture);
        /// <summary>
        /// Returns a hash of all cultures and their corresponding strings for one string ID
        /// </summary>
        /// <param name="stId">The ID of the string</param>
        /// <returns>A hash of all cultures and their corresponding strings for one string ID</returns>
        [ReleasedMethod("3.5.0.0")]
        Dictionary<CultureInfo, string> GetLocalizations(string stId);
        /// <summary>
        /// Deletes the entry with the specified culture
        /// </summary>
        /// <param name="stId">The string ID</param>
        [ReleasedMethod("3.5.0.0")]
        void DeleteEntry(string stId);
        /// <summary>
        /// This event is raised whenever the content of the item changes.
        /// </summary>
		[System.Obsolete("The Package Designer is no longer part of the Package Manager, so this type is meaningless now.")]
		[ReleasedEvent("3.5.0.0")]
        event ItemChangedEventHandler ItemChanged;
    }
}
