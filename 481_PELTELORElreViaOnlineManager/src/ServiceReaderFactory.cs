using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using System.IO;

namespace PELTELOR.ElreVia.OnlineManager
{
	/// <summary>
	/// Creates service readers to parse raw communication data.
	/// </summary>
	[TypeGuid("{9b6d311b-a19a-4882-b618-c5cb0cf9cb8d}")]
	public class ServiceReaderFactory: IServiceReaderFactory
	{
		/// <summary>
		/// Creates a <see cref="IServiceReader">IServiceReader</see> for the stream <paramref name="data">data</paramref>.
		/// </summary>
		/// <param name="data">the stream containing the raw data</param>
		/// <param name="byteOrder">the byte order (endianness) that is used to encode multi-byte values</param>
		/// <returns>the service reader</returns>
		public IServiceReader Create( Stream data, TargetByteOrder byteOrder ) { return new ServiceReader( data, byteOrder ); }
	}
}
