using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskEditor
{
	/// <summary>
	/// Factory for <see cref="TaskPOUCallEditor"/> classes that edit task POU call objects.
	/// </summary>
	[TypeGuid("{D144CCD5-5EB5-405E-A754-13B242006641}")]
	public class TaskPOUCallEditorFactory : IModalEditorViewFactory
	{
		///<see cref="IEditorViewFactory.AcceptsObjectType"/>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			// Same rule as the task editor factory: POU call objects with no embedded objects.
			return typeof(TaskConfig.ITaskPOUCallObject).IsAssignableFrom(objectItfType)
			&& (embeddedObjectItfTypes == null || embeddedObjectItfTypes.Length == 0);
		}

		/// <see cref="IEditorViewFactory.SmallIcon"/>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskEditor.Resources.POUCallSmall.ico");
			}
		}

		/// <see cref="IEditorViewFactory.LargeIcon"/>
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.TaskEditor.Resources.POUCallLarge.ico");
			}
		}

		/// <see cref="IEditorViewFactory.Name"/>
		public String Name
		{
			get
			{
				// Uses the same name resource as the task editor factory; only the description
				// differs.
				return APEnvironment.Engine.ResourceManager.GetString( typeof(Strings), "TaskEditorFactoryName");
			}
		}

		/// <see cref="IEditorViewFactory.Description"/>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "TaskPOUCallEditorFactoryDescription");
			}
		}

		/// <see cref="IEditorViewFactory.Create()"/>
		public IEditorView Create()
		{
			// Serves the general IEditorView contract; the explicit modal Create below returns the
			// same editor type.
			return new TaskPOUCallEditor() as IEditorView;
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
				// Also reads the TypeGuid of TaskEditor rather than TaskPOUCallEditor, so both
				// factories return the same value here.
				return ((TypeGuidAttribute) typeof(TaskEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
			}
		}

		/// <see cref="IModalEditorViewFactory.Create()"/>
		IModalEditorView IModalEditorViewFactory.Create()
		{
			// Explicit implementation so callers holding the modal factory interface get an
			// IModalEditorView without a cast.
			return new TaskPOUCallEditor();
		}
	}
}
