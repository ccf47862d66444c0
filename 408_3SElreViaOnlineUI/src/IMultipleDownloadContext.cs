using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Used as a context for MultipleDownload.
	/// </summary>	
	[ReleasedInterface]
	public interface IMultipleDownloadContext
	{
		/// <summary>
		/// Array of all downloadable applications
		/// </summary>
		Guid[] Applications { get; }
		/// <summary>
		/// Array of all download extensions
		/// </summary>
		IMultipleDownloadExtension[] Extensions { get; }
		/// <summary>
        /// Initialize all persistent variables (maybe based on Execution Plan) after the download
		/// </summary>
		bool InitPersistentVars { get; }
		/// <summary>
        /// Default whether old bootapplication and bootproject needs to be deleted or not
		/// </summary>
		bool DeleteOldApps { get; }
		/// <summary>
        /// Default whether all applications required 'Start All Application' check box or not.
		/// </summary>
		bool StartAllApps { get; }
		/// <summary>
		/// Whether throws an exception when canceled by user or not
		/// </summary>
		bool ThrowIfAborted{ get; }
		/// <summary>
		/// Whether shows or not the result dialog
		/// </summary>
		bool OmitResultDialog { get; }
		/// <summary>
		/// Provides online change option
		/// </summary>
		OnlineChangeOption OnlineChange{ get; }
	}
}
