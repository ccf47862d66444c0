using System.IO;

namespace Lanrovel.Engineering.Customization.Contracts.Services
{
	/// <summary>
	/// Provides access information about the customized folders.
	/// </summary>
	public interface ICustomizedFolder
	{
		/// <summary>
		/// Gets a value indicating the source directory of the "customproducts" folder.
		/// </summary>
		DirectoryInfo CommonApplicationDirectory { get; }

		/// <summary>
		/// Gets a value indicating the source directory of the "company" folder.
		/// </summary>
		public DirectoryInfo ApplicationDirectory { get; }
	}
}
