using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Device object placeholder resolver interface</para>
	/// <para>The interface is used to resolve place holders located in declaration text</para>
	/// </summary>
	/// <remarks>This interface is an internal addition to support read only parameters.</remarks>
	[ReleasedInterface]
	public interface IDeviceObjectPlaceholderResolver
	{
		/// <summary>
		/// <para>Return the resolution for the passed place holder</para>
		/// </summary>
		/// <param name="stPlaceholder">place holder without colons</param>
		/// <returns>the resolution or <c>null</c> if the place holder cannot be resolved</returns>
		string PlaceholderResolution(string stPlaceholder);
	}
}
