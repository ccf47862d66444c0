/*
 * Defines a tree node that carries an item and a settable parent link. It exposes its index and
 * child count, and can append children, find one by name, or clear them all.
 */
using System;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewNode
	{
		IPropertyViewItem Item
		{
			set;
			get;
		}
		void RemoveAllChilds();
		void AppendChild(IPropertyViewNode node);
		IPropertyViewNode GetChild(string stName);
		IPropertyViewNode ParentNode
		{
			set;
			get;
		}
		int Index
		{
			get;
		}
		int ChildCount
		{
			get;
		}
	}
}
