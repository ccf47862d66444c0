/*
 * Describes one property entry: its name, description, value object, category, type, access and
 * string bounds. It also carries renderer and editor Guids beside factories whose create methods
 * each take a Guid, and an optional object wrapper. It is ICloneable so that items can be copied.
 */
using System;

namespace PELTELOR.ElreVia.PropertyView
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewItem : ICloneable
	{
		string Name
		{
			set;
			get;
		}

		string Description
		{
			set;
			get;
		}

		object DataObject
		{
			set;
			get;
		}

		string Category
		{
			set;
			get;
		}

		PropertyViewType Type
		{
			set;
			get;
		}

		object Tag
		{
			set;
			get;
		}

		PropertyViewAccess Access
		{
			set;
			get;
		}

		string LowerBound
		{
			set;
			get;
		}

		string UpperBound
		{
			set;
			get;
		}

		Guid RendererGuid
		{
			set;
			get;
		}

		IPropertyViewRendererFactory RendererFactory
		{
			set;
			get;
		}

		Guid EditorGuid
		{
			set;
			get;
		}

		IPropertyViewEditorFactory EditorFactory
		{
			set;
			get;
		}

		IPropertyViewObjectWrapper ObjectWrapper
		{
			set;
			get;
		}
	}
}
