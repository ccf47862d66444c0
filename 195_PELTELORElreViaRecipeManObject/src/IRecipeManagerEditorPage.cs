using PELTELOR.ElreVia.Core.Components;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.RecipeManObject
{
	/// <summary>
	/// <para>This interface represents the properties of a recipe manager GUI tree node page.</para>
	/// </summary>
	[ReleasedInterface()]
	public interface IRecipeManagerEditorPage
	{
		/// <summary>
		/// <para>The name of the page to be displayed in the tree node.</para>
		/// </summary>
		string PageName {get;}

		/// <summary>
		/// <para>The icon of the page to be displayed in the tree node.</para>
		/// </summary>
		Icon Icon {get;}

		/// <summary>
		/// <para>The GUI to be displayed by clicking the corresponding tree node.</para>
		/// </summary>
		Control Control {get;}

		/// <summary>
		/// <para>This method causes re-display of GUI for recipe definition or recipes.</para>
		/// </summary>
		void Reload();
	}
}
