using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface abstracts the information about the content of a file
	/// </summary>
	[ReleasedInterface()]
	public interface IFileContentInfo
	{
		/// <summary>
		/// File name
		/// </summary>
		string Name{get;}
        
		/// <summary>
		/// CRC checksum that was calculated without the HexFile CRC checksum.
		/// </summary>
		uint CRCCheckSum { get; }

		/// <summary>
		/// Length of the whole file
		/// </summary>
		uint Size { get; }
	}
}
