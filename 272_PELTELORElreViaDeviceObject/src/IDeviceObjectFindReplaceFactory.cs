using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;


namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Factory provider for find/replace/refactoring on device objects</para>
	/// </summary>
	/// <remarks>
	/// supersedes the simple IDeviceObjectFindReplace interface
	/// </remarks>
	[ReleasedInterface]
	public interface IDeviceObjectFindReplaceFactory : IFindReplace, ISupportRefactoring
	{
		/// <summary>
		/// <para>Indicating if this interface should handle the specified meta object</para>
		/// </summary>
		/// <param name="mo">The object in question</param>
		/// <returns>True if this factory is responsible for the specified object</returns>
		bool GetMatch(IMetaObject mo);
	}
}
