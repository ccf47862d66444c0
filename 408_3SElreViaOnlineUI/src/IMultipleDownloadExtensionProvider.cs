using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.OnlineUI
{
	/// <summary>
	/// Extension Provider used by MultipleDownload.
	/// </summary>
	[ReleasedInterface]
	public interface IMultipleDownloadExtensionProvider
	{
		/// <summary>
		/// The name of the Provider.
		/// </summary>
		string Name { get; }
		
		/// <summary>
		/// Array of available extensions.
		/// </summary>
		IMultipleDownloadExtension[] GetExtensions();
	}
}
