namespace _3S.ElreVia.TextList
{
	using System;
	using System.Drawing;
	using System.Resources;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Views;
	using PELTELOR.ElreVia.Core.Components;
	
	/// <summary>
	/// Implementation of the IEditorFactory for creating an editor for
	/// a ITextListObject
	/// </summary>
	[TypeGuid("{1484AE96-1C6C-4e1e-BE20-1F4DD8B5CC68}")]
	public class TextListEditorFactory : IModelessEditorViewFactory
	{
		private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

		#region IEditorViewFactory Members

		/// <summary>
		/// Gets a new instance of an editor
		/// </summary>
		/// <returns></returns>
		public IEditorView Create()
		{
			// Both local and global factories hand out the same TextListEditor type.
			return new TextListEditor();
		}

		/// <summary>
		/// Gets a value indicating whether this factory can support the given type
		/// </summary>
		/// <param name="stObjectItf"></param>
		/// <param name="stEmbeddedObjectItf"></param>
		/// <returns>true if the factory can accept the type</returns>
		public bool CanAcceptObject(string stObjectItf, string stEmbeddedObjectItf)
		{
			// Accepts only the exact local text list interface name; the second test can never
			// fail once the first holds, so global lists are kept out only because their name
			// differs.
			return (stObjectItf == typeof (ITextListObject).FullName && stObjectItf != typeof (IGlobalTextListObject).FullName);
		}

		/// <summary>
		/// Gets a value indicating whether this factory can support the given interface types
		/// </summary>
		/// <param name="objectItfType"></param>
		/// <param name="embeddedObjectItfTypes"></param>
		/// <returns>true if the factory can accept the type</returns>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Global text lists also implement ITextListObject, so they are excluded here and left
			// to GlobalTextListEditorFactory.
			return ((typeof(ITextListObject).IsAssignableFrom(objectItfType)) && !typeof(IGlobalTextListObject).IsAssignableFrom(objectItfType));
		}
		#endregion
		#region IEditorFactory Members
		/// <summary>
		/// Gets the large icon belonging to this factory
		/// </summary>
		public Icon LargeIcon
		{
			get { return ((IEngine)  (APEnvironment.Engine)).ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TextList.Resources.TextListLarge.ico"); }
		}
		/// <summary>
		/// Gets the description of this factory
		/// </summary>
		public string Description
		{
			get { return _resourceMgr.GetString("TextListFactory_Description"); }
		}
		/// <summary>
		/// Gets the name of this factory
		/// </summary>
		public string Name
		{
			get { return _resourceMgr.GetString("TextListFactory_Name"); }
		}
		/// <summary>
		/// Gets the small icon belonging to this factory
		/// </summary>
		public Icon SmallIcon
		{
			get { return ((IEngine)(APEnvironment.Engine)).ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TextList.Resources.TextListSmall.ico");}
		}
		/// <summary>
		/// Gets the guid of this factory
		/// </summary>
		public static Guid TypeGuid
		{
			// Reads the TypeGuid attribute on this class; indexing [0] requires the attribute to
			// stay on the class.
			get { return ((TypeGuidAttribute)typeof(TextListEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		#endregion

	}
}
