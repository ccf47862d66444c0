using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The interface <see cref="IFileDownload3"/> enhances the <see cref="IFileDownload2"/> interface. It provides a mechanism for checking 
	/// whether the file which should be downloaded is already on the device.
	/// </summary>
	[ReleasedInterface()]

	public interface IFileDownload3 : IFileDownload2
	{
		/// <summary>
		/// Returns whether the file which should be downloaded is already on the device.
		/// </summary>
		bool AlreadyUpToDate{get;}
	}
}
