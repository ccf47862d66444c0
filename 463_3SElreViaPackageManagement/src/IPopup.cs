using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.PackageManagement
{
	/// <summary>
	/// A localized menu name plus where the menu is inserted.
	/// </summary>
	[ReleasedInterface]
	public interface IPopup
	{
		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		ILocalizedString Name{get;}
		/// <summary>
		/// Gets the insertion position.
		/// </summary>
		/// <value>The insertion position.</value>
		IPopupInsertionPosition InsertionPosition{get;}
	}
}
