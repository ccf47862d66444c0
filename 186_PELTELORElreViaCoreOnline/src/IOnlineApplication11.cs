using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online.GwClient;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Describes extended Online application interface to handle hex files
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication11 : IOnlineApplication10
	{
		/// <summary>
		/// Writes the download command stream for a hex-file download. It is the counterpart of
		/// StreamDownloadCommand, and the caller keeps ownership of the writer.
		/// </summary>
		void StreamDownloadCommandForHexFile(System.IO.BinaryWriter writer);
		/// <summary>Downloads application to next logged in device</summary>
		/// <param name="bOnlineChange">true for online change, false otherwise</param>
		void DownloadNoGenerateCode(bool bOnlineChange);
	}
}
