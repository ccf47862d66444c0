using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface defines additional file functions which uses file contents.
	/// </summary>
	[ReleasedInterface]
	public interface IFileContentService
	{
		/// <summary>
		/// This methode calculates the crc checksum of the given file.
		/// </summary>
		/// <param name="content">Stream object of the file</param>
		/// <returns>CRC checksum of the file</returns>
		uint CalculateChecksum(System.IO.Stream content);
	}
}
