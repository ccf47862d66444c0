using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Factory for <see cref="TaskEditor"/> classes that edit task objects.
	/// </summary>
	[TypeGuid("{B87A9D29-C3C6-45af-BB46-0E848D4F33C9}")]
	public class TaskEditorFactory : IModelessEditorViewFactory
	{
		/// <see cref="IEditorViewFactory.AcceptsObjectType(Type,Type[])"/>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Accepts task objects only when nothing is embedded; a null or empty array both count
			// as none.
			return typeof(TaskConfig.ITaskObject).IsAssignableFrom(objectItfType)
				&& (embeddedObjectItfTypes == null || embeddedObjectItfTypes.Length == 0);
		}

		/// <see cref="IEditorViewFactory.SmallIcon"/>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// The icon is looked up through the resource manager each time the property is
				// read.
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskEditor.Resources.TaskEditorSmallIcon.ico");
			}
		}

		/// <see cref="IEditorViewFactory.LargeIcon"/>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskEditor.Resources.TaskEditorLargeIcon.ico");
			}
		}

		/// <see cref="IEditorViewFactory.Name"/>
		public String Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TaskEditorFactoryName");
			}
		}
	
		/// <see cref="IEditorViewFactory.Description"/>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TaskEditorFactoryDescription");
			}
		}

		/// <see cref="IEditorViewFactory.Create()"/>
		public IEditorView Create()
		{
			return new TaskEditor();
		}
		

		/// <summary>
		/// Gets the unique type ID of the factory. This value is used to identify
		/// the factory system wide. It must be persistent and stable (don't change
		/// it between versions).
		/// </summary>
		public static Guid TypeGuid
		{
			get
			{
				// Reads the TypeGuid attribute declared on this factory class.
				return ((TypeGuidAttribute)typeof(TaskEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}
	}
}
