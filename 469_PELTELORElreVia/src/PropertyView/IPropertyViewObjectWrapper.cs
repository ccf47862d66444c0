using System.Collections;
using PELTELOR.ElreVia.ProjectCompare;

/// <summary>
/// Contains interfaces for an own implementation and use of a ObjectWrapper.
/// </summary>
namespace PELTELOR.ElreVia.PropertyView
{
	/// <summary>
	/// Provides access to an object independent of its representation
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewObjectWrapper
	{
		/// <summary>
		/// Gets or sets the value of a supported type.
		/// </summary>
		ArrayList ArrayListObject
		{ 
			// Together with StandardObject this holds one value in two forms; the Convert methods
			// translate between them.
			set;get;
		}

		/// <summary>
		/// Gets or sets the value of a supported type.
		/// </summary>
		object StandardObject
		{
			set;get;
		}
		
		/// <summary>
		///  Converts the value into the underlying type.
		/// </summary>
		/// <param name="arrayObject">The value to convert</param>
		/// <returns>The value converted to the underlying type</returns>
		object ConvertToStandardObject(ArrayList arrayObject);

		/// <summary>
		/// Converts the value into an ArrayList
		/// </summary>
		/// <param name="standardObject">The value to convert</param>
		/// <returns>The converted ArrayList.</returns>
		ArrayList ConvertToArrayObject(object standardObject);
	}

	/// <summary>
	/// Interface extends IPropertyViewObjectWrapper. This interface is for value checks.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewObjectWrapper2: IPropertyViewObjectWrapper
	{
		/// <summary>
		/// Lets the view check a value before it is assigned.
		/// </summary>
		bool IsAllowedValueObject(object value);
	}

	/// <summary>
	/// Interface to support expandable property view propeties in diff providers.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IPropertyViewObjectWrapperGenericDiffTree
	{
		/// <summary>
		/// Builds the diff tree below the given parent for expandable properties.
		/// </summary>
		IDiffGenericNode GetTree(IDiffGenericContentProviderBase provider, IDiffGenericNode parent);
	}
}
