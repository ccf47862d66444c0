using System.Drawing;
using System;
using System.Globalization;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Defines a frame adapter interface.
	/// </summary>
	public interface IFrameEnvironmentAdapter
	{
		/// <summary>
		/// Gets the frame application window implementation.
		/// </summary>
		/// <value>The frame application window implementation.</value>
		object FrameApplicationWindow
		{
			// This is returned as object so the contract does not depend on a UI framework; cast
			// it to the host window type.
			get;
		}

		/// <summary>
		/// Gets the temporary directory path.
		/// </summary>
		/// <value>The temporary directory path.</value>
		string TemporaryDirectoryPath
		{
			get;
		}

		/// <summary>
		/// Gets the working directory path.
		/// </summary>
		/// <value>The working directory path.</value>
		string WorkingDirectoryPath
		{
			get;
		}

		/// <summary>
		/// Gets the resource provider.
		/// </summary>
		/// <value>The resource provider.</value>
		IResourceProvider ResourceProvider
		{
			get;
		}

		/// <summary>
		/// Gets if the project repository is available.
		/// </summary>
		/// <value>The project repository available state.</value>
		bool IsProjectRepositoryAvailable
		{
			// Project file access through IGroupedProjectFileStorageFrameAdapter should only be
			// attempted when this is true.
			get;
		}

		/// <summary>
		/// Gets a value indicating whether a large icon set is preferred or not.
		/// </summary>
		/// <value><c>true</c> if a large icon set is preferred; otherwise, <c>false</c>.</value>
		bool IsLargeIconSetPreferred
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the view only mode (original tool option) is active.
		/// </summary>
		/// <value><c>true</c> if the  view only mode is active; otherwise, <c>false</c>.</value>
		bool IsViewOnlyModeActive
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether [then the option external SymbolFile Load is active].
		/// </summary>
		/// <value><c>true</c> if [external symbol file load active]; otherwise, <c>false</c>.</value>
		bool IsExternalSymbolFileLoadOptionActive
		{
			get;
		}

		/// <summary>
		/// Gets a value indicating whether the automotive add on is installed or not.
		/// </summary>
		/// <value><c>true</c> if the automotive add on is installed; otherwise, <c>false</c>.</value>
		bool IsAutomotiveAddOnInstalled
		{
			get;
		}

		/// <summary>
		/// Gets the global regional culture used by all Engineering tooling.
		/// </summary>
		/// <value>The global regional culture.</value>
		CultureInfo RegionalCulture
		{
			// Use this culture, not the thread culture, when formatting numbers for display so
			// that all tools agree.
			get;
		}

		/// <summary>
		/// Prints the oscilloscope document frame.
		/// </summary>
		/// <param name="rectF">The rect F.</param>
		/// <param name="graphics">The graphics.</param>
		/// <param name="pages">The pages.</param>
		/// <param name="footerName">Name of the footer.</param>
		/// <returns>
		/// The remaining document rectangle
		/// </returns>
		RectangleF PrintDocumentFrame( RectangleF rectF, Graphics graphics, string pages, string footerName );

		/// <summary>
		/// Sets the value of a global oscilloscope tool option.
		/// </summary>
		/// <param name="key">The key of the tool option.</param>
		/// <param name="value">The value of the tool option.</param>
		void SetGlobalToolOptionValue( string key, string value );

		/// <summary>
		/// Gets the value of a global oscilloscope tool option.
		/// </summary>
		/// <param name="key">The key of the tool option.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The stored tool option's value.</returns>
		string GetGlobalToolOptionValue( string key, string defaultValue );

		/// <summary>
		/// Gets the Frame's background color used for panel boxes (GroupBox).
		/// </summary>
		int PanelBoxBackgroundColor
		{
			// This and the following colors are packed ints; convert them with Color.FromArgb.
			get;
		}

		/// <summary>
		/// Gets the Frame's line color used for panel boxes (GroupBox).
		/// </summary>
		int PanelBoxLineColor
		{
			get;
		}

		/// <summary>
		/// Gets the Frame's background color used to show the rectangle of an active filter in summarization control.
		/// </summary>
		int ActiveFilterBackgroundColor
		{
			get;
		}

		/// <summary>
		/// Shows an error dialog.
		/// </summary>
		/// <param name="text">The message.</param>
		void ShowError( string text );

		/// <summary>
		/// Shows an error dialog.
		/// </summary>
		/// <param name="text">The message.</param>
		/// <param name="exception">The exception.</param>
		void ShowError( string text, Exception exception );

		/// <summary>
		/// Shows an error dialog with alarm bell etc.
		/// </summary>
		/// <param name="text">The message.</param>
		void ShowQuietError( string text );

		/// <summary>
		/// Shows an error dialog with alarm bell etc.
		/// </summary>
		/// <param name="text">The message.</param>
		/// <param name="exception">The exception.</param>
		void ShowQuietError( string text, Exception exception );
	}
}
