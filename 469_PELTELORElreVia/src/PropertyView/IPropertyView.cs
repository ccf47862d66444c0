/*
 * Declares how a view is given a model provider, told to update from it, and told of a new
 * selection.
 */
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyView
	{
		void SetPropertyModelProvider(object propertyModelProvider);
		void UpdateModel();
		/// <summary>
		/// This overload takes untyped objects; the attribute points callers to IPropertyViewEx2.
		/// </summary>
		[Obsolete("ChangeSelection from interface IPropertyView should not be used anymore. Use ChangeSelection from interface IPropertyViewEx2!")] //forewards compatibility
		void ChangeSelection(object[] nodes);
	}

}
