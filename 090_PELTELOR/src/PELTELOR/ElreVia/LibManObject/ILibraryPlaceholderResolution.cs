namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using System;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.TargetSettings;
	#endregion

	/// <summary>
	/// A resolver of library placeholders: gives the library that a placeholder stands for on a target.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPlaceholderResolution
	{
		string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholderName, string stDefaultResolution, out string stDefaultNamespace);
	}

	/// <summary>
	/// A resolver of library placeholders that takes the device's type guid instead of its target settings.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryPlaceholderResolutionEx
	{
		string ResolvePlaceholder(Guid targetGuid, string stPlaceholderName, string stDefaultResolution, out string stDefaultNamespace);
	}
}
