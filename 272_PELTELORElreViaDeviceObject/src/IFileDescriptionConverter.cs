using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>A device description converter that reads description files by their extension</para>
	/// </summary>
	[ReleasedInterface]
	public interface IFileDescriptionConverter
	{
		/// <summary>
		/// <para>File extensions (with the dot) that this converter reads</para>
		/// </summary>
		string[] FileExtensions { get; }
	}
}
