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
	/// a IGlobalTextListObject
	/// </summary>
	[TypeGuid("{E11BCED7-4B0A-4ABC-B112-A1981DFBC56B}")]
	public class GlobalTextListEditorFactory : IModelessEditorViewFactory
	{
		private ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

		#region IEditorViewFactory Members

		/// <summary>
		/// Gets a new instance of an editor
		/// </summary>
		/// <returns></returns>
		public IEditorView Create()
		{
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
			// Matches only the exact global interface name; derived interfaces are not recognized
			// through this string path.
			return (stObjectItf == typeof (IGlobalTextListObject).FullName);
		}

		/// <summary>
		/// Gets a value indicating whether this factory can support the given interface types
		/// </summary>
		/// <param name="objectItfType"></param>
		/// <param name="embeddedObjectItfTypes"></param>
		/// <returns>true if the factory can accept the type</returns>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Any type assignable to IGlobalTextListObject is accepted, the exact complement of
			// the local factory's exclusion.
			return (typeof(IGlobalTextListObject).IsAssignableFrom(objectItfType));
		}
		#endregion
		#region IEditorFactory Members
		/// <summary>
		/// Gets the large icon belonging to this factory
		/// </summary>
		public Icon LargeIcon
		{
			get { return ((IEngine)(APEnvironment.Engine)).ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TextList.Resources.GlobalTextListSmall.ico"); }
		}
		/// <summary>
		/// Gets the description of this factory
		/// </summary>
		public string Description
		{
			get { return _resourceMgr.GetString("GlobalTextListFactory_Description"); }
		}
		/// <summary>
		/// Gets the name of this factory
		/// </summary>
		public string Name
		{
			get { return _resourceMgr.GetString("GlobalTextListFactory_Name"); }
		}
		/// <summary>
		/// Gets the small icon belonging to this factory
		/// </summary>
		public Icon SmallIcon
		{
			get { return ((IEngine)(APEnvironment.Engine)).ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TextList.Resources.GlobalTextListSmall.ico");}
		}
		/// <summary>
		/// Gets the guid of this factory
		/// </summary>
		public static Guid TypeGuid
		{
			// Reads the attribute declared on this class.
			get { return ((TypeGuidAttribute)typeof(GlobalTextListEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		#endregion

	}
}
