/*
 * Supplies the modeless editor view for safety task objects. Create returns a new SafetyTaskEditor
 * on every call. Name and Description come from the StringsSafety resources, and both icons come
 * from APEnvironment.SafetyColors.
 */
using System;
using System.Drawing;

using _3S.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.FileManagement;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using _3S.ElreVia.SafetyEditor;

namespace _3S.ElreVia.Safety.Application
{
	[TypeGuid("{F55FA34F-9692-4827-ADF5-D6620F501FAE}")]
	[StorageVersion("3.4.4.70")] // ElreVia 3.4.4.70
	public class SafetyTaskEditorFactory : IModelessEditorViewFactory
	{
		#region IEditorViewFactory Members

		public IEditorView Create()
		{
			IEditorView editorView = new SafetyTaskEditor();
			return (editorView);
		}

		public String Name
		{
			get
			{
				return (StringsSafety.TaskEditorFactoryName);
			}
		}

		public String Description
		{
			get
			{
				return (StringsSafety.TaskEditorFactoryDescription);
			}
		}

		public Icon SmallIcon
		{
			get
			{
				return (APEnvironment.SafetyColors.Icons.SafetyIconTask);
			}
		}

		public Icon LargeIcon
		{
			get
			{
				return (APEnvironment.SafetyColors.Icons.SafetyIconTaskLarge);
			}
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			
			// Accepts SafetyTaskObject or any subclass, and only the object itself. A null or
			// empty embedded-type array passes, but any embedded type is refused even when the
			// main type matches.
			bool bAccepted = 
				//the main-object
				typeof(SafetyTaskObject).IsAssignableFrom(objectType) &&
				//.... and no embedded path
				(embeddedObjectTypes == null || embeddedObjectTypes.Length == 0);

			return (bAccepted);
			
		}

		#endregion

	}
}
