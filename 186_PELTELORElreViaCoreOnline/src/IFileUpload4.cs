using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The interface <see cref="IFileUpload4"/> enhances the <see cref="IFileUpload3"/> interface. It provides a mechanism for checking 
	/// whether the file which should be upload is already on the host.
	/// </summary>
	[ReleasedInterface()]
	public interface IFileUpload4 : IFileUpload3
	{
		/// <summary>
		/// Returns whether the file which should be uploaded is already on the host.
		/// </summary>
		bool AlreadyUpToDate{get;}
	}
}
