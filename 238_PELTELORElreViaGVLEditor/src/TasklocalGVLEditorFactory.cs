using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.GVLEditor
{
	/// <summary>
	/// This is the factory to create instances of the modeless editor view IModelessEditorView
	/// for an object extending a ITasklocalGVLObject with one embedded object.
	/// It describes the accepted object types and provides
	/// an icon and a description.
	/// 
	/// It implements the <see cref="TypeGuid"/>
	/// property to uniquely identify it. 
	/// </summary>
	/// <remarks>The <see cref="TasklocalGVLEditorFactory"/> class needs a parameterless public
	/// constructor.</remarks>
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{853AB908-1E81-465A-A4CA-BB461E9678AC}")]
	public class TasklocalGVLEditorFactory : PELTELOR.ElreVia.Core.Views.IModelessEditorViewFactory
												, PELTELOR.ElreVia.Core.Views.IEditorViewFactory
												, PELTELOR.ElreVia.Core.Views.IHasDynamicIcons									// for the icons in the tree
												, PELTELOR.ElreVia.Core.Views.IHasDynamicComplexIcons							// for the complex icons in the object manager
	{
		#region - methods

		/// <summary>
		/// Creates a TasklocalGVLEditor 
		/// 
		/// The IEditorViewFactory provides the ability to create a custom editor for
		/// the selected type of object(s).
		/// </summary>
		public IEditorView Create()
		{
			return new TasklocalGVLEditor();
		}

		/// <summary>
		/// Evaluates the type of the first selected object
		/// </summary>
		/// <param name="objectItfType">The first interface of the object</param>
		/// <param name="embeddedObjectItfTypes">The interface of the embedded objects</param>
		/// <returns>true if it is a ITasklocalGVLObject with one embedded object</returns>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Only a task-local GVL whose sole embedded object is a variable declaration
			// qualifies; a null array, no embedded object, or more than one embedded object is
			// rejected before the array is indexed.
			return typeof(PELTELOR.ElreVia.GVLObject.ITasklocalGVLObject).IsAssignableFrom(objectItfType)
							&& embeddedObjectItfTypes != null && embeddedObjectItfTypes.Length == 1 
							&& typeof(PELTELOR.ElreVia.VarDeclObject.IVarDeclObject).IsAssignableFrom(embeddedObjectItfTypes[0]);
		}
		#endregion

		#region - properties

		/// <summary>
		/// The large icon
		/// </summary>
		public Icon LargeIcon
		{
			// Only a small icon resource exists, so the large icon reuses it.
			get{return SmallIcon;}
		}

		/// <summary>
		/// The description
		/// </summary>
		public string Description
		{
			get {return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TasklocalGVL_EditorFactory_Description");}
		}

		/// <summary>
		/// The name 
		/// </summary>
		public string Name
		{
			get {return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TasklocalGVL_EditorFactory_Name");}
		}

		/// <summary>
		/// The small icon .
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				// The resource name must match the embedded resource path in this assembly, which
				// GetType() selects.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.GVLEditor.Resources.TasklocalGVLSmall.ico");
			}
		}

		/// <summary>
		/// The guid that identifies the task local GVL editor factory type.
		/// </summary>
		/// <remarks>Defined in the <see cref="TypeGuidAttribute"/> </remarks>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the GUID from this class's own TypeGuid attribute, so the attribute and
				// this property cannot disagree; if the attribute were removed, indexing the empty
				// result would throw.
				return ((TypeGuidAttribute)typeof(TasklocalGVLEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
		
		#endregion

		#region IHasDynamicComplexIcons implementation
		
		public Image GetSmallComplexIcon(IMetaObjectStub mos)
		{ 
			Icon icon = GetSmallIcon(mos);
			if (icon == null) return null;
			// Converts the icon's native handle to a bitmap because the object manager asks for an
			// Image rather than an Icon; a missing icon yields null instead of failing on a null
			// handle.
			return Bitmap.FromHicon(icon.Handle);
		}

		public Image GetLargeComplexIcon(IMetaObjectStub mos)
		{ 
			// The large complex icon deliberately reuses the small one, so both object manager
			// sizes always show the same image.
			return GetSmallComplexIcon(mos);
		}

		#endregion
		
		#region - IHasDynamicIcons implementation
		/// <summary>
		/// Gets the Small Icon for a objectmanager('s tree) node<br />
		/// </summary>
		public Icon GetSmallIcon(IMetaObjectStub mos)
		{
			return SmallIcon;
		}
		/// <summary>
		/// Gets the large Icon for a objectmanager('s tree) node<br />
		/// </summary>
		public Icon GetLargeIcon(IMetaObjectStub mos)
		{
			// Dispatches through the interface so the large tree icon stays identical to whatever
			// GetSmallIcon returns.
			return ((IHasDynamicIcons)this).GetSmallIcon(mos);
		}
		#endregion - 
	}
}
