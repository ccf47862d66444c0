using System.Collections.Generic;
using System.IO;
using Lanrovel.Engineering.Customization.Contracts.Model;

namespace Lanrovel.Engineering.Customization.Contracts.Services
{
	/// <summary>
	/// Provides programm customization.
	/// </summary>
	public interface ICustomization
	{
		/// <summary>
		/// Gets company name (internal name).
		/// </summary>
		string CompanyName { get; }

		/// <summary>
		/// Gets company name resource key.
		/// </summary>
		string CompanyNameKey { get; }

		/// <summary>
		/// Gets the optional preset language.
		/// </summary>
		string PresetLanguage { get; }

		/// <summary>
		/// Gets the theme.
		/// </summary>
		ITheme Theme { get; }

		/// <summary>
		/// Gets a value indicating whether the EASY Starter is supported.
		/// </summary>
		IEasyStarter EasyStarter { get; }

		/// <summary>
		/// Gets a value indicating whether the Parameter List is supported.
		/// </summary>
		ISafetyParameterList SafetyParameterList { get; }

		/// <summary>
		/// Gets a value indicating whether the Application Loader is supported.
		/// </summary>
		IProgram ApplicationLoader { get; }

		/// <summary>
		/// Gets a value indicating whether the Firmware Loader is supported.
		/// </summary>
		IProgram FirmwareLoader { get; }

		/// <summary>
		/// Gets a value indicating whether the Package Manager is supported.
		/// </summary>
		IPackageManager PackageManager { get; }

		/// <summary>
		/// Gets a value indicating whether the Package Repository is supported.
		/// </summary>
		IPackageRepository PackageRepository { get; }

		/// <summary>
		/// Gets the customers.
		/// </summary>
		IEnumerable<ICustomer> Customers { get; }

		/// <summary>
		/// Gets the registry.
		/// </summary>
		IRegistry Registry { get; }

		/// <summary>
		/// Gets information that relates to a customized folder.
		/// </summary>
		ICustomizedFolder CustomizedFolder { get; }

		/// <summary>
		/// Gets the package directory.
		/// </summary>
		DirectoryInfo GetPackageRepositoryDirectory();

		/// <summary>
		/// Replaces the product names with the current names.
		/// </summary>
		/// <param name="text">possibly old texts.</param>
		/// <returns>
		/// text with new names.
		/// </returns>
		string ReplaceProductNames(string text);

		/// <summary>
		/// Replaces the name of the company.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <returns>
		/// text with new names.
		/// </returns>
		string ReplaceCompanyName(string text);

		/// <summary>
		/// Gets the security.
		/// </summary>
		ISecurity Security { get; }
	}
}
