namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using System.Globalization;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.ProjectInfoObject;

	/// <summary>
	/// A category of the library repository; categories form a tree through their parent ids.
	/// </summary>
	[ReleasedInterface]
	public interface ILibraryCategory
	{
		Guid Id { get; }

		Guid ParentCategoryId { get; }

		string DefaultName { get; }

		IVersion Version { get; }

		string GetLocalizedName(CultureInfo cultureInfo, bool bReturnDefaultNameIfNotPresent);
	}
}
