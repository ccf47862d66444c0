using System.Drawing;

namespace Lanrovel.Engineering.Customization.Contracts.Model
{
	/// <summary>
	/// Provides customization for the EASY Starter.
	/// </summary>
	public interface IEasyStarter : IProgram
	{
		/// <summary>
		/// Provides access to the communication settings.
		/// </summary>
		ICommunication Communication { get; }

		/// <summary>
		/// Gets the name of the png with the header of the report. This should be the same file that is given to the "ReportEdit.exe" via "/headerPNGFile " parameter.
		/// </summary>
		string ReportHeaderImageFileName { get; }

		/// <summary>
		/// Gets the image in the report header.
		/// </summary>
		Image ReportHeaderImage { get; }

		/// <summary>
		/// Returns whether the specified package shall be installed offline, even if server is reachable.
		/// </summary>
		/// <param name="packageName">Name of the package.</param>
		/// <returns><see langword="true" /> if the package shall be installed offline; otherwise, <see langword="false" />.</returns>
		bool IsOfflinePackage(string packageName);

		/// <summary>
		/// Gets a value indicating whether reduced report headers should be created for this software.
		/// </summary>
		bool UseReducedReportHeaders { get; }

		/// <summary>
		/// Gets a value indicating whether help should be shown as PDF file.
		/// </summary>
		bool HelpAsPdf { get; }

		/// <summary>
		/// Gets a value indicating whether the deeper system bus configuration features should be shown.
		/// </summary>
		bool ShowSystemBusConfiguration { get; }

		/// <summary>
		/// Gets the settings customization.
		/// </summary>
		ISettingsCustomization SettingsCustomization { get; }

		/// <summary>
		/// Gets a value indicating whether dcd import is supported.
		/// </summary>
		bool IsDcdImportSupported { get; }

		/// <summary>
		/// Gets a value indicating whether motor selection is enabled.
		/// </summary>
		bool MotorSelectionEnabled { get; }

		/// <summary>
		/// Gets the product info is enabled.
		/// </summary>
		bool ProductInfoEnabled { get; }

		/// <summary>
		/// Gets or sets the icon.
		/// </summary>
		System.Drawing.Icon Icon { get; set; }
	}
}
