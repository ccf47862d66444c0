using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.TextList
{
	#region ITextListObjectContainer

	/// <summary>
	/// With this interface you can get all textlistobjects in a project
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObjectContainer
	{

		/// <summary>
		/// With this method you can get an Enumeration of IObjects assigned with ITextListObject.
		/// </summary>
		System.Collections.Generic.IEnumerable<ITextListObjectImplementation> TextListObjectImplementations
		{get; }

	}

	#endregion


	#region ITextListObjectProvider

	/// <summary>
	/// This interface provides the possibility to get the 'owner' textlist of an object, in which the object have to be transl.
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObjectProvider
	{

		/// <summary>
		/// this methods gets the 'owner' textlist of an object
		/// </summary>
		/// <param name="obj">the object for the textlist is searched</param>
		ITextListObject GetTextListObject (IObject obj);
	}

	#endregion


	#region ITextListObjectImplementationInfo

	/// <summary>
	/// The implementation of this interface contain the standard information for the textlist
	/// </summary>
	[ReleasedInterface]
	public interface ITextListObjectImplementation
	{

		/// <summary>
		/// This property gets the TextList.
		/// </summary>
		ITextListObject TextListObject {get;}
		
		
		/// <summary>
		/// This property gets the name of the current Textlist
		/// </summary>
		string TextListName {get;}

	}

	#endregion
}
