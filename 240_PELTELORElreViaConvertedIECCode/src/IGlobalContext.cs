using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ConvertedIECCode
{
	/// <summary>
	/// The context that converted IEC code hands through every call; the extended views
	/// (IGlobalContext2, IGlobalContext3) build on it. Callers use it only as a handle.
	/// </summary>
	[ReleasedInterfaceAttribute()]
	public interface IGlobalContext
	{
	}
}
