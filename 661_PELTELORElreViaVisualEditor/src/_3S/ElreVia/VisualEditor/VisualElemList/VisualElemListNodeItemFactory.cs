using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualEditor.VisualElemList
{
	/// <summary>
	/// Factory class for creating VisualElemListNodeItem instances. 
	/// </summary>
	[TypeGuid("{35B39768-8F53-45ad-9733-C3B111F8ECE0}")]
	public class VisualElemListNodeItemFactory : IVisualElemListNodeItemFactory
	{

		/// <summary>
		/// Creates a new <see cref="VisualElemListNode"/> instance.
		/// </summary>
		/// <returns>The created instance.</returns>
		public IVisualElemListNode CreateVisualElemListNode()
		{
			// The node has no model and no item. Item must be set before GetValue or SetValue, and
			// Model before IsEditable or Index.
			return new VisualElemListNode();
		}

		/// <summary>
		/// Creates a new <see cref="VisualElemListItem"/> instance.
		/// </summary>
		/// <returns>The created instance.</returns>
		public IVisualElemListItem CreateVisualElemListItem()
		{
			return new VisualElemListItem();
		}

	}
}
