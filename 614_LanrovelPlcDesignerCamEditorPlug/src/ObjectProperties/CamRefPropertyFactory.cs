/*
 * Supplies the properties editor for cam reference objects. It accepts object types assignable to
 * ICamRef. When the user holds both Modify and View permission on the object, it returns a
 * CamRefAddWizardPage with its name field hidden.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Lanrovel.PlcDesigner.CamEditor.Contracts;
using Lanrovel.PlcDesigner.CamEditor.Plugin.Wizard;

namespace Lanrovel.PlcDesigner.CamEditor.Plugin.ObjectProperties
{
	[TypeGuid("{69C32715-B585-4acc-BA71-A0AB3EB25C65}")]
	public class CamRefPropertyFactory : IPropertiesEditorViewFactory
	{
		public IPropertiesEditorView Create(IMetaObjectStub mos)
		{
			// Because && short-circuits, the View check runs only after Modify passes. Lacking
			// either permission yields null instead of an editor.
			if (Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.Modify)
				&& Common.HasPermission(mos.ProjectHandle, mos.ObjectGuid, ObjectPermissionKind.View))
			{
				return new CamRefAddWizardPage
				{
					IsNameFieldVisible = false
				};
			}

			return null;
		}

		public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
		{
			if (objectType == null)
			{
				return false;
			}

			return typeof(ICamRef).IsAssignableFrom(objectType);
		}

		public string Description => String.Empty;
		public Icon LargeIcon => Resources.CamRef_16x16;

		public string Name => "CamRef";

		public Icon SmallIcon => Resources.CamRef_16x16;
	}
}
