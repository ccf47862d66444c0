using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// The interface <see cref="IFileUpload3"/> adds an additional function to the IFileUpload2 interface that makes it possible
	/// to specify a host path where the file should be uploaded to.
	/// </summary>	
	[ReleasedInterface()]
	public interface IFileUpload3 : IFileUpload2
	{
		/// <summary>
		/// Sets the host path where the file should be uploaded to.
		/// </summary>
		/// <param name="sHostPath">The host path.</param>
		void SetHostPath(string sHostPath);
	}
}
