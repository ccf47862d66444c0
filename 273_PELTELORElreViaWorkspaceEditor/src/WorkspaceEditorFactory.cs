/*
 * Registers the workspace editor as a modal editor view for objects whose type carries a specific
 * TypeGuid and which have no embedded objects. The factory creates a new WorkspaceEditor per
 * request, supplies name, description and icons from resources, and has no print output of its
 * own.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.WorkspaceEditor
{
	[TypeGuid("{9608014A-12E8-484f-89E1-B58D093A6252}")]
	public class WorkspaceEditorFactory : IModalEditorViewFactory, IPrintable
	{
		private static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{8753FE6F-4A22-4320-8103-E553C4FC8E04}");

		public IModalEditorView Create()
		{
			return new WorkspaceEditor();
		}

		/// <summary>
		/// Only the first TypeGuidAttribute on the type, inherited ones included, is checked. A
		/// null type, a type without the attribute, or any embedded type makes the method return
		/// false.
		/// </summary>
		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
            TypeGuidAttribute guidattr = null;
            if (objectType != null)
            {
				object[] attributes = objectType.GetCustomAttributes(typeof(TypeGuidAttribute), true);
				if((attributes != null) && (attributes.Length > 0))
                    guidattr = attributes[0] as TypeGuidAttribute;
            }
            return (guidattr != null) && (guidattr.Guid == GUID_WORKSPACEOBJECT) &&
                ((embeddedObjectTypes == null) || (embeddedObjectTypes.Length == 0));
		}

		public Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.WorkspaceEditor.Resources.WorkspaceLarge.ico"); }
		}

		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WWorkspaceEditorFactory_Description"); }
		}

		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WWorkspaceEditorFactory_Name"); }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.WorkspaceEditor.Resources.WorkspaceSmall.ico"); }
		}

		public IPrintPainter CreatePrintPainter(long nPosition, int nLength)
		{
			// Returns no painter. Printing goes through the WorkspaceEditor instance instead.
			return null;
		}
	}
}
