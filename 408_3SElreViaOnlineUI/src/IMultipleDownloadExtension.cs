using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Represents MultipleDownload Extension.
	/// </summary>
	[ReleasedInterface]
	public interface IMultipleDownloadExtension
	{
		/// <summary>
		/// The provider.
		/// </summary>
		IMultipleDownloadExtensionProvider Provider { get; }
		/// <summary>
		/// Name of the Extension.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Whether or not is selected.
		/// </summary>
		bool Selected { get; }
		/// <summary>
		/// Check preconditions.
		/// </summary>
		void Check(IMultipleDownloadContext context);
		/// <summary>
		/// Build it.
		/// </summary>
		void Build(IMultipleDownloadContext context);
		/// <summary>
		/// Test the connecton.
		/// </summary>
		void TestConnection(IMultipleDownloadContext context);
		/// <summary>
		/// Actual download.
		/// </summary>
		bool PerformDownload(IMultipleDownloadContext context);
	}
}
